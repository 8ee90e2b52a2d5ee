/*
 * Numbered notification kinds whose explicit values fall in prefixed groups with gaps between
 * them, so each member keeps its number when others are added.
 */
namespace PvpHeader
{
    public enum TcpInformType
    {
        GAME_END = 1,
        MON_UPDATES = 2,

        /// <summary>
        /// The character actions take the consecutive values 11 through 18.
        /// </summary>
        CHARAC_POP = 11,
        CHARAC_MOVE = 12,
        CHARAC_TELEPORT = 13,
        CHARAC_SELL = 14,
        CHARAC_COMPSE = 15,
        CHARAC_LEVELUP_CLASS = 16,
        CHARAC_LEVELUP_GRADE = 17,
        CHARAC_CPS_ATK = 18,

        EVENT_QUEST = 19,

        COMBO_Skill = 50,

        CUSTOM_Polymorph = 94,
        CUSTOM_MakeBombClone = 95,
        CUSTOM_BORNTOANOTHER = 96,
        CUSTOM_SecretShop_DelItem = 97,
        CUSTOM_SecretShop_EquipItem = 98,
        CUSTOM_LuckShop_GetItem = 99,
    }
}
