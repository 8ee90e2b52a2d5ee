/*
 * Forwards press and release on a party element to LobbyManager; a non-empty press string must
 * contain at least one "|" to split into its two parts.
 */
using System;
using UnityEngine;

public class PartyEventReceiver : MonoBehaviour
{
	private void OnPress(GameObject eventObj, string informStr)
	{
		if(LobbyManager.Instance == null || string.IsNullOrEmpty(informStr)) return;
		
		string[] informs = informStr.Split(new[] {"|"}, StringSplitOptions.None);
		LobbyManager.Instance.PressShowInform(eventObj, informs[0], informs[1]);
	}

	private void OnRelease(GameObject eventObj)
	{
		LobbyManager.Instance.ReleaseShowInform();
	}
}
