/*
 * Lobby stage for the abyss screen. Init registers the static instance and, in the Lobby scene
 * only, takes the window from LobbyManager and hides it; Enter and Leave then show and hide that
 * window.
 */
using UnityEngine;

public class AbyssLobby : LobbyStage {

    public AbyssWindow abyssWindow;

    static AbyssLobby _instance = null;

    public static AbyssLobby Instance
    {
        get
        {
            return _instance;
        }
    }

    public override void OnDestroy()
    {
        _instance = null;
		DestroyLink.Play(this);
    }

    public override void Init()
	{
        _instance = this;

        // Outside the Lobby scene Instance is still set but abyssWindow is not, so Enter and Leave
        // must not be called there.
        if (!TaldaNix.TaldaNixManager.IsScene("Lobby"))
            return;

        abyssWindow = LobbyManager.Instance.scene_Abyss;
        abyssWindow.gameObject.SetActive(false);
    }
    
    public override void Enter() {
        abyssWindow.gameObject.SetActive(true);
    }

    public override void Leave()
    {
        abyssWindow.gameObject.SetActive(false);
    }

    public override void Update() {

    }

    /// <summary>
    /// Formats a byte as two uppercase hex digits, padding single digits; for example, 10 gives 0A.
    /// </summary>
    string Byte2Hex(byte value)
    {
        string tempHex = string.Format("{0:X}", value);
        if (tempHex.Length < 2)
        {
            tempHex = "0" + tempHex;
        }

        return tempHex;
    }
}
