/*
 * A daily quest that adds each run's monster kills to a PlayerPrefs counter keyed by idx, capped
 * at maxVal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 몬스터 N마리 처치
/// </summary>
public class EQ_MonsterKillCount : EverydayQuestBase {
	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
		UpdateValue ();
		// Adds the kills to the reloaded saved count: 40 saved plus 25 kills with a maxVal of 50
		// stores 50.
		curVal += monKillCount.Value;
		if (curVal > maxVal) {
			curVal = maxVal;
		}
		PlayerPrefs.SetInt ("EQ_MonsterKillCount" + idx, curVal);
	}

	public override void Reset(){
		curVal = 0;
		PlayerPrefs.SetInt ("EQ_MonsterKillCount" + idx, 0);
	}

	public override void UpdateValue (){
		curVal = PlayerPrefs.GetInt ("EQ_MonsterKillCount" + idx, 0);

		if (curVal > maxVal) {
			curVal = maxVal;
		}
	}
}
