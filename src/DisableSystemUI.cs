using UnityEngine;

/// <summary>
/// Keeps Android's navigation and status bars hidden (immersive sticky mode), as the game fills
/// the whole screen. Initial takes the Unity activity once after login; DisableNavUI sets the
/// flags again, since the system shows the bars on resume and after the keyboard closes.
/// </summary>
public static class DisableSystemUI
{
	// android.view.View.SYSTEM_UI_FLAG_* values.
	private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100;
	private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
	private const int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;
	private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200;
	private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400;
	private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;

	private static AndroidJavaObject _activity;

	public static void Initial()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		DisableNavUI();
	}

	public static void DisableNavUI()
	{
		// Nothing to hide before Initial has found the activity.
		if (_activity == null)
			return;

		AndroidJavaObject decorView = _activity.Call<AndroidJavaObject>("getWindow").Call<AndroidJavaObject>("getDecorView");
		decorView.Call("setSystemUiVisibility",
			SYSTEM_UI_FLAG_LAYOUT_STABLE | SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN
			| SYSTEM_UI_FLAG_HIDE_NAVIGATION | SYSTEM_UI_FLAG_FULLSCREEN | SYSTEM_UI_FLAG_IMMERSIVE_STICKY);
	}
}
