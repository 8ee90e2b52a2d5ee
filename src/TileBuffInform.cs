/// <summary>
/// What a tile does to a character standing on it: the action is called with the character, the
/// buff type and its level.
/// </summary>
public class TileBuffInform
{
	public MySecurityFloat buffLevel;
	public BuffType buffType;
	public System.Action<Character, BuffType, MySecurityFloat> action;

	public TileBuffInform(MySecurityFloat buffLevel_, BuffType buffType_, System.Action<Character, BuffType, MySecurityFloat> action_)
	{
		buffLevel = buffLevel_;
		buffType = buffType_;
		action = action_;
	}
}
