/*
 * A daily quest that counts cleared stages, stored in PlayerPrefs per idx and capped at maxVal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지 클리어 N회
/// </summary>
public class EQ_StageClear : EverydayQuestBase {
	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
		// A run that was not cleared leaves the counter untouched.
		if (isClear) {
			UpdateValue ();
			curVal += 1;
			if (curVal > maxVal) {
				curVal = maxVal;
			}
			PlayerPrefs.SetInt ("EQ_StageClear" + idx, curVal);
		}
	}

	public override void Reset(){
		curVal = 0;
		PlayerPrefs.SetInt ("EQ_StageClear" + idx, 0);
	}

	public override void UpdateValue (){
		curVal = PlayerPrefs.GetInt ("EQ_StageClear" + idx, 0);

		if (curVal > maxVal) {
			curVal = maxVal;
		}
	}
}
