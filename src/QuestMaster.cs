/*
 * Gives the character a cooldown buff that credits one qualifying quest automatically. A handler
 * is added to the display manager's quest-display callbacks. While the skill is ready, that
 * handler takes one displayed quest item whose type is above 390. After that item's timer runs
 * out, it credits the item with its maximum kill count and then spends the charge. The handler is
 * removed before each save, added again after it, and removed for good on destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class QuestMaster : D0_CooltimeSkillBase
{
	void Start()
	{
		InitStart();
        
        // Without a display manager, nothing is registered, including the save hooks, so the skill
        // stays inert.
        if (DisplayManager.Instance == null)
            return;

        DisplayManager.Instance.callback_eventDisplay.Add(GenQuest);
        // Starts ready, so the first qualifying quest shown is taken at once.
        _isCanBuff = true;
        _curCount = 100000;
        SaveAndLoad.Instance.preSaveAction += OnPreSave;

        SaveAndLoad.Instance.afterSaveAction += OnAfterSave;
	}

    private void OnPreSave()
    {
        if (DisplayManager.Instance != null)
            DisplayManager.Instance.callback_eventDisplay.Remove(GenQuest);
    }

    private void OnAfterSave()
    {
        if (DisplayManager.Instance != null)
            DisplayManager.Instance.callback_eventDisplay.Add(GenQuest);
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (DisplayManager.Instance != null)
            DisplayManager.Instance.callback_eventDisplay.Remove(GenQuest);
        if (SaveAndLoad.Instance != null)
        {
            SaveAndLoad.Instance.preSaveAction -= OnPreSave;
            SaveAndLoad.Instance.afterSaveAction -= OnAfterSave;
        }
        base.Destroyed(comp, isImmediate);

    }

    private bool GenQuest(DisplayQuestItem questItem, int timerFrame)
    {
        if (questItem == null || questItem.questInform == null)
            return false;

        // Quest types of 390 or below are ignored.
        if (questItem.questInform.questType.Value <= 390)
            return false;
        if (!_isCanBuff)
            return false;

        // timerFrame counts 60 frames per second, so 180 frames waits 3 seconds before crediting.
        // Clearing _isCanBuff and zeroing _curCount spends the charge, so later quests are refused
        // until the flag is set again.
        StartCoroutine(_ClearQuest(questItem, timerFrame / 60f));
        _curCount = 0;
        _isCanBuff = false;
        return true;
    }

    private IEnumerator _ClearQuest(DisplayQuestItem questItem, float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        questItem.GetScore(questItem.MaxQuestKillCount);
    }
    public void Set(int skillId)
    {
        BaseSet(skillId, null, 5);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_QuestMaster") + " (쿨타임 120초)", new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
        // 120 seconds at 60 frames per second is 7200 frames.
        OriginCooltime = new MySecurityInt(120 * 60);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
