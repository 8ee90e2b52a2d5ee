/*
 * A daily quest that counts compositions producing a character of targetGrade. Progress is saved
 * in PlayerPrefs under EQ_ComposeCount plus idx and capped at maxVal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 일반 목표 합성 N회 ( 특정 등급 )
/// </summary>
public class EQ_ComposeCount : EverydayQuestBase {
	public int targetGrade;

	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime,
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
		int newComposeCount = 0;

		int charIdMin;
		int charIdMax;
		GameManager.Instance.GetCharacGradeNumberMinMax (targetGrade, out charIdMin, out charIdMax);

		if (composeSuccessList == null) {
			return;
		}
		// Counts distinct result ids in the grade's range, not their values: {101: 3, 102: 1} with
		// both ids in range adds 2.
		foreach (KeyValuePair<int, int> target in composeSuccessList) {
			if (charIdMin <= target.Key && target.Key <= charIdMax) {
				newComposeCount++;
			}
		}

		if (newComposeCount > 0) {
			// Reloads the saved count first, so new progress adds to what is already stored.
			UpdateValue ();
			curVal += newComposeCount;
			if (curVal > maxVal) {
				curVal = maxVal;
			}
			PlayerPrefs.SetInt ("EQ_ComposeCount" + idx, curVal);
		}
	}

	public override void Reset(){
		curVal = 0;
		PlayerPrefs.SetInt ("EQ_ComposeCount" + idx, 0);
	}

	public override void UpdateValue (){
		curVal = PlayerPrefs.GetInt ("EQ_ComposeCount" + idx, 0);

		if (curVal > maxVal) {
			curVal = maxVal;
		}
	}
}
