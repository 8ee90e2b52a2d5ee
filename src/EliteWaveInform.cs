using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Elite monsters from a wave on: type 0 makes a wave elite with typeValue percent chance, other
/// types every typeValue-th wave; each bufInformVec entry is a (DebuffType, value) skill, x below
/// 0.1 asking for a random one.
/// </summary>
public class EliteWaveInform
{
	public int wave;
	public int type;
	public int typeValue;
	public List<Vector2> bufInformVec;

	public EliteWaveInform(int wave_, int type_, int typeValue_, List<Vector2> bufInformVec_)
	{
		wave = wave_;
		type = type_;
		typeValue = typeValue_;
		bufInformVec = bufInformVec_;
	}
}
