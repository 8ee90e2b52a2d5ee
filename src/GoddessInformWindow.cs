/*
 * Shows one goddess's details: name, level, an exp bar, her five-slot ability row and the artwork
 * on the background. It also sets which of the present and quest buttons can be pressed.
 * ShowInformWindow stores the shown data so the present and quest buttons can open their popups
 * with it. While this window is open the goddess selection list is hidden, and OnShutDown brings
 * it back.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

public class GoddessInformWindow : SystemBackBase {
	public GoddessPresentWindow goddessPresentWindow;
	public GoddessQuestWindow goddessQuestWindow;
	public GoddessLevelUpWindow goddessLevelUpWindow;
	public AbillityItem[] abillityItems;
	public UISlider expSlider;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel expLabel;
	public UILabel presentLabel;
	public UILabel questLabel;
	public UISprite bgSprite;
	
	GoddessData _tempGoddessData;
	
	void OnDestroy() {
		base.OnDestroy();

		DestroyLink.Play(this);
	}
	
	void OnEnable(){
		base.OnEnable();
		// Child popups start hidden every time this window opens.
		goddessPresentWindow.gameObject.SetActive(false);
		goddessQuestWindow.gameObject.SetActive(false);
		goddessLevelUpWindow.gameObject.SetActive(false);
	}
	
	public void ShowInformWindow(GoddessData goddessData)
	{
		// Sets the lobby's current attribute for this goddess before anything else is drawn.
		GoddessLobby.Instance.CurGoddessAttribute = GoddessLobby.Instance.GetGoddessAttribute(goddessData.id);
		_tempGoddessData = goddessData;
		GoddessLobby.Instance.goddessWindow.selectGoddessWindowObj.SetActive(false);
		
		nameLabel.text = GoddessLobby.Instance.GetGoddessName(goddessData.id);
		
		bool isMaxLevel = goddessData.level >= GoddessLobby.Instance.GetMaxLevel();
		levelLabel.text = isMaxLevel ? Localization.Get("@Level.") + Localization.Get("@Max") : Localization.Get("@Lv") + goddessData.level;
		
		int needExp = GoddessLobby.Instance.GetGoddessNeedExp(goddessData.id, goddessData.level);
		// Example: 30 exp with 120 needed gives a bar of 0.25 and the label "30 / 120". If needExp
		// is 0, the float division gives Infinity, or NaN when exp is also 0.
		expSlider.value = (float)goddessData.exp/needExp;
		expLabel.text = goddessData.exp + " / " + needExp;
		
		for(int i=0; i<abillityItems.Length; i++){
			AbillityItem ai = abillityItems[i];
			// Each goddess owns five consecutive ability indexes; goddess 2, item 3 gets (2-1)*5+3
			// = 8.
			ai.UpdateItem((goddessData.id-1)*5+i, -1, false);
			
			// Item i is shown lit once the level reaches i+1, so level 2 lights items 0 and 1 and
			// greys the rest.
			if(goddessData.level >= i+1){
				ai.borderSprite.color = Color.white;
				ai.bgSprite.color = Color.white;
				ai.useSlotSprite.color = Color.white;
				ai.nameLabel.color = Color.white;
			}
			else{
				ai.borderSprite.color = Color.grey;
				ai.bgSprite.color = Color.grey;
				ai.useSlotSprite.color = Color.grey;
				ai.nameLabel.color = Color.grey;
			}
		}
		
		AssetBundleManager.LoadAsset<Texture2D>(string.Format("GoddessIller{0:00}",goddessData.id), (tex)=>{
			GameManager.Instance.StartCoroutine(WaitLoadingAltasMaterial(tex));
		});
		
		// Below a full bar, the present button is the active one and quest is greyed; at a full
		// bar it is the other way round. At max level the active button is greyed and disabled
		// too, so neither can be pressed.
		UILabel activeLabel = expSlider.value < 1 ? presentLabel : questLabel;
		UILabel inActiveLabel = expSlider.value >= 1 ? presentLabel : questLabel;
		
		if(isMaxLevel){
			// The collider checked here sits on the label's parent, the button itself.
			activeLabel.transform.parent.GetComponent<Collider>().enabled = false;
			activeLabel.color = Color.gray;
			activeLabel.effectColor = new Color(0.25f, 0.25f, 0.25f);
		}
		else{
			activeLabel.transform.parent.GetComponent<Collider>().enabled = true;
			activeLabel.color = Color.white;
			activeLabel.effectColor = Color.black;
		}
		
		inActiveLabel.transform.parent.GetComponent<Collider>().enabled = false;
		inActiveLabel.color = Color.gray;
		inActiveLabel.effectColor = new Color(0.25f, 0.25f, 0.25f);
		
		gameObject.SetActive(true);
	}
	
	IEnumerator WaitLoadingAltasMaterial(Texture2D tex)
	{
		while(bgSprite.atlas == null || bgSprite.atlas.spriteMaterial == null){
			yield return null;
		}

		bgSprite.atlas.spriteMaterial.mainTexture = tex;
		bgSprite.enabled = false;
		bgSprite.enabled = true;
	}
	
	public void OnShutDown(){
		GoddessLobby.Instance.goddessWindow.selectGoddessWindowObj.SetActive(true);
		gameObject.SetActive(false);
	}
	
	public void OnShowPresentWindow(){
		// Does nothing until ShowInformWindow has stored a goddess.
		if(_tempGoddessData != null){
			goddessPresentWindow.ShowWindow(_tempGoddessData);
		}
	}
	
	public void OnShowQuestWindow(){
		if(_tempGoddessData != null){
			goddessQuestWindow.ShowWindow(_tempGoddessData);
		}
	}
}
