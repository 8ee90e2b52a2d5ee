/*
 * Gives its own character one debuff lasting 99999999. Set and Start may run in either order:
 * _isSet and _isStarted make whichever runs second grant it, and a repeated Set after start
 * removes the previous grant by id before granting again. Destroyed removes the debuff's particle
 * and the debuff itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

sealed public class Mon_ContinueDeBuff_S : D0_DebufSkillBase
{
    private bool _isSet;

    private bool _isStarted;


	public Mon_ContinueDeBuff_S()
	{

	}

    void Start()
	{
        if (TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed) {
            return;
        }

		InitStart();
        _isStarted = true;

        if (!_isSet) {
            return;
        }

        // While in-game loading is in progress, Start records readiness but grants nothing.
        if (!GameManager.Instance.isLoadingIngame) {
			_buffPId = PlayManager.Instance.bufPIdPointer++;
		    Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, _debuffType, 99999999, FinalDebufLevel, _skillId, _buffPId);
        }
    }

	/// <summary>
	/// Taken from PlayManager's shared counter, so each grant gets a fresh id that DelBuff later
	/// uses to remove exactly that grant.
	/// </summary>
	private int _buffPId;

	public override void Destroyed (UnityEngine.Component comp, bool isImmediate)
	{
		// Particle path: debuff type to debuff id to buff index into PlayManager's particle list.
		var particlePath = PlayManager.Instance.s_BufParticles [BuffManager.GetBuffIdx (DebuffManager.GetDebuffId (_debuffType))];

		if (Singleton<ParallelManager>.Instance != null)
			Singleton<ParallelManager>.Instance.DelObj (particlePath);

		_charac.DelBuff (_buffPId);

		base.Destroyed (comp, isImmediate);
	}

	public void Set(int skillId, DebuffType debuffType, MySecurityFloat buffLevel)
	{
		BaseSet(skillId, null, 5);
		_debuffType = debuffType;

		OriginDebufLevel = buffLevel.Value;

        if (TaldaNix.TaldaNixManager.IsNotPlayScene) {
            return;
        }

        if (this._isStarted) {
            if (this._isSet) {
                _charac.DelBuff (_buffPId);
            }
            _buffPId = PlayManager.Instance.bufPIdPointer++;
            Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, _debuffType, 99999999, FinalDebufLevel, _skillId, _buffPId);
        }
        this._isSet = true;
	}

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();

        // The description has two entries: the target is the owner, and the debuff is given at
        // FinalDebufLevel.
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.me }));
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { this._debuffType, 0, this.FinalDebufLevel, false }));

        MySecurityInt target;
        StringBuilder sb;
        List<object> args;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDatas, out target, out sb, out args, out paramTypes);
        this.mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), sb.ToString(), args.ToArray(), paramTypes.ToArray());
    }
}
