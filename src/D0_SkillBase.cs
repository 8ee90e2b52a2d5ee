/*
 * Skill component base attached to a Character. It registers itself in the character's skill list
 * and preloads its particle prefab through ParallelManager, either at once or after in-game
 * loading completes. It also turns a raw activation condition into a base percent and a final
 * percent. The OriginPercent setter applies the character's evolve stats, then the bonus from
 * BonusPercent, and stores each step. Awake must run before those setters, because it creates the
 * original and bonus holders and caches the PvP flag they read.
 */
using UnityEngine;
using TaldaNix;

public abstract class D0_SkillBase : DestroyBase
{
    public D0_CooltimeSkillBase csb;
    protected int _skillId; // 스킬고유Id - 해당 이펙트의 고유Id
    public Srlz_SkillInform mySkillInform; // 스킬정보
    public SkillConditionType _skillConditionType; // 발동조건타입
    public bool _isFixCondition; // 원본 조건%이 고정인지?
    protected Character _charac; // 캐릭터 참조
    protected Attack _attack; // 공격시킬 엔진 참조
    protected Transform _tf; // 나의 transform
    protected string s_MyName; // 파티클이펙트의 이름
    protected int _myIdx; // 스킬배열에서의 내자신의 인덱스값
    protected int _maxParticleCount; // 이펙트 초기화시 생성할 이펙트의 갯수.
    protected MySecurityFloat _oriPercent; // 발동조건
    protected MySecurityFloat _basePercent; // 최초 발동조건
    protected MySecurityFloat _finalPercent; // 최종 발동조건
    protected MySecurityFloat _bonuaVal; // 추가될 보너스 스킬발동조건% (증가or감소 스킬들의 최종 결과값)
    protected bool _isStartedAct;
    protected bool _isPvp;

    /// <summary>
    /// Monster skills hand the component to ParallelManager.DelObj and skip base.Destroyed. A null
    /// component then does nothing beyond setting the flag.
    /// </summary>
    public override void Destroyed(Component comp, bool isImmediate) {
        _isDestroyed = true;
        if(_charac.IsContain(Character.CharacType.Monster) == true) {
            if(comp == null) { return; }
            Singleton<ParallelManager>.Instance.DelObj(comp);
        } else {
            base.Destroyed(comp, isImmediate);
        }
    }

    /// <summary>
    /// Expects a Character on the same object, since _isPvp is read from it unconditionally. The
    /// cached flag decides which evolve stats OriginPercent looks up.
    /// </summary>
    public void Awake() {
        if(_tf == null) {
            _tf = GetComponent<Transform>();
        }
        if(_charac == null) {
            _charac = GetComponent<Character>();
        }
        if(_bonuaVal == null) { _bonuaVal = new MySecurityFloat(0); }
        if(_oriPercent == null) { _oriPercent = new MySecurityFloat(0); }
        _isPvp = _charac.IsContain(Character.CharacType.Pvp);
    }

    #region [ 초기화부분 ]
    /// <summary>
    /// Gets the Attack engine first, so it is cached even when the scene check returns early.
    /// </summary>
    public virtual void InitStart() {
        _attack = GetComponent<Attack>();
        if(TaldaNixManager.IsNotPlayScene) {
            return;
        } // 게임매니저가 셋팅되기 전에 참조하지 않게 하기 위함.
        if(_charac == null) {
            _charac = GetComponent<Character>();
        }
        if(_charac == null) { return; }
        if(_oriPercent == null) { _oriPercent = new MySecurityFloat(0); }
        if(_bonuaVal == null) { _bonuaVal = new MySecurityFloat(0); }

        // During in-game loading the skill already has a slot, so it overwrites slot _myIdx
        // instead of appending and ignores AddSkillBase's returned index.
        if(GameManager.Instance.isLoadingIngame == false) {
            _charac.AddSkillBase(this);
        } else {
            _charac.UpdateSkillBase(_myIdx, this);
        }

        LoadStartParticle();
    }

    /// <summary>
    /// While loading, the preload is queued on PlayManager.loadCompAction and runs once loading
    /// completes. Otherwise _isStartedAct makes sure only the first call preloads.
    /// </summary>
    protected void LoadStartParticle() {
        if(GameManager.Instance.isLoadingIngame == true) {
            PlayManager.Instance.loadCompAction += () => { LoadParticle(_maxParticleCount); };
        } else {
            if(_isStartedAct == false) {
                _isStartedAct = true;
                LoadParticle(_maxParticleCount);
            }
        }
    }
    /// <summary>
    /// Does nothing without a particle name. The path array is folder plus prefab name, and
    /// maxParticleCount copies are pooled for this character.
    /// </summary>
    protected void LoadParticle(int maxParticleCount) {
        if(s_MyName == null) { return; }
        if(Singleton<ParallelManager>.Instance != null) {
            string[] s_arr = new string[] { "Play/Particles/SkillParticles/Prefabs/", s_MyName };
            Singleton<ParallelManager>.Instance.PreLoadObj(s_arr, _charac, maxParticleCount);
        }
    }


    /// <summary>
    /// For subclasses to call with their id and effect. Unlike InitStart, it keeps AddSkillBase's
    /// returned index as _myIdx, which a later loading pass hands to UpdateSkillBase.
    /// </summary>
    protected void BaseSet(int skillId, string particleName = null, int maxParticleCount = 5) {
        _skillId = skillId;
        s_MyName = particleName;
        if(_charac == null) {
            _charac = GetComponent<Character>();
        }
        if(_charac){
            _myIdx = _charac.AddSkillBase(this);
        }

        _maxParticleCount = maxParticleCount;
        LoadStartParticle();
    }
    #endregion

    #region [ 꾸미기 ]
    /// <summary>
    /// Pre-makes up to 9999 pooled copies of the same prefab through BaseObjPoolManager, separately
    /// from the ParallelManager preload.
    /// </summary>
    public void PreInitFireObj() {
        if(s_MyName == null) { return; }
        BaseObjPoolManager.PreMakeObj("Play/Particles/SkillParticles/Prefabs/", s_MyName, _charac, 9999);
    }


    public int SkillId {
        get { return _skillId; }
        // Setting the id also overwrites mySkillInform.skillName from GameManager.s_CharacNames at
        // that index, so mySkillInform must already exist.
        set {
            _skillId = value;
            mySkillInform.skillName = GameManager.Instance.s_CharacNames[value];
        }
    }

    public int MyIdx {
        get { return _myIdx; }
        set { _myIdx = value; }
    }



    #region * 스킬의 발동조건 *
    public MySecurityFloat OriginPercent {
        get { return _oriPercent; }
        set {
            if(_charac == null) { _charac = GetComponent<Character>(); }
            // With a fixed condition, the incoming object itself becomes both base and final
            // percent. Evolve stats and bonus are ignored.
            if(_oriPercent == null) { _oriPercent = value; } else { _oriPercent.Value = value.Value; }
            if(_isFixCondition == true) {
                _basePercent = value;
                _finalPercent = value;
                return;
            }

            float v_val;
            if(_skillConditionType == SkillConditionType.attackCount) {
                // Evolve stat 8 lowers an attack count by a percent, floored at a fifth of the
                // original, rounded. Example: 4 with stat 25 gives 3 against a floor of 1, so base
                // is Ceil(3) - 0.01 = 2.99.
                v_val = value.Value - value.Value * (PlayerData.Instance.EvolveStats(_charac.id, 8, _isPvp) * 0.01f);
                if(v_val < Mathf.Round(value.Value * 0.2f)) {
                    v_val = Mathf.Round(value.Value * 0.2f);
                }
            } else if(_skillConditionType == SkillConditionType.attackPercent) {
                // Evolve stat 7 raises a hit chance by a percent, capped at 100. Example: 30 with
                // stat 10 gives 33, so base is 32.99.
                v_val = value.Value + value.Value * PlayerData.Instance.EvolveStats(_charac.id, 7, _isPvp) * 0.01f;
                if(v_val > 100) {
                    v_val = 100;
                }
            } else {
                v_val = value.Value;
            }

            if(_basePercent == null) {
                _basePercent = new MySecurityFloat(Mathf.Ceil(v_val) - 0.01f);
            } else {
                _basePercent.Value = Mathf.Ceil(v_val) - 0.01f;
            }



            // The bonus is a fraction applied on top of the evolved value. Example: count 3 with
            // bonus 0.5 gives 1.5, which is above the floor of 1, so final is 1.99. Other
            // condition types take no bonus.
            if(_bonuaVal != null && _bonuaVal.Value != 0) {
                if(_skillConditionType == SkillConditionType.attackCount) {
                    v_val -= (v_val * _bonuaVal.Value);
                    if(v_val < Mathf.Round(value.Value * 0.2f)) {
                        v_val = Mathf.Round(value.Value * 0.2f);
                    }
                } else if(_skillConditionType == SkillConditionType.attackPercent) {
                    v_val += (v_val * _bonuaVal.Value);
                    if(v_val > 100) {
                        v_val = 100;
                    }
                }
            }

            if(_finalPercent == null) {
                _finalPercent = new MySecurityFloat(Mathf.Ceil(v_val) - 0.01f);
            } else {
                _finalPercent.Value = Mathf.Ceil(v_val) - 0.01f;
            }
        }
    }
    public MySecurityFloat BasePercent {
        get { return _basePercent; }
    }
    public MySecurityFloat FinalPercent {
        get { return _finalPercent; }
    }

    public float BonusPercent {
        get { return _bonuaVal.Value; }
        set {
            if(_bonuaVal == null) { _bonuaVal = new MySecurityFloat(value); } else { _bonuaVal.Value = value; }
            // Except for hit-chance conditions, the bonus is capped at 0.8, so a count can shrink
            // by at most 80%.
            if(_bonuaVal.Value > 0.8f && _skillConditionType != SkillConditionType.attackPercent) {
                _bonuaVal.Value = 0.8f;
            }
            // Reassigning the stored original reruns the whole derivation, so base and final pick
            // up the new bonus.
            OriginPercent = _oriPercent;
        }
    }
    #endregion

    public Srlz_SkillInform MySkillInform {
        get { return mySkillInform; }
    }
    #endregion


    /// <summary>
    /// Each concrete skill refreshes its own shown skill information here.
    /// </summary>
    public abstract void UpdateSkillInformValue();
}
