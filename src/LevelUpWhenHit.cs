/*
 * Attack-triggered skill: each time its condition passes on a hit, it adds one to a bonus level
 * and refreshes the attack. Then, on the main thread, it shows a level-up effect and updates the
 * focused character UI. FF is hooked to the attack's addLevel callback and adds the bonus to the
 * grade level it receives, but only for the owner. Start creates the effect as a child of the
 * character, and Destroyed unhooks both callbacks and destroys it.
 */
using System;

public class LevelUpWhenHit : D2_SkillAttack_S
{
    private MySecurityInt _bonusLevel;

	private ObjBase _lvUpEffOb;

	void Start()
    {
		base.InitStart();
        if (TaldaNix.TaldaNixManager.IsNotPlayScene)
            return;
        // The bonus starts at zero unless it was set earlier, and PlaySkill repeats this guard.
        if (_bonusLevel == null)
            _bonusLevel = new MySecurityInt(0, MySecurity.MySecurityType.none);
		if (_attack != null)
		{
			_attack.additionalIncludeAttack += PlaySkill;
			_attack.addLevel += FF;
		}

		// Each instance loads and instantiates its own effect from Resources, and keeps it hidden
		// until the first level-up.
		_lvUpEffOb = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Play/Particles/SkillParticles/Prefabs/levelUp")) as UnityEngine.GameObject).GetComponent<ObjBase>();
		_lvUpEffOb.tf.parent = _charac.transform;

		_lvUpEffOb.tf.localPosition = UnityEngine.Vector3.zero;
		_lvUpEffOb.go.SetActive(false);
	}

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
		if (_attack != null)
		{
			_attack.additionalIncludeAttack -= PlaySkill;
			_attack.addLevel -= FF;
		}

		if (_lvUpEffOb != null)
            UnityEngine.Object.Destroy(_lvUpEffOb.go);
		_lvUpEffOb = null;

		base.Destroyed(comp, isImmediate);
    }

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
		    return;
		if (this == null)
		    return;
        if (_bonusLevel == null)
            _bonusLevel = new MySecurityInt(0, MySecurity.MySecurityType.none);
        // Every passing hit adds one, with no upper limit in this code.
        _bonusLevel.Value++;
        _charac.attack.UpdateData(true);

		p_PlayManager.Instance.CallToMainThread(LevelUp);
	}

	private void LevelUp()
	{
		// Stops if the effect was already destroyed by Destroyed or the PlayManager is gone by the
		// time the main thread runs this.
		if (_lvUpEffOb == null || PlayManager.Instance == null)
			return;

		if (PlayManager.Instance.focusingCharac == _charac)
			PlayManager.Instance.characUI.UpdateInform();

		_lvUpEffOb.pos = UnityEngine.Vector3.zero;
		_lvUpEffOb.SetActive(true);
	}


	private void FF(Character charac, ref int gradeLevel, ref int classLevel)
	{
		// The callback receives a character, so calls for any character other than the owner leave
		// the levels unchanged.
		if (charac != _charac)
			return;
		gradeLevel = gradeLevel + _bonusLevel.Value;
	}


    /// <summary>
    /// * 특성별 공격시 확률
    /// </summary>
    public void Set(int skillId, MySecurityFloat percent)
    {
        BaseSet(skillId, null, 5);
        OriginPercent = percent;
        // The description is built once with this percent. UpdateSkillInformValue is empty, so
        // later percent changes are not reflected.
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_LevelUpWhenHit"),
                                        new object[] { percent.Value },
                                        new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none },
                                        0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
