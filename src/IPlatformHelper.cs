/*
 * Defines the platform hooks for login, achievements, purchases, prices and local notifications.
 * Every hook has a do-nothing or empty default, so a subclass overrides only what its platform
 * supports. Call Initialize first, because subclasses keep the MonoBehaviour it receives and use
 * it to run coroutines.
 */
using UnityEngine;

public abstract class IPlatformHelper
{
	protected MonoBehaviour coroutineObj;
	/// <summary>
	/// Subclasses store the callback passed to Login here and call it once sign-in finishes. The
	/// three strings carry a user id, an email-position value and error text.
	/// </summary>
	protected System.Action<bool, string, string, string> loginCallback;//bool is Success;

	public virtual string GetID() 
	{
		return string.Empty;
	}
	
	public virtual string GetEmail()
	{
		return string.Empty;
	}
	
	public virtual void Initialize( MonoBehaviour mb)
	{
	}
	
	public virtual void OnShowAchievement()
	{
	}
	
	public virtual void ReportProgress(int index, double progress) 
	{
	}
	
	public virtual void Login(System.Action<bool, string, string, string> callback)
	{
	}

	public virtual void Logout()
	{
	}

	public virtual bool IsGuest()
	{
		return false;
	}

	public virtual void EnablePurchaseEventListener()
	{
	}

	public virtual void DisablePurchaseEventListener()
	{
	}

	public virtual void InitProductNames()
	{
	}

	public virtual void SetProductNames(System.Action callback)
	{
	}

	public virtual void RequestBuy(bool needCheck, string productId)
	{
	}

	public virtual void RecoverBuy()
	{
	}

	public virtual OBROVELPrice GetPrice(string productId)
	{
		return new OBROVELPrice(0, "KRW", "\\");
	}

	public static string GetStoreUrl()
	{
		return "https://play.google.com/store/apps/details?id=com.IxriLor.HRDefence&hl=ko";
	}

	public virtual void PostLocalNotification(string msg, int interval)
	{
	}

	public virtual void CancelAllLocalNotifications()
	{
	}
}
