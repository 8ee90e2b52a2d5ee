/*
 * Holds a goddess's id, level and experience, set by the constructor.
 */
using UnityEngine;

public class GoddessData
{
	public int id;			//여신 Idx
	public int level;		//레벨
	public int exp;			//경험치

	public GoddessData(int id_, int level_, int exp_)
	{
		id = id_;
		level = level_;
		exp = exp_;
	}
}
