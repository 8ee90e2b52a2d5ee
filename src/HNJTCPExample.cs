/*
 * Unity component that logs in by connecting to a switch server, reading the chat server's
 * address, port and channel from its reply, and reconnecting there with a new CALVITIAClient.
 * _connectStatus records which server the current client belongs to, and _isDisconnected is the
 * flag through which failures and chat-server disconnects ask Update to rerun Login. After joining
 * the chat server it registers onRecvChat for chat messages and sends a server notice request.
 */
using System.Text;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.SceneManagement;
using CALVITIA.DotNetClient;
using System.Collections;

public class HNJTCPExample : MonoBehaviour
{
    private enum ConnectStatus
    {
        switchServer,
        chatServer,
    }

    ConnectStatus _connectStatus;

    CALVITIAClient _client;

    bool _isDisconnected;

    Coroutine _sendCor;

    string _clientIP;

    ushort _clientPort;

    private void Awake()
    {
        _clientIP = Network.player.ipAddress;
        _clientPort = (ushort)Network.player.port;

        StartCoroutine(Login());
    }

    /// <summary>
    /// Timeout 되면 재 연결 시도 해야됨.
    /// </summary>
    private void Update()
    {
        if (_isDisconnected == true)
        {
            // The flag is cleared before Login starts, so one disconnect starts one login; a
            // failed login sets it again and retries on the next frame.
            _isDisconnected = false;

            StartCoroutine(Login());
        }
    }

	/// <summary>
	/// Login has no yield except yield break, so its whole body runs inside the StartCoroutine
	/// call.
	/// </summary>
	public System.Collections.IEnumerator Login()
    {
        var host = "203.0.113.10";
        var port = (ushort)12100;
        UnityEngine.Debug.Log("host = " + host + "\nport = " + port);

        var isGood = false;
        _client = new CALVITIAClient(host, port, _clientIP, _clientPort, ref isGood);
        if(false == isGood)
        {
            _isDisconnected = true;
            yield break;
		}
        _connectStatus = ConnectStatus.switchServer;        

        UnityEngine.Debug.Log("1st new Client Success!");
        _client.on("disconnect", onDisconnect );
        _client.ReqConnect(CALVITIAPackageType.Connect_SwitchServer, 1, RecvConnect_SwitchServer);
    }

    private void RecvConnect_SwitchServer(byte[] bytes)
    {
        var resmsg = CALVITIAEndianChanger.ByteTo_Res_ConnectSwitchServer(bytes, 56);

        print("Get Chat Server Success! = " + resmsg.ullGameID);
        var encoder = new System.Text.ASCIIEncoding();
        var ServerIP = encoder.GetString(resmsg.szServerIP);
        // The port arrives as ASCII text and is parsed, so text that is not a number makes
        // ushort.Parse throw.
        var port = ushort.Parse(encoder.GetString(resmsg.szPort)); ;
        var chNo = resmsg.uiChlNo;
        UnityEngine.Debug.Log("Port = " + port);

        UnityEngine.Debug.Log(ServerIP.Length);
        UnityEngine.Debug.Log("host = " + ServerIP + ", port = " + port);

        // Disposing fires onDisconnect, which returns early because _connectStatus is still
        // switchServer, so this planned switch does not trigger a relogin.
        _client.Dispose();
        var isGood = false;
        _client = new CALVITIAClient(ServerIP, port, _clientIP, _clientPort, ref isGood);

        if (false == isGood)
        {
            _isDisconnected = true;
            return;
        }

        _connectStatus = ConnectStatus.chatServer;

        UnityEngine.Debug.Log("2nd new Client Success!");
        _client.on("disconnect", onDisconnect);
        _client.ReqConnect(CALVITIAPackageType.Connect_ChatServer, chNo, (byte[] bytes2nd) =>
        {
            var resmsg2nd = CALVITIAEndianChanger.ByteTo_Res_ConnectChatServer(bytes2nd, 56);
            // chNo is captured by the lambda, so this assignment changes the variable of the
            // enclosing method.
            chNo = resmsg2nd.uiChlNo;

            UnityEngine.Debug.Log("Success to Join Chat Server\nchNo = " + chNo);

            // Recv Message 설정
            _client.on(CALVITIAPackageType.ChatMessage, onRecvChat);
            _client.ReqChatNotice_Server(1, "아름다운 채팅 문화를 만들어 나가요.!!!", 1, (byte[] b) =>
            {
                var resmsg4th = CALVITIAEndianChanger.ByteTo_Res_ChatNotice(b, 56);
                var msg = Encoding.UTF8.GetString(resmsg4th.szMsg);
                print("Msg = " + msg + ", type = " + resmsg4th.uiType);
            });
        });
    }
    
    public void onRecvChat(byte[] bytesChat)
    {
		Encoding encoder = Encoding.UTF8;
		var resmsg = CALVITIAEndianChanger.ByteTo_Res_Chat(bytesChat, 56);
		var msg = encoder.GetString(resmsg.szMsg);
		UnityEngine.Debug.Log("Recv Msg = " + msg);
	}

    public void onDisconnect(byte[] result)
    { 
        UnityEngine.Debug.Log("onDisConnec!\n" + (result != null ? result.Length : 0));
        // A disconnect while on the switch server is ignored; only a chat-server disconnect sets
        // the flag that makes Update call Login again.
        if (_connectStatus == ConnectStatus.switchServer)
            return;

        _isDisconnected = true;
    }
}
