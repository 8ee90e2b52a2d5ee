using System.Collections.Generic;

/// <summary>
/// The tile rules that apply from a wave on.
/// </summary>
public class TileWaveInform
{
	public int wave;
	public List<TileInform> tileInformList;

	public TileWaveInform(int wave_, List<TileInform> tileInformList_)
	{
		wave = wave_;
		tileInformList = tileInformList_;
	}
}
