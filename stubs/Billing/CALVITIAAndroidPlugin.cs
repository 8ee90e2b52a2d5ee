// Stand-in for the game's Android billing/notification plug-in (CALVITIAAndroidPlugin, a Java
// bridge to Google Play billing). No store exists here: billing sets up, but every purchase
// attempt ends unpaid through purchaseFailEvent. Only a test's own call (TestDeliverPurchase)
// delivers a purchase; it is then owned until consumed. Local notifications are kept and do nothing.
using System.Collections.Generic;
using Prime31;

public static class CALVITIAAndroidPlugin
{
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static readonly List<KeyValuePair<string, int>> notifications = new List<KeyValuePair<string, int>>();

	public static bool IsInitialized { get; private set; }

	// The posted local notifications (message, seconds from posting), kept for a test to look at.
	public static IList<KeyValuePair<string, int>> LocalNotifications { get { return notifications.AsReadOnly(); } }

	public static void Initialize(string publicKey, bool isByPass)
	{
		IsInitialized = true;
		CALVITIAAndroidPluginReceiver.Raise(CALVITIAAndroidPluginReceiver.iabSetupSuccessEvent, "billing set up (stand-in, no store)");
	}

	public static void PurchaseProduct(string productId)
	{
		CALVITIAAndroidPluginReceiver.Raise(CALVITIAAndroidPluginReceiver.purchaseFailEvent, "unpaid: no store here (" + productId + ")");
	}

	// For tests only: delivers a purchase as the store would after a paid purchase.
	public static void TestDeliverPurchase(GooglePurchase purchase)
	{
		owned.Add(purchase);
		var handler = CALVITIAAndroidPluginReceiver.purchaseSuccessEvent;
		if (handler != null)
			handler(purchase);
	}

	public static void ConsumeProduct(string productId)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == productId);
		if (purchase == null)
		{
			CALVITIAAndroidPluginReceiver.Raise(CALVITIAAndroidPluginReceiver.consumeFailEvent, "not owned: " + productId);
			return;
		}
		owned.Remove(purchase);
		var handler = CALVITIAAndroidPluginReceiver.consumeSuccessEvent;
		if (handler != null)
			handler(purchase);
	}

	public static void ConsumeProducts(string[] productIds)
	{
		foreach (string id in productIds)
			ConsumeProduct(id);
	}

	public static void QueryInventory(string[] productIds)
	{
		var skus = new List<GoogleSkuInfo>();
		foreach (string id in productIds)
			skus.Add(new GoogleSkuInfo { productId = id });
		var handler = CALVITIAAndroidPluginReceiver.queryInventorySuccessEvent;
		if (handler != null)
			handler(new List<GooglePurchase>(owned), skus);
	}

	public static void PostLocalNotification(string msg, int interval)
	{
		notifications.Add(new KeyValuePair<string, int>(msg, interval));
	}

	public static void CancelAllLocalNotifications()
	{
		notifications.Clear();
	}
}
