/*
 * Implements the helper for play without a platform account. Login succeeds at once, the id comes
 * from the GuestId PlayerPrefs entry, and achievements, purchases and notifications do nothing.
 * Logout resets the stored login type and quits the app after half a second, the same way the Play
 * Games helper does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformGuest : IPlatformHelper
{
	private bool isShowConnecting = false;
	private Dictionary<string, string> productNames = new Dictionary<string, string>();
	private Dictionary<string, float> productDatas = new Dictionary<string, float>(); 
	
	public override string GetID()
	{
		// Returns an empty string when no GuestId has been saved.
		return PlayerPrefs.GetString("GuestId", string.Empty);
	}
	
	public override string GetEmail()
	{
		return "Guest";
	}
	
	public override void Initialize( MonoBehaviour go)
	{
		coroutineObj = go;
	}
	
	public override void OnShowAchievement()
	{
	}
	
	public override void Logout()
	{
		PlayerPrefs.SetInt("loginType", 0);
		Debug.Log("LoginType = " + PlayerPrefs.GetInt("loginType", 0));

		coroutineObj.StartCoroutine(WaitForLogout());
	}

	private IEnumerator WaitForLogout()
	{
		yield return new WaitForSeconds(0.5f);
		Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
		Application.Quit();
	}

	public override void ReportProgress(int index, double coutn)
	{
	}
	
	public override void Login(System.Action<bool, string, string, string> callback)
	{
		loginCallback = callback;

		// Reports success at once with an empty id and "guestLogin" in the email position, so
		// callers get no platform id from this helper.
		callback(true, string.Empty, "guestLogin", string.Empty);
	}
	
	public override bool IsGuest()
	{
		return true;
	}
	
	public void Exit()
	{
	}

	public override void EnablePurchaseEventListener()
	{
	}

	public override void DisablePurchaseEventListener()
	{
	}

	public override void InitProductNames()
	{
	}

	public override void SetProductNames(System.Action callback)
	{
	}

	public override void RequestBuy(bool needCheck, string productId)
	{
	}

	public override void RecoverBuy()
	{
	}

	public override OBROVELPrice GetPrice(string productId)
	{
		return new OBROVELPrice(0, "KRW", "\\");
	}

	public override void PostLocalNotification(string msg, int interval)
	{
	}

	public override void CancelAllLocalNotifications()
	{
	}
}
