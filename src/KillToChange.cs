/*
 * Counts the owner's kills and, once a required count is reached, turns the owner into a fixed
 * target character through a main-thread call to Change. Start subscribes Counter to the owner's
 * kill event, except for clones and in PvP. Counter fires only once because of _isFired. Change
 * plays the level-up effect, reinitialises the character and refreshes the focused UI, and when
 * isPvp is false it also notifies PvP, the dialogue and the secret shop. Set must run before kills
 * arrive, because Counter reads the needed count.
 */
using UnityEngine;

public sealed class KillToChange : D0_SkillBase
{
    private int _riseValue;
    private MySecurityInt _targetId;
    private MySecurityInt _needKillCount;
    private MySecurityInt _curKillCount;
    private bool _isFired;

    void Start ()
    {
        InitStart();
		if (_isPvp)
		    return;
        if (!_charac.IsContain(Character.CharacType.Clone))
            _charac.additionalKill += Counter;
        // The count starts at zero only if nothing has set it earlier, and Counter repeats this
        // guard.
        if (_curKillCount == null)
            _curKillCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        // Removing a handler that was never added does nothing for C# delegates, so this also
        // works for clones and PvP instances that Start did not subscribe.
        _charac.additionalKill -= Counter;
        base.Destroyed(comp, isImmediate);
    }

    private void Counter(int characId)
    {
        if (_isFired)
            return;

        if (_curKillCount == null)
            _curKillCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _curKillCount.Value++;
        // Example: with a need of 3, the third kill sets _isFired and unsubscribes, and any later
        // call returns early.
        if (_curKillCount.Value >= _needKillCount.Value)
        {
            _isFired = true;
            _charac.additionalKill -= Counter;
            p_PlayManager.Instance.CallToMainThread(LestChange);
        }
    }
    private void LestChange()
    {
        Change(false);
    }

    public void Change(bool isPvp)
    {
		// The shared level-up object is drawn 5 below the owner's sorting order and scaled by
		// grade, so grade 3 gives 0.5 + 0.3 = 0.8.
		var ob = PlayManager.Instance.showLevelUpOb;
		ob.GetComp<SortingOrder>("SortingOrder").SetSortingOrder(_charac.myAnimation.SortingOrder - 5);
		ob.tf.localScale = Vector3.one * (0.5f + _charac.grade * 0.1f);
		ob.tf.position = _charac.myPos;
		ob.go.SetActive(true);


		// The old id is saved before ReInitStat, so the secret shop can see which character was
		// replaced.
		int characId = _charac.id;
        int idx = _targetId.Value;

        if (PlayManager.Instance != null)
			PlayManager.Instance.MakeCleanCharacter(_charac);
        _charac.ReInitStat(idx, PlayManager.Instance.characterInform[idx], true);
        if (!isPvp && PlayManager.Instance.statusUI.isActive && PlayManager.Instance.focusingCharac == _charac)
        {
            var showStats = PlayManager.Instance.statusUI;
            //바로 컴포즈 UI 처리
			if (PlayManager.Instance.characUI.isActive)
			{
				PlayManager.Instance.characUI.Init(false, _charac);
				PlayManager.Instance.characUI.Invoke("UpdateInform", 0.01f);
				p_PlayManager.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);

			}
            showStats.UpdateProfile(_charac);
        }

        if (!isPvp)
        {
            if (PvpManager.Instance != null)
            {
                // The owner's privateIdx is sent only when a PvpManager exists.
                PvpManager.Instance.SendCUSTOM_BornToAnother(_charac.privateIdx);

            }
            PlayManager.Instance.ShowCharacWord(idx);
            if (SecretShopManager.Instance != null)
            {
                SecretShopManager.Instance.ComposedCharac(_charac, characId);
            }
        }

		_charac.run.UpdateTileBuff();
	}
	
    public void Set(int skillId, MySecurityInt targetId, MySecurityInt needKillCount)
    {
        BaseSet(skillId, null, 5);
        _targetId = targetId;
        _needKillCount = needKillCount;
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_KillToChange"), new object[] { needKillCount.Value }, new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none, }, 0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
