/// <summary>
/// One tile rule of a tile wave: the buff the tiles give, its level, fixed tile cells as x,y
/// pairs and how many tiles are put at random. BuffType.none marks a reset (see
/// SpecialStageManager.GenTile).
/// </summary>
public class TileInform
{
	public BuffType buffType;
	public MySecurityFloat buffLevel;
	public int[] fixPoses;
	public int randomCount;

	public TileInform(BuffType buffType_, MySecurityFloat buffLevel_, int[] fixPoses_, int randomCount_)
	{
		buffType = buffType_;
		buffLevel = buffLevel_;
		fixPoses = fixPoses_;
		randomCount = randomCount_;
	}
}
