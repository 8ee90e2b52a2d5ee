/*
 * Lobby stage for the guerrilla shop. Unlike the other stages, it builds its window in Init from a
 * Resources prefab and then registers that window on LobbyManager.
 */
using UnityEngine;

public class GuerrillaShopLobby : LobbyStage
{
	private static GuerrillaShopLobby _instance = null;
	public static GuerrillaShopLobby Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public GuerrillaShopWindow shopWindow;
	
	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}

	public override void Init()
	{
		_instance = this;
		
		GameObject obj = Object.Instantiate(Resources.Load("Lobby/Prefabs/GuerrillaShop/Scene_GuerrillaShop")) as GameObject;
		
		// The window is parented under the "Anchor" child of rootTf. Its local position and scale
		// are then reset, so it sits at the anchor origin at unit scale.
		obj.transform.parent = LobbyManager.Instance.rootTf.Find("Anchor").transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		shopWindow = obj.GetComponent<GuerrillaShopWindow>();
		LobbyManager.Instance.scene_GuerrillaShop = shopWindow;
		
		shopWindow.gameObject.SetActive(false);
	}
	
	public override void Enter()
	{
		shopWindow.gameObject.SetActive(true);
	}
	
	public override void Leave()
	{
		// OnClose runs while the window is still active, before it is hidden.
		shopWindow.OnClose();
		shopWindow.gameObject.SetActive(false);
	}

	public override void Update()
	{
	}
}
