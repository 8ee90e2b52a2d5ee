/*
 * Base for daily quest components. Subclasses override Quest to add progress from a finished run,
 * Reset to zero it and UpdateValue to reload curVal, and idx keys their PlayerPrefs entries.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class EverydayQuestBase : MonoBehaviour {
	public int idx;
	public int minimumUserLevel;
	public int curVal;
	public int maxVal;
	public string questName;
	public string questInform;

	public virtual void Quest(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, 
	                          Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave){
	}

	public virtual void Reset(){}

	public virtual void UpdateValue(){}
}
