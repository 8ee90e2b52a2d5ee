/*
 * A daily quest that tracks compositions of one character of targetGrade. The character is picked
 * at random the first time UpdateValue finds no stored target, and it stays in PlayerPrefs until
 * Reset clears it. Quest adds to a saved counter capped at maxVal, and UpdateValue also rebuilds
 * the Korean quest text from the grade, the character's name and maxVal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 특정 목표 합성 N회
/// </summary>
public class EQ_ComposeTarget : EverydayQuestBase {
	public int targetGrade;
	/// <summary>
	/// -1 means no target has been chosen yet.
	/// </summary>
	private int _targetCharacId;

	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
		int newComposeCount = 0;

		_targetCharacId = PlayerPrefs.GetInt ("EQ_ComposeTarget_TargetId" + idx, -1);

		if (composeSuccessList == null) {
			return;
		}

		foreach (KeyValuePair<int, int> target in composeSuccessList) {
			if(target.Key == _targetCharacId){
				// Adds the dictionary value for the target id, so three compositions of it count
				// as 3.
				newComposeCount += target.Value;
			}
		}

		if (newComposeCount > 0) {
			UpdateValue ();
			curVal += newComposeCount;
			if (curVal > maxVal) {
				curVal = maxVal;
			}
			PlayerPrefs.SetInt ("EQ_ComposeTarget" + idx, curVal);
		}
	}

	public override void Reset(){
		curVal = 0;
		PlayerPrefs.SetInt ("EQ_ComposeTarget" + idx, 0);
		PlayerPrefs.SetInt ("EQ_ComposeTarget_TargetId" + idx, -1);
	}

	public override void UpdateValue (){
		_targetCharacId = PlayerPrefs.GetInt ("EQ_ComposeTarget_TargetId" + idx, -1);

		// A new target is picked only when none is stored, e.g. after Reset.
		if (_targetCharacId < 0) {
			int charIdMin;
			int charIdMax;

			GameManager.Instance.GetCharacGradeNumberMinMax (targetGrade, out charIdMin, out charIdMax);

			while (true) {
				// Random.Range over ints excludes its upper bound, so ids run from the grade's
				// minimum up to just below its hidden start index. Draws repeat until they hit a
				// character that has information and an EvolveExp of at least 10.
				_targetCharacId = Random.Range (charIdMin, GameManager.Instance.GetCharacHiddenStartIdx (targetGrade));

				if (GameManager.Instance.characterInform [_targetCharacId] != null 
				    && GameManager.Instance.characterInform [_targetCharacId].EvolveExp >= 10) {
					break;
				}
			}
			PlayerPrefs.SetInt ("EQ_ComposeTarget_TargetId" + idx, _targetCharacId);
		}

		curVal = PlayerPrefs.GetInt ("EQ_ComposeTarget" + idx, 0);

		if (curVal > maxVal) {
			curVal = maxVal;
		}

		questInform = "게임 내에서 " + targetGrade + "성영웅 '" + GameManager.Instance.GetCharacName (_targetCharacId)
				+ "' 을(를) " + maxVal + "회 소환하세요";
	}
}
