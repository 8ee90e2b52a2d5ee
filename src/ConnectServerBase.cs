/*
 * Sends encrypted JSON requests to a game server and passes the decoded reply to a callback.
 * GetBaseReqData builds the request envelope and GetBaseDataField supplies the user id.
 * Transmission then encrypts the request with MyAES, posts it through WWW, decrypts the reply and
 * acts on its ResultCode. Network and parse failures go through _Error, which shows the reconnect
 * panel and resends the same request after one second. A counter shared by ShowConnecting and
 * ShutdownConnecting keeps the loading indicators up while any shown request is in flight. The
 * static _Ingame variants do the same work without instance state, retrying through PlayManager
 * and reporting failures with a centred message, and the GetTransData helpers read typed values
 * out of decoded replies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;
public class ConnectServerBase : MonoBehaviour
{
    public GameObject showReConnect;
    public GameObject confirmNetwork;
    public ShowConnectingItem showConnecting;
    public ShowConnectingItem showConnecting_NoBlack;

    protected MyAES _myAes;
    protected Dictionary<string, object> _json;
    protected JsonArray _jsonArray;

    /// <summary>
    /// Number of ShowConnecting calls still outstanding; both indicators stay up until
    /// ShutdownConnecting brings this back to zero or below.
    /// </summary>
    int _showConnectCount;

    public delegate void BaseCallback(Dictionary<string, object> res);
    public delegate void BoolCallback(bool res);

    /// <summary>
    /// Filled in Awake with the JSON content type and sent with every Transmission request.
    /// </summary>
    protected Dictionary<string, string> _headers;

    /// <summary>
    /// Pads to at least 16 digits with leading zeros, e.g. 42 becomes "0000000000000042"; a
    /// negative value keeps its minus sign in front.
    /// </summary>
    public string GetFormatString(int val)
    {
        return string.Format("{0:0000000000000000}", val);
    }

    public void ShowConnecting()
    {
        _showConnectCount++;

        showConnecting.ShowConnecting();
    }
    public void ShowConnecting_NoBlack()
    {
        _showConnectCount++;

        showConnecting_NoBlack.ShowConnecting();
    }
    public void ShowReConnect()
    {
        showReConnect.SetActive(true);
    }

    /// <summary>
    /// Example: two ShowConnecting calls followed by one ShutdownConnecting leave the count at 1,
    /// so both indicators stay up; the second call drops it to 0 and hides both.
    /// </summary>
    public void ShutdownConnecting()
    {
        _showConnectCount--;

        if (_showConnectCount > 0)
        {
            return;
        }

        showConnecting.ShutDown();
        showConnecting_NoBlack.ShutDown();
    }

    /// <summary>
    /// Reports busy when no ConnectServer.Instance exists or when the black-background indicator is
    /// active.
    /// </summary>
    public bool IsConnecting
    {
        get
        {
            if (ConnectServer.Instance == null)
            {
                return true;
            }

            if (showConnecting.gameObject.activeSelf)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Converts one decoded JSON value to T. Null gives default(T), and enums are parsed by name
    /// from the value's text. Value types go through Convert.ChangeType on that text, so "12" and
    /// 12 both give the int 12. Arrays are built element by element from a JsonArray, and anything
    /// else is cast directly, which throws InvalidCastException on a mismatch.
    /// </summary>
    private T GetData<T>(object tempObj)
    {
        if (tempObj == null)
        {
            return default(T);
        }

        if (typeof(T).IsEnum)
        {
            return (T)System.Enum.Parse(typeof(T), tempObj.ToString());
        }

        if (typeof(T).IsValueType)
        {
            return (T)System.Convert.ChangeType(tempObj.ToString(), typeof(T));
        }
        else if (typeof(T).IsArray)
        {
            // The array branch expects a JsonArray; any other object leaves jsonArr null, and the
            // Count access then throws.
            JsonArray jsonArr = tempObj as JsonArray;
            System.Type elementType = typeof(T).GetElementType();

            System.Array returnObj = System.Array.CreateInstance(elementType, jsonArr.Count);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                returnObj.SetValue(System.Convert.ChangeType(jsonArr[i], elementType), i);
            }
            return (T)(object)returnObj;
        }
        else
        {
            return (T)tempObj;
        }
    }

    /// <summary>
    /// Returns default(T) when the array is null or idx is past its end, e.g. idx 3 on a 3-item
    /// array.
    /// </summary>
    public T GetTransData<T>(JsonArray jsonArr, int idx)
    {
        if (jsonArr == null || jsonArr.Count <= idx)
        {
            return default(T);
        }
        else
        {
            return GetData<T>(jsonArr[idx]);
        }
    }

    /// <summary>
    /// Returns default(T) for a null dictionary or a missing key, so callers cannot tell a missing
    /// field from one that holds the default value.
    /// </summary>
    public T GetTransData<T>(Dictionary<string, object> datas, string paramName)
    {
        if (datas == null)
        {
            return default(T);
        }

        object tempObj;
        if (datas.TryGetValue(paramName, out tempObj) == true)
        {
            return GetData<T>(tempObj);
        }
        else
        {
            return default(T);
        }
    }

    //============================================================================================
    //============================================================================================

    protected void Awake()
    {
        // Transmission passes _headers to WWW, so Awake must have run before any request is sent.
        _headers = new Dictionary<string, string>();
        _headers.Add("Content-Type", "application/json");
    }

    //----------------------

    protected static Dictionary<string, object> GetBaseReqData(string protocolName, Dictionary<string, string> dataField)
    {
        // Builds the envelope: protocol name, client version, a fixed Type of "PS", the session
        // token and the caller's data fields under Data.
        Dictionary<string, object> reqData = new Dictionary<string, object>();
        reqData.Add("Protocol", protocolName);
        reqData.Add("Ver", PlayerData.Instance.myVersion);
        reqData.Add("Type", "PS");
        print("Type=" + reqData["Type"]);
        // Uses the literal "server" as the session whenever PlayerData has none.
        reqData.Add("Sess", string.IsNullOrEmpty(PlayerData.Instance.session) ? "server" : PlayerData.Instance.session);
        reqData.Add("Data", dataField);

        return reqData;
    }

    protected Dictionary<string, string> GetBaseDataField()
    {
        // Every instance request carries userId. Callers must not pass their own userId, because
        // Dictionary.Add throws on a duplicate key.
        Dictionary<string, string> dataField = new Dictionary<string, string>();
        dataField.Add("userId", PlayerData.Instance.privateID);

        return dataField;
    }

    /// <summary>
    /// Retry path for Transmission. It hides the indicator for the failed attempt, shows the
    /// reconnect panel, waits one second, then starts a fresh Transmission with the same request,
    /// repeating for as long as the failures continue.
    /// </summary>
    IEnumerator _Error(bool isLogin, Dictionary<string, object> reqData, BaseCallback dataCallback, bool isHideLoading)
    {
        ShutdownConnecting();
        ShowReConnect();

        yield return new WaitForSeconds(1f);

        StartCoroutine(Transmission(reqData, isLogin, isHideLoading, dataCallback));
    }

    /// <summary>
    /// Coroutine that sends reqData and acts on the reply. isLogin picks the login URL over the
    /// game URL, and isHideLoading suppresses the indicator. The callback runs only for ResultCode
    /// 100, with the Data object, or for 700 to 702, with an errorcode entry.
    /// </summary>
    public IEnumerator Transmission(Dictionary<string, object> reqData, bool isLogin, bool isHideLoading, BaseCallback dataCallback)
    {
        if (isHideLoading == false)
            ShowConnecting();

        Dictionary<string, object> resJson;
        // A "ReqTest" protocol skips the network and uses a fixed reply with ResultCode 100 and
        // Data {version:0}, so the normal handling below runs without a server.
        if (reqData["Protocol"].ToString().Equals("ReqTest"))
        {
            string jsonStr = "{\"Procotol\":\"ResGetShopData\",\"ResultCode\":100,\"compVers\":\"0, 0, Shop_Vers = 0\",\"Data\":{\"version\":0}}";

            resJson = Prime31.Json.decode(jsonStr) as Dictionary<string, object>;
        }
        else
        {
            #region ---- 서버 통신 ----
            string url = isLogin ? GameManager.Instance.newLoginURL : GameManager.Instance.newGameURL;
            // The request is JSON-encoded, encrypted with MyAES using GameManager.Instance.iv and
            // sent as UTF-8 bytes; _myAes must already be set.
            byte[] byteData = Encoding.UTF8.GetBytes(_myAes.EncryptRJ256(GameManager.Instance.iv, Prime31.Json.encode(reqData).ToString(), GameManager.Instance.iv));
            WWW webSite = new WWW(url, byteData, _headers);
            yield return webSite;
            // Network errors go to _Error, which resends the request.
            if (webSite.error != null)
            {
                StartCoroutine(_Error(isLogin, reqData, dataCallback, isHideLoading));
                yield break;
            }
            // 응답값이 옴
            if (string.IsNullOrEmpty(webSite.text))
            {
                // An empty body is reported with code 0 and ends the coroutine, with no retry and
                // no callback.
                confirmNetwork.GetComponent<NetworkInform>().ShowUnConnect(0);
                yield break;
            }
            // 프로토콜값을 체크한다.
            try
            {
                // Decryption and decoding failures are treated like network errors and retried.
                string oriData = _myAes.DecryptRJ256(GameManager.Instance.iv, webSite.text, GameManager.Instance.iv);
                resJson = (Prime31.Json.decode(oriData) as Dictionary<string, object>);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);

                StartCoroutine(_Error(isLogin, reqData, dataCallback, isHideLoading));
                yield break;
            }

            #endregion
        }

        int resultCode = 0;
        object tempObj;
        // A reply without ResultCode, or with one that does not parse as an int, is also retried.
        if (resJson.TryGetValue("ResultCode", out tempObj) == true)
        {
            try
            {
                resultCode = int.Parse(tempObj.ToString());
            }
            catch (System.Exception e)
            {
                Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);

                StartCoroutine(_Error(isLogin, reqData, dataCallback, isHideLoading));
                yield break;
            }
        }
        else
        {
            print("Er 2");

            StartCoroutine(_Error(isLogin, reqData, dataCallback, isHideLoading));
            yield break;
        }

        switch (resultCode)
        {
            case 100: //정상응답
                if (resJson.TryGetValue("Data", out tempObj) == true)
                {
                    try
                    {
                        // Exceptions thrown by the callback are only logged; the request is not
                        // resent.
                        dataCallback((tempObj as Dictionary<string, object>));
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);
                        
                    }
                }
                else
                {
                    StartCoroutine(_Error(isLogin, reqData, dataCallback, isHideLoading));
                    yield break;
                }
                break;
            case 700:
            case 701:
            case 702:
                // Codes 700 to 702 become an errorcode of resultCode minus 600, which is passed to
                // the callback, e.g. 701 gives errorcode 101.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("errorcode", (resultCode - 600));
                dataCallback(data);
                break;
            // Code 1000 is accepted silently: no callback and no message.
            case 1000:
                break;
            default: //비정상응답
                print("ResultCode = " + resultCode);
                // Any other code shows the network notice with that code and skips the callback.
                confirmNetwork.GetComponent<NetworkInform>().ShowUnConnect(resultCode);
                break;
        }
        // Balances the ShowConnecting made at the start when the loading indicator was shown.
        if (isHideLoading == false)
            ShutdownConnecting();
    }

    /// <summary>
    /// Builds a request from alternating key/value strings and starts Transmission on the game URL.
    /// For example, {"item","5","count","2"} adds item=5 and count=2 next to userId. An odd-length
    /// array throws IndexOutOfRangeException at its last key.
    /// </summary>
    public void DirectTransmission(string[] dataFieldKeyAndVals, string protocolName, bool isHideLoading, BaseCallback callback)
    {
        Dictionary<string, string> dataField = GetBaseDataField();


        for (int i = 0; i < dataFieldKeyAndVals.Length; i += 2)
        {
            dataField.Add(dataFieldKeyAndVals[i], dataFieldKeyAndVals[i + 1]);
        }

        Dictionary<string, object> reqData = GetBaseReqData(protocolName, dataField);

        StartCoroutine(Transmission(reqData, false, isHideLoading, delegate (Dictionary<string, object> res)
            {
                callback(res);
            }));
    }

    //======================================================

    public static IEnumerator Transmission_Ingame(Dictionary<string, object> reqData, BaseCallback dataCallback)
    {
        #region ---- 서버 통신 ----
        // Static counterpart of Transmission. It always uses the game URL and builds its own MyAES
        // and headers, since no instance state is available. It shows a centred message instead of
        // the reconnect panel.
        string url = GameManager.Instance.newGameURL;

        MyAES myAes = new MyAES();

        byte[] byteData = Encoding.UTF8.GetBytes(myAes.EncryptRJ256(GameManager.Instance.iv, Prime31.Json.encode(reqData).ToString(), GameManager.Instance.iv));

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        WWW webSite = new WWW(url, byteData, headers);
        yield return webSite;
        if (webSite.error != null)
        {
            EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
            // Retries start at once, with no delay, and run on PlayManager.Instance because a
            // static method cannot start coroutines itself.
            PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
            yield break;
        }
        // 응답값이 옴
        if (string.IsNullOrEmpty(webSite.text))
        {
            EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
            PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
            yield break;
        }
        // 프로토콜값을 체크한다.
        Dictionary<string, object> resJson;
        try
        {
            string oriData = myAes.DecryptRJ256(GameManager.Instance.iv, webSite.text, GameManager.Instance.iv);
            resJson = (Prime31.Json.decode(oriData) as Dictionary<string, object>);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);
            EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
            PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
            yield break;
        }

        #endregion

        int resultCode = 0;
        object tempObj;
        if (resJson.TryGetValue("ResultCode", out tempObj) == true)
        {
            try
            {
                resultCode = int.Parse(tempObj.ToString());
            }
            catch (System.Exception e)
            {
                Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);
                EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
                PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
                yield break;
            }
        }
        else
        {
            EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
            PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
            yield break;
        }

        switch (resultCode)
        {
            case 100: //정상응답
                if (resJson.TryGetValue("Data", out tempObj) == true)
                {
                    try
                    {
                        dataCallback((tempObj as Dictionary<string, object>));
                    }
                    catch (System.Exception e)
                    {
                        // A callback exception shows the message and stops without resending.
                        Debug.LogError("Req = " + reqData.ToString() + "\nTransmisson Err = " + e);
                        EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
                        yield break;
                    }

                }
                else
                {
                    EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
                    PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, dataCallback));
                    yield break;
                }
                break;
            // Every code other than 100, including 700 to 702 and 1000, shows the message and ends
            // without calling back.
            default: //비정상응답
                print("ResultCode = " + resultCode);
                EventManager.Instance.ShowInformToScreenCenter(null, "서버에 연결이 되지 않습니다.", null);
                yield break;
        }
    }

    /// <summary>
    /// Unlike DirectTransmission, the data field holds only the caller's pairs, with no userId
    /// added.
    /// </summary>
    public static void DirectTransmission_Ingame(string[] dataFieldKeyAndVals, string protocolName, BaseCallback callback)
    {
        Dictionary<string, string> dataField = new Dictionary<string, string>();
        for (int i = 0; i < dataFieldKeyAndVals.Length; i += 2)
        {
            dataField.Add(dataFieldKeyAndVals[i], dataFieldKeyAndVals[i + 1]);
        }

        Dictionary<string, object> reqData = GetBaseReqData(protocolName, dataField);

        PlayManager.Instance.StartCoroutine(Transmission_Ingame(reqData, delegate (Dictionary<string, object> res)
        {
            callback(res);
        }));
    } 
}
