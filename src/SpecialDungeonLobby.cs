/*
 * Lobby stage for the special dungeon screen. Init sets the singleton and takes the window from
 * LobbyManager.scene_SpecialDungeon, Enter and Leave show and hide that window, and
 * SetGuerrillaShopState passes its flag straight to it.
 */
using UnityEngine;

public class SpecialDungeonLobby : LobbyStage
{
    private static SpecialDungeonLobby _instance;

    public SpecialDungeonWindow dungeonWindow;

    public override void OnDestroy()
    {
        _instance = null;

        DestroyLink.Play(this);
    }

    public override void Init()
    {
        _instance = this;
        dungeonWindow = null;
        dungeonWindow = LobbyManager.Instance.scene_SpecialDungeon;
    }

    public override void Enter()
    {
        dungeonWindow.gameObject.SetActive(true);
    }

    public override void Leave()
    {
        dungeonWindow.gameObject.SetActive(false);
    }

    public override void Update()
    {
        
    }

    public void SetGuerrillaShopState(bool isEnable)
    {
        dungeonWindow.SetGuerrillaShopState(isEnable);
    }

    public static SpecialDungeonLobby Instance
    {
        get { return _instance; }
    }
}
