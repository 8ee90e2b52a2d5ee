/*
 * A daily entry whose state depends only on the clock. UpdateValue sets curVal to 1 inside the
 * free windows and to 0 otherwise; Quest and Reset do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 일정시간 무료하트
/// </summary>
public class EQ_FreeHearts : EverydayQuestBase {
	public override void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                           Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){

	}

	public override void Reset(){
	}

	public override void UpdateValue (){
		System.DateTime dataValue = new System.DateTime (1970, 1, 1, 0, 0, 0, 0);

		// CurTime is read as seconds since the Unix epoch and shifted forward nine hours before
		// the hour is taken.
		dataValue = dataValue.Add (new System.TimeSpan (0, 0, GameManager.Instance.CurTime));
		dataValue = dataValue.AddHours (9);

		int hour = dataValue.Hour;

		// Hours 12, 13, 18 and 19 count as open, so curVal is 1 at hour 19 and 0 at hour 20.
		if (12 <= hour && hour < 14 || 18 <= hour && hour < 20) {
			curVal = 1;
		} else {
			curVal = 0;
		}

		// From hour 14 through hour 20 the text names the evening window; all other hours name the
		// midday one.
		if (14 <= hour && hour <= 20) {
			questInform = "오후 6시부터 오후 8시까지 무료 15 행동력 지급";
		} else {
			questInform = "오후 12시부터 오후 2시까지 무료 15 행동력 지급";
		}
	}
}
