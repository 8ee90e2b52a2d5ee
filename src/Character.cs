/*
 * Drives one unit on the battlefield, either a player character or a monster, in normal or Pvp
 * play. Awake builds the shadow, the shape holder and the sprite child and picks components by
 * type flags. Start and OnEnable then register the unit once with the matching manager. OnDisable
 * undoes that registration and spawns a death effect. PreSave and AfterSave take the unit out of
 * the counts and remove its buffs during a save, then restore both. ReInitStat rebuilds attack and
 * run stats from a CharacterInform plus evolve bonuses. Buffs live in one serialized list and are
 * displayed per slot, taking turns when a slot holds several. The sprite tint is computed from a
 * set of StatusType flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public sealed class Character : ObjBase
{
    /// <summary>
    /// Pool key popped in OnDisable to play the death effect at half the unit's height above myPos.
    /// </summary>
    private const string s_DieParticle = "dieParticle";
    /// <summary>
    /// Random source taken in Awake; Sell rolls it to decide whether a jewel is paid out.
    /// </summary>
    private MyRan myRan;

    /// <summary>
    /// Bit flags tested with IsContain, which needs every bit of its argument to be set. Monster
    /// picks the component set in Awake, Pvp routes calls to the Pvp managers, and Event adjusts
    /// the event object counters. None is a real bit (1), not zero.
    /// </summary>
    [System.Flags]
    public enum CharacType { None=1, Pvp=2,
        _=4, __=8, ___=16, ____=32, _____=64, ______=128, _______=256,
        Hero=512, ComposeChart=1024, Clone=2048,
        ________=4096, _________=8192, __________=16384, ___________=32768, ____________=65536,
        Monster=131072, Boss=262144, Elite=524288, Central=1048576, Event=2097152, Stone=4194304,
    }
    /// <summary>
    /// Each flag below 128 adds its own tint offset in UpdateColor. The loop there stops before
    /// 128, the value of Length, so that bit never tints.
    /// </summary>
    [System.Flags]
    public enum StatusType
    {
        ice=1, poison=2, blood=4, halfTrans=8, black =16, clone=32, spirit=64, Length=128,
    }
    /// <summary>
    /// Type bits set in the inspector and changed at runtime only through AddCharacType and
    /// DelCharacType.
    /// </summary>
    [SerializeField, EnumFlags]
    CharacType _characType;
    /// <summary>
    /// Tint statuses now active. Awake and every OnEnable reset this to zero, so statuses do not
    /// survive a disable and enable through the pool.
    /// </summary>
    [SerializeField, EnumFlags]
    StatusType _colorStatus;
    /// <summary>
    /// Result of the last UpdateColor, also pushed to myAnimation.SetColor.
    /// </summary>
    public Color curColor;
    
    /// <summary>
    /// Spawn point for the death effect, coins and jewels. Awake parks it 2000 units up in play
    /// scenes until something places the unit.
    /// </summary>
    public Vector2 myPos;
    /// <summary>
    /// Empty child made in Awake that holds the sprite. The level-up pulse scales this transform
    /// and Turn flips it.
    /// </summary>
    public Transform myShape;
    public Transform myShadow;
    public UICharacterSprite myShadowSprite;
    public CharacterSprite myAnimation;
    /// <summary>
    /// Set in Awake from the Pvp or normal manager's id pointer, chosen by the monster flag. In
    /// Pvp, Sell sends it to report which unit was sold.
    /// </summary>
    public int _privateIdx;
    public int id;  // UI sprite 를 찾는 인자가 되며 0, 1, ... 등의 일반 캐릭, 4096, 4097, ... 등의 변종 캐릭을 다룰 수 있다.

    public int groupId;     // 치는 것의 집단
    /// <summary>
    /// mySize is a public field that nothing in this class reads or writes.
    /// </summary>
    public float mySize;
    public EnemyDetector enemyDtr;
    public Hp hp;
    public MonsterRun monRun;
    public Attack attack;
    public Run run;
    /// <summary>
    /// Transforms added through AddChild. Die detaches each one, moves it 1000 units up and clears
    /// the list.
    /// </summary>
    List<Transform> _childObjTfs;
    /// <summary>
    /// Fixed array of maxSkillCount slots (4). AddSkillBase fills the first empty slot, and
    /// ClearSkillNameInforms shifts later slots left.
    /// </summary>
    D0_SkillBase[] _skillBases;
    public List<CooltimeSkill> cooltimeSkills;

    public System.Action<int> additionalKill; // Now used in time magic.
    public System.Action<int> stopMoveAction;
    public System.Action<int> tileAction;
    /// <summary>
    /// Holds this unit's buff list. AddBuff keeps one entry per bufId.
    /// </summary>
    Srlz_BuffAllInform _buffAllInform;
    ShowCharacGrade _showCharacGrade;

    //// Save and Load
    [HideInInspector]
    public float height;
    /// <summary>
    /// grade picks the sell price and the gradeLevel index (grade - 1, floored at 0). classType
    /// indexes classLevel.
    /// </summary>
    [HideInInspector]
    public int gold, grade, classType;
    int _attribute;   // 0 is fire, 1 is earth, 2 is wind            // Elf magic 0001, suppose it 1 is earth reduce half, Lunatic - 0010 suppose it 2 is wind reduce half.
    bool _isLookLeft;
    /// <summary>
    /// _isStarted is false until Start runs, so the first OnEnable, which comes before Start, does
    /// not register the unit. PreSave clears it and AfterSave sets it again.
    /// </summary>
    bool _isBlockControl, _isStarted;
    /// <summary>
    /// Created with 8 entries only for non-monsters in play scenes; null otherwise.
    /// </summary>
    bool[] _isCanCompose = null;
    public string atkClipName;
    [HideInInspector]
    public int maxSkillCount;

    /// <summary>
    /// Objects created for this unit. DestroyParticles destroys them and drops their loaded pool
    /// entries.
    /// </summary>
    List<ObjBase> _madeObjList;

    /// <summary>
    /// Buffs shown around the unit, grouped by position slot. Buffs that share a slot take turns
    /// through _ShowBuffRotation.
    /// </summary>
    Dictionary<BuffPosType, List<Buff>> _buffRendererDic;
    /// <summary>
    /// One rotation coroutine handle per slot, indexed by (int)BuffPosType. The handles run on
    /// PlayManager, not on this object.
    /// </summary>
    Coroutine[] _showBuffRotationCoroutine;
    private BuffCounter _showBuffCounter;

    /// <summary>
    /// Registration guard. OnEnable registers only when this is 0 and then raises it to 1.
    /// OnDisable unregisters only when it is exactly 1, so repeated enables cannot add the unit to
    /// a manager list twice. PreSave and AfterSave lower it and raise it around a save.
    /// </summary>
    int _addedCount;
    /// <summary>
    /// Created lazily by the KillCount accessors.
    /// </summary>
    MySecurityInt _killCount;
    /// <summary>
    /// Frames left for the black target highlight; Update counts it down.
    /// </summary>
    int _showTargetRenderCount;

    /// <summary>
    /// Runs before Start. Every Awake clears the Elite bit, then fetches Hp and MonsterRun for
    /// monsters or Run and Attack for others. Outside play scenes it builds only a shadow at zero
    /// scale, which hides it, plus empty skill and buff holders, and returns early, leaving myShape
    /// and myAnimation unset.
    /// </summary>
    void Awake()
    {
        myRan = RandomManager.GetRan();
        _isStarted = false;
        AddPreLoadComp("Character", this);
        base.Awake();
        _childObjTfs = new List<Transform>();
        _buffRendererDic = new Dictionary<BuffPosType, List<Buff>>();
        _showBuffRotationCoroutine = new Coroutine[8];

        DelCharacType(CharacType.Elite);

        maxSkillCount = 4;

        if (IsContain(CharacType.Monster))
        {
            hp = GetComponent<Hp>();
            monRun = GetComponent<MonsterRun>();
        }
        else
        {
            run = GetComponent<Run>();
            attack = GetComponent<Attack>();
        }

        // Outside play scenes the unit needs no sprite, pool id or manager registration, so
        // everything after this block is skipped.
        if( TaldaNix.TaldaNixManager.IsNotPlayScene) {
            _skillBases = new D0_SkillBase[maxSkillCount];
            cooltimeSkills = new List<CooltimeSkill>();
            _buffAllInform = new Srlz_BuffAllInform();
            myShadow = ((GameObject)Instantiate(Resources.Load("Play/UI/Prefabs/shadow"))).GetComponent<Transform>();
            myShadow.parent = GetComponent<Transform>();
            myShadow.GetComponent<MeshRenderer>().sortingOrder = -2000;
            myShadow.localPosition = Vector3.zero;
            myShadow.localScale = Vector3.zero;
            myShadowSprite = myShadow.GetComponent<UICharacterSprite>();
            return;
        }

        myPos = Vector3.up * 2000f;

        // The shadow draws at sorting order -2000, behind the sprite, whose order ReInitStat sets
        // from the y position.
        GameObject pgo = (GameObject)Instantiate(Resources.Load("Play/UI/Prefabs/shadow"));
        myShadow = pgo.GetComponent<Transform>();
        myShadow.parent = tf;
        myShadow.GetComponent<MeshRenderer>().sortingOrder = -2000;
        myShadow.localPosition = Vector3.zero;
        myShadow.localScale = Vector3.one;
        myShadowSprite = myShadow.GetComponent<UICharacterSprite>();

        // myShape sits between the root and the sprite, so turning and level-up scaling do not
        // touch the shadow.
        GameObject go = new GameObject();
        myShape = go.transform;
        myShape.parent = tf;
        myShape.localPosition = Vector3.zero;
        cooltimeSkills = new List<CooltimeSkill>();
        _skillBases = new D0_SkillBase[maxSkillCount];
        // Guards against replacing a buff holder that already exists.
        if (_buffAllInform == null) {
            _buffAllInform = new Srlz_BuffAllInform();
        }

        // Monsters load the monster sprite prefab and take their id from a monster manager. Others
        // also get an EnemyDetector and the compose flags, and take their id from a character
        // manager.
        if (IsContain(CharacType.Monster))
        {
            pgo = (GameObject)Instantiate(Resources.Load("Play/Monsters/Prefabs/monSprite"));
            _privateIdx = IsContain(CharacType.Pvp) ? Singleton<PvpMonsterManager>.Instance.MonIdPointer : PlayManager.Instance.MonIdPointer;
        }
        else
        {
            enemyDtr = GetComponent<EnemyDetector>();
            pgo = (GameObject)Instantiate(Resources.Load("Characs/Prefabs/characSprite"));
            _isCanCompose = new bool[8];
            _privateIdx = IsContain(CharacType.Pvp) ? Singleton<PvpCharacManager>.Instance.CharacIdPointer : PlayManager.Instance.CharacIdPointer;
        }
        myAnimation = pgo.GetComponent<CharacterSprite>();
        myAnimation.IsMonster = IsContain(CharacType.Monster);
        // Only monsters fetch Hp in Awake, so only they wire the hit renderer here.
        if (hp != null) {
            hp.myRenderer = myAnimation.GetComponent<MeshRenderer>();
        }
        Transform tmp = pgo.GetComponent<Transform>();
        tmp.parent = myShape;
        tmp.localPosition = Vector3.zero;
        // Units start facing left; Turn flips only when asked for the other side.
        _isLookLeft = true;
        _colorStatus = (StatusType)0;
    }
    /// <summary>
    /// Setting _isStarted before calling OnEnable lets the registration skipped by the first
    /// OnEnable happen now. The guard also stops a second Start from subscribing the save hooks
    /// twice.
    /// </summary>
    public void Start( ) {
        if (_isStarted) {
            return;
        }
        _isStarted = true;
        OnEnable();

        if (SaveAndLoad.Instance != null)
        {
            SaveAndLoad.Instance.preSaveAction += PreSave;
            SaveAndLoad.Instance.afterSaveAction += AfterSave;
        }
    }
    /// <summary>
    /// Pairs with AfterSave. For an active unit it lowers the registration count and the event
    /// count and removes buff effects, so the save captures the unit without them. AfterSave
    /// reverses each step in the same order.
    /// </summary>
    void PreSave()
    {
        _isStarted = false;
        if (gameObject.activeSelf)
        {
            _addedCount--;
            if (IsContain(CharacType.Event))
            {
                PlayManager.Instance.EventObjCount--;
            }
            UnSetBuffs();
        }
    }
    void AfterSave()
    {
        _isStarted = true;
        if (gameObject.activeSelf)
        {
            _addedCount++;
            if (IsContain(CharacType.Event))
            {
                PlayManager.Instance.EventObjCount++;
            }
            SetBuffs();
        }
    }
    /// <summary>
    /// Runs on every activation, including reuse from a pool. Units outside play scenes, units
    /// before Start and ids of 450 or more are never registered. A monster enables its spawn
    /// animation, raises the event count if flagged, joins the Pvp or normal monster manager and
    /// refreshes the monster count. A character scales its shadow to a quarter of its configured
    /// scale, resets kills unless loading in-game, and joins the character list. UpdateColor then
    /// applies the reset, all-white tint.
    /// </summary>
    void OnEnable( ) {
        _colorStatus = (StatusType)0;
        base.OnEnable();
        if (TaldaNix.TaldaNixManager.IsNotPlayScene || !_isStarted || id >= 450)
        {
            return;
        }
        // 누적되네. ㅋㅋ 이것을 고치기 위해서 pop에서 add하지 않고
        // OnEnable일 때 add를 하도록.
        if (_addedCount > 0) {
            return;
        }
        _addedCount++;
        if (IsContain(CharacType.Monster))
        {
            if (GetComponent<GenPositionAnimation>() != null) {
                GetComponent<GenPositionAnimation>().enabled = true;
            }
            if (IsContain(CharacType.Pvp))
            {
                if (IsContain(CharacType.Event))
                {
                    Singleton<PvpPlayManager>.Instance.EventObjCount++;
                }
                Singleton<PvpMonsterManager>.Instance.GenMonster(this);
                Singleton<PvpPlayManager>.Instance.UpdateMonCount();

            }
            else
            {
                if (IsContain(CharacType.Event))
                {
                    PlayManager.Instance.EventObjCount++;
                }
                MonsterManager.Instance.GenMonster(this);
                PlayManager.Instance.UpdateMonCount();
            }
        }
        else
        {
            myShadowSprite.Scale = Vector3.one * GameManager.Instance.characterInform[id].scale * 0.25f;
            if (!GameManager.Instance.isLoadingIngame)
            {
                KillCount = 0;
            }

            if (IsContain(CharacType.Pvp))
            {
                Singleton<PvpCharacManager>.Instance.pvpCharacList.Add(this);
            }
            else
            {
                CharacManager.Instance.characList.Add(this);
                UpdateCharacCount();
            }
        }
        UpdateColor();
    }
    /// <summary>
    /// Mirror of OnEnable. It is skipped when the game has ended or its managers are gone. It runs
    /// only when _addedCount is exactly 1, so only a registered unit is removed. Only normal-mode
    /// monster deaths raise monKillCount. Characters also leave their group and have all buffs
    /// removed right away.
    /// </summary>
    void OnDisable( ) {
        base.OnDisable();
        if( PlayManager.Instance == null || PlayManager.Instance.IsGameEnd ) {
            return;
        }
        if (GameManager.Instance == null || TaldaNix.TaldaNixManager.IsNotPlayScene || id >= 450) {
            return;
        }
        if (_addedCount != 1) {
            return;
        }
        _addedCount--;

        ObjBase ob = BaseObjPoolManager.Pop(s_DieParticle);
        if (ob != null)
        {
            ob.pos = myPos + Vector2.up * height * 0.5f;
        }

        if (IsContain(CharacType.Monster))
        {
            if (IsContain(CharacType.Pvp))
            {
                if (IsContain(CharacType.Event))
                {
                    Singleton<PvpPlayManager>.Instance.EventObjCount--;
                }
                if (Singleton<PvpMonsterManager>.Instance != null)
                {
                    Singleton<PvpMonsterManager>.Instance.DieMonster(this);
                }
                Singleton<PvpPlayManager>.Instance.UpdateMonCount();
            }
            else
            {
                if (IsContain(CharacType.Event))
                {
                    PlayManager.Instance.EventObjCount--;
                }
                if (MonsterManager.Instance != null)
                {
                    MonsterManager.Instance.DieMonster(this);
                }
                PlayManager.Instance.monKillCount.Value++;
                PlayManager.Instance.UpdateMonCount();
            }
        }
        else
        {
            if (IsContain(CharacType.Pvp))
            {
                if (Singleton<PvpCharacManager>.Instance != null)
                {
                    Singleton<PvpCharacManager>.Instance.pvpCharacList.Remove(this);
                }
            }
            else {

                PlayManager.Instance.ExitGroup(this);
                if (CharacManager.Instance != null)
                {
                    CharacManager.Instance.characList.Remove(this);
                }
                UpdateCharacCount();
            }
            DirectCollectBuffs();
        }
    }

    /// <summary>
    /// Counts the highlight down one frame per Update. ShowTargetRender sets 3, so the black tint
    /// stays until three frames after its last call.
    /// </summary>
    private void Update()
    {
        if (_showTargetRenderCount > 0)
        {
            _showTargetRenderCount--;
            if (_showTargetRenderCount <= 0)
            {
                ShutDownTargetRender();
            }
        }
    }

    /// <summary>
    /// Uses run and attack, which Awake fetches only for non-monsters. With isOnlyStat, name,
    /// height, class, attribute, attack visuals and Init are skipped, so only combat numbers
    /// change. Buffs are removed before the base stats are rewritten. buffAction always runs at the
    /// end, while the class bonus callback runs only when isGetCallback is true.
    /// </summary>
    public void ReInitStat(int newId, CharacterInform characInform, bool isGetCallback=true, bool isOnlyStat = false)
    {
        id = newId;
        if (!isOnlyStat)
        {
            myAnimation.CharacName = GameManager.Instance.s_CharacNames[newId];
            height = characInform.interpolateY;
            classType = characInform.classType.Value;
            AttributeType = characInform.attribute.Value;
            myShadowSprite.Scale = Vector3.one * characInform.scale * 0.25f;

            myShape.localPosition = Vector3.one * 0f;
            grade = GameManager.Instance.GetCharacGrade(id);
        }
        DirectCollectBuffs();
        float tmp = characInform.speed.Value;
        run.OriRunSpeed = tmp;
        run.ResetBonusSpeed();
        // Evolve stat 4 adds a run speed percent, e.g. 20 becomes +0.2 on BonusRunSpeedPercent.
        run.BonusRunSpeedPercent += PlayerData.Instance.EvolveStats(id, 4, IsContain(CharacType.Pvp)) * 0.01f;
        run.UpdateTileBuff();

        float pow = characInform.attackPower.Value;
        // Evolve stat 1 is a percent of base power: base 50 with 10 gives 50 + 50 * 10 * 0.01 =
        // 55.
        pow += characInform.attackPower.Value * PlayerData.Instance.EvolveStats(id, 1, IsContain(CharacType.Pvp)) * 0.01f;
        // The attack rate value is divided by 1 + evolve percent, so a higher stat 2 lowers it.
        // Base 100 with 25 gives 100 / 1.25 = 80.
        int rate = Mathf.RoundToInt(characInform.attackRate.Value / ((100.0f + PlayerData.Instance.EvolveStats(id, 2, IsContain(CharacType.Pvp))) * .01f));
        float critical = characInform.criticalPercent.Value;
        // Evolve stat 3 is added flat to the critical percent, while stat 5 below adds a percent
        // of the base range.
        critical += PlayerData.Instance.EvolveStats(id, 3, IsContain(CharacType.Pvp));
        float range = characInform.attackRange_F.Value;
        range += characInform.attackRange_F.Value * PlayerData.Instance.EvolveStats(id, 5, IsContain(CharacType.Pvp)) * 0.01f;

        attack.OriAttackPower.Value = pow;
        attack.OriBonusAttackPower.Value = 0f;
        attack.CriticalPercent.Value = critical;
        attack.OriAttackRange = range;
        attack.OriAttackRate.Value = rate;
        attack.UpdateData(false);
        if (!isOnlyStat)
        {
            attack.attackType = characInform.attackType.Value;
            attack.particleLocation = characInform.particleLocation.Value;
            attack.AttackTiming = characInform.attackTiming.Value;
            attack.AtkParticleLocalPos = characInform.attackPos;
            attack.AtkTotalTime = myAnimation.GetAtkTotalTime();
            // Particles made for the previous id are destroyed before the new base attack particle
            // is set.
            DestroyParticles();
            attack.ResetBaseAtkParticle(characInform.particleId.Value);
        }

        if (!isOnlyStat)
        {
            Init(grade);
        }

        if (isGetCallback)
        {
            if (IsContain(CharacType.Pvp))
            {
                if (Singleton<PvpPlayManager>.Instance.ac_cp_characBonus != null)
                {
                    Singleton<PvpPlayManager>.Instance.ac_cp_characBonus(this);
                }
            }
            else
            {
                if (PlayManager.Instance.ac_cp_characBonus != null)
                {
                    PlayManager.Instance.ac_cp_characBonus(this);
                }
            }
        }
        if (IsContain(CharacType.Pvp))
        {
            if (Singleton<PvpCharacManager>.Instance.buffAction != null)
            {
                Singleton<PvpCharacManager>.Instance.buffAction(this);
            }
        }
        else
        {
            if (CharacManager.Instance.buffAction != null)
            {
                CharacManager.Instance.buffAction(this);
            }
        }

        // Lower units draw in front: y = 1.23 gives RoundToInt(-12.3) = -12.
        myAnimation.SortingOrder = Mathf.RoundToInt(-tf.position.y * 10f);
    }
    void UpdateCharacCount()
    {
        // The count turns red once the list reaches the maximum, e.g. 20 of 20, and stays white
        // below it.
        if (CharacManager.Instance.characList.Count >= PlayManager.Instance.MaxCharacExistCount)
        {
            PlayManager.Instance.ShowCharCount.UpdateNumber(false, CharacManager.Instance.characList.Count, Color.red);
        }
        else
        {
            PlayManager.Instance.ShowCharCount.UpdateNumber(false, CharacManager.Instance.characList.Count, Color.white);
        }
    }
    /// <summary>
    /// A negative idx empties every slot. Otherwise slot idx is removed by shifting later skills
    /// left and lowering each one's MyIdx. Example: [A,B,C,null] with idx 0 becomes
    /// [B,C,null,null], with B and C each one index lower.
    /// </summary>
    public void ClearSkillNameInforms(int idx = -1)
    {
        if (idx < 0)
        {
            for (int i = 0; i < _skillBases.Length; i++)
            {
                _skillBases[i] = null;
            }
        }
        else
        {
            for (int i = idx; i < _skillBases.Length - 1; i++)
            {
                _skillBases[i] = _skillBases[i + 1];
                if (_skillBases[i] != null)
                {
                    _skillBases[i].MyIdx--;
                }
            }
            if (_skillBases[_skillBases.Length - 1] != null)
            {
                _skillBases[_skillBases.Length - 1] = null;
            }
        }
    }
    /// <summary>
    /// The previous clip is handed back before the clip for the current id is loaded into
    /// attack.atkAudioClip.
    /// </summary>
    public void UpdateAtkClip()
    {
        if (atkClipName != null && atkClipName != string.Empty )
        {
            PlayManager.Instance.CollectAudioClip(atkClipName);
        }
        atkClipName = PlayManager.Instance.GetCharacAtkAudioClipName(id);
        PlayManager.Instance.GetAudioClip(ref attack.atkAudioClip, atkClipName, true);
    }
    /// <summary>
    /// Resets the unit for grade_: it reloads the attack sound and empties all skill slots.
    /// Abilities are granted only when not loading in-game.
    /// </summary>
    public void Init(int grade_)
    {
        grade = grade_;
        if (attack == null)
        {
            attack = GetComponent<Attack>();
        }
        UpdateAtkClip();
        ClearSkillNameInforms();
        if (!GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.AuthorizeAbillity(this);
        }
    }
    /// <summary>
    /// The pulse coroutine runs on PlayManager, not on this object. Stats are refreshed from the
    /// class level and from the grade level at grade - 1, floored at 0, so grade 0 and grade 1 both
    /// read index 0.
    /// </summary>
    public void ShowLevelUpAndUpdateData()
    {
        if (PlayManager.Instance != null)
        {
            PlayManager.Instance.StartCoroutine(_ShowLevelUp());
        }
        int grade_ = grade - 1 < 0 ? 0 : grade - 1;
        if (IsContain(CharacType.Pvp))
        {
            attack.UpdateData(Singleton<PvpPlayManager>.Instance.classLevel[classType], Singleton<PvpPlayManager>.Instance.gradeLevel[grade_], false);
        }
        else
        {
            attack.UpdateData(PlayManager.Instance.classLevel[classType], PlayManager.Instance.gradeLevel[grade_], false);
        }
    }

    /// <summary>
    /// Grows myShape by 0.02 per frame for five frames (+0.1), then shrinks it by the same steps,
    /// so the net scale change is zero.
    /// </summary>
    IEnumerator _ShowLevelUp()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return null;
            myShape.localScale += Vector3.one * 0.02f;
        }
        for (int i = 0; i < 5; i++)
        {
            yield return null;
            myShape.localScale -= Vector3.one * 0.02f;
        }
    }
    /// <summary>
    /// Blocked while IsBlockControl is set. Unless isJustDelete, it pays the grade price with a
    /// coin effect and may pay one jewel. The sell bonus callback, used only for non-Pvp units, can
    /// stop the rest by returning false, after the clip has been released and any payment made.
    /// Otherwise the unit is cleaned up, its kill count and buffs reset, and it goes back to the
    /// pool.
    /// </summary>
    public void Sell(bool isJustDelete = false)
    {
        if (IsBlockControl)
        {
            return;
        }
        PlayManager.Instance.CollectAudioClip(atkClipName);
        atkClipName = null;
		
        if (!isJustDelete)
        {
            int cost = PlayManager.Instance.GetCharacPrice(grade, 1);
            PlayManager.Instance.AddSoul(cost);
            ObjBase ob = BaseObjPoolManager.Pop("coin");
            if (ob != null)
            {
                ob.pos = myPos + new Vector2(0f, height);
                ob.GetComp<CoinAnimation>("CoinAnimation").Number(cost);
            }
            // The roll times 0.01 is compared with the chance, e.g. a chance of 0.05 pays when the
            // roll is below 5.
            if (myRan.Ran(0, 100) * 0.01f < PlayManager.Instance.receiveJewelPercentWhenSell)
            {
                PlayManager.Instance.AddDarkSoul(1);
                ob = BaseObjPoolManager.Pop("jewel");
                if (ob != null)
                {
                    ob.pos = myPos + new Vector2(0f, height * 0.5f);
                    ob.GetComp<CoinAnimation>("CoinAnimation").Number(1);
                }
                EventManager.Instance.ShowInformToScreenCenter(null, string.Format(Localization.Get("@CharacLuckySell"), PlayManager.Instance.Color2WordColorStr(GameManager.Instance.GetCharacGradeOneColor(498))), null);
            }
        }

        if (PlayManager.Instance.fc_np_characSellBonus != null && IsContain(CharacType.Pvp) == false)
        {
            if (PlayManager.Instance.fc_np_characSellBonus(this, isJustDelete) == false)
            {
                return;
            }
        }

        if (PlayManager.Instance.focusingCharac == this)
        {
            PlayManager.Instance.ShutDownStatus();
        }
        PlayManager.Instance.MakeCleanCharacter(this);

        // A unit standing at its spot, not running and with tracing stopped, gives its held
        // position back.
        if( !run.IsRunning && run.IsStopTrace ) {
            PlayManager.Instance.PopUsingPos(run.MyLocation, myPos, false);
        }
        KillCount = 0;
        DirectCollectBuffs();
        Die();
        // In a Pvp match only this side's own units, those without the Pvp bit, report the sale.
        if (DefineManager.IsPvp)
        {
            if (!IsContain(CharacType.Pvp))
            {
                Singleton<PvpManager>.Instance.SendSell(privateIdx);
            }
        }
    }
    /// <summary>
    /// Destroys each made object immediately and removes its loaded pool entry, then empties the
    /// list but keeps it for reuse.
    /// </summary>
    void DestroyParticles()
    {
        if (_madeObjList != null)
        {
            for (int i = 0; i < _madeObjList.Count; i++)
            {
                DestroyImmediate(_madeObjList[i].go);
                BaseObjPoolManager.DeleteLoadedObj(_madeObjList[i].objName);
            }
            _madeObjList.Clear();
        }
    }
    /// <summary>
    /// Only grades 0 and 1 outside the inventory zone can be stored. A forced target is cleared
    /// first, so the unit does not keep it while in the inventory.
    /// </summary>
    public void Store()
    {
        if (grade > 1 || run.MyLocation == Location.inventoryZone)
        {
            return;
        }
        if (enemyDtr.CompulsionTarget)
        {
            enemyDtr.SetCompulsionTarget(null, true);
            PlayManager.Instance.showTarget.Target = null;
        }
        PlayManager.Instance.ShutDownStatus();
        PlayManager.Instance.SendToPortal(PortalType.Main_2_Inven, this);
    }
    /// <summary>
    /// Flips only when the direction changes, so repeated calls with the same side do nothing.
    /// </summary>
    public void Turn(bool isLookLeft_)
    {
        if (isLookLeft_ != _isLookLeft)
        {
            _isLookLeft = isLookLeft_;
            EmptySingleton<p_CharacControlManager>.Instance.TurnCharac(myShape);
        }
    }
    public bool IsLookLeft { get { return _isLookLeft; } }
    /// <summary>
    /// Counts the filled slots among the first maxSkillCount.
    /// </summary>
    public int GetSkillCount()
    {
        int _count = 0;
        for (int i = 0; i < maxSkillCount; i++)
        {
            if (_skillBases[i] != null)
            {
                _count++;
            }
        }
        return _count;
    }
    /// <summary>
    /// Returns the index of the first empty slot, which it fills, or of an earlier slot that
    /// already holds this skill. Returns -1 when all slots hold other skills.
    /// </summary>
    public int AddSkillBase(D0_SkillBase skillBase)
    {
        for (int i = 0; i < maxSkillCount; i++)
        {
            if (_skillBases[i] == null)
            {
                _skillBases[i] = skillBase;
                return i;
            }
            else if (_skillBases[i] == skillBase)
            {
                return i;
            }
        }
        return -1;
    }
    public void UpdateSkillBase(int idx, D0_SkillBase skillBase)
    {
        _skillBases[idx] = skillBase;
    }
    public D0_SkillBase[] SkillBases { get { return _skillBases; } }
    /// <summary>
    /// Rejects a buff whose bufId is already in the list and returns false. The status panel
    /// refreshes only when this unit is focused.
    /// </summary>
    public bool AddBuff(Buff buff)
    {
        for (int i = 0; i < _buffAllInform.buff.Count; i++ )
		{
            int bufId = _buffAllInform.buff[i].bufId;
            
			if(bufId == buff.bufId) {
				return false;
			}
		}
        _buffAllInform.buff.Add(buff);
        if (PlayManager.Instance.focusingCharac == this)
        {
            PlayManager.Instance.statusUI.UpdateBuffs(false);
        }
        return true;
    }
    /// <summary>
    /// Removes by reference from the list itself, unlike the id overload, which hands the buff to
    /// BuffCollectManager.
    /// </summary>
    public bool DelBuff(Buff buff)
    {
        if (Buffs.Remove(buff))
        {
            if (PlayManager.Instance.focusingCharac == this)
            {
                PlayManager.Instance.statusUI.UpdateBuffs(false);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Matches by pId, not bufId, and passes only the first match to BuffCollectManager.Delete. It
    /// returns true without removing the entry from the list here.
    /// </summary>
    public bool DelBuff(int bufPId)
    {
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            if (_buffAllInform.buff[i].pId == bufPId)
            {
                Buff buf = _buffAllInform.buff[i];
                Singleton<BuffCollectManager>.Instance.Delete(buf);
                if (PlayManager.Instance.focusingCharac == this)
                {
                    PlayManager.Instance.statusUI.UpdateBuffs(false);
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same lookup as DelBuff(int) but with DirectDelete and no result.
    /// </summary>
    public void DirectDelBuff(int bufPId)
    {
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            if (_buffAllInform.buff[i].pId == bufPId)
            {
                Buff buf = _buffAllInform.buff[i];
                Singleton<BuffCollectManager>.Instance.DirectDelete(buf);
                if (PlayManager.Instance.focusingCharac == this)
                {
                    PlayManager.Instance.statusUI.UpdateBuffs(false);
                }
                break;
            }
        }
    }
    public void CollectBuffs()
    {
        if (Singleton<BuffCollectManager>.Instance == null)
        {
            return;
        }
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            Singleton<BuffCollectManager>.Instance.Delete(_buffAllInform.buff[i]);
        }
    }
    /// <summary>
    /// Loops over a copy, so if DirectDelete removes entries from the list, each buff is still
    /// visited once.
    /// </summary>
    public void DirectCollectBuffs()
    {
        if (Singleton<BuffCollectManager>.Instance == null)
        {
            return;
        }
        List<Buff> copyList = new List<Buff>();
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            copyList.Add(_buffAllInform.buff[i]);
        }
        for (int i = 0; i < copyList.Count; i++)
        {
            Singleton<BuffCollectManager>.Instance.DirectDelete(copyList[i]);
        }
    }
    /// <summary>
    /// Reapplies every buff's effect. AfterSave calls this after UnSetBuffs ran in PreSave.
    /// </summary>
    public void SetBuffs()
    {
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            _buffAllInform.buff[i].SetBuff();
        }
    }
    public void UnSetBuffs()
    {
        for (int i = 0; i < _buffAllInform.buff.Count; i++)
        {
            _buffAllInform.buff[i].UnSetBuff();
        }
    }
    public List<Buff> Buffs { get { return _buffAllInform.buff; } }

	/// <summary>
	/// Negative ids always return false. Only the first buff with this bufId gets its timer reset,
	/// with level -1 by default.
	/// </summary>
	public bool IsExistBuffThenResetTimer(int bufId, int timerFrame, float bufLevel = -1f) {
		if( bufId < 0 ) {
			return false;
		}
		for( int i = 0; i < _buffAllInform.buff.Count; i++) {
            Buff buf = _buffAllInform.buff[i];
            if (buf.bufId == bufId) {
                buf.ResetTimer(bufLevel, timerFrame);
				return true;
			}
		}
		return false;
	}
    public Srlz_BuffAllInform GetBuffAllInform { get { return _buffAllInform; } }
    public bool[] IsCanCompose { get { return _isCanCompose; } set { _isCanCompose = value; } }

    /// <summary>
    /// Keeps attack and hp in step with the attribute, fetching either component if it is not
    /// cached yet.
    /// </summary>
    public int AttributeType { 
		get { 
			return _attribute; 
		} 
		set {
            _attribute = value;
            if (attack == null) {
                attack = GetComponent<Attack>();
            }
            if (attack != null) {
                attack.AttributeType = value;
            }
            if (hp == null) {
                hp = GetComponent<Hp>();
            }
            if (hp != null) {
                hp.AttributeType = value;
            }
		} 
	}    // 0 is fire, 1 is earth, 2 is wind            // Elf magic 0001, suppose it 1 is earth reduce half, Lunatic - 0010 suppose it 2 is wind reduce half.
	/// <summary>
	/// Both accessors create the counter on first use, so reading or writing never meets a null
	/// counter.
	/// </summary>
	public int KillCount { 
		get { 
            if (_killCount == null)
            {
                _killCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
            }
            return _killCount.Value;
		} 
		set { 
            if (_killCount == null)
            {
                _killCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
            }
            _killCount.Value = value;
		} 
	}
    /// <summary>
    /// The black tint is added only when the highlight is not already on. Every call restarts the
    /// three-frame countdown.
    /// </summary>
    public void ShowTargetRender()
    {
        if (_showTargetRenderCount <= 0)
        {
            UpdateStatus(true, StatusType.black);
        }
        _showTargetRenderCount = 3; // 더 오래 보여주기 위해...
    }
    void ShutDownTargetRender()
    {
        UpdateStatus(false, StatusType.black);
    }
    /// <summary>
    /// Ignored while the unit is inactive. Passing zero changes no bits but still recomputes the
    /// color. Removal clears only the given bits.
    /// </summary>
    public void UpdateStatus(bool isAdd, StatusType statusType)
    {
        if (!isActive)
        {
            return;
        }
        if (statusType != 0)
        {
            // default is white.
            if (isAdd)
            {
                _colorStatus |= statusType;
            }
            else
            {
                _colorStatus &= ~statusType;
            }
        }
        UpdateColor();
    }
    /// <summary>
    /// Starts from white (1,1,1,1) and adds one offset per set flag, from 1 up to 64, stopping once
    /// every set bit is handled. Example: ice|black = 17 gives (0.44,0.82,1,1) after ice, then
    /// (-0.56,-0.18,0,1) after black, and the loop breaks because added reaches 17. With no flags
    /// the color stays white.
    /// </summary>
    void UpdateColor()
    {
        Vector4 tmpV = Vector4.one;
        int i = 1, added = 0, status = (int)_colorStatus;
        int max = 128;
        for (; i < max; i <<= 1)
        {
            if ((status & i) == i)
            {
                switch ((StatusType)i)
                {
                    case StatusType.poison:
                        tmpV += new Vector4(-1f, -0.2f, -1f, 0f);
                        break;
                    case StatusType.blood:
                        tmpV += new Vector4(0f, -0.5f, -0.5f, 0f);
                        break;
                    case StatusType.black:
                        tmpV -= new Vector4(1f, 1f, 1f, 0);
                        break;
                    case StatusType.halfTrans:
                        tmpV += new Vector4(0, 0, 0, -0.67f);
                        break;
                    case StatusType.ice:
                        tmpV += new Vector4(-0.56f, -0.18f, 0, 0);
                        break;
                    case StatusType.clone:
                        tmpV += new Vector4(-0.5f, -0.5f, 0, 0);
                        break;
                    case StatusType.spirit:
                        tmpV += new Vector4(-0.55f, 0f, 0, -0.45f);
                        break;

                    default:
                        break;
                }
                added += i;
                if (added == status)
                {
                    break;
                }
            }
        }
        curColor = tmpV;
        myAnimation.SetColor(curColor);
    }
    /// <summary>
    /// Every buff is placed, sorted and attached to the sprite's renderers. Those with index 10 or
    /// more, ids 200 to 221, or slot type 9 or more stop there and are not tracked per slot. A
    /// tracked buff is shown directly if it is the first in its slot; from the second on, the
    /// slot's rotation is restarted. When play effects are ignored, buffs stay hidden and a counter
    /// shows the total tracked count; otherwise the counter is removed.
    /// </summary>
    public void AddBuffRenderer(Buff buff, int bufId)
    {
        if (buff == null)
        {
            return;
        }
        BuffPosType type = BuffManager.GetBuffPosType(bufId);
        int sortingOrder = BuffManager.SetBuffPos(buff.tf, type, this);
        for (int i = 0; i < buff.renderers.Length; i++)
        {
            buff.renderers[i].sortingOrder = sortingOrder;
            myAnimation.AddChildRenderer(buff.renderers[i]);
        }
        int bufIdx = BuffManager.GetBuffIdx(bufId);
        if (bufIdx >= 10 || (bufId >= 200 && bufId < 222) || (int)type >= 9)
        {
            return;
        }
        GameObject go = buff.go;
        if (_buffRendererDic.ContainsKey(type))
        {
            _buffRendererDic[type].Add(buff);
            if (!DefineManager.IsIgnorePlayEffect)
            {
                if (_buffRendererDic[type].Count >= 2)
                {
                    Coroutine co = _showBuffRotationCoroutine[(int)type];
                    if (co != null)
                    {
                        PlayManager.Instance.StopCoroutine(co);
                    }
                    if (PlayManager.Instance != null)
                    {
                        _showBuffRotationCoroutine[(int)type] = PlayManager.Instance.StartCoroutine(_ShowBuffRotation(_buffRendererDic[type]));
                    }
                }
                else
                {
                    go.SetActive(true);
                }
            }
        }
        else
        {
            List<Buff> rendererList = new List<Buff>();
            rendererList.Add(buff);
            _buffRendererDic.Add(type, rendererList);
            if (!DefineManager.IsIgnorePlayEffect)
            {
                go.SetActive(true);
            }
        }
        if (DefineManager.IsIgnorePlayEffect)
        {
            int bufCount = 0;
            foreach (KeyValuePair<BuffPosType, List<Buff>> posAndList in _buffRendererDic)
            {
                bufCount += posAndList.Value.Count;
            }
            UpdateShowBuffCountObj(bufCount);
            buff.SetActive(false);
        }
        else
        {
            UpdateShowBuffCountObj(0);
        }
    }
    /// <summary>
    /// Uses the same filter as AddBuffRenderer. After removal, a slot with several buffs restarts
    /// its rotation, and a slot with one shows that buff. When a slot empties, its running rotation
    /// ends by itself at the next tick, because the list then has at most one entry.
    /// </summary>
    public void RemBuffRenderer(int bufId, Buff buff)
    {
        BuffPosType type = BuffManager.GetBuffPosType(bufId);
        for (int i = 0; i < buff.renderers.Length; i++)
        {
            myAnimation.DelChildRenderer(buff.renderers[i]);
        }
        int bufIdx = BuffManager.GetBuffIdx(bufId);
        if( bufIdx >= 10 || (bufId >= 200 && bufId < 222) || (int)type >= 9)
        {
            return;
        }
        if (_buffRendererDic.ContainsKey(type))
        {
            _buffRendererDic[type].Remove(buff);
            if (DefineManager.IsIgnorePlayEffect)
            {
                int bufCount = 0;
                foreach (KeyValuePair<BuffPosType, List<Buff>> posAndList in _buffRendererDic)
                {
                    bufCount += posAndList.Value.Count;
                }
                UpdateShowBuffCountObj(bufCount);
            }
            else
            {
                UpdateShowBuffCountObj(0);
                int boosterCount = _buffRendererDic[type].Count;
                if (boosterCount >= 1)
                {
                    Coroutine co = _showBuffRotationCoroutine[(int)type];
                    if (co != null)
                    {
                        PlayManager.Instance.StopCoroutine(co);
                    }
                    if (boosterCount > 1)
                    {
                        if (PlayManager.Instance != null)
                        {
                            _showBuffRotationCoroutine[(int)type] = PlayManager.Instance.StartCoroutine(_ShowBuffRotation(_buffRendererDic[type]));
                        }
                    }
                    else
                    {
                        Buff curBuf = _buffRendererDic[type][0];
                        curBuf.go.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the last buff, hides the others, then moves to the next one every second and wraps
    /// around. With A,B,C it shows C, then A, B, C and so on. If the list shrinks, an index past
    /// the end is reset to 0. The loop exits once one buff or none is left.
    /// </summary>
    IEnumerator _ShowBuffRotation(List<Buff> rendererList)
    {
        if (rendererList.Count < 2)
        {
            yield break;
        }
        int curIdx = rendererList.Count - 1;
        LScaleAnimation[] lscaleAnimations = new LScaleAnimation[rendererList.Count];
        Buff buf = rendererList[curIdx];
        lscaleAnimations[curIdx] = buf.GetComponent<LScaleAnimation>();
        buf.go.SetActive(true);

        for(int i = 0; i < curIdx; i++)
        {
            buf = rendererList[i];
            lscaleAnimations[i] = buf.GetComponent<LScaleAnimation>();
            buf.go.SetActive(false);
        }

        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            if (rendererList.Count <= 1)
            {
                yield break;
            }
            if (curIdx >= rendererList.Count)
            {
                curIdx = 0;
            }
            int preIdx = curIdx;
            curIdx++;
            if (curIdx >= rendererList.Count)
            {
                curIdx = 0;
            }
            buf = rendererList[preIdx];
            buf.go.SetActive(false);
            buf = rendererList[curIdx];
            if (lscaleAnimations[curIdx] != null)
            {
                // Restarts the scale animation of the buff about to appear.
                lscaleAnimations[curIdx].OnEnable();
            }
            buf.go.SetActive(true);
        }
    }

    /// <summary>
    /// Zero or less removes the counter. Unity treats a destroyed object as null, so the next
    /// positive count creates a new counter at the unit's height.
    /// </summary>
    private void UpdateShowBuffCountObj(int bufCount)
    {
        if (bufCount <= 0)
        {
            if (_showBuffCounter != null)
            {
                Destroy(_showBuffCounter.gameObject);
            }
            return;
        }
        if (_showBuffCounter == null)
        {
            _showBuffCounter = GameManager.Instance.LoadPrefab("Play/Particles/BufParticles/Prefabs/buffCounter", tf, Vector3.up * height, Vector3.one).GetComponent<BuffCounter>();
        }
        _showBuffCounter.SetCount(bufCount);
    }
    /// <summary>
    /// Low spec stops every slot rotation, hides all buffs and shows the total in the counter.
    /// Otherwise rotations restart for slots with two or more buffs, single buffs are shown, and
    /// the counter is removed because bufCount stays 0.
    /// </summary>
    public void UpdateLowSpecMode(bool isLowSpec)
    {
        int bufCount = 0;
        if (isLowSpec)
        {
            foreach (KeyValuePair<BuffPosType, List<Buff>> posAndList in _buffRendererDic)
            {
                BuffPosType posId = posAndList.Key;
                if (_showBuffRotationCoroutine[(int)posId] != null)
                {
                    PlayManager.Instance.StopCoroutine(_showBuffRotationCoroutine[(int)posId]);
                }
                List<Buff> bufs = posAndList.Value;
                for (int i = 0; i < bufs.Count; i++) {
                    bufs[i].go.SetActive(false);
                }
                bufCount += bufs.Count;
            }
        }
        else
        {
            foreach (KeyValuePair<BuffPosType, List<Buff>> posAndList in _buffRendererDic)
            {
                BuffPosType posId = posAndList.Key;
                if (posAndList.Value.Count >= 2)
                {
                    _showBuffRotationCoroutine[(int)posId] = PlayManager.Instance.StartCoroutine(_ShowBuffRotation(_buffRendererDic[posId]));
                }
                else if (posAndList.Value.Count == 1)
                {
                    posAndList.Value[0].go.SetActive(true);
                }
            }
        }
        UpdateShowBuffCountObj(bufCount);
    }
    /// <summary>
    /// Children are detached and moved 1000 units up before the unit goes back to its pool.
    /// Monsters return under their Hp name; characters return under the normal or Pvp key and drop
    /// their base attack particle.
    /// </summary>
    public void Die()
    {
        for( int i = 0; i < _childObjTfs.Count; i++) {
            if( _childObjTfs[i] == null ) {
                continue;
            }
            _childObjTfs[i].parent = null;
            _childObjTfs[i].position = Vector3.up * 1000.0f;
        }
        _childObjTfs.Clear();
        DestroyParticles();
        if (IsContain(CharacType.Monster))
        {
            BaseObjPoolManager.HidePushList(hp.s_MyName ,this);
        }
        else
        {
            BaseObjPoolManager.HidePush(IsContain(CharacType.Pvp) ? "charac_Pvp" : "charac", this);
            attack.ResetBaseAtkParticle(-1);
        }
    }
    public void AddChild( Transform tf ) {
        lock(_childObjTfs) {
            _childObjTfs.Add( tf );
        }
    }
    public int privateIdx { get { return _privateIdx; } set { _privateIdx = value; } }
    /// <summary>
    /// True only if every bit of type is set, e.g. Monster|Boss needs both bits.
    /// </summary>
    public bool IsContain(CharacType type)
    {
        return ((_characType & type) == type);
    }
    /// <summary>
    /// True if any bit of type is set.
    /// </summary>
    public bool IsContainLeastOne(CharacType type)
    {
        return (((int)_characType & (int)type) > 0);
    }
    public void AddCharacType(CharacType type)
    {
        _characType |= type;
    }
    /// <summary>
    /// The XOR runs only when all bits are present, so asking to remove Monster|Boss from a unit
    /// with only Monster changes nothing.
    /// </summary>
    public void DelCharacType(CharacType type)
    {
        if (IsContain(type))
        {
            _characType ^= type;
        }
    }
    /// <summary>
    /// The list is created on first use with room for 10.
    /// </summary>
    public void AddMadeObj(ObjBase ob)
    {
        if (_madeObjList == null)
        {
            _madeObjList = new List<ObjBase>(10);
        }
        _madeObjList.Add(ob);
    }
    /// <summary>
    /// Sell returns at once while this is set.
    /// </summary>
    public bool IsBlockControl { get { return _isBlockControl; } set { _isBlockControl = value; } }
}
