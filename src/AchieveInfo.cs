/// <summary>
/// Two enums. AbillityType pins each member to an explicit number from 1000 to 1046 with gaps (1007
/// and 1012 to 1014 are among those skipped), so stored or compared values must be these numbers
/// and not declaration positions.
/// </summary>
public enum AbillityType
{
    Increase_TempleOutput = 1000,
    Increase_MaxCharacCount = 1001,
    Increase_Amount_Medal = 1002,
    Increase_MaxZoomSize = 1003,
    Get_LegendWeapon = 1004,
    Mastery_Archer = 1005,
    Increase_GetGoldAmount = 1006,  // 골드 획득량 증가
    BonusScore_ClimbTop = 1008,
    Get_LegendCharac = 1009,
    Show_HiddenStage = 1010,
    Mastery_Priest = 1011,
    Increase_GetRuneAmount = 1015,
    Increase_GroupCount = 1016,
    Increase_Extraction = 1017,
    Get_LegendMagic = 1019,
    Mastery_Spirit = 1020,
    Add_IngameSpeedUpButton = 1021,
    Expand_WeaponSet = 1023,
    Mastery_Thief = 1025,
    Mastery_Puncher = 1030,
    Increase_MaxHeart = 1032,
    Mastery_Magician = 1035,
    Mastery_Mechanic = 1040,
    Increase_Per_MagicLvUp = 1041,
    Increase_Amount_Exp = 1043,
    Mastery_Knight = 1045,
    Increase_Per_QuestItem = 1046,
}

/// <summary>
/// Members take the default values 0 to 3 in declaration order, so reordering them changes their
/// values.
/// </summary>
public enum AchieveCategory
{
    success,
    war,
    collect,
    etc,
}
