/*
 * Puts a platform helper, chosen by the player's login type, behind a singleton that is created
 * when first needed and survives scene loads. Init must run first. It picks the helper (unknown
 * types get the same helper as guest), hands it this component, marks the manager initialized, and
 * enables purchase events. Later calls go through IsInitialized, which logs and makes them return
 * without acting until Init has run. GetPrice returns a zero-price default instead, and
 * GetStoreUrl uses a static helper member, so it works without Init.
 */
using System;
using UnityEngine;

public class OBROVELPlatformManager : MonoBehaviour
{
    private static OBROVELPlatformManager instance = null;
    /// <summary>
    /// Logs a message on every read that finds the manager not initialized.
    /// </summary>
    private bool IsInitialized
    {
        get
        {
            if (!isInitialized)
            {
                Debug.Log("OBROVELPlatformManager is not initialized!!");
            }
            return isInitialized;
        }
    }
    public static OBROVELPlatformManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("OBROVELPlatformManager");

                if (obj == null)
                {
                    obj = new GameObject("OBROVELPlatformManager");
                    obj.AddComponent<OBROVELPlatformManager>();

                    DontDestroyOnLoad(obj);
                }

                instance = obj.GetComponent<OBROVELPlatformManager>();
            }

            return instance;
        }
    }

    private IPlatformHelper helper;
    private bool isInitialized = false;

    public void Init()
    {
        switch (PlayerData.Instance.userLoginType)
        {
            case UserLoginType.google:
                helper = new PlatformGPGS();
                break;

            case UserLoginType.gamecenter:
                helper = new PlatformGameCenter();
                break;

            case UserLoginType.guest:
                helper = new PlatformGuest();
                break;

            // 미로그인 유저
            default:
                helper = new PlatformGuest();
                break;
        }

        // The helper is initialized before the flag is set, and the purchase listener is enabled
        // only after both.
        helper.Initialize(this);

        isInitialized = true;

        helper.EnablePurchaseEventListener();
    }

    public void OnShowAchievement()
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.OnShowAchievement();
    }

    public void ReportProgress(int index, double progress)
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.ReportProgress(index, progress);
    }

    public void Login(Action<bool, string, string, string> callback)
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.Login(callback);
    }

    public void Logout()
    {
        // The saved login type is reset before the initialization check, so it is reset even when
        // no helper exists.
        PlayerPrefs.SetInt("loginType", 0);
        if (!IsInitialized)
        {
            return;
        }
        helper.Logout();
    }

    public bool IsGuest()
    {
        // Reads the field rather than the property, so this check does not log.
        if (!isInitialized)
        {
            return false;
        }
        return helper.IsGuest();
    }

    #region Purchase Request
    /// <summary>
    /// Disabling the component turns off the helper's purchase listener, provided Init ran.
    /// </summary>
    void OnDisable()
    {
        if (!IsInitialized)
        {
            return;
        }

        helper.DisablePurchaseEventListener();
    }

    public void InitProductNames()
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.InitProductNames();
    }
    
    public void SetProductNames(Action callback)
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.SetProductNames(callback);
    }

    public void RequestBuy(bool needCheck, string productId)
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.RequestBuy(needCheck, productId);
    }

    public void RecoverBuy()
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.RecoverBuy();
    }

    public OBROVELPrice GetPrice(string productId)
    {
        // Before Init, callers get a zero price in KRW rather than a call to a missing helper.
        if (!IsInitialized)
            return new OBROVELPrice(0.0f, "KRW", "\\");

        return helper.GetPrice(productId);
    }
    #endregion

    public string GetStoreUrl()
    {
        return IPlatformHelper.GetStoreUrl();
    }

    public void PostLocalNotification(string msg, int interval)
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.PostLocalNotification(msg, interval);
    }


    public void CancelAllLocalNotifications()
    {
        if (!IsInitialized)
        {
            return;
        }
        helper.CancelAllLocalNotifications();
    }
}

/// <summary>
/// A plain price holder whose constructor defaults give a zero price in KRW.
/// </summary>
public class OBROVELPrice
{
    public float price;
    public string currency = "KRW";
    public string currencySymbol = "\\";

	public OBROVELPrice(float price = 0.0f, string currency = "KRW", string currencySymbol = "\\")
	{
        this.currency = currency;
        this.price = price;
        this.currencySymbol = currencySymbol;
	}
}
