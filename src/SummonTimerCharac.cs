/*
 * Summons a timed clone next to its caster on a cooldown, and lets a sell event lengthen the
 * clone's life. Outside PvP, the additionalIncludeAttack event calls PlaySkill, which queues
 * Summon on the main thread and uses up the charge. Summon pops the clone and subscribes DeadClone
 * to its dieAction. The cooldown in the base MyFixedUpdate only advances once that clone has died.
 * AddTimer adds _addTimeFrame to a living clone when character 408 is sold, and GameLoaded finds
 * the clone again by privateIdx after a load.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SummonTimerCharac : D0_CooltimeSkillBase
{
	#region member, property
	/// <summary>
	/// Random source for the summon's position offset.
	/// </summary>
	MyRan myRan;

	private int _timerFrame;
	private int _summonId;
	/// <summary>
	/// privateIdx of the last summoned character; GameLoaded uses it to find that character again.
	/// </summary>
	private int _summonPId;
	/// <summary>
	/// Set by the clone's dieAction and cleared on each summon; while it is false the cooldown does
	/// not advance.
	/// </summary>
	private bool _isDeadClone;

	Character _summonedCharac;

	/// <summary>
	/// Number of frames added to the clone's timer on each qualifying sell event.
	/// </summary>
	MySecurityInt _addTimeFrame;
	#endregion

	public override void Destroyed(Component comp, bool isImmediate)
	{
		// Start subscribes AddTimer only outside PvP, so it is removed only in that case.
		if (!_isPvp) {
			PlayManager.Instance.fc_np_characSellBonus -= AddTimer;
		}
		if (_attack != null) {
			_attack.additionalIncludeAttack -= PlaySkill;
		}

		base.Destroyed(comp, isImmediate);
	}

	#region MonoBehaviourFunc
	void Awake()
	{
		myRan = RandomManager.GetRan();

		base.Awake();
	}

	void Start()
	{
		InitStart();

		if (_isPvp) {
			return;
		}
		
		if (_attack != null) {
			_attack.additionalIncludeAttack += PlaySkill;
		}

		PlayManager.Instance.fc_np_characSellBonus += AddTimer;
		
		if (GameManager.Instance.isLoadingIngame) {
			PlayManager.Instance.loadCompAction += GameLoaded;
		}
		else {
			_isCanBuff = true;
			_curCount = 100000;
		}
	}
	#endregion  // MonoBehaviourFunc

	// overriding
	public override void MyFixedUpdate()
	{
		// Counting only runs when the skill is not ready, the clone is dead and the caster is not
		// a ComposeChart. For example, a living clone freezes _curCount wherever it is.
		if (_isCanBuff || !_isDeadClone || _charac.IsContain(Character.CharacType.ComposeChart))
		{
			return;
		}

		base.MyFixedUpdate();
	}

	#region private, protected
	void GameLoaded()
	{
		// First match on privateIdx wins; with no match, _summonedCharac stays null and AddTimer
		// does nothing.
		foreach (Character item in CharacManager.Instance.characList)
		{
			if (item.privateIdx == _summonPId)
			{
				_summonedCharac = item;

				Clone clone = item.GetComp<Clone>("Clone");
				if (clone == null)
				{
					// Registers the Clone under the key "Clone" so that the GetComp lookup in
					// AddTimer finds it.
					clone = item.AddComp<Clone>("Clone", item.GetComponent<Clone>());
				}

				clone.dieAction += DeadClone;
				break;
			}
		}
	}

	void DeadClone()
	{
		_isDeadClone = true;
		// Dropping the reference makes AddTimer skip a clone that is already dead.
		_summonedCharac = null;
	}

	bool AddTimer(Character charac, bool isJustDelete)
	{
		// Always returns true; the do/while(false) block only gives an early exit through break.
		bool returnVal = true;

		do
		{
			if (charac.id != 408 || isJustDelete)
			{
				break;
			}

			if (_summonedCharac != null)
			{
				_summonedCharac.GetComp<Clone>("Clone").AddTimer(_addTimeFrame.Value);
			}
		} while (false);
		
		return returnVal;
	}
	#endregion	// private, protected

	#region public - function
	// overriding
	public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if (!_isCanBuff)
		{
			return;
		}

		if (this == null)
		{
			return;
		}

		// Summon runs later on the main thread, but readiness is cleared right away so repeated
		// attacks in between do not queue a second summon.
		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Summon);

		_curCount = 0;
		_isCanBuff = false;
	}

	void Summon()
	{
		// Cleared before the pop so the new cooldown waits for this clone's death.
		_isDeadClone = false;
		// Each axis gets a random offset of about -3 to 3 units, for example Ran 15 gives 1.5.
		Vector2 pos = _charac.myPos + new Vector2(myRan.Ran(-30, 30) * 0.1f, myRan.Ran(-30, 30) * 0.1f);
		Clone clone = PlayManager.Instance.PopCloneCharacter(_summonId, pos, _timerFrame, true);
		if (clone != null)
		{
			Character charac = clone.GetComponent<Character>();
			_summonedCharac = charac;

			if (charac.GetComp<Clone>("Clone") == null)
			{
				charac.AddComp<Clone>("Clone", charac.GetComponent<Clone>());
			}

			clone.dieAction += DeadClone;
			_summonPId = charac.privateIdx;
		}
		else {
			// When no clone could be popped, readiness is restored so the next attack tries again.
			_isCanBuff = true;
			_curCount = 100000;
		}
	}

	public new void Set(int skillId, int summonId, int coolTime, int timerFrame, MySecurityInt addTimeFrame)
	{
		BaseSet(skillId);
		
		_summonId = summonId;
		_timerFrame = timerFrame;

		_addTimeFrame = addTimeFrame;

		OriginCooltime = new MySecurityInt(coolTime);
	}

	public void Str_Inform(int timerFrame, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// The localized text gets three numbered placeholders; for example valP 0 gives {0}, {1}
		// and {2} and leaves valP at 3. The three Adds below follow the same order.
		informStrSB.Append(string.Format(Localization.Get("@CS_SummonTimerCharac"), "{", valP.Value++, "}", "{", valP.Value++, "}", "{", valP.Value++, "}"));
		// Frame counts are divided by 60 for display, so 600 shows as 10.
		paramObjs.Add(timerFrame / 60f);
		paramTypes.Add(Srlz_SkillInform.ParamType.timer);
		paramObjs.Add(_addTimeFrame.Value / 60f);
		paramTypes.Add(Srlz_SkillInform.ParamType.none);
		paramObjs.Add(FinalCooltime.Value / 60f);
		paramTypes.Add(Srlz_SkillInform.ParamType.coolTime);
	}

	// overriding
	public override void UpdateSkillInformValue()
	{
		List<InformData> informDatas = new List<InformData>();
		informDatas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { (int)_timerFrame, null, null, null, null }, GetType(), this));
		
		MySecurityInt maxValPoint;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(informDatas, out maxValPoint, out informStrSB, out paramObjs, out paramTypes, 0);
		
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
	#endregion // public - function
}
