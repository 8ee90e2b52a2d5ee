/*
 * Attack-triggered skill: when its condition passes on a hit, it plays an effect on the owner.
 * Then, on the main thread, it picks a nearby character of the same class with the lowest grade,
 * and after short delays turns it into a random character of equal or higher grade. Control runs
 * from PlaySkill (hooked on the attack) to Change, then the _Change coroutine, which uses
 * SearchCharac for the target and GetNewCharacId for the new id. After the swap, it refreshes the
 * status and compose UI if that character is focused, and notifies the secret shop and tile buffs.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Hacking : D1_SkillAttackBase
{
    void Start()
    {
        InitStart();
        // Hooks PlaySkill to the attack's per-hit event, and Destroyed removes it under the same
        // null check.
        if (_attack != null)    
            _attack.additionalIncludeAttack += PlaySkill;
    }

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_attack != null)        
            _attack.additionalIncludeAttack -= PlaySkill;
        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
		// The condition check runs first, so nothing is spawned or swapped on a hit that fails it.
		if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
			return;
		
		// Unity's overloaded equality makes this true once the component is destroyed, so a hook
		// that still fires after teardown stops here.
		if (this == null)
			return;

		var ob = BaseObjPoolManager.Pop(s_MyName, _charac);
		if (ob != null)
		{
			var pos = Vector3.up * _charac.height * 0.5f;
			p_CharacControlManager.Instance.SetParent(ob.tf, _charac, _tf, Vector3.one, pos);
		}

		// The swap is deferred through CallToMainThread instead of running inside the hit
		// callback.
		p_PlayManager.Instance.CallToMainThread(Change);
    }

    public void Change()
    {
        var charac = SearchCharac();
        StartCoroutine(_Change(charac));
    }

	private System.Collections.IEnumerator _Change(Character targetCharac)
	{
        // SearchCharac returns null when no character qualifies, and in that case the coroutine
        // ends with no effect.
        if (targetCharac == null)
            yield break;

		yield return new WaitForSeconds(0.1f);

		var fireOb = BaseObjPoolManager.Pop(s_MyName, _charac);
		if (fireOb != null)
		{
			var pos = Vector3.up * targetCharac.height * 0.5f;
			p_CharacControlManager.Instance.SetParent(fireOb.tf, targetCharac, targetCharac.tf, Vector3.one, pos);
		}
		yield return new WaitForSeconds(0.8f);

		// During the 0.8 s wait the target may have been removed or deactivated, so it is checked
		// again before the swap.
		if (targetCharac == null || !targetCharac.isActive)
            yield break;

        // The old id is captured before ReInitStat overwrites it, so the secret shop can be told
        // what the character was.
        int preCharacId = targetCharac.id;
        int resultId = GetNewCharacId(targetCharac.grade, targetCharac.id);

        if (PlayManager.Instance != null)
			PlayManager.Instance.MakeCleanCharacter(targetCharac);
        targetCharac.ReInitStat(resultId, PlayManager.Instance.characterInform[resultId], true);
        if (PlayManager.Instance.statusUI.isActive && PlayManager.Instance.focusingCharac == targetCharac)
        {
            var showStats = PlayManager.Instance.statusUI;
            //바로 컴포즈 UI 처리
			if (PlayManager.Instance.characUI.isActive)
			{
				PlayManager.Instance.characUI.Init(false, targetCharac);
				PlayManager.Instance.characUI.Invoke("UpdateInform", 0.01f);
				p_PlayManager.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);

			}
            showStats.UpdateProfile(targetCharac);
        }
        PlayManager.Instance.ShowCharacWord(resultId);
        
        if (SecretShopManager.Instance != null)
        {
            SecretShopManager.Instance.ComposedCharac(targetCharac, preCharacId);
        }

		targetCharac.run.UpdateTileBuff();
	}

    private int GetNewCharacId(int targetGrade, int targetId)
    {
        int resultId = 0;
        // Rolls a 0-99 value to choose a grade based on the source grade, then picks an id from
        // that grade's table. It repeats until the id differs from the current one. Example: a
        // grade 3 target that rolls 80 falls in 70..97, gets grade 5, and then one of six ids.
        do
        {
            int grade = 1;
            int randomGrade = UnityEngine.Random.Range(0, 100);
            switch (targetGrade)
            {
				// Grades 1 and 2 share one table: 65% grade 3, 25% grade 4, 9% grade 5 and 1%
				// grade 6.
				case 1:
				case 2:
					if (randomGrade < 65)
						grade = 3;
					else if (randomGrade < 90)
						grade = 4;
					else if (randomGrade < 99)
						grade = 5;
					else
						grade = 6;
					break;
				case 3:
					if (randomGrade < 70)
						grade = 4;
					else if (randomGrade < 98)
						grade = 5;
					else
						grade = 6;
					break;
				// A grade 4 target can stay at grade 4 (10%). If it then draws its own id, the
				// loop rolls again.
				case 4:
					if (randomGrade < 10)
						grade = 4;
					else if (randomGrade < 97)
						grade = 5;
					else
						grade = 6;
					break;
				case 5:
					if (randomGrade < 85)
						grade = 5;
					else
						grade = 6;
					break;
				// Any grade outside 1-5 returns the current id, and _Change still reinitialises
				// the character with that same id.
				default:
					return targetId;
            }
            int[] charac;
            switch (grade)
            {
            case 3:
                charac = new int[] { 56, 71, 74 };
                break;
            case 4:
				charac = new int[] { 108, 123, 132, 133, 138, 191, 194, 197 };
                break;
            case 5:
                charac = new int[] { 206, 218, 223, 232, 236, 283 };
                break;
            // Only grade 6 can reach this branch, because the rolls above produce grades 3 to 6.
            default:
                charac = new int[] { 307, 380 };
                break;
            }
			resultId = charac[UnityEngine.Random.Range(0, charac.Length)];
        } while (resultId == targetId);
        return resultId;
    }

    private Character SearchCharac()
    {
        var charac = CharacManager.Instance.characList;
        var pos = _charac.myPos;
        Character resultCharac = null;
        int resultGrade = 7;
        for (int i = 0; i < charac.Count; i++)
        {
            var searchCharac = charac[i];
            var searchPos = searchCharac.myPos;
            var gap = searchPos - pos;
    		// Doubling y turns the search area into an ellipse: 35 units horizontally but only
    		// 17.5 vertically.
    		gap.y *= 2;
    		var magSqr = gap.x * gap.x + gap.y * gap.y;
            // Only a strictly lower grade replaces the current pick, so ties keep the first one
            // found. The starting value of 7 admits any grade below 7.
            if (magSqr < 35f * 35f && searchCharac.classType == _charac.classType && searchCharac != _charac && searchCharac.grade < resultGrade)
            {
                resultCharac = searchCharac;
                resultGrade = searchCharac.grade;
            }
        }
        return resultCharac;
    }

    public void Set(int skillId, SkillConditionType skillConditionType, MySecurityFloat percent, string particleName)
    {
        BaseSet(skillId, particleName, 2);
        _skillConditionType = skillConditionType;
        OriginPercent = percent;
    }

    /// <summary>
    /// This method's name is passed as a string to InformData below, together with this type and
    /// instance. The ref parameters are left untouched.
    /// </summary>
    public void Str_Inform(ref MySecurityInt valP, ref System.Text.StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@CS_Hacking")));
    }

    public override void UpdateSkillInformValue()
    {
		var comboValPList = new System.Collections.Generic.List<InformData>();
		// The fire-condition entry carries the condition type and FinalPercent, and the nulls fill
		// out its seven-slot argument array.
		comboValPList.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));
        comboValPList.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[4], GetType(), this));

        MySecurityInt sumValP; System.Text.StringBuilder informStrSB; List<object> paramObjs; List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(comboValPList, out sumValP, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
}
