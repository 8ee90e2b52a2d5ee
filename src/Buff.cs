/*
 * Carries one buff or debuff as a pooled Unity object and applies it to a Character. Init attaches
 * it to a character, registers it with BuffCollectManager and asks the character to accept it; if
 * the character accepts, SetBuff adds its effect to the character's hp, attack, run, monRun or
 * skill components. CollectBuff reverses this: it removes the renderer, calls UnSetBuff only if
 * SetBuff ran, clears the types and level, detaches from the character and returns the object to
 * the pool. SetBuff and UnSetBuff are mirrored switches keyed on debuffType, falling back to
 * buffType, and _fAmount keeps computed amounts so removal subtracts exactly what was added.
 */
using UnityEngine;

public class Buff : ObjBase
{
    private const string s_CollectBuff = "CollectBuff";

    /// <summary>
    /// Read only when debuffType reaches the default branch of SetBuff or UnSetBuff; when it is
    /// none, debufId instead of bufId keys the renderer.
    /// </summary>
    public BuffType buffType;
    /// <summary>
    /// Chosen first in SetBuff and UnSetBuff; any value without its own case, none included, falls
    /// through to the buffType switch.
    /// </summary>
    public DebuffType debuffType;
    /// <summary>
    /// Passed as the source character to hp.Poison and hp.DotDamage.
    /// </summary>
    public Character giveDeskCharac;
    /// <summary>
    /// Used as the renderer key unless buffType is none, and as the entry id for monRun.Ice and the
    /// hp poison, dot, heal and blood calls, whose Clear counterparts in UnSetBuff take the same
    /// id.
    /// </summary>
    public int bufId;
    /// <summary>
    /// Renderer key used by Init and CollectBuff when buffType is none.
    /// </summary>
    public int debufId;
    public int pId;
    /// <summary>
    /// Magnitude of the effect: a flat amount, a percent or a ratio depending on the type. It must
    /// not change between SetBuff and UnSetBuff, because most removals subtract this value again.
    /// </summary>
    public MySecurityFloat bufLevel;
    /// <summary>
    /// Selects the wake-up component: 0 for ValkyrieWakeUp, 1 for RavenWakeUp; any other value does
    /// nothing.
    /// </summary>
    public int wakeUpIdx;
    /// <summary>
    /// Holds the amount actually added for fixAtkRate, percentAtkPower and all, so UnSetBuff
    /// subtracts that stored number instead of recomputing it from stats that may have changed
    /// since.
    /// </summary>
    private MySecurityFloat _fAmount;

    /// <summary>
    /// Absolute frame at which the effect ends; airBone turns it into remaining frames by
    /// subtracting PlayManager's current TimerFrame.
    /// </summary>
    public int endTimerFrame;

    /// <summary>
    /// Copies a serialized buff's state; no parent character is set, so SetBuff does nothing until
    /// Init has attached one.
    /// </summary>
    public Buff (BuffSerializer bs) 
    {
        buffType           = bs.buffType;
        debuffType          = bs.debuffType;
        bufId              = bs.bufId;
        debufId                  = bs.debufId;
        bufLevel           = bs.bufLevel;
        wakeUpIdx          = bs.wakeUpIdx;
        _fAmount            = bs.fAmount;
        endTimerFrame      = bs.endTimerFrame;
        objName  = bs.s_MyName;
    }
    
    /// <summary>
    /// Filled in Start with every MeshRenderer under this object, inactive ones included because of
    /// the true argument.
    /// </summary>
    public UnityEngine.MeshRenderer[] renderers;
    /// <summary>
    /// Lets Init run Start early; the later Start call from Unity then returns at once instead of
    /// searching again.
    /// </summary>
    private bool _isStart = false;
    /// <summary>
    /// Set only by SetBuff; CollectBuff checks it so a refused buff, which never changed any stat,
    /// is not undone.
    /// </summary>
    private bool _isApplied = false;
    /// <summary>
    /// Set in Init and cleared in CollectBuff; while it is null, SetBuff and CollectBuff do
    /// nothing.
    /// </summary>
    private Character _parentCharac;
    private BuffSprite _bufSprite;
    
   
    /// <summary>
    /// Registers with the preload list before the base Awake, then fixes up the name and default
    /// values.
    /// </summary>
    void Awake ()
    {
        AddPreLoadComp("Buff", this);

        base.Awake();
        
        // Unity appends "(Clone)" to instantiated objects, so "Buff(Clone)" becomes "Buff" and the
        // name matches the prefab's.
        SetName(gameObject.name.Replace("(Clone)", string.Empty));
        
        // Gives both values an object when the serializer or prefab left them null, so later
        // writes to .Value have a target.
        if (bufLevel == null)
        {
            bufLevel = new MySecurityFloat(0f);
        }

        if (_fAmount == null)
        {
            _fAmount = new MySecurityFloat(0f);
        }
        
    }

    /// <summary>
    /// Can be reached twice, from Init and from Unity, so the flag makes the work run once.
    /// </summary>
    void Start () 
    {
        if (_isStart == true)
        {
            return;
        }

        renderers = GetComponentsInChildren<MeshRenderer>(true);
        
        _isStart = true;

        // The sprite may be absent; CollectBuff checks it for null before hiding it.
        _bufSprite = GetComp<BuffSprite>("BuffSprite");

    }

    /// <summary>
    /// Attaches the buff to a character; a null character is ignored. Start is forced first so the
    /// renderers and sprite exist before the renderer is handed to the character.
    /// </summary>
    public void Init(Character parentCharac)
    {
        if (parentCharac == null)
        {
            return;
        }

        _parentCharac = parentCharac;
        
        if (_isStart == false)
        {
            Start();
        }

        tf.localEulerAngles = Vector3.zero;
        
        // Registered before the accept check, so a refused buff is also held by the manager.
        Singleton<BuffCollectManager>.Instance.Insert(this);
        // When the character refuses the buff, only the renderer is attached and no stat change is
        // applied, and CollectBuff skips UnSetBuff for it.
        if (!_parentCharac.AddBuff(this))
        {
            _parentCharac.AddBuffRenderer(this, buffType == BuffType.none ? debufId : bufId);
            // For wake-up types on a character not looking left, the rotation is zeroed again
            // after AddBuffRenderer.
            if (buffType == BuffType.valkyrieWakeUp || buffType == BuffType.ravenWakeUp)
            {
                
                if (_parentCharac.IsLookLeft == false)
                {
                    tf.localEulerAngles = Vector3.zero;
                }
            }
           
            return;
        }
        // An accepted buff gets the same renderer key as a refused one and then its effect.
        _parentCharac.AddBuffRenderer(this, buffType == BuffType.none ? debufId : bufId);
        SetBuff();
        
    }
    
    /// <summary>
    /// Returns what DelBuff reports. Without a parent it returns false at once, so a second call
    /// does no work. The steps run in a fixed order: the renderer is removed and UnSetBuff runs
    /// while buffType and debuffType still hold their values, because both pick the key and the
    /// branch.
    /// </summary>
    public bool CollectBuff()
    {
        if (_parentCharac == null)
        {
            return false;
        }
        // Must come before buffType is reset below; otherwise the key would switch to debufId and
        // the renderer would not be found.
        _parentCharac.RemBuffRenderer(buffType == BuffType.none ? debufId : bufId, this);
        if (_isApplied)
        {
            UnSetBuff();
        }
        _isApplied = false;

        // 20180511 버프 재활용 시 영향이 미치지 않도록 초기화 처리
        bufLevel.Value = 0f;
        debuffType = DebuffType.none;
        buffType = BuffType.none;
        
        
        // Removed from the character only after the effect is undone and the fields are cleared;
        // the parent reference is then dropped.
        bool isCharacDie =  _parentCharac.DelBuff( this );
        _parentCharac = null;
        if (_bufSprite != null)
        {
            _bufSprite.ActiveFalse();
        }
        // Compares with Unity's null, so a destroyed object is not pushed; otherwise it goes back
        // to the pool under objName and is unparented.
        if (gameObject != null)
        {
            BaseObjPoolManager.HidePush (objName, this);
            tf.parent = null;
        }
        return isCharacDie;        
    }

    /// <summary>
    /// Handler hooked into hp's hit callbacks that zeroes the damage through the ref parameter. For
    /// antiShootObj only hits flagged isShootObj are zeroed; under any other debuffType, such as
    /// antiPhysical or antiDamage, every hit it receives becomes 0.
    /// </summary>
    public void AntiDamage(Hp hp, ref float amount, bool isShootObj)
    {
        if(debuffType == DebuffType.antiShootObj)
        {
            if(isShootObj)
            {
                amount = 0;
            }
        }
        else
            amount = 0;
    }
    
    /// <summary>
    /// Applies the effect to the parent; with no parent it returns before marking itself applied.
    /// Every other path sets _isApplied, including types whose case changes nothing, so CollectBuff
    /// will call UnSetBuff for them.
    /// </summary>
    public void SetBuff ()
    {
        if (_parentCharac == null)
        {
            return;
        }
        _isApplied = true;
        switch (debuffType)
        {
            // The antiIce, antiAirbone, antiStun and antiBlood types change no stat here or in
            // UnSetBuff.
            case DebuffType.antiIce:
                
                break;
            case DebuffType.antiAirbone:
                break;
            case DebuffType.antiStun:
                break;
            case DebuffType.antiBlood:
                break;
            case DebuffType.antiPhysical:
                // Subscribes this instance's method; UnSetBuff removes the same delegate with -=,
                // which matches on target and method.
                _parentCharac.hp.additionalHit_Pysical += AntiDamage;
                break;
            case DebuffType.antiMagical:
                _parentCharac.hp.additionalHit_Magical += AntiDamage;
                break;
            // Hooks both channels; AntiDamage itself filters by isShootObj.
            case DebuffType.antiShootObj:
                _parentCharac.hp.additionalHit_Pysical += AntiDamage;
                _parentCharac.hp.additionalHit_Magical += AntiDamage;
                break;
            case DebuffType.airBone:
                if (_parentCharac.monRun != null)
                {
                    // Passes the frames left, for example endTimerFrame 300 at TimerFrame 240
                    // gives 60.
                    _parentCharac.monRun.AirBone (this.endTimerFrame -  PlayManager.Instance.TimerFrame); 
                }
               
                break;
            case DebuffType.stun:
            case DebuffType.bind:
                if (_parentCharac.monRun != null)
                {
                    _parentCharac.monRun.Stun();
                }

                break;
            case DebuffType.ice:
            case DebuffType.haste:
                if (_parentCharac.monRun != null)
                {
                    // Converts the level from percent to a fraction, for example 30 becomes 0.3,
                    // stored under bufId so ClearIce(bufId) removes this entry only.
                    _parentCharac.monRun.Ice(bufId, bufLevel.Value * 0.01f);
                }
                    
                break;
            case DebuffType.poison:
                // Poison, dot damage, regen and blood are registered under bufId with the level;
                // UnSetBuff clears them by the same id.
                _parentCharac.hp.Poison(bufId, bufLevel.Value, giveDeskCharac);  
                break;
            case DebuffType.dotDamage:
                _parentCharac.hp.DotDamage(bufId, bufLevel.Value, giveDeskCharac);
                break;
            case DebuffType.hpRegen:
                _parentCharac.hp.Heal(bufId, bufLevel.Value);
                break;
            case DebuffType.blood:
                _parentCharac.hp.Blood(bufId, bufLevel.Value);
                break;
            case DebuffType.antiDamage:
                _parentCharac.hp.additionalHit_Pysical += AntiDamage;
                _parentCharac.hp.additionalHit_Magical += AntiDamage;
                break;
            // Subtracts the level from BonusDef, so a positive level lowers defense and a negative
            // one raises it; UnSetBuff adds it back.
            case DebuffType.def:
            case DebuffType.defUp:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.BonusDef.Value -= bufLevel.Value;
                }
                break;
            case DebuffType.magicPowerAmplify:
            case DebuffType.magicPowerReduction:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.MagicPowerAmplify += bufLevel.Value;
                }
                break;
            // Reached for debuffType none or any value without its own case above.
            default:
                switch (buffType)
                {
                    case BuffType.attackCountReduce:
                    case BuffType.attackCountReduce_D:

                        // Only skills whose condition is attackCount get the bonus; each is given
                        // Awake before its BonusPercent is raised.
                        for(int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase._skillConditionType == SkillConditionType.attackCount)
                            {
                                skillBase.Awake();
                                skillBase.BonusPercent += bufLevel.Value;
                            }
                        }
                       
                        break;

                    case BuffType.cooltimeReduce:
                    case BuffType.cooltimeReduce_D:
                        // Raises the cooldown bonus on every skill that has a csb.
                        for(int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase.csb != null)
                            {
                                skillBase.csb.BonusCooltimePercent += bufLevel.Value;
                            }
                        }
                        break;

                    case BuffType.skillFireReduce:
                    case BuffType.skillFireReduce_D:
                        for(int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase._skillConditionType == SkillConditionType.attackPercent)
                            {
                                skillBase.Awake();
                                skillBase.BonusPercent += bufLevel.Value;
                            }
                        }
                        break;

                    case BuffType.skillFixDam:
                    case BuffType.skillFixDam_D:
                        // The skill damage cases add the level as a flat value to one attack bonus
                        // each, and UnSetBuff subtracts the same value.
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillFixVal += bufLevel.Value;
                        }
                        break;
                    case BuffType.skillContDam:
                    case BuffType.skillContDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillContVal += bufLevel.Value;
                        }
                        break;
                    case BuffType.skillPerDam:
                    case BuffType.skillPerDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillPerVal += bufLevel.Value;
                        }
                        break;

                    case BuffType.skillHpPerDam:
                    case BuffType.skillHpPerDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillHpPerVal += bufLevel.Value;
                        }
                        break;

                    case BuffType.fixAtkPower:
                    case BuffType.fixAtkPower_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusAttackPower += bufLevel.Value;
                        }
                        break;
                    case BuffType.fixAtkRate:
                    case BuffType.fixAtkRate_D:
                        if (_parentCharac.attack != null)
                        {
                            // The speed is held as attacks per 60 units; bufLevel is added to that
                            // and the ratio minus one is stored. Example: AttackRate 30 gives 2,
                            // bufLevel 1 gives 3, so 0.5 is added and the same 0.5 is taken back
                            // on removal.
                            float atkRateOrg = 60f / _parentCharac.attack.AttackRate.Value;
                            float atkRate = atkRateOrg + bufLevel.Value;
                            _fAmount.Value = atkRate / atkRateOrg - 1f;
                            
                            // A character with id 373 gets no rate bonus, but the frame is still
                            // recomputed; UnSetBuff skips the same character, so nothing is left
                            // behind.
                            if (_parentCharac.id != 373)
                            {
                                _parentCharac.attack.BonusAttackRatePercent.Value += _fAmount.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();
                        }
                        break;
                    case BuffType.fixCriticalPercent:
                    case BuffType.fixCriticalPercent_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusCriticalPercent.Value += bufLevel.Value;
                        }
                        break;
                    case BuffType.percentAtkPower:
                    case BuffType.percentAtkPower_D:
                        if (_parentCharac.attack != null)
                        {
                            Attack attack = _parentCharac.attack;
                            // Example: AttackPower 200 and level 0.1 store 20 in _fAmount, and
                            // UnSetBuff subtracts that 20 even if AttackPower has changed
                            // meanwhile.
                            _fAmount.Value = attack.AttackPower.Value * bufLevel.Value;
                            attack.BonusAttackPower += _fAmount.Value;
                        }
                        break;
                    case BuffType.percentAtkRate:
                    case BuffType.percentAtkRate_D:
                        if (_parentCharac.attack != null)
                        {
                            // Unlike fixAtkRate, the level is added to the percent directly
                            // without conversion.
                            if (_parentCharac.id != 373)
                            {
                                _parentCharac.attack.BonusAttackRatePercent.Value += bufLevel.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();
                        }
                        break;
                    case BuffType.atkRange:
                    case BuffType.atkRange_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusAttackRangePercent += bufLevel.Value;
                        }
                        break;
                    case BuffType.valkyrieWakeUp:
                    case BuffType.ravenWakeUp:
                        // Faces the effect right for a character not looking left before the
                        // wake-up component is triggered.
                        if (_parentCharac.IsLookLeft == false)
                        {
                            tf.localEulerAngles = Vector3.zero;
                        }
                        switch (wakeUpIdx)
                        {
                            case 0:
                                ValkyrieWakeUp valkyrieWakeUp = _parentCharac.GetComp<ValkyrieWakeUp>("ValkyrieWakeUp");
                                if (valkyrieWakeUp != null)
                                {
                                    valkyrieWakeUp.SetWakeUp();
                                }
                                break;
                            case 1:
                                RavenWakeUp comp = _parentCharac.GetComp<RavenWakeUp>("RavenWakeUp");
                                if(comp != null)
                                {
                                    comp.SetWakeUp();
                                }
                                break;
                        }
                        break;
                    case BuffType.runSpeed:
                    case BuffType.runSpeed_D:
                        if (_parentCharac.run != null)
                        {
                            _parentCharac.run.BonusRunSpeedPercent += bufLevel.Value;
                        }
                        break;

                    // Blocks control, drops a forced target if one is set and removes the attack
                    // from p_AttackManager; all of it is skipped when the character has no attack.
                    // UnSetBuff unblocks control and adds the attack back.
                    case BuffType.spiritStun:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.IsBlockControl = true;

                            if(_parentCharac.enemyDtr.CompulsionTarget)
                                _parentCharac.enemyDtr.SetCompulsionTarget(null, true);

                            if (EmptySingleton<p_AttackManager>.Instance != null)
                            {
                                EmptySingleton<p_AttackManager>.Instance.DelAttack(_parentCharac.attack);
                            }
                        }
                        break;

                    // Combines several boosts on one level. Example: level 0.1 with AttackPower
                    // 200 gives run speed +0.1, attack power +40 stored in _fAmount, rate +0.1
                    // (skipped for id 373), range +0.1 and critical +0.2.
                    case BuffType.all:
                        if (_parentCharac.run != null)
                        {
                            _parentCharac.run.BonusRunSpeedPercent += bufLevel.Value;
                        }
                        if (_parentCharac.attack != null)
                        {
                            //공격력
                            _fAmount.Value = _parentCharac.attack.AttackPower.Value * bufLevel.Value * 2f;
                            _parentCharac.attack.BonusAttackPower += _fAmount.Value;

                            //공속
                            if (_parentCharac.id != 373)
                            {
                                _parentCharac.attack.BonusAttackRatePercent.Value += bufLevel.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();

                            //공격 범위
                            _parentCharac.attack.BonusAttackRangePercent += bufLevel.Value;

                            //크리 확률
                            _parentCharac.attack.BonusCriticalPercent.Value += bufLevel.Value * 2f;

                        }
                        break;

                }
                break;
        }
    }   

    /// <summary>
    /// Mirrors SetBuff case by case. It expects the parent still attached and bufLevel, the types
    /// and _fAmount unchanged; CollectBuff calls it before clearing any of them. A missing _fAmount
    /// is created as 0, so the subtracting cases take away nothing.
    /// </summary>
    public void UnSetBuff ()
    {
        if (_fAmount == null)
        {
            _fAmount = new MySecurityFloat(0f);
        }

        switch (debuffType)
        {
            case DebuffType.antiIce:

                break;
            case DebuffType.antiAirbone:
                break;
            case DebuffType.antiStun:
                break;
            case DebuffType.antiBlood:
                break;
            case DebuffType.antiPhysical:
                // Removes the handler added in SetBuff; if it was never added, -= leaves the
                // callback unchanged.
                _parentCharac.hp.additionalHit_Pysical -= AntiDamage;
                break;
            case DebuffType.antiMagical:
                _parentCharac.hp.additionalHit_Magical -= AntiDamage;
                break;
            case DebuffType.antiShootObj:
                _parentCharac.hp.additionalHit_Pysical -= AntiDamage;
                _parentCharac.hp.additionalHit_Magical -= AntiDamage;
                break;
            case DebuffType.airBone:
                if (_parentCharac.monRun != null)
                {
                    _parentCharac.monRun.ClearAirbone();
                }
                break;
            case DebuffType.stun:
            case DebuffType.bind:
                if (_parentCharac.monRun != null)
                {
                    _parentCharac.monRun.ClearStun();
                }

                break;
            case DebuffType.ice:
            case DebuffType.haste:
                if (_parentCharac.monRun != null)
                {
                    // Clears only the entry that SetBuff registered under bufId.
                    _parentCharac.monRun.ClearIce(bufId);
                }

                break;
            case DebuffType.poison:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.ClearPoison(bufId);
                }
                break;
            case DebuffType.dotDamage:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.ClearDotDamage(bufId);
                }
                break;
            case DebuffType.hpRegen:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.ClearHeal(bufId);
                }
                break;
            case DebuffType.blood:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.ClearBlood(bufId);
                }
                break;

            case DebuffType.antiDamage:
                _parentCharac.hp.additionalHit_Pysical -= AntiDamage;
                _parentCharac.hp.additionalHit_Magical -= AntiDamage;
                break;
            case DebuffType.def:
            case DebuffType.defUp:
                if (_parentCharac.hp != null)
                {
                    // Adds back what SetBuff subtracted from BonusDef.
                    _parentCharac.hp.BonusDef.Value += bufLevel.Value;
                }
                break;
            case DebuffType.magicPowerAmplify:
            case DebuffType.magicPowerReduction:
                if (_parentCharac.hp != null)
                {
                    _parentCharac.hp.MagicPowerAmplify -= bufLevel.Value;
                }
                break;
            default:
                switch (buffType)
                {
                    case BuffType.attackCountReduce:
                    case BuffType.attackCountReduce_D:
                        for (int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase._skillConditionType == SkillConditionType.attackCount)
                            {
                                // Skills get no Awake call here, unlike in SetBuff.
                                skillBase.BonusPercent -= bufLevel.Value;
                            }
                        }
                        break;

                    case BuffType.cooltimeReduce:
                    case BuffType.cooltimeReduce_D:
                        for (int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase.csb != null)
                            {
                                skillBase.csb.BonusCooltimePercent -= bufLevel.Value;
                            }
                        }
                        break;

                    case BuffType.skillFixDam:
                    case BuffType.skillFixDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillFixVal -= bufLevel.Value;
                        }
                        break;
                    case BuffType.skillContDam:
                    case BuffType.skillContDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillContVal -= bufLevel.Value;
                        }
                        break;
                    case BuffType.skillPerDam:
                    case BuffType.skillPerDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillPerVal -= bufLevel.Value;
                        }
                        break;
                    case BuffType.skillHpPerDam:
                    case BuffType.skillHpPerDam_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusSkillHpPerVal -= bufLevel.Value;
                        }
                        break;

                    case BuffType.fixAtkPower:
                    case BuffType.fixAtkPower_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusAttackPower -= bufLevel.Value;
                        }
                        break;
                    case BuffType.fixAtkRate:
                    case BuffType.fixAtkRate_D:
                        if (_parentCharac.attack != null)
                        {
                            if (_parentCharac.id != 373)
                            {
                                // Subtracts the stored ratio instead of recomputing it from
                                // AttackRate, which the bonus itself may have changed.
                                _parentCharac.attack.BonusAttackRatePercent.Value -= _fAmount.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();
                        }
                        break;
                    case BuffType.fixCriticalPercent:
                    case BuffType.fixCriticalPercent_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusCriticalPercent.Value -= bufLevel.Value;
                        }
                        break;
                    case BuffType.percentAtkPower:
                    case BuffType.percentAtkPower_D:
                        if (_parentCharac.attack != null)
                        {
                            // Removes exactly the amount computed in SetBuff.
                            _parentCharac.attack.BonusAttackPower -= _fAmount.Value;
                        }
                        break;
                    case BuffType.percentAtkRate:
                    case BuffType.percentAtkRate_D:
                        if (_parentCharac.attack != null)
                        {
                            if (_parentCharac.id != 373)
                            {
                                _parentCharac.attack.BonusAttackRatePercent.Value -= bufLevel.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();
                        }
                        break;
                    case BuffType.atkRange:
                    case BuffType.atkRange_D:
                        if (_parentCharac.attack != null)
                        {
                            _parentCharac.attack.BonusAttackRangePercent -= bufLevel.Value;
                        }
                        break;
                    case BuffType.valkyrieWakeUp:
                    case BuffType.ravenWakeUp:
                        // Returns from the whole method, not just this case, when no parent is
                        // set.
                        if (_parentCharac == null)
                        {
                            return;
                        }
                        switch (wakeUpIdx)
                        {
                            case 0:
                                ValkyrieWakeUp valkyrieWakeUp = _parentCharac.GetComp<ValkyrieWakeUp>("ValkyrieWakeUp");
                                if (valkyrieWakeUp != null)
                                {
                                    valkyrieWakeUp.ClearWakeUp();
                                }
                                break;
                            case 1:
                                RavenWakeUp comp = _parentCharac.GetComp<RavenWakeUp>("RavenWakeUp");
                                if (comp != null)
                                {
                                    comp.ClearWakeUp();
                                }
                                break;
                        }
                        break;
                    case BuffType.runSpeed:
                    case BuffType.runSpeed_D:
                        if (_parentCharac.run != null)
                        {
                            _parentCharac.run.BonusRunSpeedPercent -= bufLevel.Value;
                        }
                        break;

                    case BuffType.skillFireReduce:
                    case BuffType.skillFireReduce_D:
                        for(int i = 0; i < _parentCharac.SkillBases.Length; i++)
                        {
                            var skillBase = _parentCharac.SkillBases[i];
                            if (skillBase != null && skillBase._skillConditionType == SkillConditionType.attackPercent)
                            {
                                skillBase.BonusPercent -= bufLevel.Value;
                            }
                        }
                        break;

                    case BuffType.spiritStun:
                        if (_parentCharac.attack != null)
                        {
                            // Restores control and puts the attack back into p_AttackManager; the
                            // forced target dropped in SetBuff is not set again here.
                            _parentCharac.IsBlockControl = false;
                            if (EmptySingleton<p_AttackManager>.Instance != null)
                            {
                                EmptySingleton<p_AttackManager>.Instance.AddAttack(_parentCharac.attack);
                            }
                        }
                        break;
                    // Attack power uses the stored _fAmount; the other parts are recomputed from
                    // bufLevel, which must still equal the applied level.
                    case BuffType.all:
                        if (_parentCharac.run != null)
                        {
                            _parentCharac.run.BonusRunSpeedPercent -= bufLevel.Value;
                        }
                        if (_parentCharac.attack != null)
                        {
                            //공격력
                            _parentCharac.attack.BonusAttackPower -= _fAmount.Value;

                            //공속
                            if (_parentCharac.id != 373)
                            {
                                _parentCharac.attack.BonusAttackRatePercent.Value -= bufLevel.Value;
                            }
                            _parentCharac.attack.SetUseAtkRateFrame();

                            //공격 범위
                            _parentCharac.attack.BonusAttackRangePercent -= bufLevel.Value;

                            //크리 확률
                            _parentCharac.attack.BonusCriticalPercent.Value -= bufLevel.Value * 2f;
                        }
                        break;
                }
                break;
        }
    }


    /// <summary>
    /// Extends a running buff through BuffCollectManager. newBufLevel is used only by dotDamage, so
    /// for other types the applied level stays as it was and UnSetBuff still subtracts the matching
    /// value.
    /// </summary>
    public void ResetTimer(float newBufLevel, int timerFrame)
    {
        switch(debuffType)
        {
            case DebuffType.airBone:
                if (_parentCharac.monRun != null)
                {
                    // For airBone, monRun supplies the frame the manager gets, and the airborne
                    // state is then started again for timerFrame.
                    Singleton<BuffCollectManager>.Instance.ResetTimer(this, _parentCharac.monRun.GetResetTimer(timerFrame));
                    _parentCharac.monRun.AirBone(timerFrame);
                }
                else
                {
                    Singleton<BuffCollectManager>.Instance.ResetTimer(this, timerFrame);
                }
                break;
            case DebuffType.dotDamage:
                Singleton<BuffCollectManager>.Instance.ResetTimer(this, timerFrame);
                // Stores and forwards the new level only when it differs, updating the dot entry
                // under bufId; the timer is reset either way.
                if (bufLevel != newBufLevel)
                {
                    bufLevel.Value = newBufLevel;
                    _parentCharac.hp.ResetDotDamage(bufId, newBufLevel);
                }
                break;
            default:
                Singleton<BuffCollectManager>.Instance.ResetTimer(this, timerFrame);
                break;
        }
    }


    /// <summary>
    /// Setting this replaces the amount UnSetBuff subtracts for fixAtkRate, percentAtkPower and
    /// all.
    /// </summary>
    public MySecurityFloat FAmount
    {
        get
        {
            return _fAmount;
        }
        set
        {
            _fAmount = value;
        }
    }

    /// <summary>
    /// Same objName that CollectBuff uses as the pool key.
    /// </summary>
    public string MyName
    {
        get
        {
            return objName;
        }
        set
        {
            objName = value;
        }
    }
}
