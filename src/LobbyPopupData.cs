/*
 * Pairs a lobby popup type with an untyped payload that readers cast according to the type.
 */
using UnityEngine;

public class LobbyPopupData
{
	public LobbyPopupType type;
	public object dataObj;

	public LobbyPopupData(LobbyPopupType type_, object dataObj_)
	{
		type = type_;
		dataObj = dataObj_;
	}
}
