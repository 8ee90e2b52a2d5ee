/*
 * Runs the PvP lobby panel: it shows the local player's level and name while an animated waiting
 * label runs. When the opponent's start data arrives, RecvStartGame fills in the opponent and
 * resets the play timers, then switches to a five-second countdown. When the countdown ends, it
 * sets PvpServerManager.isGameStart, which changes how joins and drops are handled, and removes
 * the panel.
 */
using UnityEngine;
using System.Collections;

public class PvpStartItem : MonoBehaviour 
{
	public PvpUserInformItem myInformItem;
	public PvpUserInformItem userInformItem;
	
	public MyDynamicStringSprite statusLabel;
	
	public MyAnimationTimer myAnimationTimer;
	
	Coroutine _waitingCor;
	
	void Awake()
	{
		
	}

	void Start () 
	{
		myInformItem.Set(PlayerData.Instance.userLevelData.curLevel, PlayerData.Instance.myName);
		_waitingCor = StartCoroutine(_WaitingAnimation());
	}
	
	IEnumerator _WaitingAnimation()
	{
		string 
			baseStr = Localization.Get("@WaitingPvpUser"),
			dotStr = string.Empty;
		
		statusLabel.Text = baseStr;
		
		while(true)
		{
			dotStr = string.Empty;
			
			// Every 30 frames the label steps through the base text followed by none, one, two and
			// then three dots, and the cycle repeats.
			for(int i=0; i<4; i++)
			{
				for(int j=0; j<30; j++)
					yield return null;
				
				statusLabel.Text = baseStr + dotStr;
				dotStr += ".";	
			}
		}
	}
	
	public void RecvStartGame(int pvpLv, string pvpName)
	{
		Singleton<PvpPlayManager>.Instance.showWaveInformItem.enemyNameSprite.Text = pvpName;
		
		userInformItem.Set(pvpLv, pvpName);
		
		PlayManager.Instance.TimerFrame = 0;
		PlayManager.Instance.FlowTime = 0;
		
		// The stored handle is needed here because the waiting loop never ends on its own.
		StopCoroutine(_waitingCor);
		StartCoroutine(_WaitingAnimation1());
	}
	
	IEnumerator _WaitingAnimation1()
	{
		bool isStartAni = false;
		// The countdown runs on unscaled time, so it keeps going while timeScale is not 1.
		float startTime = Time.unscaledTime + 5.0f;
		
		float restTime = startTime - Time.unscaledTime;
		statusLabel.TextColor = Color.red;
		
		do
		{
			// When less than about 2.67 seconds remain, the start animation plays and timeScale
			// goes back to 1, once per countdown.
			if(restTime < 2.666667f && !isStartAni)
			{
				isStartAni = true;
				myAnimationTimer.StartAni();
				
				Time.timeScale = 1.0f;
			}
			
			// The label shows the remaining time rounded to whole seconds.
			statusLabel.Text = Mathf.Round(restTime).ToString("0");
			yield return null;
			restTime = startTime - Time.unscaledTime;
			
		}while(restTime > 0.0f);
		
		Singleton<PvpServerManager>.Instance.isGameStart = true;
		Destroy(gameObject);
	}
}
