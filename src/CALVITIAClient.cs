/*
 * Wraps a TCP socket connected to a server: sends go through CALVITIAProtocol, and
 * CALVITIAEventManager holds the callbacks that packages and the disconnect event are routed to.
 * The constructor reports success only through isGood. The Req methods catch and log any exception
 * and return false instead of throwing. Callbacks keyed by package type are registered through
 * request, on or the Req methods and run by ProcessMessage, while handlers registered by name with
 * on(string) run only from Dispose. Dispose fires the disconnect event, closes the protocol, then
 * shuts down and closes the socket, and does this only once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using CALVITIA.DotNetClient;
using UnityEngine;

public class CALVITIAClient : IDisposable
{
    private CALVITIAEventManager _eventManager;
    private Socket _socket;
    private CALVITIAProtocol _protocol;
    bool disposed = false;

    /// <summary>
    /// Initializes a new instance of the <c>CALVITIAClient</c> class
    /// </summary>
    /// <param name="host">서버의 ip 가 들어가는 변수</param>
    /// <param name="port">서버에서 사용하는 port</param>
    public CALVITIAClient(string host, ushort port, string clientIP, ushort clientPort, ref bool isGood)
    {
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Only the first resolved address is used, and the lookup runs before the try, so its
        // exceptions reach the caller rather than clearing isGood.
        var ie = new IPEndPoint(Dns.GetHostAddresses(host)[0], port);        

        try
        {
            // client를 서버와 연결
            _socket.Connect(ie);            

            // The event manager and protocol are created only after Connect succeeds, so after a
            // failed connect both stay null, which is why Dispose checks them before use.
            _eventManager = new CALVITIAEventManager();
            _protocol = new CALVITIAProtocol(this, _socket);

            CALVITIAPackageProtocol.Init(host, port, clientIP, clientPort);

			isGood = true;
        }
        catch (SocketException e)
        {
			Debug.Log(string.Format( host + " - " + port + " unable to connect to server: {0}", e.ToString()));
			isGood = false;
        }        
    }

    /// <summary>
    /// Each Req wrapper forwards to the protocol and turns any exception into a logged false
    /// return.
    /// </summary>
    public bool ReqConnect( CALVITIAPackageType packageType, uint chNo, Action<byte[]> callback)
    {
		try
		{
			_protocol.ReqConnect(packageType, chNo, callback);
			return true;
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
    }

    public bool ReqSendChat( uint chNo, string str)
    {
		try
		{
			_protocol.ReqSendChat(chNo, str);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
	}

    public bool ReqChangeChatChnl(uint chNo)
    {
		try
		{
		    _protocol.ReqChangeChatChnl(chNo);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
    }

    public bool ReqChatNotice_Server(uint chNo, string str, uint type, Action<byte[]> callback)
    {
		try
		{
			_protocol.ReqChatNotice_Server(chNo, str, type, callback);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
	}

    public bool ReqNotice_GetItem(uint itemId, byte from, byte itemType, byte[] extraDatas, Action<byte[]> callback)
    {
		try
		{
			_protocol.ReqNotice_GetItem(itemId, from, itemType, extraDatas, callback);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
	}

    /// <summary>
    /// 서버에 req를 보내는 함수
    /// </summary>
    public void request(CALVITIAPackageType type, byte[] bytes, Action<byte[]> action = null)
    {
        // Registering before LetsSend puts the callback in place when the send goes out; nothing
        // removes it after it runs, so each later package of the same type calls it again.
        if (action != null)
        {
            _eventManager.AddCallBack(type, action);
        }

        _protocol.LetsSend(type, bytes);
    }

    /// <summary>
    /// 어떤 이벤트가 일어날 때 그 이벤트에 반응하는 함수를 추가한다
    /// </summary>
    public void on(string eventName, Action<byte[]> action)
    {
        _eventManager.AddOnEvent(eventName, action);
    }

    public void on(CALVITIAPackageType type, Action<byte[]> action)
    {
        _eventManager.AddCallBack(type, action);
    }

    public void off( CALVITIAPackageType type, Action<byte[]> action)
    {
        _eventManager.DelCallBack(type, action);
    }

    /// <summary>
    /// Callback을 호출하는 함수
    /// </summary>
    internal void ProcessMessage(CALVITIAPackageType type, byte[] data)
    {
        // Runs every callback registered for the type in the order added; a type with no callbacks
        // is ignored.
        _eventManager.InvokeCallBack(type, data);
    }

    public void RecvDisconnect()
    {
        Debug.Log("Client Disconnected");
        Dispose();
    }

    /// <summary>
    /// 생성자에게 이번 Clent가 사용하는 모든 리소스를 반환하라고 명령함
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // disposed is set only at the end of the disposing branch, so a second Dispose returns
        // here at once.
        if (disposed)
            return;

        // 자신이 가지고 있는 unmanaged 리소스를 정리한다.
        if (disposing)
        {
            if (_eventManager != null)
            {
                // Disconnect handlers run first, while the protocol and socket are still open, and
                // they receive null as data.
                _eventManager.InvokeOnEvent(EventString.EVENT_DISCONNECT, null);
            }         
            
            if (_protocol != null)
            {
                _protocol.close();
            }
      
            try
            {
                // If shutting down both directions throws, receive-only and then send-only are
                // tried, with every failure ignored so Close still runs.
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch
            {
                try
                {
                    _socket.Shutdown(SocketShutdown.Receive);
                }
                catch
                {
                    try
                    {
                        _socket.Shutdown(SocketShutdown.Send);
                    }
                    catch
                    {
                    }
                }
            } // when outside is closed, we should close socket.

            _socket.Close();
       
            disposed = true;
        }
    }
}
