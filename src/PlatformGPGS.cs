/*
 * Implements the helper for Android, with Google Play Games sign-in and achievements, a Firebase
 * sign-in, and billing and local notifications through CALVITIAAndroidPlugin. Login authenticates,
 * waits for an ID token, reads the user id from it, signs into Firebase with the server auth code,
 * then reports through the stored login callback. A purchase success event consumes the item, and
 * the consume success event sends the receipt to the server to grant it; RecoverBuy reruns the
 * consume step for anything still owned. Billing events arrive only between
 * EnablePurchaseEventListener and DisablePurchaseEventListener.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using JWT;
using Firebase.Auth;

public class PlatformGPGS : IPlatformHelper
{
	/// <summary>
	/// productIds, productPrices and priceCurrencys are parallel lists filled together by
	/// SetProductNames, so index i of each describes the same product.
	/// </summary>
	private List<string> productIds;
	private List<float> productPrices;
	private string[] achievements;
	
	private PlayGamesPlatform playGamePlatform;
	private string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		
	List<string> priceCurrencys = new List<string>();
	
	public override string GetID()
	{
		if (playGamePlatform != null)
		{
			return playGamePlatform.GetServerAuthCode();
		}
		return string.Empty;
	}
	
	public override string GetEmail()
	{
		if (playGamePlatform != null)
		{
			return playGamePlatform.GetUserEmail();
		}
		return string.Empty;
	}
	
	public override void Initialize ( MonoBehaviour go)
	{
		coroutineObj = go;

		bool isByPass = false;
		
		// The client requests saved games, the email, a server auth code and an ID token. The auth
		// code later builds the Firebase credential, and the ID token supplies the user id.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.RequestEmail()
			.RequestServerAuthCode(false)
			.RequestIdToken()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);


		PlayGamesPlatform.DebugLogEnabled = isByPass;
		
		playGamePlatform = PlayGamesPlatform.Activate();
		
		achievements = new string[]
		{
			"YOUR_ACHIEVEMENT_ID_01",
			"YOUR_ACHIEVEMENT_ID_02",
			"YOUR_ACHIEVEMENT_ID_03",
			"YOUR_ACHIEVEMENT_ID_04",
			"YOUR_ACHIEVEMENT_ID_05",
			"YOUR_ACHIEVEMENT_ID_06",
			
			"YOUR_ACHIEVEMENT_ID_07",
			"YOUR_ACHIEVEMENT_ID_08",
			"YOUR_ACHIEVEMENT_ID_09",
			"YOUR_ACHIEVEMENT_ID_10",
			"YOUR_ACHIEVEMENT_ID_11",
			"YOUR_ACHIEVEMENT_ID_12",
			"YOUR_ACHIEVEMENT_ID_13",
			"YOUR_ACHIEVEMENT_ID_14",
			"YOUR_ACHIEVEMENT_ID_15",
			"YOUR_ACHIEVEMENT_ID_16",
			"YOUR_ACHIEVEMENT_ID_17",
			"YOUR_ACHIEVEMENT_ID_18",
			"YOUR_ACHIEVEMENT_ID_19"
		};

		CALVITIAAndroidPlugin.Initialize(publicKey, isByPass); 
		CALVITIAAndroidPluginReceiver recv = CALVITIAAndroidPluginReceiver.Instance;
	}
	
	public override void OnShowAchievement()
	{
		// A NotAuthorized result means the player is no longer signed in; Logout then quits the
		// app.
		playGamePlatform.ShowAchievementsUI((status) =>
       {
			if (status == UIStatus.NotAuthorized)
			{
				Logout();
			}
		});
	}

	public override void Logout()
	{
		PlayerPrefs.SetInt("loginType", 0);
		Debug.Log("LoginType = " + PlayerPrefs.GetInt("loginType", 0));
		playGamePlatform.SignOut();

		// Quitting happens in a coroutine half a second later, so the sign-out and the loginType
		// reset to 0 are issued first.
		coroutineObj.StartCoroutine(WaitForLogout());
	}

	private IEnumerator WaitForLogout()
	{
		yield return new WaitForSeconds(0.5f);
		Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
		Application.Quit();
	}
	
	
	public override void ReportProgress(int index, double progress)
	{
		if (index >= achievements.Length)
		{
			return;
		}
		
		playGamePlatform.ReportProgress(achievements[index], progress, (success) => 
		{
		});
	}
	
	public override void Login(System.Action<bool, string, string, string> callback)
	{
		loginCallback = callback;

		if (playGamePlatform != null)
		{
			playGamePlatform.SignOut();
		}
		
		if (!playGamePlatform.localUser.authenticated)
		{
			playGamePlatform.localUser.Authenticate(GPGSLoginCallback);
		}
	}
	
	private void GPGSLoginCallback(bool success)
	{
		if (success)
		{
			coroutineObj.StartCoroutine(WaitGetAccessToken());
		}
		else
		{
			// On failure the player is sent to the Play Games app's store page, and the login
			// callback gets false with empty strings.
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.google.android.play.games&hl=ko");
			loginCallback(false, string.Empty, string.Empty, string.Empty);
		}
	}
	
	private IEnumerator WaitGetAccessToken()
	{
		// The ID token can arrive after authentication succeeds, so this polls once per frame
		// until it is non-empty.
		while (string.IsNullOrEmpty(playGamePlatform.GetIdToken()))
		{
			yield return null;
		}

		string idToken = playGamePlatform.GetIdToken();
		Debug.Log("PlayGamesPlatform idToken received");
		
		string secretKey = "YOUR_SECRET_KEY";
		
		string uid = string.Empty;
		string errStr = string.Empty;
		try
		{
			// The ID token is a JWT: its second dot-separated part is the base64url-encoded JSON
			// payload, and that payload's "sub" claim becomes the uid.
			var parts = idToken.Split('.');
			var payload = parts[1];
			
			var payloadJson = Encoding.UTF8.GetString(JsonWebToken.Base64UrlDecode(payload));
			
			Debug.Log(payloadJson);
		
			Dictionary<string, object> dic = Json.decode(payloadJson) as Dictionary<string, object>;
			uid = dic["sub"].ToString();
		}
		catch (Exception ex)
		{
			// Any parse failure leaves uid empty and puts the exception text in errStr; the
			// callback below is still called with true.
			errStr = "Err! inform="+ex;
			Debug.Log("Err! inform="+ex);
		}
		
		string email = playGamePlatform.GetUserEmail();
		string authCode = playGamePlatform.GetServerAuthCode();
		
		// The Firebase sign-in runs asynchronously and its outcome is only logged, so the login
		// callback fires without waiting for it.
		connectFirebase(authCode);

		loginCallback(true, uid, email, errStr);
	}

	public void connectFirebase(string _authCode) {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;

        Credential credential = PlayGamesAuthProvider.GetCredential(_authCode);

        // The continuation runs when the task completes, after connectFirebase has returned. A
        // canceled or faulted task ends with an error log.
        auth.SignInWithCredentialAsync(credential).ContinueWith(task => {

            if (task.IsCanceled) {
                Debug.LogError("SignInWithCredentialAsync was canceled.");
                return;
            } else if (task.IsFaulted) {
                Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            Firebase.Auth.FirebaseUser userFirebase = task.Result;

            Debug.LogFormat("User signed in successfully: {0} ({1})",
                    userFirebase.DisplayName, userFirebase.UserId);

            Firebase.Auth.FirebaseUser firebaseAanonymousUser = auth.CurrentUser;
            string firebaseUserId = null;

            if (firebaseAanonymousUser != null)
            {
                firebaseUserId = firebaseAanonymousUser.UserId;
            }

            Debug.Log("firebaseUserId = " + firebaseUserId);
        });
        
    }

	public void GetProfile(MySprite sprite)
	{
		Texture2D texture = playGamePlatform.localUser.image;
		// Nothing changes until the player's avatar texture has loaded. Then the sprite takes its
		// size from the texture and is re-initialized through Awake.
		if (texture == null)
		{
			return;
		}
		sprite.spriteMaterial.mainTexture = texture;
		sprite.spriteSize.x = sprite.spriteMaterial.mainTexture.width;
		sprite.spriteSize.y = sprite.spriteMaterial.mainTexture.height;
		sprite.Awake();
	}

	public override void EnablePurchaseEventListener()
	{
		// Each handler added here must be removed in DisablePurchaseEventListener with the same
		// method. Enabling twice without disabling would attach it again, and each event would
		// then be handled twice.
		CALVITIAAndroidPluginReceiver.iabSetupSuccessEvent += IABSetupSuccessEvent;
		CALVITIAAndroidPluginReceiver.iabSetupFailEvent += IABSetupFailEvent;
		// billing
		CALVITIAAndroidPluginReceiver.queryInventorySuccessEvent += QueryInventorySuccessEvent;
		CALVITIAAndroidPluginReceiver.queryInventoryFailEvent += QueryInventoryFailEvent;

		CALVITIAAndroidPluginReceiver.purchaseSuccessEvent += PurchaseSuccessEvent;
		CALVITIAAndroidPluginReceiver.purchaseFailEvent += PurchaseFailEvent;
		CALVITIAAndroidPluginReceiver.consumeSuccessEvent += ConsumeSuccessEvent;
		CALVITIAAndroidPluginReceiver.consumeFailEvent += ConsumeFailEvent;
	}

	public override void DisablePurchaseEventListener()
	{
		CALVITIAAndroidPluginReceiver.iabSetupSuccessEvent -= IABSetupSuccessEvent;
		CALVITIAAndroidPluginReceiver.iabSetupFailEvent -= IABSetupFailEvent;
		// billing
		CALVITIAAndroidPluginReceiver.queryInventorySuccessEvent -= QueryInventorySuccessEvent;
		CALVITIAAndroidPluginReceiver.queryInventoryFailEvent -= QueryInventoryFailEvent;

		CALVITIAAndroidPluginReceiver.purchaseSuccessEvent -= PurchaseSuccessEvent;
		CALVITIAAndroidPluginReceiver.purchaseFailEvent -= PurchaseFailEvent;
		CALVITIAAndroidPluginReceiver.consumeSuccessEvent -= ConsumeSuccessEvent;
		CALVITIAAndroidPluginReceiver.consumeFailEvent -= ConsumeFailEvent;
	}

	public override void InitProductNames()
	{
		SetProductNames(null);
	}

	public override void SetProductNames(System.Action callback)
	{
		// The product table loads only once; later calls find productIds set and run the callback
		// at once.
		if (productIds == null)
		{
			AssetBundles.AssetBundleManager.LoadAsset<TextAsset>("IAB_Products", delegate(TextAsset datas) 
			{
				// Each line is id,price. A line "p1",1200 yields id p1 with the quotes removed and
				// price 1200. Lines of one character or less, such as a lone carriage return, are
				// skipped.
				string[] lines = datas.text.Split(new char[] { '\n' }, System.StringSplitOptions.None);
				
				productIds = new List<string>();
				productPrices = new List<float>();
				priceCurrencys = new List<string>();
				for (int i = 0; i < lines.Length; ++i)
				{
					if (lines[i].Length <= 1)
						continue;

					var values = lines[i].Split(new char[] { ',' });
					productIds.Add(values[0].Replace("\"", string.Empty));
					productPrices.Add(float.Parse(values[1]));
					priceCurrencys.Add("\\");
				}
				
				if (callback != null)
					callback();
			});
		}
		else
		{
			if (callback != null)
				callback();
		}
	}

	public override void RequestBuy(bool needCheck, string productId)
	{
		if (needCheck)
		{
			// The check passes RequestBuy itself as the reply callback, so the server's answer
			// re-enters this method with the flag and product id it supplies.
			ConnectServer.Instance.WaitCheckBuy(productId, RequestBuy);
		}
		else
		{
			CALVITIAAndroidPlugin.PurchaseProduct(productId);
		}
	}

	public override void RecoverBuy()
	{
		// Waits for the product list, then queries the inventory for every known product.
		// QueryInventorySuccessEvent consumes whatever is still owned.
		SetProductNames(() => CALVITIAAndroidPlugin.QueryInventory(productIds.ToArray()));
	}

	//event handlers
	void IABSetupSuccessEvent(string msg)
	{
	}


	void IABSetupFailEvent(string msg)
	{
		Debug.LogError("billingNotSupportedEvent: " + msg);
	}


	void QueryInventorySuccessEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Utils.logObject( purchases );

		Utils.logObject( skus );
		if (purchases.Count > 0)
		{
			string[] data = new string[purchases.Count];
			for (int i = 0; i < purchases.Count; ++i)
			{
				data[i] = purchases[i].productId;
			}

			CALVITIAAndroidPlugin.ConsumeProducts(data);
		}

	}


	void QueryInventoryFailEvent(string msg)
	{
		Debug.LogError("queryInventoryFailedEvent: " + msg);
	}


	void PurchaseSuccessEvent(GooglePurchase purchase)
	{
		// A purchase is consumed right away, and the item is granted only once that consume
		// succeeds.
		CALVITIAAndroidPlugin.ConsumeProduct(purchase.productId);

		Debug.Log(purchase.ToString());


		ConnectServer.Instance.WaitSendPurchaseLog("pSe: " + purchase.LogStr());
		// Entries are prepended to the logData string in PlayerPrefs, so the newest text comes
		// first and the length cap trims from the end, keeping about 2000 characters.
		var log = new StringBuilder(PlayerPrefs.GetString("logData", string.Empty));
		log.Insert(0, "\npurchaseSucceededEvent: " + purchase);

		if (log.Length > 2000)
		{
			log = log.Remove(2000, log.Length - 2001);
		}
		
		PlayerPrefs.SetString("logData", log.ToString());
	}


	void PurchaseFailEvent(string error)
	{
		Debug.LogError("purchaseFailedEvent: " + error);

		var log = new StringBuilder(PlayerPrefs.GetString("logData", string.Empty));
		log.Insert(0, "\npurchaseFailedEvent: " + error);

		if (log.Length > 2000)
		{
			log = log.Remove(2000, log.Length - 2001);
		}
		
		PlayerPrefs.SetString("logData", log.ToString());
	}


	void ConsumeSuccessEvent(GooglePurchase purchase)
	{
		ConnectServer.Instance.WaitSendPurchaseLog("cpSe: " + purchase.LogStr());
		var log = new StringBuilder(PlayerPrefs.GetString("logData", string.Empty));
		log.Insert(0, "\nconsumePurchaseSucceededEvent: " + purchase);

		if (log.Length > 2000)
		{
			log = log.Remove(2000, log.Length - 2001);
		}
		PlayerPrefs.SetString("logData", log.ToString());

		// Receipt fields go to the server in this order: order id, package name, product id,
		// purchase time, purchase state as an int, purchase token, signature.
		string[] productInfo = new string[]{purchase.orderId, purchase.packageName, purchase.productId, purchase.purchaseTime.ToString(), ((int)purchase.purchaseState).ToString(), purchase.purchaseToken, purchase.signature};
		ConnectServer.Instance.WaitCheckReceiptAndProvideItem(productInfo);
	}

	void ConsumeFailEvent(string error)
	{
		// Consume failures are only logged, to the server and locally; no item is provided.
		ConnectServer.Instance.WaitSendPurchaseLog("cpFe: " + error);

		var log = new StringBuilder(PlayerPrefs.GetString("logData", string.Empty));
		log.Insert(0, "\nconsumePurchaseFailedEvent: " + error);

		if (log.Length > 2000)
		{
			log = log.Remove(2000, log.Length - 2001);
		}

		PlayerPrefs.SetString("logData", log.ToString());
	}

	public override OBROVELPrice GetPrice(string productId)
	{
		// productIds is filled only by SetProductNames, so prices are available once that load has
		// finished. An unknown id returns a zero price with the default currency strings.
		for (int i = 0; i < productIds.Count; ++i)
		{
			if (productIds[i].Equals(productId))
			{
				return new OBROVELPrice(productPrices[i], priceCurrencys[i], priceCurrencys[i]);
			}
		}

		return new OBROVELPrice(0, "KRW", "\\");
	}
	
	public override void PostLocalNotification(string msg, int interval)
	{
		CALVITIAAndroidPlugin.PostLocalNotification(msg, interval);
	}

	public override void CancelAllLocalNotifications()
	{
		CALVITIAAndroidPlugin.CancelAllLocalNotifications();
	}
}
