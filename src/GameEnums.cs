/// <summary>
/// Game-wide enums for attacks, buffs, debuffs, skills, targets, stages, rewards, lobby screens and
/// login. Unity stores enums marked Serializable by their integer value, so inserting or reordering
/// members changes the meaning of data that is already serialized. Several enums end in a counting
/// member (Length, len, StageType_MAX) whose value equals the number of members before it. Others
/// use spaced explicit values to keep groups in fixed numeric ranges.
/// </summary>
[System.Serializable]
public enum AtkWayType
{
    fix = 0,
    percent,
    hybrid,
    curHpPercent,
    maxHpPercent,
    defPercent,
}

public enum AttackType
{
    NoObj = 0,
    ShootObj,
    TeleportObj,
}

[System.Serializable]
public enum BuffPosType
{
    floorBack = 0,
    floorMuchBack,
    floorFront,
    middleBack,
    middleFront,
    ceilBack,
    ceilFront,
    ceilRightFront,
    /// <summary>
    /// Length is 8, yet two members follow it, foreverFloorFront (9) and none (10), so a range of 0
    /// to Length-1 leaves them out.
    /// </summary>
    Length,
    foreverFloorFront,
    none,
}

[System.Serializable]
public enum BuffType
{
    /// <summary>
    /// Members come in pairs, with each base name at an even value and its _D partner one higher:
    /// fixAtkPower 0 and fixAtkPower_D 1, up to atkRange 26 and atkRange_D 27.
    /// </summary>
    fixAtkPower = 0,
    fixAtkPower_D,
    percentAtkPower,
    percentAtkPower_D,
    fixAtkRate,
    fixAtkRate_D,
    percentAtkRate,
    percentAtkRate_D,
    fixCriticalPercent,
    fixCriticalPercent_D,
    cooltimeReduce,
    cooltimeReduce_D,
    attackCountReduce,
    attackCountReduce_D,
    skillFireReduce,
    skillFireReduce_D,
    runSpeed,
    runSpeed_D,
    skillFixDam,
    skillFixDam_D,
    skillContDam,
    skillContDam_D,
    skillPerDam,
    skillPerDam_D,
    skillHpPerDam,
    skillHpPerDam_D,
    atkRange,
    atkRange_D,
    /// <summary>
    /// The unpaired members run from 28 up to none at 33, so a default BuffType is fixAtkPower, not
    /// none.
    /// </summary>
    valkyrieWakeUp,
    ravenWakeUp,
    spiritStun,
    all,
    ornament,
    none,
}

public enum ColorType
{
    Green = 0,
    Yellow,
    Red,
}

[System.Serializable]
public enum DamageType
{
    physical = 0,
    magical,
    ignorePhysical,
    ignoreMagical,
    dotMagical,
}

[System.Serializable]
public enum DebufConditionType
{
    none = 0,
    firePoision,
    plusPoison,
    fireCantmove,
    plusCantmove,
    fireAirbone,
    plusAirbone,
    fireSlow,
    plusSlow,
    fireElite,
    fireDef120,
}

[System.Serializable]
public enum DebuffType
{
    stun = 0,
    ice,
    poison,
    def,
    magicPowerAmplify,
    dotDamage,
    haste,
    hpRegen,
    defUp,
    magicPowerReduction,
    airBone,
    empty,
    bind,
    antiIce,
    antiAirbone,
    antiStun,
    blood,
    antiBlood,
    antiPhysical,
    antiMagical,
    antiShootObj,
    antiDamage,
    /// <summary>
    /// none is 22, the last member, so a default DebuffType is stun.
    /// </summary>
    none,
}

public enum DisplayWindowType
{
    notice = 0,
    quest,
    skillMon,
    pvpSummon,
    len,
}

public enum EvolveBuffTarget
{
    none = 0,
    me = 1,
    thief = 2,
    knight = 3,
    spirit = 4,
    magician = 5,
    priest = 6,
    archer = 7,
    puncher = 8,
    mechanic = 9,
    /// <summary>
    /// Value 10 has no member; it separates the class targets (2 to 9) from the attribute targets
    /// (11 to 13).
    /// </summary>
    att_scissor = 11,
    att_rock = 12,
    att_paper = 13,
    /// <summary>
    /// grade_n equals 13 + n; for example, grade_3 is 16.
    /// </summary>
    grade_1 = 14,
    grade_2 = 15,
    grade_3 = 16,
    grade_4 = 17,
    grade_5 = 18,
    grade_6 = 19,
    all = 20,
}

public enum EvolveBuffType
{
    atkPower = 1,
    atkRate = 2,
    criPercent = 3,
    runSpeed = 4,
    atkRange = 5,
    skillCooltime = 6,
    skillFirePercent = 7,
    skillFireCount = 8,
    skill_FixDam = 9,
    skill_ContinueDam = 10,
    skill_PerDam = 11,
    skill_HpPerDam = 12,
    /// <summary>
    /// The second group starts at 101, leaving 13 to 100 unused; none is 106, so 0 names no member.
    /// </summary>
    magicCooltime = 101,
    bossDamage = 102,
    normalDamage = 103,
    summonPercent = 104,
    soulAmount = 105,
    none = 106,
}

public enum IngameStageType
{
    /// <summary>
    /// Values are spaced explicitly: normal takes 0 and none is 20001, one above hidden.
    /// </summary>
    normal = 0,
    blackMarket = 499,
    daily = 500,
    climbTop = 600,
    abyss = 1000,
    temple = 2000,
    descend = 10000,
    hidden = 20000,
    none = 20001,
}

public enum InventoryItemType
{
    /// <summary>
    /// The piece member sits at 99999, just below the pass_ block, which runs from 100000 to
    /// 100006.
    /// </summary>
    piece_SpecialExpStone = 99999,
    pass_ChangeWeaponStat = 100000,
    pass_ResetSkillPoint = 100001,
    pass_ResetAbillitySlot = 100002,
    pass_FreePremiumChest = 100003,
    pass_SpecialExpStone = 100004,
    pass_ChangeNickname = 100005,
    pass_Boost_Exp = 100006,
}

public enum LobbyPopupType
{
    getGoddess = 0,
    expLevelUp,
    notice,
    eventNotice,
    attendance,
    newStageOpened,
    weapon,
    magic,
    charac,
}

[System.Serializable]
public enum Location
{
    /// <summary>
    /// Each pvp_ member equals its plain counterpart plus 3; for example, storyZone is 1 and
    /// pvp_storyZone is 4, and all is 6.
    /// </summary>
    normal = 0,
    storyZone,
    inventoryZone,
    pvp_normal,
    pvp_storyZone,
    pvp_inventoryZone,
    all,
}

public enum PortalType
{
    /// <summary>
    /// Each outbound portal has an even value and its return portal the next odd one; the Pvp
    /// portals are the plain ones plus 4, e.g. Main_2_Inven 2 and PvpMain_2_PvpInven 6.
    /// </summary>
    Main_2_Story = 0,
    Story_2_Main,
    Main_2_Inven,
    Inven_2_Main,
    PvpMain_2_PvpStory,
    PvpStory_2_PvpMain,
    PvpMain_2_PvpInven,
    PvpInven_2_PvpMain,
    nonePortal,
}

public enum PosEaseType
{
    Linear = 0,
    EaseInCubic,
    EaseOutCubic,
    EaseInBack,
    EaseOutBack,
}

[System.Serializable]
public enum PosType
{
    myFloor = 0,
    myFloorFromMe,
    myMiddle,
    myCeil,
    myAtkParticlePos,
    targetFloor,
    targetMiddle,
    targetCeil,
}

[System.Serializable]
public enum RangeType
{
    single = 0,
    range,
    multi,
    straight,
    sector,
    line,
}

public enum RewardType
{
    none = 0,
    /// <summary>
    /// Currencies run from 5000 to 5007 and koreanDollor is 5010, leaving 5008 and 5009 unassigned;
    /// the 5100 block covers weapon through goddessExp.
    /// </summary>
    gold = 5000,
    exp = 5001,
    ticket = 5002,
    heart = 5003,
    jewel = 5004,
    medal = 5005,
    powder = 5006,
    weaponExp = 5007,
    koreanDollor = 5010,
    weapon = 5100,
    magic = 5101,
    item = 5102,
    charac = 5103,
    goddessLevel = 5104,
    goddessExp = 5105,
}

public enum RewardsType
{
    soul = 0,
    darkSoul,
    jewel,
}

[System.Serializable]
public enum SkillConditionType
{
    attackPercent = 0,
    seconds,
    attackCount,
    forever,
    strongAttribute,
    weakAttribute,
    upperHpPercent,
    lowerHpPercent,
    perEffectCount,
    cooltime,
    boss,
    upperCriPercent,
}

[System.Serializable]
public enum SkillInformType
{
    FireConditionA = 0,
    FireConditionB,
    ToTarget,
    DurationTime,
    InformA,
    InformB,
    Etc,
    Length,
}

[System.Serializable]
public enum SkillType
{
    none = 0,
    buff,
    debuff,
    /// <summary>
    /// Condition attacks: the value every skill passes to BaseSet as its particle count.
    /// </summary>
    CondAttack = 5,
}

public enum StageType
{
    StageType_MainLobby = 0,
    StageType_AbillityLobby,
    StageType_CharacLobby,
    StageType_SkillPointLobby,
    StageType_WeaponLobby,
    StageType_CharacBookLobby,
    StageType_ArtifactLobby,
    StageType_ShopLobby,
    StageType_PostLobby,
    StageType_SelectStageLobby,
    StageType_StageInformLobby,
    StageType_SelectChallengeLobby,
    StageType_ClimbTopLobby,
    StageType_AbyssLobby,
    StageType_GoddessLobby,
    StageType_WorldMapLobby,
    StageType_GuerrillaShopLobby,
    StageType_SpecialDungeonLobby,
    StageType_AchievementLobby,
    StageType_MAX,
}

public enum StoreKitTransactionState
{
    /// <summary>
    /// Values 0 to 4 follow the order of StoreKit's own transaction states.
    /// </summary>
    Purchasing = 0,
    Purchased,
    Failed,
    Restored,
    Deferred,
}

[System.Serializable]
public enum TargetType
{
    allHeros = 0,
    allMons,
    me,
    myTeam,
    myTeam_SpecialClass,
    myTeam_SpecialTargets,
    myTeam_RandomTarget,
    target,
    targetTeam,
    targetTeam_Line,
    targetTeam_Sector,
    boss,
    /// <summary>
    /// none is 12, so a default TargetType is allHeros.
    /// </summary>
    none,
}

public enum TokenType
{
    Comma = 0,
    Quote,
    Value,
}

public enum UnLockType
{
    none = 0,
    reachExpRank,
    ownCharac,
    ownGoddess,
    reachBestClimbTopRank,
    checkBoughtPackage,
    clearSpecificStageCount,
    accuSkillPoint,
}

public enum UserLoginType
{
    none = 0,
    google,
    gamecenter,
    guest,
}

public enum WeaponInformType
{
    equip = 0,
    clear,
    levelUp,
    gradeUp,
    transcend,
    newSkill,
    newWeapon,
    none,
}
