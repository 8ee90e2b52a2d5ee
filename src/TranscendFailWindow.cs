/*
 * Shows the failed result of a transcend attempt. It plays sounds, shows the weapon, and animates
 * its transcend exp bar from the old value to the new one over 100 frames, keeping the button
 * inactive until the animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TranscendFailWindow : SystemBackBase {
	public ShowWeaponItem showWeaponItem;
	public ActiveButtonItem buttonItem;
	
	public void ShowFail(WeaponData wd, int preExp){
		LobbySoundManager.Instance.PlayCollectSound();
		int val = wd.transcendExp;
		showWeaponItem.SetWeaponData(wd);
		buttonItem.Active(false);
		// The coroutine is started on LobbyManager rather than on this window, because the window
		// is only activated on the following line.
		LobbyManager.Instance.StartCoroutine(_ShowAnimation(wd, preExp, val));
		gameObject.SetActive(true);
		LobbySoundManager.Instance.PlayFailSound();
	}
	
	IEnumerator _ShowAnimation(WeaponData wd, int preExp, int toExp){
		float maxExp = Singleton<WeaponDataManager>.Instance.GetCanGetMaxPoint_Transcend(wd.transcendCount);
		float startExp = preExp;
		// The bar moves one hundredth of the gain each frame. For example, going from 200 to 450
		// moves 2.5 per frame and lands exactly on 450 at i = 100.
		float unitExp = (toExp - preExp) * 0.01f;
		showWeaponItem.expLabel.text = startExp.ToString("0") + "/" + maxExp.ToString("0");
		showWeaponItem.expSlider.value = startExp / maxExp;
		for(int i = 1; i <= 100; i++){
			yield return null;
			showWeaponItem.expLabel.text = (startExp + unitExp * i).ToString("0") + "/" + maxExp.ToString("0");
			showWeaponItem.expSlider.value = (startExp + unitExp * i) / maxExp;
		}
		buttonItem.Active(true);
	}
	
	public void OnClose(){
		gameObject.SetActive(false);
	}
}
