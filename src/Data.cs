/*
 * Plain data records for rewards, levels, monsters, ranks, skills, hearts and characters. Each
 * time UpdateHeartTimer is called, HeartData turns unscaled elapsed time into hearts, and it
 * refreshes the lobby heart display while the lobby is the current scene. CharacterInform keeps
 * evolve experience behind a property whose setter tells PlayerData when the evolve level derived
 * from that experience changes. UpdateInform sets that property together with the table id.
 */
using UnityEngine;

public class ResourceData
{
	public RewardType type;
	/// <summary>
	/// Untyped payload; the reader casts it according to type.
	/// </summary>
	public object data;

	public ResourceData(RewardType type_, object data_)
	{
		type = type_;
		data = data_;
	}
}

public class UserLevelData
{
	public int curExp;
	public int maxExp;
	public int curLevel;

	public UserLevelData(int curExp_, int maxExp_, int curLevel_)
	{
		curExp = curExp_;
		maxExp = maxExp_;
		curLevel = curLevel_;
	}
}

public class MonInform
{
	public float height;
	public float shadowScale;

	public MonInform(float height_, float shadowScale_)
	{
		height = height_;
		shadowScale = shadowScale_;
	}
}

public class RankInform
{
	public int rank;
	public int timePlusBonusScore;
	public ClimbSpecData climbInform;

	public RankInform(int rank_, int timePlusBonusScore_, ClimbSpecData climbInform_)
	{
		rank = rank_;
		// Keeps only the last six decimal digits, e.g. 12345678 becomes 345678; a negative input
		// stays negative.
		timePlusBonusScore = timePlusBonusScore_ % 1000000;
		climbInform = climbInform_;
	}
}

public class SkillData
{
	public int skillTableId; // 해당 스킬의 테이블id
	public int skillId; // 서버상의 스킬id
	public int exp; // 스킬의 경험치

	public SkillData(int skillTableId_, int skillId_, int exp_)
	{
		skillTableId = skillTableId_;
		skillId = skillId_;
		exp = exp_;
	}
}

public class HeartData
{
	public int passTime; // 지난 시간(1초 증가시 +1씩 됨.)
	public int curHeart;
	public int maxHeart;

	/// <summary>
	/// The time point from which whole elapsed seconds are counted. The constructor sets it five
	/// seconds ahead, so the first five seconds add nothing.
	/// </summary>
	float _initedTime;

	public HeartData(int passTime_, int curHeart_, int maxHeart_)
	{
		passTime = passTime_;
		maxHeart = maxHeart_;
		curHeart = curHeart_;

		_initedTime = Time.unscaledTime + 5;
		// Right after construction the elapsed value is about -5, so this call only refreshes the
		// lobby display.
		UpdateHeartTimer();
	}

	public void UpdateHeartTimer()
	{
		float nowTime = Time.unscaledTime;

		float passValue = nowTime - _initedTime;

		if (passValue >= 1)
		{
			// Only whole seconds move into passTime, and _initedTime advances by the same amount,
			// so the leftover fraction carries over to the next call.
			int addTime = Mathf.FloorToInt(passValue);
			passTime += addTime;
			_initedTime += addTime;

			// Conversion happens only once passTime exceeds 180, and every full 180 becomes one
			// heart. Example: passTime 170 plus 25 seconds gives 195, which yields one heart and
			// leaves passTime at 15.
			if (passTime > 180)
			{
				int addHeart = passTime / 180;
				passTime -= 180 * addHeart;

                // Hearts are capped at maxHeart, but passTime has already lost every full 180, so
                // time beyond the cap is dropped. When curHeart is at or above maxHeart, no heart
                // is added.
                int shortHeart = maxHeart - curHeart;
                if (shortHeart < 0) shortHeart = 0;
                if (addHeart > shortHeart) addHeart = shortHeart;
				curHeart += addHeart;
			}
		}

		// This runs on every call, even when nothing changed.
		if (TaldaNix.TaldaNixManager.CurSceneName == "Lobby" && LobbyManager.Instance != null)
			LobbyManager.Instance.UpdateHeart();
	}

	public bool IsCantUse(int needHeart)
	{
		if (curHeart < needHeart)
			return true;

		return false;
	}

	/// <summary>
	/// There is no bounds check here, so curHeart goes negative unless IsCantUse was checked first.
	/// </summary>
	public void Consume(int needHeart)
	{
		curHeart -= needHeart;
	}
}

public class CharacterInform
{
	public int id; // 개체의 아이디. 0부터 시작
	public int charTableID; // 0 - 용사, 1 - 로봇, ... 테이블참조
	public MySecurityInt classType;
	public MySecurityInt attribute;
	public MySecurityInt attackType;
	public MySecurityInt particleLocation;
	public MySecurityInt particleId;
	public float scale;
	public float interpolateY;

	public MySecurityFloat speed;
	public MySecurityFloat attackRange_F; // 공격사거리
	public MySecurityInt attackRate; // 공격속도
	public MySecurityInt attackTiming; // 공격타이밍
	public Vector2 attackPos;
	public MySecurityFloat attackPower; // 공격력.
	public MySecurityFloat criticalPercent; // 치명타 발생 확률
	MySecurityInt _evolveExp;
	public int EvolveExp
	{
		get
		{
			// The parameterless constructor leaves _evolveExp null, so the getter reports 0.
			if (_evolveExp == null)
				return 0;

			return _evolveExp.Value;
		}
		set
		{
			int preValue = (_evolveExp == null) ? 0 : _evolveExp.Value;

			int preEvolveLevel = CharacBookLobby.GetEvolveLevel(preValue);

			int value2 = value;

			int curEvolveLevel = CharacBookLobby.GetEvolveLevel(value2);

			// PlayerData is notified only when the derived evolve level changes and id indexes
			// into evolveLevelStatusString. The old level is read before the new value is stored.
			if (curEvolveLevel != preEvolveLevel && id < PlayerData.Instance.evolveLevelStatusString.Length)
				PlayerData.Instance.UpdateCharacEvolveStatus(id, preEvolveLevel, curEvolveLevel, PlayerData.Instance.evolveLevelStatusString[id]);
			
			_evolveExp = new MySecurityInt(value, MySecurity.MySecurityType.none);
		}
	}


	/// <summary>
	/// 몬스터 이외의 다른 모든 개체에 해당하는 생성자.
	/// </summary>
	public CharacterInform(int id_, MySecurityInt classType_, MySecurityInt attribute_, MySecurityInt attackType_, MySecurityInt particleLocation_, MySecurityInt particleId_, float scale_, float interpolateY_, MySecurityFloat speed_, MySecurityFloat atkRange_F, MySecurityInt atkRate, MySecurityInt atkTiming, Vector2 atkPos, MySecurityFloat atkPower, MySecurityFloat criPercent)
	{
		id = id_;
		classType = classType_;
		attribute = attribute_;
		attackType = attackType_;
		particleLocation = particleLocation_;
		particleId = particleId_;
		scale = scale_;
		interpolateY = interpolateY_;
		speed = speed_;
		attackRange_F = atkRange_F;
		attackRate = atkRate;
		attackTiming = atkTiming;
		attackPos = atkPos;
		attackPower = atkPower;
		criticalPercent = criPercent;
		_evolveExp = new MySecurityInt(0, MySecurity.MySecurityType.none);
	}

	/// <summary>
	/// Leaves id and charTableID at 0 and _evolveExp null; UpdateInform fills in the last two.
	/// </summary>
	public CharacterInform()
	{
		classType = new MySecurityInt(0, MySecurity.MySecurityType.none);
		attribute = new MySecurityInt(0, MySecurity.MySecurityType.none); 
		attackType = new MySecurityInt(0, MySecurity.MySecurityType.none); 
		particleLocation = new MySecurityInt(0, MySecurity.MySecurityType.none); 
		particleId = new MySecurityInt(0, MySecurity.MySecurityType.none); 
		scale = 0;
		interpolateY = 0;

		speed = new MySecurityFloat(0);
		attackRange_F = new MySecurityFloat(0); // 공격사거리
		attackRate = new MySecurityInt(0, MySecurity.MySecurityType.none); // 공격속도
		attackTiming = new MySecurityInt(0, MySecurity.MySecurityType.none); // 공격타이밍
		attackPos = Vector2.zero;
		attackPower = new MySecurityFloat(0); // 공격력.
		criticalPercent = new MySecurityFloat(0); // 치명타 발생 확률
	}

	public void UpdateInform(int tableId, int exp)
	{
		charTableID = tableId;
		// Assigning through the property setter means a level change gets reported.
		EvolveExp = exp;
	}



}
