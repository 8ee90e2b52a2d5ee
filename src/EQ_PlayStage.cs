/*
 * A daily quest that counts stage runs, stored in PlayerPrefs per idx and capped at maxVal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지 N회 시작
/// </summary>
public class EQ_PlayStage : EverydayQuestBase {
	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
		UpdateValue ();
		// Every call counts, whether or not the stage was cleared.
		curVal += 1;
		if (curVal > maxVal) {
			curVal = maxVal;
		}
		PlayerPrefs.SetInt ("EQ_PlayStage" + idx, curVal);
	}

	public override void Reset(){
		curVal = 0;
		PlayerPrefs.SetInt ("EQ_PlayStage" + idx, 0);
	}

	public override void UpdateValue (){
		curVal = PlayerPrefs.GetInt ("EQ_PlayStage" + idx, 0);

		if (curVal > maxVal) {
			curVal = maxVal;
		}
	}
}
