/// <summary>
/// Tags for logging resource changes by their source, with none as 0.
/// </summary>
public enum ResourceLogType
{
    none = 0,
    FastDef,
    TempleCollect,
    NormalStage,
    Post,
    DailyQuestOrAttendanceCheck,
    Reset_SkillPoint,
    NormalShop,
    ShopBox,
    GuerrillaShop,
    Reset_Abillity,
    Buy_Charac,
    Sell_Item,
    Sell_Magic,
    Sell_Weapon,
    Compose_Rune,
    LevelUp_Mana,
    LevelUp_Magic,
    GradeUp_Magic,
    LevelUp_Weapon,
    GradeUp_Weapon,
    LevelUp_SkillPoint,
    Abillity_OpenSlot,
    Goddess_Present,
    Goddess_LevelUp,
    Temple_LevelUp,
    Abyss_FloorReward,
}

/// <summary>
/// The four named members share names with ResourceLogType but have the values 1 to 4 instead of 22
/// to 25, so a cast between the two enums does not keep the name.
/// </summary>
public enum ConsumeLocation
{
    none = 0,
    Abillity_OpenSlot,
    Goddess_Present,
    Goddess_LevelUp,
    Temple_LevelUp,
}
