/*
 * Announces a newly obtained goddess. Show stores a callback, passes the id to getGoddessAction
 * and sets the name text. It also starts loading the goddess artwork and plays the goddess's
 * dialog; the window becomes visible only after that dialog finishes. The stored callback runs
 * whenever the window is disabled.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

public class GoddessGetWindow : SystemBackBase {
	public System.Action<int> getGoddessAction;
	
	public UILabel nameLabel;
	public UISprite illerSprite;
	
	System.Action _lobbyPopupCallback;
	
	void OnDestroy(){
		DestroyLink.Play(this);
	}
	
	void OnDisable()
	{
		base.OnDisable();
		
		// The callback is not cleared, so it runs again on every later disable until Show replaces
		// it.
		if(_lobbyPopupCallback != null){
			_lobbyPopupCallback.Invoke();
		}
	}
	
	public void Show(int id, System.Action callback){
		_lobbyPopupCallback = callback;
		
		if(getGoddessAction != null){
			getGoddessAction(id);
		}
		
		nameLabel.text = string.Format(Localization.Get("@GetGoddessMessage"), GoddessLobby.Instance.GetGoddessName(id));
		
		// The id is zero-padded to two digits, e.g. id 3 loads "GoddessIller03". The coroutine
		// runs on GameManager because this window stays inactive until the dialog ends, and an
		// inactive object cannot start coroutines.
		AssetBundleManager.LoadAsset<Texture2D>(string.Format("GoddessIller{0:00}",id), (tex)=>{
			GameManager.Instance.StartCoroutine(WaitLoadingAltasMaterial(tex));
		});
		
		DialogManager.GetManager().RunDialogs("GoddessConversation" + id, ()=>{
			gameObject.SetActive(true);
		});
	}
	
	IEnumerator WaitLoadingAltasMaterial(Texture2D tex)
	{
		// Waits frame by frame until the sprite's atlas and its material exist. Then it swaps in
		// the texture and turns the sprite off and on again so it is redrawn.
		while(illerSprite.atlas == null || illerSprite.atlas.spriteMaterial == null){
			yield return null;
		}
		
		illerSprite.atlas.spriteMaterial.mainTexture = tex;
		illerSprite.enabled = false;
		illerSprite.enabled = true;
	}
}
