// Stand-in for the receiver of the game's Android billing plug-in (CALVITIAAndroidPluginReceiver):
// holds the eight static events through which the plug-in answers (see CALVITIAAndroidPlugin).
using System;
using System.Collections.Generic;
using Prime31;

public class CALVITIAAndroidPluginReceiver
{
	static CALVITIAAndroidPluginReceiver instance;

	public static CALVITIAAndroidPluginReceiver Instance
	{
		get
		{
			if (instance == null)
				instance = new CALVITIAAndroidPluginReceiver();
			return instance;
		}
	}

	public static Action<string> iabSetupSuccessEvent;
	public static Action<string> iabSetupFailEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySuccessEvent;
	public static Action<string> queryInventoryFailEvent;
	public static Action<GooglePurchase> purchaseSuccessEvent;
	public static Action<string> purchaseFailEvent;
	public static Action<GooglePurchase> consumeSuccessEvent;
	public static Action<string> consumeFailEvent;

	internal static void Raise(Action<string> handler, string msg)
	{
		if (handler != null)
			handler(msg);
	}
}
