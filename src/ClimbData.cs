/*
 * Stores climb-mode results. ClimbScoreInform takes ten counters, either as separate ints or as a
 * packed int array, and derives timeScore and totalBonusScore from them during construction.
 * ClimbRankData and ClimbSpecData wrap that record with rank or player data, and ClimbRankAccuData
 * holds rank history. Both array-taking constructors treat a null or empty array as eight zeros,
 * and they default the last two counters to 0 when the array is shorter.
 */
using UnityEngine;



public class ClimbScoreInform
{
	public int lastFlowTime;
	public int lastWave;
	public int seconds;
	/// <summary>
	/// SetTotalValues adjusts this during construction, so afterwards it no longer equals the value
	/// that was passed in.
	/// </summary>
	public int totalSkipTime;
	public int compose;
	public int kill;
	public int destroyStone;
	public int quest;
	public int rankBonus;
	public int abilBonus; // 기권보너스

	/// <summary>
	/// These are set only by SetTotalValues at construction, so changing a counter later does not
	/// recompute them.
	/// </summary>
	public int timeScore;
	public int totalBonusScore;

	public ClimbScoreInform(int lastFlowTime_, int lastWave_, int seconds_, int totalSkipTime_, int compose_, int kill_, int destroyStone_, int quest_, int rankBonus_, int abilBonus_)
	{
		lastFlowTime = lastFlowTime_;
		lastWave = lastWave_;
		seconds = seconds_;
		totalSkipTime = totalSkipTime_;
		compose = compose_;
		kill = kill_;
		destroyStone = destroyStone_;
		quest = quest_;
		rankBonus = rankBonus_;
		abilBonus = abilBonus_;

		SetTotalValues();
	}

    /// <summary>
    /// Indices 0 to 7 are the first eight counters in declaration order, index 8 is rankBonus and
    /// index 9 is abilBonus; the last two are optional.
    /// </summary>
    public ClimbScoreInform(int[] datas)
	{
		if(datas == null || datas.Length <= 0)
			datas = new int[8];

		lastFlowTime = datas[0];
		lastWave = datas[1];
		seconds = datas[2];
		totalSkipTime = datas[3];
		compose = datas[4];
		kill = datas[5];
		destroyStone = datas[6];
		quest = datas[7];
		rankBonus = (datas.Length > 8) ? datas[8] : 0;
		abilBonus = (datas.Length > 9) ? datas[9] : 0;

		
		SetTotalValues();
    }

	void SetTotalValues()
	{
		// lastFlowTime is subtracted above wave 300 and added otherwise.
		if (lastWave > 300)
			totalSkipTime -= lastFlowTime;
		else
			totalSkipTime += lastFlowTime;

		// The squared skip time is divided by the wave, and a wave of 0 or less counts as 1. Both
		// operands are ints, so the quotient is truncated before rounding. Example: lastFlowTime
		// 20, lastWave 100 and totalSkipTime 80 give 100, then 10000/100 = 100.
		timeScore = Mathf.RoundToInt((totalSkipTime * totalSkipTime) / ((lastWave > 0) ? lastWave : 1));

		float plusRate = 0;
		float multiRate = 0;
		float[] bonusPercentageArray = new float[]{
			compose * 0.01f,
			kill * 0.01f,
			destroyStone * 0.01f,
			quest * 0.01f,
			rankBonus * 0.01f,
			abilBonus * 0.01f
		};

		// Each counter is scaled by 0.01 twice, so a compose of 100 adds 0.01. Index 4, rankBonus,
		// replaces multiRate instead of adding to plusRate. Continuing the example: compose 100
		// and kill 200 give plusRate 0.03, and rankBonus 500 gives multiRate 0.05, so
		// totalBonusScore = RoundToInt(100 × 0.08) = 8.
		for (int i = 0; i < bonusPercentageArray.Length; ++i)
		{
			int j = i;
			if (j == 4) // 랭크보너스는 곱연산에서 별도로 넣어줄 것임.
				multiRate = bonusPercentageArray[i] * 0.01f;
			else
				plusRate += bonusPercentageArray[i] * 0.01f;
		}

		// Only the additive part is capped at 0.5, so multiRate can still lift the total rate
		// above it.
		if (plusRate > 0.5f)
			plusRate = 0.5f;

		totalBonusScore = Mathf.RoundToInt(timeScore * (plusRate + multiRate));
	}
}

public class ClimbRankData
{
	public int rank;
	public int totalUser;
	public ClimbScoreInform climbScoreInform;

	public ClimbRankData(int rank_, int totalUser_, ClimbScoreInform climbScoreInform_)
	{
		rank = rank_;
		totalUser = totalUser_;
		climbScoreInform = climbScoreInform_;
	}

	/// <summary>
	/// This unpacks the array the same way as ClimbScoreInform(int[]), but through the ten-argument
	/// constructor.
	/// </summary>
	public ClimbRankData(int rank_, int totalUser_, int[] climbScoreInforms_)
	{
		rank = rank_;
		totalUser = totalUser_;

		if (climbScoreInforms_ == null || climbScoreInforms_.Length <= 0)
			climbScoreInforms_ = new int[8];

		climbScoreInform = new ClimbScoreInform(
			climbScoreInforms_[0],
			climbScoreInforms_[1],
			climbScoreInforms_[2],
			climbScoreInforms_[3],
			climbScoreInforms_[4],
			climbScoreInforms_[5],
			climbScoreInforms_[6],
			climbScoreInforms_[7],
			(climbScoreInforms_.Length > 8) ? climbScoreInforms_[8] : 0,
			(climbScoreInforms_.Length > 9) ? climbScoreInforms_[9] : 0
			);
	}
}

public class ClimbRankAccuData
{
	public int bestRank;
	public int bestTotalUserCount;
	public int playCount;
	public int averageRank;
	public int avrgTotalUserCount;
	public int lastRank;
	public int lastTotalUserCount;

	public ClimbRankAccuData(int bestRank_, int bestTotalUserCount_, int playCount_, int averageRank_, int avrgTotalUserCount_, int lastRank_, int lastTotalUserCount_)
	{
		bestRank = bestRank_;
		bestTotalUserCount = bestTotalUserCount_;
		playCount = playCount_;
		averageRank = averageRank_;
		avrgTotalUserCount = avrgTotalUserCount_;
		lastRank = lastRank_;
		lastTotalUserCount = lastTotalUserCount_;
	}
}

public class ClimbSpecData
{
	public string name;
	public int level;
	public int[] characId;
	public int[] characRank;
	public int[] weaponId;
	public int[] transcends;
	public int[][] weaponTypes;
	public int[][] weaponStats;
	public ClimbScoreInform climbScoreInform;
	/// <summary>
	/// Neither constructor sets this, so it starts false.
	/// </summary>
	public bool isShowing;

	/// <summary>
	/// The arrays are stored by reference, not copied; the int[] score array is unpacked by
	/// ClimbScoreInform(int[]).
	/// </summary>
	public ClimbSpecData(string name_, int level_, int[] characId_, int[] characrank_, int[] weaponId_, int[][] weaponTypes_, int[][] weaponStats_, int[] climbScoreInform_, int[] transcend_)
	{
		name = name_;
		level = level_;
		characId = characId_;
		characRank = characrank_;
		weaponId = weaponId_;
		transcends = transcend_;
		weaponTypes = weaponTypes_;
		weaponStats = weaponStats_;
		climbScoreInform = new ClimbScoreInform(climbScoreInform_);
	}

	public ClimbSpecData(string name_, int level_, int[] characId_, int[] characrank_, int[] weaponId_, int[][] weaponTypes_, int[][] weaponStats_, ClimbScoreInform climbScoreInform_, int[] transcend_)
	{
		name = name_;
		level = level_;
		characId = characId_;
		characRank = characrank_;
		weaponId = weaponId_;
		transcends = transcend_;
		weaponTypes = weaponTypes_;
		weaponStats = weaponStats_;
		climbScoreInform = climbScoreInform_;
	}
}
