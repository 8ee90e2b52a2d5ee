/*
 * A scene-surviving singleton that holds the current stage's setup and its end-of-game results.
 * The _Set coroutine resets both object pools, stores the stage id and asks the server to enter
 * the stage. It then waits until the server's reply reaches SuccessGetStageData, which unpacks the
 * packed arrays into fields and trims the monster cap by difficulty. After play, SaveDatas stores
 * the results and GetDatas hands the same values back through out parameters.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so Instance is null until a StageManager wakes, and a later instance
	/// replaces the earlier one.
	/// </summary>
	private static StageManager _instance;
	public MainSkillType mainSkillType = MainSkillType.None;
	public MySecurityInt getSoul;
	public MySecurityInt getDarkSoul;
	public MySecurityInt useSoul;
	public MySecurityInt useDarkSoul;
	public MySecurityInt stageId;
	public MySecurityInt lastWave;
	public MySecurityInt selectedDifficult;
	public int totalWave;
	public int bundleId;
	public int usedHeart;

	/// <summary>
	/// Awake gives it 50 only if nothing is set yet; SuccessGetStageData replaces it with the
	/// stage's value.
	/// </summary>
	private MySecurityInt _maxMonCount;

	public int characFloor;
	public int[] startGenCharacs;
	public Vector2[] characPos;

	public int[] waveTimerFrame; // 각 웨이브 별 타이머 프레임(초)
	
	private int _monGenCount;
	public int monGenIntervalFrame;
	public int[][] waveRewardCharacs;
	public string[][] specialDatas;

	/// <summary>
	/// Packed stage numbers read by SuccessGetStageData: index 0 is the total wave count, 1 the
	/// monster cap, 2 the monster generation count and 3 the generation interval in frames.
	/// </summary>
	public int[] tw_ml_wmc_if;
	public int[][][] bossSkillDatas;
	public Vector2[][] monPath;
	public List<int> bossWave;

	public MonsterInform[] monsterInform;

	// 게임 결과창
	private List<int[]> _curClearRewards;
	private MySecurityInt _result_TotalTime; // 게임 끝난 시간(초)
	private MySecurityInt _result_lastFlowTime;
	private bool _result_IsClear; // 게임이 클리어되었는지 확인
	private Dictionary<int, int> _result_ComposeSuccessList;
	private List<int> _result_HavingCharacs; // 클리어시 가지고 있었던 캐릭터id 리스트
	private MySecurityInt _result_monKillCount;
	private MySecurityInt _result_bossKillCount;

	private MySecurityInt[] _result_MvpCharacIds;
	private MySecurityInt[] _result_MvpKills;

	public MySecurityInt[] climbTopDatas;
	
	private bool _isCompGetData;

	public enum MainSkillType
	{
		None,
		SecretShop,
		LuckPeriod,
		RuleOverHeroes,
		DoppelMaster,
	}

	private void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		// These tables get a fixed 500 slots once per instance, not a size taken from the stage
		// data.
		waveRewardCharacs = new int[500][];
		if (_maxMonCount == null)
			_maxMonCount = new MySecurityInt(50, MySecurity.MySecurityType.monCount);
		monsterInform = new MonsterInform[500];
		_result_HavingCharacs = new List<int>();
	}

	/// <summary>
	/// Callers must run this as a coroutine and wait for it to finish before reading the stage
	/// fields, because they are only filled once SuccessGetStageData has run.
	/// </summary>
	public IEnumerator _Set(MySecurityInt stageId_)
	{
		_isCompGetData = false;
		ObjectPoolManager.Initial();
		BaseObjPoolManager.Initial();

		this.stageId = stageId_;

		yield return ConnectServer.Instance.WaitEnterStage(stageId);

		// Yields one frame at a time until SuccessGetStageData sets the flag, so the coroutine
		// never ends if that reply never comes.
		while (_isCompGetData.Equals(false))
			yield return null;
	}

	public void SuccessGetStageData(int[] heart_bundleId, int[] waveTimer, Vector2[][] monPath_, int[] tw_ml_wmc_if_, int[] bossWave_, int[] startGenCharacs_, Vector2[] characPos_, string[][] specialDatas_, int[][][] bossSkillDatas_)
	{
		// The array is copied into a new list, so a null array still leaves an empty list rather
		// than null.
		bossWave = new List<int>();
		if (bossWave_ != null)
		{
			for (int i = 0; i < bossWave_.Length; i++)
			{
				bossWave.Add(bossWave_[i]);
			}
		}

		startGenCharacs = startGenCharacs_;
		characPos = characPos_;
		waveTimerFrame = waveTimer;
		tw_ml_wmc_if = tw_ml_wmc_if_;
		// tw_ml_wmc_if must hold at least four entries, and heart_bundleId at least two, or these
		// reads throw.
		_monGenCount = tw_ml_wmc_if[2];
		monGenIntervalFrame = tw_ml_wmc_if[3];
		monPath = monPath_;
		usedHeart = heart_bundleId[0];
		bundleId = heart_bundleId[1];
		totalWave = tw_ml_wmc_if[0];
		_maxMonCount = new MySecurityInt(tw_ml_wmc_if[1], MySecurity.MySecurityType.monCount);

		IngameStageType stageType = GameManager.Instance.GetIngameStageType(stageId.Value);
		if (stageType == IngameStageType.normal || stageType == IngameStageType.hidden)
		{
			// Only normal and hidden stages lose a sixth of the cap per difficulty step, using
			// PlayerData's difficulty rather than this class's field; a cap of 50 at difficulty 3
			// loses RoundToInt(25.0000005) = 25 and becomes 25.
			_maxMonCount.Value -= Mathf.RoundToInt(_maxMonCount.Value * PlayerData.Instance.selectedDifficult.Value * 0.1666667f);
		}

		_isCompGetData = true;

		specialDatas = specialDatas_;
		bossSkillDatas = bossSkillDatas_;
	}

	public void SaveDatas(bool isClear, MySecurityInt bossKillCount, MySecurityInt monKillCount, MySecurityInt seconds, MySecurityInt lastFlowTime, Dictionary<int, int> composeSuccessList, MySecurityInt stageId_, MySecurityInt difficult, MySecurityInt lastWave_, MySecurityInt getSoul_, MySecurityInt getDarkSoul_, MySecurityInt useSoul_, MySecurityInt useDarkSoul_, MySecurityFloat[] gameEndBonus, List<int[]> curClearRewards, MySecurityInt[] mvpCharacIds, MySecurityInt[] mvpKills)
	{
		_result_IsClear = isClear;
		_result_bossKillCount = bossKillCount;
		_result_monKillCount = monKillCount;
		_result_TotalTime = seconds;
		_result_lastFlowTime = lastFlowTime;
		_result_ComposeSuccessList = composeSuccessList;

		this.selectedDifficult = difficult;
		this.stageId = stageId_;
		this.lastWave = lastWave_;
		this.getSoul = getSoul_;
		this.getDarkSoul = getDarkSoul_;
		this.useSoul = useSoul_;
		this.useDarkSoul = useDarkSoul_;

		// Adds the id of each character in CharacManager's list to the list created in Awake.
		foreach (Character c in CharacManager.Instance.characList) _result_HavingCharacs.Add(c.id);
		_curClearRewards = curClearRewards;

		_result_MvpCharacIds = mvpCharacIds;
		_result_MvpKills = mvpKills;
	}

	/// <summary>
	/// Returns exactly what the last SaveDatas call stored; before any save, the references are
	/// null and isClear is false.
	/// </summary>
	public void GetDatas(out bool isClear, out MySecurityInt bossKillCount, out MySecurityInt monKillCount, out MySecurityInt seconds, out MySecurityInt lastFlowTime, out Dictionary<int, int> composeSuccessList, out List<int[]> curClearRewards, out MySecurityInt[] mvpCharacIds, out MySecurityInt[] mvpKills)
	{
		isClear = _result_IsClear;
		bossKillCount = _result_bossKillCount;
		monKillCount = _result_monKillCount;
		seconds = _result_TotalTime;
		lastFlowTime = _result_lastFlowTime;
		composeSuccessList = _result_ComposeSuccessList;
		curClearRewards = _curClearRewards;

		mvpCharacIds = _result_MvpCharacIds;
		mvpKills = _result_MvpKills;
	}

	public int GetMonShapeId(int monId)
	{
		if (GameManager.Instance.GetIngameStageType(stageId.Value) == IngameStageType.abyss)
		{
			return 394;
		}

		// Each pair of ids shares one shape, capped at 305: 301 and 302 give 301, 303 gives 302,
		// and 311 gives 306, which is capped to 305.
		int imgIdx = 301 + ((monId - 301) >> 1);
		if (imgIdx > 305)
			imgIdx = 305;

		return imgIdx;
	}
	
	public MySecurityInt[] MvpKills
	{
		get { return _result_MvpKills; }
	}

	public MySecurityInt MaxMonCount
	{
		get { return _maxMonCount; }
		set { _maxMonCount = value; }
	}

	public int monGenCount
	{
		get { return _monGenCount; }
	}
	
	public static StageManager Instance
	{
		get { return _instance; }
	}

}
