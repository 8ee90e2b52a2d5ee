/*
 * Chat message kinds, plus where an obtained item came from and what kind it is; the two item
 * enums start at 1, so 0 names no member.
 */
namespace ChatEnums
{
    public enum ChatType
    {
        chat = 0,
        notice,
        topNotice,
        emergencyNoti,
    }

    public enum GetItemFromWhere
    {
        shopBox = 1,
        magicBox,
        weaponBox,
        weaponGradeUp,
        magicGradeUp,
        buyPackage,
        abyssReward,
        stageReward,
        composeItem,
        post,
    }

    public enum GetItemType
    {
        weapon = 1,
        magic,
        item,
    }
}
