/*
 * Shows the ability gained at a goddess's new level while animating the info window behind it. The
 * coroutine dims the background and both buttons and drains the exp bar over 100 fixed-update
 * steps. It then writes the new level, waits 50 more steps, and lights the ability item for that
 * level. ShutDown restores the background colour and redraws the info window from the stored data,
 * which also resets the button colours.
 */
using UnityEngine;
using System.Collections;

public class GoddessLevelUpWindow : MonoBehaviour {
	public GoddessInformWindow goddessInformWindow;
	public AbillityItem abillityItem;
	public UILabel informLabel;
	
	GoddessData _gd;
	
	void OnDestroy() {
		DestroyLink.Play(this);
	}
	
	public void Show(GoddessData gd){
		_gd = gd;
		gameObject.SetActive(true);
		
		// The new level's ability index, e.g. goddess 2 at level 3 gives 5 + 2 = 7. This matches
		// the index ShowInformWindow gives item level-1.
		int totalIndex = (gd.id-1)*5 + (gd.level-1);
		abillityItem.UpdateItem(totalIndex, -1, false);
		informLabel.text = AbillityLobby.Instance.GetInform(totalIndex);
		
		// Started after SetActive(true), since an inactive object cannot run coroutines.
		StartCoroutine(_Ani(gd));
	}
	
	public void ShutDown(){
		goddessInformWindow.bgSprite.color = Color.white;
		goddessInformWindow.ShowInformWindow(_gd);
		gameObject.SetActive(false);
	}
	
	IEnumerator _Ani(GoddessData gd){
		goddessInformWindow.bgSprite.color = new Color32(77, 77, 77, 255);
		goddessInformWindow.questLabel.color = Color.gray;
		goddessInformWindow.presentLabel.color = Color.gray;
		
		// Steps the bar down from 0.99 to 0 in 0.01 steps, one per fixed update.
		for(int i = 99; i >= 0; i--){
			yield return new WaitForFixedUpdate();
			goddessInformWindow.expSlider.value = i * 0.01f;
		}
				
		bool isMaxLevel = gd.level >= GoddessLobby.Instance.GetMaxLevel();
		goddessInformWindow.levelLabel.text = isMaxLevel ? Localization.Get("@Level.") + Localization.Get("@Max") : Localization.Get("@Lv") + gd.level;
		
		for(int i = 49; i >= 0; i--){
			yield return new WaitForFixedUpdate();
		}
		
		// Requires a level from 1 up to the number of ability items.
		AbillityItem ai = goddessInformWindow.abillityItems[gd.level-1];
		ai.borderSprite.color = Color.white;
		ai.bgSprite.color = Color.white;
		ai.useSlotSprite.color = Color.white;
		ai.nameLabel.color = Color.white;
	}
}
