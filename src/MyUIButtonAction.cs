using UnityEngine;

/// <summary>
/// Pressed look of a button or tab: NGUI sends OnPress while it is touched, and tab owners call it
/// to hold the chosen tab down. Pressed shows the sprite's "_P" variant, released the plain one.
/// </summary>
public class MyUIButtonAction : MonoBehaviour
{
	public void OnPress(bool isPressed)
	{
		UISprite sp = GetComponentInChildren<UISprite>();
		if (sp == null)
			return;

		string baseName = sp.spriteName.Replace("_P", string.Empty);
		sp.spriteName = isPressed ? baseName + "_P" : baseName;
	}
}
