/*
 * Connects the client to chat in two hops. A worker thread connects to a first server, whose reply
 * names the chat server's address, port and channel. That connection is then disposed and replaced
 * by one to the chat server, and the final channel and client are handed to the chat window. A
 * failed connection, or a disconnect from the chat server, sets a flag that Update counts down
 * before calling Login again. Separately, Start loads a comma-separated word list from an asset
 * bundle.
 */
using AssetBundles;
using CALVITIA.DotNetClient;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

public class MyChatManager : Singleton<ChatManager>
{
    public MyChatWindow chatWindow;
    public CALVITIAClient client = null;

    /// <summary>
    /// Stays null until the "badwords" asset has loaded; the load callback then fills it.
    /// </summary>
    List<string> _badWords = null;

    enum ConnectStatus
    {
        switchServer,
        chatServer,
    }

    /// <summary>
    /// Says which hop the current connection belongs to. onDisconnect ignores drops while it is
    /// switchServer, because RecvConnect_SwitchServer disposes that connection itself.
    /// </summary>
    ConnectStatus _connectStatus;
    /// <summary>
    /// Set from the worker thread and the network callbacks, and read on the main thread by Update.
    /// </summary>
    bool _isDisconnected = false;

    string _clientIP;
    ushort _clientPort;

    int _count = 0;
    void Awake()
    {
        _clientIP = Network.player.ipAddress;
        _clientPort = (ushort)Network.player.port;
    }

    void Start()
    {
        AssetBundleManager.LoadAsset<TextAsset>("badwords", (badWordAsset) =>
        {
            _badWords = new List<string>();
            // StringSplitOptions.None keeps empty entries, so "a,,b" yields "a", "", "b".
            var tempArray = badWordAsset.text.Split(new string[] { "," }, System.StringSplitOptions.None);
            foreach (var temp in tempArray)
                _badWords.Add(temp);

            _badWords.Add("'");
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (client != null)
            client.Dispose();
    }

    void Update()
    {
        if (_isDisconnected)
        {
            // Counts frames, not seconds, so the delay depends on frame rate. Login runs on the
            // 81st frame, which is about 1.35 seconds at 60 fps.
            _count++;
            if (_count > 80)
            {
                _count = 0;
                _isDisconnected = false;
                Login();
            }
        }
    }

    public void Login()
    {
        if (LobbyManager.Instance == null || LobbyManager.Instance.defaultWindow == null)
            return;


        if (chatWindow == null)
            chatWindow = (MyChatWindow)FindObjectOfType(typeof(MyChatWindow));

        // 채널을 performSetName에서 아직 세팅하지 않았다면 ch.??으로 표시되도록 한다.
        chatWindow.bigWindow.channelLabel.text = "Ch.??";

        // 1차 접속
        Thread thread = new Thread(() =>
        {
            SubThread_Login(GameManager.Instance.chatURL
                                , GameManager.Instance.chatPort);
        });
        thread.Start();
    }

    void SubThread_Login(string url, ushort port)
    {
        bool result = false;
        // The constructor reports success through the ref flag rather than by throwing; a failure
        // arms the retry in Update.
        client = new CALVITIAClient(url, port, _clientIP, _clientPort, ref result);
        if (result == false)
        {
            _isDisconnected = true;
            return;
        }

        _connectStatus = ConnectStatus.switchServer;

        Debug.Log("1st new Client Success!");

        client.on("disconnect", onDisconnect);
        client.ReqConnect(CALVITIAPackageType.Connect_SwitchServer, 0, RecvConnect_SwitchServer);
    }

    void RecvConnect_SwitchServer(byte[] bytes)
    {
        Res_ConnectSwitchServer resConSwitch = CALVITIAEndianChanger.ByteTo_Res_ConnectSwitchServer(bytes, 56);

        string ip = Encoding.UTF8.GetString(resConSwitch.szServerIP);
        // ushort.Parse throws unless the decoded text is a whole number from 0 to 65535.
        ushort port = ushort.Parse(Encoding.UTF8.GetString(resConSwitch.szPort));
        uint chNo = resConSwitch.uiChlNo;

        // Disposed while the status is still switchServer, so the disconnect this may raise does
        // not trigger a retry.
        client.Dispose();

        bool result = false;
        client = new CALVITIAClient(ip, port, _clientIP, _clientPort, ref result);
        if (result == false)
        {
            _isDisconnected = true;
            return;
        }

        _connectStatus = ConnectStatus.chatServer;

        Debug.Log("2nd new Client Success!");

        client.on("disconnect", onDisconnect);

        client.ReqConnect(CALVITIAPackageType.Connect_ChatServer, chNo, (bytes2nd) =>
        {
            Res_ConnectChatServer resConSwitch2 = CALVITIAEndianChanger.ByteTo_Res_ConnectChatServer(bytes2nd, 56);

            // The chat server's reply replaces the channel number that the first server gave.
            chNo = resConSwitch2.uiChlNo;

            // The window receives the same client instance, and both classes dispose it in
            // OnDestroy.
            chatWindow.client = client;
            chatWindow.Set(chNo);
            Debug.Log("Success to Join Chat Server\nchNo = " + chNo);
        });
    }

    public void onDisconnect(byte[] result)
    {
        Debug.Log("onDisConnec!\n" + (result != null ? result.Length : 0));

        if (_connectStatus == ConnectStatus.switchServer)
            return;

        _isDisconnected = true;
    }
}
