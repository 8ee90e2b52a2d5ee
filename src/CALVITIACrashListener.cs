/*
 * Sends error, exception and assert log messages to a remote crash-log endpoint, but only after
 * Initialize has run. A singleton that is created when first needed subscribes to Unity's log
 * callback in Awake. Initialize must then be called: it builds the device-info prefix and sets the
 * flag the handler checks. Each qualifying message is checked against a short history kept in
 * PlayerPrefs, skipped if already present, prefixed with device info and player id, and posted by
 * a coroutine.
 */
using UnityEngine;
using System.Collections;
using TaldaNix;
using Prime31;

public class CALVITIACrashListener : MonoBehaviour
{
    /// <summary>
    /// Cap on the stored error history. When an add brings the count to 21, the oldest entry is
    /// removed, so at most 20 remain.
    /// </summary>
    private const int MAX_SAVE_LOG = 20;

    private string thisCachedSystemInfo;
    private bool isInit;

    private static CALVITIACrashListener thisInstance = null;
    public static CALVITIACrashListener Instance
    {
        get
        {
            // The getter first looks for a scene object by name. Only when none exists does it
            // create one and mark it to survive scene loads.
            if (thisInstance == null) 
            {
                GameObject obj = GameObject.Find("CALVITIACrashListener");
                if (obj == null)
                {
                    obj = new GameObject("CALVITIACrashListener");
                    obj.AddComponent<CALVITIACrashListener>();

                    DontDestroyOnLoad(obj);
                }
                thisInstance = obj.GetComponent<CALVITIACrashListener>();

            }

            return thisInstance;
        }
    }

    void Awake ()
    { 
        // Application.logMessageReceived is a static event, so the handler added here is removed
        // again in OnDestroy.
        Application.logMessageReceived += LogMessageHandler;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= LogMessageHandler;
    }

    public void Initialize()
    {
        thisCachedSystemInfo = "" + SystemInfo.deviceModel + ", " + SystemInfo.deviceName + ", " + SystemInfo.deviceType + ", " + SystemInfo.deviceUniqueIdentifier;
        isInit = true;
    }

    /// <summary>
    /// Until Initialize sets isInit, every message is ignored. Warnings and plain logs reach the
    /// default case and return, so only asserts, exceptions and errors go further.
    /// </summary>
    public void LogMessageHandler(string contents, string stackTrace, LogType logType)
    {
        if (!isInit)
        {
            return;
        }

        string sendMessage = string.Empty;
        switch (logType)
        {
            case LogType.Assert:
            case LogType.Exception:
            case LogType.Error:
                // Errors logged before player data and its id exist are neither stored nor sent.
                if (PlayerData.Instance == null || PlayerData.Instance.privateID == null)
                {
                    return;
                }
                System.Text.StringBuilder errorLogStr = new System.Text.StringBuilder().Append(" Vers:").Append(PlayerData.Instance.myVersion).Append("\nlog contents : ").Append(contents).Append("\n").Append("stackTrace : ").Append(stackTrace).Append("\n");
                sendMessage = errorLogStr.ToString();
                // 저장해서 오류가 쌓이지 않게 조치하는부분.
                JsonArray jarrErrorLog = Json.decode(PlayerPrefs.GetString ("Log_Error", string.Empty)) as JsonArray;
                if (jarrErrorLog == null)
                    jarrErrorLog = new JsonArray();

                // The text compared here has no device prefix yet, so an identical error is sent
                // once and then skipped for as long as it stays in the 20-entry history.
                if (jarrErrorLog.Contains(sendMessage))
                    return;

                jarrErrorLog.Add (sendMessage);

                if (jarrErrorLog.Count > MAX_SAVE_LOG)
                    jarrErrorLog.RemoveAt(0);

                // Saving before the send records the message even if the upload later fails.
                PlayerPrefs.SetString ("Log_Error", jarrErrorLog.ToString ());

                if (PlayerData.Instance.privateID == null)
                {
                    PlayerData.Instance.privateID = string.Empty;
                }                
                // The device info and pID are inserted only after saving, so the stored history
                // holds version, contents and stack trace only.
                errorLogStr.Insert(0, thisCachedSystemInfo + " pID:" + PlayerData.Instance.privateID);
                sendMessage = errorLogStr.ToString();
                break;
            default:
            return;
        }

        StartCoroutine(SendCrashLog(sendMessage));
    }   

    /// <summary>
    /// Posts the text as form field "mes" to crash_log.php under GameManager's log server URL. The
    /// response is awaited but not read, and the using block disposes the request.
    /// </summary>
    IEnumerator SendCrashLog(string log)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("mes", log);

        string api = GameManager.Instance.logServerURL + "crash_log.php";
        using (WWW www = new WWW(api, sendData))
        {
            yield return www;
        }
    }
}
