/*
 * Shows the level-up popup comparing the player's old and new rank, tier and heart counts.
 * ShowUserTierUpWindow stores a callback, shows the connecting indicator and starts a coroutine.
 * The coroutine waits a frame and fills the sprites and labels. It then hides the indicator, waits
 * another frame, opens the window, refreshes the lobby's hearts and plays the success sound.
 * Closing hides the window and then runs the stored callback.
 */
using UnityEngine;
using System.Collections;

public class UserTierUpWindow : SystemBackBase {
	public UISprite preRankSprite;
	public UISprite curRankSprite;
	public UISprite preTierSprite;
	public UISprite curTierSprite;
	public UILabel preHeartLabel;
	public UILabel curHeartLabel;
	public UILabel preMaxHeartLabel;
	public UILabel curMaxHeartLabel;
	System.Action _lobbyPopupCallback;
	
	void OnDestroy(){
		base.OnDestroy();
		
		DestroyLink.Play(this);
	}
	
	public void OnShutDownTierUpWindow(){
		gameObject.SetActive(false);
		if(_lobbyPopupCallback != null){
			_lobbyPopupCallback.Invoke();
		}
	}
	
	public void ShowUserTierUpWindow(int[] datas, System.Action callback){
		_lobbyPopupCallback = callback;
		ConnectServer.Instance.ShowConnecting();
		// Runs on LobbyManager because this window can still be inactive here, and an inactive
		// object cannot start coroutines.
		LobbyManager.Instance.StartCoroutine(_ShowUserTierUpWindow(datas));	
	}
	
	IEnumerator _ShowUserTierUpWindow(int[] datas)
	{
		yield return null;
		
		// datas needs at least six entries, in pairs of old then new: level, current hearts, max
		// hearts.
		int preLevel = datas[0];
		int curLevel = datas[1];
		int preCurHeart = datas[2];
		int curCurHeart = datas[3];
		int preMaxHeart = datas[4];
		int curMaxHeart = datas[5];
		
		int preRank = PlayerData.Instance.GetLevelRank(preLevel);
		int curRank = PlayerData.Instance.GetLevelRank(curLevel);
		preRankSprite.spriteName = "level" + preRank;
		curRankSprite.spriteName = "level" + curRank;
		
		preTierSprite.spriteName = "tier" + PlayerData.Instance.GetLevelTier(preLevel);
		curTierSprite.spriteName = "tier" + PlayerData.Instance.GetLevelTier(curLevel);
		
		// The new heart label shows the larger of the old and new current hearts, e.g. old 8 and
		// new 5 shows 8.
		if(preCurHeart >= curCurHeart){
			curHeartLabel.text = preCurHeart.ToString();	
		}
		else{
			curHeartLabel.text = curCurHeart.ToString();
		}
		preHeartLabel.text = preCurHeart.ToString();
		preMaxHeartLabel.text = preMaxHeart.ToString();
		curMaxHeartLabel.text = curMaxHeart.ToString();
		
		ConnectServer.Instance.ShutdownConnecting();
		yield return null;
		
		gameObject.SetActive(true);
		
		LobbyManager.Instance.UpdateHeart();
		
		LobbySoundManager.Instance.PlaySuccessSound();
	}
}
