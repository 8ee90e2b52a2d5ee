/// <summary>
/// Reward types beside RewardType for character draws by grade and soul stones, used where a
/// reward type is an int (e.g. LobbyManager.GetResourceColor). They follow RewardType's owned
/// things (5100-5105), so no value is shared with a RewardType.
/// </summary>
public enum SpecialReward
{
    normalChar = 5200,
    greaterChar = 5201,
    legendaryChar = 5202,
    mythicChar = 5203,
    commonSoulstone = 5204,
}
