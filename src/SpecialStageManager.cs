/*
 * Turns the current stage's special rule rows (StageManager.Instance.specialDatas) into gameplay
 * changes and keeps the wave-driven ones running. Awake parses every row by its leading type code.
 * It applies one-time changes to characters, resistances, prices and evolve buffers, and builds
 * the rule text for the special-rule popup. It also subscribes GetDragon, ControlStoryzone,
 * GenEliteMon or GenTile to PlayManager's ac_np_waveBonus; each is called with the stage level and
 * remaining seconds and removes itself once its schedule is used up. Start runs after Awake and
 * fills the free-cell lists that GenTile draws random tile positions from. UnSet walks the same
 * rows and reverses the experience, resistance and evolve buffer changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class SpecialStageManager : MonoBehaviour
{
	#region MyColor Variables
	/// <summary>
	/// Random source for elite debuff rolls and random tile positions.
	/// </summary>
	MyRan myRan;
	/// <summary>
	/// Set in Awake and exposed through Instance, so the last SpecialStageManager to wake is the
	/// one returned.
	/// </summary>
	static SpecialStageManager _instance;
	public ShowSpecialInformItem showSpecialInformItem;
	#endregion

	// special tile buf
	public List<IntVector2> tileVec;
	/// <summary>
	/// Parallel to tileVec: entry k holds the buff handed out on tile tileVec[k]. The default entry
	/// uses _tempSecFloat with Collect, which strips any tile buff.
	/// </summary>
	public List<TileBuffInform> tileBuffInform;
	/// <summary>
	/// This and _specialTileRandPoses record the map-index positions (even coordinates) that
	/// currently hold a fixed or a random special tile. Only the keys are used; values are always
	/// 1.
	/// </summary>
	protected Dictionary<IntVector2, int> _specialTileFixPoses;
	protected Dictionary<IntVector2, int> _specialTileRandPoses;
	protected string _tileBuffName;
	/// <summary>
	/// One list per grid row (0 to 11) of the column numbers, stored as floats, that are still free
	/// for random tiles.
	/// </summary>
	List<float>[] _restTileList;
	private List<TileWaveInform> _tileWaveList;
	/// <summary>
	/// Tile sprites indexed [row][column] in halved grid coordinates; a null slot has no sprite
	/// shown. pvpDynamicPaths mirrors it for the opponent map, offset by
	/// PvpPlayManager.intervalMapPos.
	/// </summary>
	DynamicPathSprite[][] dynamicPaths;
	DynamicPathSprite[][] pvpDynamicPaths;
	string tileName = "specialTile";
	string pvpTileName = "specialTile_Pvp";
	/// <summary>
	/// Index of the next _tileWaveList entry that GenTile will apply.
	/// </summary>
	int _tileWavePointer;
	/// <summary>
	/// Set only when a tile rule exists, so Start builds _restTileList only in that case.
	/// </summary>
	bool _isMakeRestPath;
	/// <summary>
	/// Shared zero level used by the default, buff-removing tile entries.
	/// </summary>
	MySecurityFloat _tempSecFloat;
    
    /// <summary>
    /// Elite schedule in the data's row order. _eliteWavePointer is the entry in force, and
    /// _eliteCounter counts eligible waves for period-type entries.
    /// </summary>
    List<EliteWaveInform> _eliteWaveList;
    int _eliteWavePointer;
    int _eliteCounter;

	/// <summary>
	/// (low, high) stage-level windows during which the story zone can be joined; _storyzonePointer
	/// is the window being watched.
	/// </summary>
	List<Vector2> _storyzoneTimeTableList;
	private int _storyzonePointer;




    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
    /// <summary>
    /// Walks the same rows as Awake and undoes what they changed. Type 0 characters get their 1000
    /// EvolveExp back. Resistance codes 11 to 13 are lowered by the amount Awake raised them. Each
    /// evolve stage buffer is added again with its value negated. Types 3 and 4 and the other
    /// code-1 options are left as they are.
    /// </summary>
    public void UnSet()
    {
        string[][] specialDatas = StageManager.Instance.specialDatas;
        for (int wI = 0; wI < specialDatas.Length; wI++)
        {
            int specialType = int.Parse(specialDatas[wI][0]);
            switch (specialType)
            {
                case 0: // 빈 캐릭터
                    {
                        string[] infos = specialDatas[wI][1].Split(new string[] { "," }, StringSplitOptions.None);
                        for (int r = 0; r < infos.Length; r++)
                        {
                            GameManager.Instance.characterInform[int.Parse(infos[r])].EvolveExp += 1000;
                        }
                    }
                    break;
                case 1: // 특정 캐릭터 스킬 사용 불가
                    {
                        for (int r = 1; r < specialDatas[wI].Length; r++)
                        {
                            string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
                            int miniDataI = int.Parse(temp[0]);
                            switch (miniDataI)
                            {
                                case 11:
                                    {
                                        int val = int.Parse(temp[1]);
                                        DebuffManager.resistanceStunVal -= val * 0.01f;
                                    }
                                    break;
                                case 12:
                                    {
                                        int val = int.Parse(temp[1]);
                                        DebuffManager.resistanceIceVal -= val * 0.01f;
                                    }
                                    break;
                                case 13:
                                    {
                                        int val = int.Parse(temp[1]);
                                        DebuffManager.resistanceAirboneVal -= val * 0.01f;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
                case 2: // 특정 진화효과 사용 불가
                    for (int r = 1; r < specialDatas[wI].Length; r++)
                    {
                        string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
                        // Same target and type as in Awake with the value negated, e.g. a sub-row
                        // "2,5,10" adds -10 to cancel the earlier +10.
                        PlayerData.Instance.AddStageBuf((EvolveBuffTarget)int.Parse(temp[0]), (EvolveBuffType)int.Parse(temp[1]), -float.Parse(temp[2]));
                    }
                    break;
                case 3: // 강화 몬스터
                    break;
                case 4: // 타일
                    break;
                default:
                    break;
            }
        }
    }
	/// <summary>
	/// Sets the singleton and shows the special-rule button and a hidden popup. It then parses each
	/// rule row: field 0 is the type code and the later fields are comma-separated sub-rows. The
	/// data is not validated, so a malformed number throws from int.Parse or float.Parse.
	/// </summary>
	protected void Awake()
	{
		myRan = RandomManager.GetRan();
		_instance = this;
        GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowSpecialInformButton", PlayManager.Instance.stopUI.transform, new Vector3(0, 17, -2), Vector3.one);
        PlayManager.Instance.stopUI.GetComponent<StopUI>().specialRuleSprite.MyColor = Color.white;
        PlayManager.Instance.stopUI.GetComponent<StopUI>().specialRuleSprite.GetComponent<BoxCollider2D>().enabled = true;
        GameObject go = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowSpecialInform", null, new Vector3(1000, 0, -20), Vector3.one);
        showSpecialInformItem = go.GetComponent<ShowSpecialInformItem>();
        go.SetActive(false);

		StringBuilder sb = new StringBuilder();
		// Stays null unless a type 0 row exists; it is handed to the popup together with the text
		// at the end.
		int[] needTutorialIDArr = null;

		string[][] specialDatas = StageManager.Instance.specialDatas;
		for (int wI = 0; wI < specialDatas.Length; wI++)
		{
			int specialType = int.Parse(specialDatas[wI][0]);
			switch (specialType)
			{
				case 0: // 빈 캐릭터
					{
						string[] infos = specialDatas[wI][1].Split(new string[] { "," }, StringSplitOptions.None);
						// Type 0 lists character indices. Each one loses 1000 EvolveExp here and
						// regains it in UnSet, and its ID is kept for the popup.
						needTutorialIDArr = new int[infos.Length];
						for (int r = 0; r < infos.Length; r++)
						{
							int charaI = int.Parse(infos[r]);
							GameManager.Instance.characterInform[charaI].EvolveExp -= 1000;
							needTutorialIDArr[r] = charaI;
						}
						sb.Append(Localization.Get("@SpecialStageRuleText0"));
					}
					break;
				case 1: // 특정 캐릭터 스킬 사용 불가
					{
						for (int r = 1; r < specialDatas[wI].Length; r++)
						{
							string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
							// Each sub-row adds its own rule line, then the code in temp[0] picks
							// the effect.
							sb.Append(PlayerData.Instance.GetRuleInformString(temp, StageManager.Instance.tw_ml_wmc_if));
							sb.Append("\n");
							int miniDataI = int.Parse(temp[0]);
							switch (miniDataI)
							{
								case 0:
									Transform stopUI = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_ComposeChart");
									stopUI.GetComponent<UICharacterSprite>().MyColor = Color.grey;
									stopUI.GetComponent<BoxCollider2D>().enabled = false;
									break;
								case 1:
									int charaExistCount = int.Parse(temp[1]);
									// Lowers the cap by the gap between the base cap and the row's
									// value, e.g. a base of 20 and a value of 15 subtract 5 from
									// the current cap.
									PlayManager.Instance.MaxCharacExistCount -= PlayManager.Instance.baseStartMaxCharacExistCount.Value - charaExistCount;
									break;
								case 2:
									EventManager.Instance.IsCanJoinStoryZone = false;
									_storyzoneTimeTableList = new List<Vector2>();
									// The remaining fields are read as (low, high) pairs, e.g.
									// "2,5,10,20,30" gives the windows 5–10 and 20–30.
									for (int ip = 1; ip < temp.Length; ip += 2)
									{
										_storyzoneTimeTableList.Add(new Vector2(float.Parse(temp[ip]), float.Parse(temp[ip + 1])));
									}
									// Joining starts disabled, and ControlStoryzone turns it on
									// each wave that falls inside a window.
									PlayManager.Instance.ac_np_waveBonus += ControlStoryzone;
									break;
								case 3: // 등급업그레이드 비용 감소
									{
										int val = int.Parse(temp[1]);
										PlayManager.Instance.item_reduceClassUpgradePricePercent -= val * 0.01f;
										// Lowers the percent by val hundredths and refreshes the
										// price of grade indices 0 to 5 so they reflect the
										// change.
										for (int i = 0; i < 6; i++)
										{
											ComposeChartManager.Instance.UpdateGradeUpgradePrice(i);
										}
									}
									break;
								case 4: // 8세대 연금 매약
									{
										int val = int.Parse(temp[1]);
										for (int i = 0; i < 8; i++)
										{
											if (ComposeChartManager.Instance.composeChart[450][i] != null)
											{
												// Raises element 2 of each non-null entry in
												// composeChart[450] by val percent, e.g. 200 with
												// val 50 becomes 300.
												ComposeChartManager.Instance.composeChart[450][i][2] += ComposeChartManager.Instance.composeChart[450][i][2] * val / 100;
											}
										}
									}
									break;
								case 10: // 신룡 등장
									PlayManager.Instance.ac_np_waveBonus += GetDragon;
									break;
								case 11:
									{
										int val = int.Parse(temp[1]);
										// Codes 11 to 13 raise stun, ice and airborne resistance
										// by val hundredths, e.g. 25 adds 0.25; UnSet subtracts
										// the same amount.
										DebuffManager.resistanceStunVal += val * 0.01f;
									}
									break;
								case 12:
									{
										int val = int.Parse(temp[1]);
										DebuffManager.resistanceIceVal += val * 0.01f;
									}
									break;
								case 13:
									{
										int val = int.Parse(temp[1]);
										DebuffManager.resistanceAirboneVal += val * 0.01f;
									}
									break;
								default:
									break;
							}
						}
						sb.Append("\n");
					}
					break;
				case 2: // 특정 진화효과 사용 불가
					for (int r = 1; r < specialDatas[wI].Length; r++)
					{
						string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
						int etIdx = int.Parse(temp[0]);
						int efIdx = int.Parse(temp[1]);
						float val = float.Parse(temp[2]);
						// Each sub-row is "target,type,value", cast straight to the enums; UnSet
						// adds the negated value later.
						PlayerData.Instance.AddStageBuf((EvolveBuffTarget)etIdx, (EvolveBuffType)efIdx, val);
						sb.Append(PlayerData.Instance.GetEvolveBufText((EvolveBuffTarget)etIdx, (EvolveBuffType)efIdx, val));
						sb.Append("\n");
					}
					sb.Append("\n");
					break;
				case 3: // 강화 몬스터
					{
                        // Each sub-row reads "wave,type,value" followed by (debuff, level) pairs.
                        // The list keeps the row order, and GenEliteMon's pointer walk expects the
                        // waves to rise.
                        _eliteWaveList = new List<EliteWaveInform>();

						Singleton<DisplayManager>.Instance.MakeDisplayItem(DisplayWindowType.skillMon, 2);
						for (int r = 1; r < specialDatas[wI].Length; r++)
						{
							string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
							int w = int.Parse(temp[0]);
							int t = int.Parse(temp[1]);
							int v = int.Parse(temp[2]);
							List<Vector2> bufInformVec = new List<Vector2>();
							for (int i = 3; i < temp.Length; i += 2)
							{
								bufInformVec.Add(new Vector2(float.Parse(temp[i]), float.Parse(temp[i + 1])));
							}
							_eliteWaveList.Add(new EliteWaveInform(w, t, v, bufInformVec));
						}
						PlayManager.Instance.ac_np_waveBonus += GenEliteMon;
						sb.Append(Localization.Get("@SpecialStageRuleText1"));
					}
					break;
				case 4: // 타일
					{
						// Tile state is built only when a type 4 row exists; GenTile and Start
						// rely on it.
						_tempSecFloat = new MySecurityFloat(0);
						dynamicPaths = new DynamicPathSprite[12][];
						for (int i = 0; i < 12; i++) { dynamicPaths[i] = new DynamicPathSprite[12]; }
						if (DefineManager.IsPvp)
						{
							pvpDynamicPaths = new DynamicPathSprite[12][];
							for (int i = 0; i < 12; i++) { pvpDynamicPaths[i] = new DynamicPathSprite[12]; }
						}

                        _restTileList = new List<float>[12];
                        _tileWaveList = new List<TileWaveInform>();
						_specialTileFixPoses = new Dictionary<IntVector2, int>();
						_specialTileRandPoses = new Dictionary<IntVector2, int>();
						_tileBuffName = TileBuffManager.s_BuffName;
						tileVec = new List<IntVector2>();
                        tileBuffInform = new List<TileBuffInform>();
                        _isMakeRestPath = true;
						// Covers the 12 by 12 grid at even map indices 0 to 22, giving 144
						// positions that all start as the default buff-removing tile.
						for (int i = 0; i < 24; i += 2)
						{
							for (int j = 0; j < 24; j += 2)
							{
								tileVec.Add(new IntVector2(i, j));
								tileBuffInform.Add(new TileBuffInform(_tempSecFloat, BuffType.attackCountReduce, Collect));
							}
						}
						PlayManager.Instance.isCheckTileStage = true;
						for (int i = 0; i < 10; i++) { PlayManager.Instance.InstantiateBuff(_tileBuffName); }

						// maxCount tracks the most special tiles that can be on the board at once
						// over the whole schedule, so enough sprites get pooled. fixed_total and
						// rand_total model the tiles present after each group and are zeroed when
						// a reset entry would clear them.
						int lastWaveIdx = -1;
						int fixed_total = 0, rand_total = 0;
						int maxCount = 0;
						for (int r = 1; r < specialDatas[wI].Length; r++)
						{
							string[] temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
							int w, bType;
							float bLv;
							// A three-field row "wave,type,level" opens a new wave entry, and a
							// two-field row "type,level" adds another group to the current wave.
							// Each group row is followed by a positions row and a random-count
							// row, which the r++ steps below consume.
							if (temp.Length == 3)
							{
								lastWaveIdx++;
								w = int.Parse(temp[0]);
								bType = int.Parse(temp[1]);
								bLv = float.Parse(temp[2]);
								_tileWaveList.Add(new TileWaveInform(w, new List<TileInform>()));
								// Type codes of 100 or more make a reset entry stored as
								// BuffType.none. Its level picks what GenTile clears: 0 or below
								// clears all tiles, up to 1 clears only fixed tiles, and above 1
								// clears only random ones. No positions or count rows follow a
								// reset entry.
								if (bType >= 100)
								{
									_tileWaveList[lastWaveIdx].tileInformList.Add(new TileInform(BuffType.none, new MySecurityFloat(bLv), null, 0));
									if (bLv <= 0)
									{
										fixed_total = 0;
										rand_total = 0;
									}
									else if (bLv <= 1)
									{
										fixed_total = 0;
									}
									else
									{
										rand_total = 0;
									}
									continue;
								}
							}
							else
							{
								bType = int.Parse(temp[0]);
								bLv = float.Parse(temp[1]);
							}
							r++;
							// The positions row holds x,y pairs, and a trailing comma adds an
							// empty field. An odd field count is trimmed by one, e.g. "4,6,10,2,"
							// splits into five fields of which four are parsed. A row with one
							// field or fewer gives no positions.
							temp = specialDatas[wI][r].Split(new string[] { "," }, StringSplitOptions.None);
							// 마지막 ,가 문제가 되는 경우가 있다.
							int[] poses = new int[temp.Length <= 1 ? 0 : temp.Length - (temp.Length & 1)];
							for (int ip = 0; ip < poses.Length; ip++)
							{
								poses[ip] = int.Parse(temp[ip]);
							}
							// Each x,y pair counts as one fixed tile.
							fixed_total += poses.Length >> 1;
							if (fixed_total + rand_total > maxCount)
							{
								maxCount = fixed_total + rand_total;
							}

							r++;
							int randomCount = int.Parse(specialDatas[wI][r]);
							_tileWaveList[lastWaveIdx].tileInformList.Add(new TileInform((BuffType)bType, new MySecurityFloat(bLv), poses, randomCount));
							rand_total += randomCount;
							// Random tiles can only fill cells not taken by fixed ones, so
							// rand_total is capped at 108 minus fixed_total; e.g. fixed_total 10
							// with a running random total of 120 gives 98.
							if (rand_total > 108 - fixed_total)
							{
								rand_total = 108 - fixed_total;
							}
							if (fixed_total + rand_total > maxCount)
							{
								maxCount = fixed_total + rand_total;
							}
						}
						if (maxCount > 108)
						{
							maxCount = 108;
						}
						// Pools maxCount tile sprites, plus as many under the PvP name in PvP, so
						// GenTile can pop them instead of loading.
						for (int i = 0; i < maxCount; i++)
						{
							GameObject go1 = GameManager.Instance.LoadPrefab("Play/BG/BG_Etcs/Prefabs/" + tileName, transform, Vector3.zero, Vector3.one);
							go1.name = tileName;
							ObjectPoolManager.Push(tileName, go1);
							if (DefineManager.IsPvp)
							{
								GameObject go2 = GameManager.Instance.LoadPrefab("Play/BG/BG_Etcs/Prefabs/" + tileName, transform, Vector3.zero, Vector3.one);
								go2.name = pvpTileName;
								ObjectPoolManager.Push(pvpTileName, go2);
							}
						}
						PlayManager.Instance.ac_np_waveBonus += GenTile;
						sb.Append(Localization.Get("@SpecialStageRuleText2"));
					}
					break;
				default:
					break;
			}
		}
		// Passes the collected rule text, and any type 0 character IDs, to the hidden popup.
		showSpecialInformItem.SetSpecialInform(needTutorialIDArr, sb.ToString());
	}










	/// <summary>
	/// Subscribed by code-1 option 10. At wave 1 it removes itself before calling PopCharacter, so
	/// it acts once.
	/// </summary>
	private void GetDragon(int wave, int restSecs)
	{
		if (wave == 1)
		{
			PlayManager.Instance.ac_np_waveBonus -= GetDragon;
			PlayManager.Instance.PopCharacter(null, 199, Vector3.zero, false);
		}
	}








	/// <summary>
	/// Builds each row's free-column list from PlayManager.usingPos at doubled indices and skips
	/// cells whose entry is above 0, e.g. row 3 column 5 checks usingPos[0][6][10]. It only runs
	/// when Awake set _isMakeRestPath, because _restTileList is otherwise null.
	/// </summary>
	protected void Start()
	{
		if (_isMakeRestPath)
		{
            for (int i = 0; i < 12; i++)
			{
				_restTileList[i] = new List<float>();
				for (int j = 0; j < 12; j++)
				{
					if (PlayManager.Instance.usingPos[0][i * 2][j * 2] > 0) { continue; }
					_restTileList[i].Add(j);
				}
			}
		}
	}

    /// <summary>
    /// Moves _storyzonePointer past every window whose high bound is at or below stageLevel, then
    /// sets joinability and the arrow sprite. Inside a window it enables joining and shows
    /// "arrowZone"; before a window or after the last one it disables joining and shows
    /// "arrowZone_D". With windows 5–10 and 20–30, level 12 skips the first window and lands before
    /// the second, so joining is off. Does nothing when no story-zone rule exists.
    /// </summary>
    public void SetStoryzonePointer(int stageLevel)
	{
		if (_storyzoneTimeTableList == null) { return; }
		while (true)
		{
			int lowLevel = (int)(_storyzoneTimeTableList[_storyzonePointer].x);
			int highLevel = (int)(_storyzoneTimeTableList[_storyzonePointer].y);
			if (stageLevel < lowLevel)
			{
				EventManager.Instance.IsCanJoinStoryZone = false;
				PlayManager.Instance.storyzoneArrowSprite.RemakeSprite(false, 0, "arrowZone_D");
				break;
			}
			else if (stageLevel >= highLevel)
			{
				_storyzonePointer++;
				if (_storyzonePointer >= _storyzoneTimeTableList.Count)
				{
					EventManager.Instance.IsCanJoinStoryZone = false;
					PlayManager.Instance.storyzoneArrowSprite.RemakeSprite(false, 0, "arrowZone_D");
					return;
				}
			}
			else
			{
				EventManager.Instance.IsCanJoinStoryZone = true;
				PlayManager.Instance.storyzoneArrowSprite.RemakeSprite(false, 0, "arrowZone");
				break;
			}
		}
	}
	/// <summary>
	/// Called each wave and compares the level with the current window only. At or above high it
	/// closes joining and moves to the next window, unsubscribing after the last one; between low
	/// and high it opens joining. It advances at most one window per call and leaves the arrow
	/// sprite alone; with window 5–10, level 5 opens and level 10 closes.
	/// </summary>
	public void ControlStoryzone(int stageLevel, int restSecs)
	{
		// 시간진행 함수에서 초가 아닌 웨이브에서 호출한다.
		if (_storyzonePointer >= _storyzoneTimeTableList.Count) { return; }
		int lowLevel = (int)(_storyzoneTimeTableList[_storyzonePointer].x);
		if (stageLevel >= lowLevel)
		{
			int highLevel = (int)(_storyzoneTimeTableList[_storyzonePointer].y);
			if (stageLevel >= highLevel)
			{
				_storyzonePointer++;
				EventManager.Instance.IsCanJoinStoryZone = false;
				
				if (_storyzonePointer >= _storyzoneTimeTableList.Count)
				{
					PlayManager.Instance.ac_np_waveBonus -= ControlStoryzone;
				}
			}
			else
			{
				EventManager.Instance.IsCanJoinStoryZone = true;
			}
		}
	}




    /// <summary>
    /// Called each wave. It advances _eliteWavePointer to the last entry whose wave is at or below
    /// stageLevel, e.g. entries at waves 3, 10 and 20 with level 12 select the wave 10 entry.
    /// Before that entry's wave, or on the wave right after the current boss wave, it returns
    /// without touching waveMonSkillVec.
    /// </summary>
    public void GenEliteMon(int stageLevel, int restSecs)
    {
        // The guard keeps the look-ahead index inside the list, and the break stops at the last
        // entry.
        if (_eliteWavePointer + 1 < _eliteWaveList.Count)
        {
            while (stageLevel >= _eliteWaveList[_eliteWavePointer + 1].wave)
            {
                _eliteWavePointer++;
                if (_eliteWavePointer >= _eliteWaveList.Count - 1) { break; }
            }
        }
        EliteWaveInform eliteWaveInform = _eliteWaveList[_eliteWavePointer];
        if (stageLevel < eliteWaveInform.wave) { return; }
        // 보스라운드면 중단
        int bossStagePointerIndex = PlayManager.Instance.BossStagePointer - 1;
        if (bossStagePointerIndex >= 0 && stageLevel == PlayManager.Instance.bossWave[bossStagePointerIndex] + 1)
        {
            return;
        }
        // Type 0 fires when the roll from Ran(0, 100) is below typeValue. Any other type fires on
        // every typeValue-th eligible wave, e.g. typeValue 3 fires on the third, sixth and later
        // multiples. A skipped wave clears waveMonSkillVec so no elite skills apply.
        switch (eliteWaveInform.type)
        {
            case 0: // 고정 확률
                if (myRan.Ran(0, 100) >= eliteWaveInform.typeValue)
                {
                    PlayManager.Instance.waveMonSkillVec = null;
                    return;
                }
                break;
            default: // 고정 주기
                _eliteCounter++;
                if (_eliteCounter >= eliteWaveInform.typeValue)
                {
                    _eliteCounter = 0;
                }
                else
                {
                    PlayManager.Instance.waveMonSkillVec = null;
                    return;
                }
                break;
        }

        // Each (debuff, level) pair becomes one elite skill; an x below 0.1 asks for a random
        // debuff.
        PlayManager.Instance.waveMonSkillVec = new Vector2[eliteWaveInform.bufInformVec.Count];
        DebuffType[] warnins = new DebuffType[eliteWaveInform.bufInformVec.Count]; // Warnin(웨이브몹 디버프 타입)
        for (int i = 0; i < warnins.Length; i++)
        {
            if (eliteWaveInform.bufInformVec[i].x < 0.1f)
            {
                int ran = 0;
                for (int reTryCount = 0; reTryCount < 50; reTryCount++)
                {
                    // Draws from Ran(6, 13) and shifts results of 10 or more up by 3, so 10
                    // becomes 13. It retries up to 50 times to avoid an entry already filled and
                    // keeps the last draw if every try collides. Unfilled entries are still zero,
                    // so they never match a draw.
                    ran = myRan.Ran(6, 13);
                    if (ran >= 10) { ran += 3; }
                    bool overlape = false;
                    for (int j = 0; j < eliteWaveInform.bufInformVec.Count; j++)
                    {
                        if (Mathf.Abs(PlayManager.Instance.waveMonSkillVec[j].x - ran) < 0.1f) { overlape = true; break; }
                    }
                    if (!overlape) { break; }
                }
                PlayManager.Instance.waveMonSkillVec[i] = new Vector2(ran, eliteWaveInform.bufInformVec[i].y);
                warnins[i] = (DebuffType)ran;
            }
            else
            {
                PlayManager.Instance.waveMonSkillVec[i] = eliteWaveInform.bufInformVec[i];
                warnins[i] = (DebuffType)(int)(eliteWaveInform.bufInformVec[i].x);
            }
        }
        string infoStr;
        // Joins the debuff names one per line for the warning display.
        if (warnins.Length > 1)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < warnins.Length - 1; i++)
            {
                sb.Append(DebuffManager.GetName(warnins[i]));
                sb.Append("\n");
            }
            sb.Append(DebuffManager.GetName(warnins[warnins.Length - 1]));
            infoStr = sb.ToString();
        }
        else
        {
            infoStr = DebuffManager.GetName(warnins[0]);
        }
        Singleton<DisplayManager>.Instance.DisplaySkillMon(infoStr);
    }

	#region GenTile
	/// <summary>
	/// Tile buff IDs and sprite names are 470 plus the buff type value, e.g. a type with value 5
	/// gives "475".
	/// </summary>
	public string GetTileID(BuffType buffType)
	{
		return (470 + (int)buffType).ToString();
	}
	/// <summary>
	/// Default tile action: removes the first buff on the character whose ID lies from 470 to 499.
	/// A null entry ends the scan.
	/// </summary>
	public void Collect(Character charac, BuffType buffType, MySecurityFloat fff)
	{
		for (int i = 0; i < charac.Buffs.Count; i++)
		{
			Buff b = charac.Buffs[i];
			if (b == null) { break; }
			if (b.bufId >= 470 && b.bufId < 500)
			{
				Singleton<BuffCollectManager>.Instance.CollectBuff(b, false);
				break;
			}
		}
	}
	/// <summary>
	/// Removes one tile buff of a different type, then gives the tile buff for buffType with ID 470
	/// plus its value, so stepping onto a new tile swaps the old tile buff.
	/// </summary>
	protected void GiveBuff(Character charac, BuffType buffType, MySecurityFloat buffLevel)
	{
		for (int i = 0; i < charac.Buffs.Count; i++)
		{
			Buff b = charac.Buffs[i];
			if (b == null) { break; }
			if (b.bufId >= 470 && b.bufId != 470 + (int)buffType && b.bufId < 500)
			{
				Singleton<BuffCollectManager>.Instance.CollectBuff(b, false);
				break;
			}
		}
		Singleton<BuffCollectManager>.Instance.GiveTileBuff(charac, buffType, buffLevel, 470 + (int)buffType, -3);
	}
	/// <summary>
	/// Applies at most one _tileWaveList entry per call, once stageLevel reaches its wave. It then
	/// refreshes tile buffs on all characters and advances the pointer, unsubscribing after the
	/// last entry.
	/// </summary>
	public void GenTile(int stageLevel, int restSecs)
	{
		if (_tileWaveList == null || _tileWavePointer >= _tileWaveList.Count || stageLevel < _tileWaveList[_tileWavePointer].wave) { return; }
		List<TileInform> tempList = _tileWaveList[_tileWavePointer].tileInformList;
		for (int i = 0; i < tempList.Count; i++)
		{
			TileInform tempInform = tempList[i];
			if (tempInform.buffType == BuffType.none) //  타일 리셋
			{
				// Reset entries put each cleared position back to the default entry and return its
				// sprite to the pool. Its column goes back to the row's free list, and the
				// positions are then forgotten.
				if (tempInform.buffLevel.Value <= 0) // 전체 리셋
				{
					foreach (KeyValuePair<IntVector2, int> pair in _specialTileFixPoses)
					{
						IntVector2 specialKey = pair.Key;
						// IndexOf searches the 144 positions linearly using IntVector2 equality.
						int xx2 = tileVec.IndexOf(specialKey);
						if (xx2 >= 0)
						{
							tileBuffInform[xx2] = new TileBuffInform(_tempSecFloat, BuffType.attackCountReduce, Collect);
						}
						// Map indices are halved to grid cells, e.g. (6, 10) is column 3, row 5.
						int tempX = specialKey.x >> 1;
						int tempY = specialKey.y >> 1;
						if (dynamicPaths[tempY][tempX] != null)
						{
							PushTile(tempX, tempY);
						}
						_restTileList[tempY].Add(tempX);
					}
					foreach (KeyValuePair<IntVector2, int> pair in _specialTileRandPoses)
					{
						IntVector2 specialKey = pair.Key;
						int xx2 = tileVec.IndexOf(specialKey);
						if (xx2 >= 0)
						{
							tileBuffInform[xx2] = new TileBuffInform(_tempSecFloat, BuffType.attackCountReduce, Collect);
						}
						int tempX = specialKey.x >> 1;
						int tempY = specialKey.y >> 1;
						if (dynamicPaths[tempY][tempX] != null)
						{
							PushTile(tempX, tempY);
						}
						_restTileList[tempY].Add(tempX);
					}
					_specialTileFixPoses.Clear();
					_specialTileRandPoses.Clear();
					// 검산
					for (int i2 = 0; i2 < 12; i2++)
					{
						StringBuilder sb = new StringBuilder();
						for (int j = 0; j < _restTileList[i2].Count; j++)
						{
							sb.Append(_restTileList[i2][j]);
							sb.Append(" ");
						}
					}
				}
				else if (tempInform.buffLevel.Value <= 1) // fix만 리셋
				{
					foreach (KeyValuePair<IntVector2, int> pair in _specialTileFixPoses)
					{
						IntVector2 specialKey = pair.Key;
						int xx2 = tileVec.IndexOf(specialKey);
						if (xx2 >= 0)
						{
							tileBuffInform[xx2] = new TileBuffInform(_tempSecFloat, BuffType.attackCountReduce, Collect);
						}
						int tempX = specialKey.x >> 1;
						int tempY = specialKey.y >> 1;
						if (dynamicPaths[tempY][tempX] != null)
						{
							PushTile(tempX, tempY);
						}
						_restTileList[tempY].Add(tempX);
					}
					_specialTileFixPoses.Clear();
				}
				else // rand만 리셋
				{
					foreach (KeyValuePair<IntVector2, int> pair in _specialTileRandPoses)
					{
						IntVector2 specialKey = pair.Key;
						int xx2 = tileVec.IndexOf(specialKey);
						if (xx2 >= 0)
						{
							tileBuffInform[xx2] = new TileBuffInform(_tempSecFloat, BuffType.attackCountReduce, Collect);
						}
						int tempX = specialKey.x >> 1;
						int tempY = specialKey.y >> 1;
						if (dynamicPaths[tempY][tempX] != null)
						{
							PushTile(tempX, tempY);
						}
						_restTileList[tempY].Add(tempX);
					}
					_specialTileRandPoses.Clear();
				}
				continue;
			}

			string tileID = GetTileID(tempInform.buffType);

			for (int j = 0; j < tempInform.fixPoses.Length; j += 2) // 고정
			{
				int xx = tempInform.fixPoses[j];
				int yy = tempInform.fixPoses[j + 1];
				// Fixed cells leave the free list so random tiles cannot land on them; Remove does
				// nothing if the column is already gone.
				_restTileList[Mathf.RoundToInt(yy) >> 1].Remove(Mathf.Round(xx * 0.5f));
				int p;
				IntVector2 vec = new IntVector2(xx, yy);
				// A cell already recorded as fixed or random keeps its record; only its buff and
				// sprite change.
				if (!_specialTileFixPoses.TryGetValue(vec, out p))
				{
					if (!_specialTileRandPoses.TryGetValue(vec, out p))
					{
						_specialTileFixPoses.Add(vec, 1);
					}
				}

				int xx2 = tileVec.IndexOf(vec);

				if (xx2 >= 0)
				{
					tileBuffInform[xx2] = new TileBuffInform(tempInform.buffLevel, tempInform.buffType, GiveBuff);
				}
				int tempX = Mathf.RoundToInt(xx) >> 1;
				int tempY = Mathf.RoundToInt(yy) >> 1;
				DynamicPathSprite dps = null;
				// Reuses the sprite already on the cell, or else pops one from the pool at the
				// cell's world position.
				if ((dps = dynamicPaths[tempY][tempX]) == null)
				{
					GameObject go = ObjectPoolManager.Pop(tileName, PlayManager.Instance.Index2Pos(vec, PlayManager.Instance.mapLimitRect[0], true));
					dps = go.GetComponent<DynamicPathSprite>();
					dynamicPaths[tempY][tempX] = dps;
				}
				dps.SpriteName = tileID;

				// In PvP the same tile is mirrored on the opponent map.
				if (DefineManager.IsPvp)
				{
					if ((dps = pvpDynamicPaths[tempY][tempX]) == null)
					{
						GameObject go = ObjectPoolManager.Pop(pvpTileName, PlayManager.Instance.Index2Pos(vec, PlayManager.Instance.mapLimitRect[0], true) + PvpPlayManager.intervalMapPos);
						dps = go.GetComponent<DynamicPathSprite>();
						pvpDynamicPaths[tempY][tempX] = dps;
					}
					dps.SpriteName = tileID;
				}
			}


			// Set once no row has a free column; it stops random placement for this group only.
			bool overOneWave = false;
			for (int j = 0; j < tempInform.randomCount; j++) // 랜덤
			{
				int x = 0;
				int y = 0;
				int ran_trycount = 0;
				y = myRan.Ran(0, 12);
				// Starting from a random row, steps through the rows, wrapping from 11 to 0, until
				// one has a free column; after more than 12 steps every row counts as full.
				while (_restTileList[y].Count <= 0)
				{
					y = y >= 11 ? 0 : y + 1;
					ran_trycount++;
					if (ran_trycount > 12)
					{
						overOneWave = true;
						break;
					}
				}
				if (overOneWave) { break; }
				// A random index into that row's free list gives the column, which is removed so
				// it cannot be picked again.
				x = myRan.Ran(0, _restTileList[y].Count);
				x = Mathf.RoundToInt(_restTileList[y][x]);
				_restTileList[y].Remove(x);
				// The grid cell maps back to even map indices, e.g. column 3 row 5 becomes (6,
				// 10).
				IntVector2 vec = new IntVector2(Mathf.RoundToInt(x * 2), Mathf.RoundToInt(y * 2));
				if (!_specialTileRandPoses.TryGetValue(vec, out ran_trycount))
				{
					_specialTileRandPoses.Add(vec, 1);
				}
				int xx2 = tileVec.IndexOf(vec);

				if (xx2 >= 0)
				{
					tileBuffInform[xx2] = new TileBuffInform(tempInform.buffLevel, tempInform.buffType, GiveBuff);
				}
				DynamicPathSprite dps = null;
				if ((dps = dynamicPaths[y][x]) == null)
				{
					GameObject go = ObjectPoolManager.Pop(tileName, PlayManager.Instance.Index2Pos(vec, PlayManager.Instance.mapLimitRect[0], true));
					dps = go.GetComponent<DynamicPathSprite>();
					dynamicPaths[y][x] = dps;
				}
				dps.SpriteName = tileID;

				if (DefineManager.IsPvp)
				{
					if ((dps = pvpDynamicPaths[y][x]) == null)
					{
						GameObject go = ObjectPoolManager.Pop(pvpTileName, PlayManager.Instance.Index2Pos(vec, PlayManager.Instance.mapLimitRect[0], true) + PvpPlayManager.intervalMapPos);
						dps = go.GetComponent<DynamicPathSprite>();
						pvpDynamicPaths[y][x] = dps;
					}
					dps.SpriteName = tileID;
				}
			}

		} // for
		PlayManager.Instance.UpdateTileBuffAllCharacs();
		_tileWavePointer++;
		if (_tileWavePointer >= _tileWaveList.Count)
		{
			PlayManager.Instance.ac_np_waveBonus -= GenTile;
		}
	}
	/// <summary>
	/// How many tile wave entries have been applied so far.
	/// </summary>
	public int TileWavePointer { get { return _tileWavePointer; } }

	/// <summary>
	/// Returns the cell's sprite and its PvP mirror to their pools and clears the slots; callers
	/// check that the slot is non-null first.
	/// </summary>
	private void PushTile(int x, int y)
	{
		ObjectPoolManager.Push(tileName, dynamicPaths[y][x].gameObject);
		if (DefineManager.IsPvp)
		{
			ObjectPoolManager.Push(pvpTileName, pvpDynamicPaths[y][x].gameObject);
			pvpDynamicPaths[y][x] = null;
		}
		dynamicPaths[y][x] = null;
	}
	#endregion
	/// <summary>
	/// Global access to the component set in Awake.
	/// </summary>
	public static SpecialStageManager Instance { get { return _instance; } }
}
