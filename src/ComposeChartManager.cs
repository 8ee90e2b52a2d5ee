/*
 * Builds a fixed recipe table in Awake. Each row lists a result id followed by materials that are
 * combined with the row's outer index. From that table it derives a reverse table keyed by result,
 * plus six name-sorted lists that feed a scrollable chart with one tab per list. In the Play scene
 * it also loads a disabled character used only for showing stats, a pool of six row items, and the
 * tab and back buttons; in other scenes it stops once the tables are built. UpdateComposeChart
 * turns the chart camera's height into a first visible row and recycles the pooled items,
 * SetComposeChartItem fills one item, and Find, Back and _GoTo move between tabs while a stack
 * records the ids visited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComposeChartManager : MonoBehaviour {
	/// <summary>
	/// Ids 410 to 417 are the class upgrade results placed in row 451.
	/// </summary>
	public const int ClassLevelStartId = 410;
	/// <summary>
	/// Ids 420 upward are the grade upgrade results placed in row 452, one per grade passed to
	/// UpdateGradeUpgradePrice.
	/// </summary>
	public const int GradeLevelStartId = 420;

	/// <summary>
	/// Set in Awake and read through Instance.
	/// </summary>
	private static ComposeChartManager _instance;
	
	[HideInInspector] public GameObject matsParentObj;
    /// <summary>
    /// Saved chart camera position per tab. UpdateComposeChart writes it, and
    /// ShowComposeChart(button, grade) restores it when switching tabs.
    /// </summary>
    private Vector3[] _curTapPos;
	
	/// <summary>
	/// Indexed as [first material id][slot 0..7]. Each row holds the result id and then the other
	/// materials. After id 497 or 498 comes a number that is shown as text. A trailing -1 sends the
	/// row to tab 5.
	/// </summary>
	[HideInInspector] public int[][][] composeChart;
	/// <summary>
	/// Reverse table indexed by result id. Each entry holds the outer index followed by the row's
	/// other values, without a trailing -1.
	/// </summary>
	public int[][] composeMats;

	[HideInInspector] public Character composeChartTempCharac;

	[HideInInspector] public bool isShowingCharacInform = false;
	[HideInInspector] public int showingCharacId;

	const string s_NoSelectButton = "Button_Grade";
	const string s_SelectButton = "Button_GradeSelect";

	/// <summary>
	/// Per tab: 17 minus 11.5 for each listed row. For example, three rows give 17 - 34.5 = -17.5.
	/// </summary>
	[HideInInspector] public float[] heights;
	float _heightUnit = 11.5f;
	int[] _counts;
	/// <summary>
	/// Result ids listed here end the tab listing for the rest of the outer index they appear in.
	/// Awake uses break, not continue, at that point.
	/// </summary>
	[HideInInspector] public int[] exceptComposeChart = new int[]{};
	
	GameObject _icon;
	GameObject _equalObj;
	GameObject _plusObj;
	
	Transform _tf;
	
	/// <summary>
	/// Tab index 0..5, which is the character grade minus 2. Tab 5 holds the rows that end in a
	/// negative value.
	/// </summary>
	public int curShowingGrade;
	ComposeChartItem[] _composeChartItems;

	/// <summary>
	/// Six lists of rows, each laid out as [result, outer index, materials...] and kept in the
	/// order of GetCharacName.
	/// </summary>
	List<int[]>[] _composeChartList;

	/// <summary>
	/// Ids visited before the current one. Find pushes onto it and Back pops from it.
	/// </summary>
	Stack<int> _prevCharacIds;

    [HideInInspector]
	public int classUpgrade_StartPrice = 1;
    [HideInInspector]
    public int classUpgrade_UnitPrice = 1;
	/// <summary>
	/// Returns the same mapping that Awake stores in composeChart[408]. Row 451 slot t holds
	/// ClassLevelStartId + GetClassUpgradeIdx(t); for example slot 0 holds 417 and slot 7 holds
	/// 411. Types outside 0..7 fall through to 0.
	/// </summary>
	public int GetClassUpgradeIdx(int type) {
		switch(type) {
			case 0: return 7;
			case 1: return 4;
			case 2: return 5;
			case 3: return 6;
			case 4: return 2;
			case 5: return 3;
			case 6: return 0;
			case 7: return 1;
		}
		return 0;
	}

	public void UpdateGradeUpgradePrice(int grade) {
		// Uses level 0 when the level array is null or empty. A non-empty array that is shorter
		// than grade + 1 throws.
		int level = PlayManager.Instance.gradeLevel == null || PlayManager.Instance.gradeLevel.Length <= 0 ? 0 : PlayManager.Instance.gradeLevel[grade];
		// Quadratic in level. Level 0 gives 205 and level 2 gives 5*4 + 380 + 205 = 605.
		int basePrice = 5 * level * level + 190 * level + 205;
		basePrice *= 3;
		// Higher grades divide by less, so they cost more. At level 0, grade 0 costs 615/20 = 30
		// and grade 3 costs 615/8 = 76 (integer division). Grades above 5 are not divided at all.
		switch(grade) {
			case 0: basePrice /= 20; break;
			case 1: basePrice /= 15; break;
			case 2: basePrice /= 12; break;
			case 3: basePrice /= 8; break;
			case 4: basePrice /= 5; break;
			case 5: basePrice /= 3; break;
		}
        // The percent is applied as a fraction and truncated. With 0.1, a price of 30 becomes 30 -
        // 3 = 27.
        basePrice -= (int)(basePrice * PlayManager.Instance.item_reduceClassUpgradePricePercent);
		int gradeIdx = grade;
		// Replaces the whole row, so a call after a level change refreshes the price shown for
		// that grade.
		composeChart[452][gradeIdx] = new int[]{GradeLevelStartId + grade, 497, basePrice, 699};
	}

	void Awake() {
		_instance = this;
		_heightUnit = 11.5f;
		// Created before any early return so Find and Back always have a stack, even outside the
		// Play scene.
		_prevCharacIds = new Stack<int>();
		tapButtons = new List<GameObject>();
		_tf = this.GetComponent<Transform>();
		// initialize compose chart
        const int max = 500;
		// Every one of the 500 outer entries receives eight empty slots. Slots that stay null are
		// skipped by the readers below.
		composeChart = new int[max][][];
		composeMats = new int[max][]; 
		for(int i = 0; i < max; i++) {
			composeChart[i] = new int[8][];
		}
		// grade compose menu
		composeChart[408][0] = new int[]{7};
		composeChart[408][1] = new int[]{4};
		composeChart[408][2] = new int[]{5};
		composeChart[408][3] = new int[]{6};
		composeChart[408][4] = new int[]{2};
		composeChart[408][5] = new int[]{3};
		composeChart[408][6] = new int[]{0};
		composeChart[408][7] = new int[]{1};

		composeChart[450][3] = new int[]{431, 497, 800, 698, 496, 80 };
		composeChart[450][2] = new int[]{430, 497, 5000, 698, 496, 70 };
		// 4280 and 4290 are 500 or more, so the composeMats loop stops at slot 0 of this row and
		// none of its slots enter composeMats.
		composeChart[450][1] = new int[]{4280, 498, 3, 698, 496, 50 };
		composeChart[450][0] = new int[]{4290, 498, 5, 698, 496, 40 };

		// The price is read once here. Changing classUpgrade_StartPrice later does not update row
		// 451.
		int upgradePrice = classUpgrade_StartPrice;
		composeChart[451][7] = new int[]{ClassLevelStartId + 1, 498, upgradePrice, 697};
		composeChart[451][6] = new int[]{ClassLevelStartId, 498, upgradePrice, 697};
		composeChart[451][5] = new int[]{ClassLevelStartId + 3, 498, upgradePrice, 697};
		composeChart[451][4] = new int[]{ClassLevelStartId + 2, 498, upgradePrice, 697};
		composeChart[451][3] = new int[]{ClassLevelStartId + 6, 498, upgradePrice, 697};
		composeChart[451][2] = new int[]{ClassLevelStartId + 5, 498, upgradePrice, 697};
		composeChart[451][1] = new int[]{ClassLevelStartId + 4, 498, upgradePrice, 697};
		composeChart[451][0] = new int[]{ClassLevelStartId + 7, 498, upgradePrice, 697};

		// Fills row 452 for grades 0..5 using the current levels.
		for(int i = 0; i < 6; i++) {
			UpdateGradeUpgradePrice(i);
		}

		// grade compose tab
		composeChart[409][0] = new int[]{441, 496, 75 };
		composeChart[409][1] = new int[]{442, 409, 496, 95};
		composeChart[409][2] = new int[]{443, 409, 409, 496, 85 };
		composeChart[409][3] = new int[]{407, 409, 409, 409};
		// manufacture
		composeChart[407][0] = new int[]{444, 407, 409};
		// 49700 is 500 or more, so the composeMats loop stops at this slot and slots 2 and 3 of
		// row 407 are never inverted.
		composeChart[407][1] = new int[]{49700, 8000, 409};
		composeChart[407][2] = new int[]{49800, 1};
		composeChart[407][3] = new int[]{408};

		// Main recipe rows. Row order does not matter, but slot numbers do: the composeMats loop
		// stops at the first null slot of each row.
		composeChart[0][0] = new int[]{18, 0 };
		composeChart[0][1] = new int[]{19, 6 };
		composeChart[1][0] = new int[]{10, 3 };
		composeChart[1][1] = new int[]{11, 4 };
		composeChart[2][1] = new int[]{20, 7 };
		composeChart[2][0] = new int[]{69, 2, 2 };
		composeChart[3][0] = new int[]{16, 7 };
		composeChart[3][1] = new int[]{17, 2 };
		composeChart[4][2] = new int[]{14, 2 };
		composeChart[4][1] = new int[]{15, 5 };
		composeChart[4][0] = new int[]{67, 4, 4 };
		composeChart[5][0] = new int[]{12, 5 };
		composeChart[5][1] = new int[]{13, 0 };
		composeChart[6][0] = new int[]{21, 1 };
		composeChart[6][1] = new int[]{22, 3 };
		composeChart[7][2] = new int[]{23, 1 };
		composeChart[7][1] = new int[]{56, 7, 7 };
		composeChart[7][0] = new int[]{74, 3, 1, 6 };
		composeChart[10][0] = new int[]{50, 22, 6 };
		composeChart[10][1] = new int[]{51, 15, 4 };
		composeChart[10][2] = new int[]{75, 53, 50, 498, 1 };
		composeChart[11][0] = new int[]{52, 4, 6 };
		composeChart[11][1] = new int[]{53, 10, 23 };
		composeChart[12][0] = new int[]{54, 13, 5 };
		composeChart[13][0] = new int[]{55, 22, 6 };
		composeChart[13][1] = new int[]{72, 14, 1};
		composeChart[14][0] = new int[]{65, 1, 3, 5 };
		composeChart[15][0] = new int[]{66, 16, 6 };
		composeChart[16][0] = new int[]{61, 11, 2 };
		composeChart[16][1] = new int[]{62, 17, 2};
		composeChart[17][0] = new int[]{63, 20, 7 };
		composeChart[17][1] = new int[]{64, 12, 2 };
		composeChart[18][0] = new int[]{57, 12, 0 };
		composeChart[18][1] = new int[]{58, 14, 20 };
		composeChart[19][0] = new int[]{60, 19, 6 };
		composeChart[20][0] = new int[]{68, 23, 0 };
		composeChart[21][0] = new int[]{59, 21, 0 };
		composeChart[21][1] = new int[]{73, 19, 7};
		composeChart[22][0] = new int[]{70, 15, 5 };
		composeChart[23][1] = new int[]{138, 60, 61, 52};
		composeChart[23][0] = new int[]{71, 18, 4 };
		composeChart[50][0] = new int[]{100, 61, 52 };
		// Rows ending in -1 go to tab 5 instead of the tab for their result's grade.
		composeChart[50][1] = new int[]{196, 52, 11, 10, -1 };
		composeChart[51][0] = new int[]{102, 58, 64 };
		composeChart[51][1] = new int[]{98, 21, 1, 1 };
		composeChart[52][0] = new int[]{103, 53, 58 };
		composeChart[53][0] = new int[]{104, 60, 74 };
		composeChart[54][0] = new int[]{105, 66, 56 };
		composeChart[55][0] = new int[]{106, 63, 70 };
		composeChart[55][1] = new int[]{107, 51, 59 };
		composeChart[56][0] = new int[]{108, 61, 73, 15 };
		composeChart[56][1] = new int[]{132, 74, 72 };
		composeChart[57][0] = new int[]{109, 53, 50 };
		composeChart[57][1] = new int[]{110, 60, 71 };
		composeChart[58][0] = new int[]{111, 54, 65 };
		composeChart[58][1] = new int[]{139, 57, 19, 498, 3 };
		composeChart[59][0] = new int[]{112, 65, 57 };
		composeChart[60][0] = new int[]{113, 55, 65 };
		composeChart[61][0] = new int[]{114, 62, 64 };
		composeChart[61][1] = new int[]{198, 115, 16, 3, -1 };
		composeChart[62][0] = new int[]{115, 63, 69 };
		composeChart[63][0] = new int[]{116, 58, 50 };
		composeChart[64][0] = new int[]{117, 72, 67, 16 };
		composeChart[64][1] = new int[]{118, 55, 71 };
		composeChart[65][0] = new int[]{119, 73, 72 };
		composeChart[65][1] = new int[]{193, 0, 6, 7, -1};
		composeChart[66][0] = new int[]{120, 59, 67 };
		composeChart[66][1] = new int[]{192, 67, 69, 17, -1};
		composeChart[67][2] = new int[]{121, 62, 70 };
		composeChart[67][1] = new int[]{122, 50, 73};
		composeChart[67][0] = new int[]{134, 63, 51, 498, 1 };
		composeChart[68][0] = new int[]{128, 63, 66 };
		composeChart[68][1] = new int[]{130, 62, 50 };
		composeChart[69][0] = new int[]{124, 52, 68 };
		composeChart[69][1] = new int[]{125, 61, 71 };
		composeChart[69][2] = new int[]{126, 54, 59};
		composeChart[69][3] = new int[]{195, 58, 19, 18, -1};
		composeChart[70][0] = new int[]{101, 53, 51 };
		composeChart[70][1] = new int[]{127, 52, 74};
		composeChart[71][0] = new int[]{123, 56, 68 };
		composeChart[71][1] = new int[]{197, 123, 64, 15, -1 };
		composeChart[72][0] = new int[]{226, 134, 102, 498, 5 };
		composeChart[72][1] = new int[]{129, 57, 54 };
		composeChart[73][0] = new int[]{131, 60, 52 };
		composeChart[74][0] = new int[]{133, 51, 66 };
		composeChart[74][1] = new int[]{194, 71, 67, 20, -1 };
		composeChart[99][0] = new int[]{135, 55, 65, 22 };
		composeChart[99][1] = new int[]{136, 63, 62, 17 };
		composeChart[99][2] = new int[]{137, 52, 66, 14 };
		composeChart[100][0] = new int[]{200, 107, 132, 498, 3 };
		composeChart[101][0] = new int[]{293, 123, 128, 498, 3 , -1};
		composeChart[103][0] = new int[]{202, 102, 117, 498, 3 };
		composeChart[103][1] = new int[]{224, 132, 130, 498, 3 };
		composeChart[104][0] = new int[]{203, 102, 101, 498, 3 };
		composeChart[105][0] = new int[]{204, 127, 109, 498, 3 };
		composeChart[106][0] = new int[]{294, 54, 122, 68 , -1};
		composeChart[107][0] = new int[]{205, 106, 111, 498, 3 };
		composeChart[108][0] = new int[]{206, 105, 129, 498, 3 };
		composeChart[109][0] = new int[]{207, 113, 126, 498, 3 };
		composeChart[109][1] = new int[]{233, 140, 134, 498, 2 };
		composeChart[110][0] = new int[]{208, 119, 104, 498, 3 };
		composeChart[111][0] = new int[]{296, 113, 109, 498, 3 , -1};
		composeChart[112][0] = new int[]{209, 103, 118, 498, 3 };
		composeChart[112][1] = new int[]{199, 498, 5, -1 };
		composeChart[113][0] = new int[]{210, 131, 100, 498, 3 };
		composeChart[113][1] = new int[]{141, 498, 5 };
		composeChart[114][0] = new int[]{211, 128, 120, 498, 3 };
		composeChart[114][1] = new int[]{140, 498, 5 };
		composeChart[116][0] = new int[]{213, 114, 106, 498, 3 };
		composeChart[116][1] = new int[]{284, 102, 110, 498, 3 , -1};
		composeChart[117][0] = new int[]{298, 102, 116, 130, -1 };
		composeChart[118][0] = new int[]{214, 115, 121, 498, 3 };
		composeChart[119][0] = new int[]{215, 112, 133, 498, 3 };
		composeChart[121][0] = new int[]{212, 125, 116, 498, 3 };
		composeChart[122][0] = new int[]{216, 120, 102, 498, 3 };
		composeChart[122][1] = new int[]{289, 125, 100, 498, 3, -1 };
		composeChart[123][0] = new int[]{218, 117, 114, 498, 3 };
		composeChart[123][1] = new int[]{283, 122, 131, 498, 4, -1 };
		composeChart[124][0] = new int[]{219, 130, 110, 498, 3 };
		composeChart[125][0] = new int[]{220, 115, 101, 498, 3 };
		composeChart[126][0] = new int[]{217, 111, 108, 498, 3 };
		composeChart[126][1] = new int[]{285, 119, 118, 498, 3, -1 };
		composeChart[126][2] = new int[]{282, 125, 51, 498, 5, -1 };
		composeChart[127][0] = new int[]{201, 128, 124, 498, 3 };
        composeChart[127][1] = new int[]{295, 119, 132, 498, 3, -1};
		composeChart[127][2] = new int[]{288, 101, 110, 498, 5, -1 };
		composeChart[128][0] = new int[]{230, 130, 69, 69 };
		composeChart[129][0] = new int[]{221, 123, 110, 498, 3 };
		composeChart[129][1] = new int[]{287, 134, 126, 498, 3, -1 };
		composeChart[131][0] = new int[]{222, 130, 122, 498, 3 };
		composeChart[131][1] = new int[]{227, 133, 129, 196 };
		composeChart[133][0] = new int[]{223, 117, 132, 498, 3 };
		composeChart[134][0] = new int[]{297, 134, 196, 498, 1 , -1};
		composeChart[135][0] = new int[]{228, 217, 113, 14 };
		composeChart[136][0] = new int[]{299, 219, 107, 58, -1 };
		composeChart[136][1] = new int[]{235, 212, 101, 58 };
		composeChart[137][0] = new int[]{229, 220, 118, 67 };
		composeChart[137][1] = new int[]{237, 211, 124, 61 };
		composeChart[138][0] = new int[]{191, 71, 12, 498, 2 , -1};
		composeChart[197][0] = new int[]{236, 123, 105, 498, 4 };
		composeChart[201][0] = new int[]{376, 212, 218, 498, 10 , -1};
		composeChart[203][1] = new int[]{292, 58, 66, 14, -1};
		composeChart[203][0] = new int[]{300, 202, 210, 498, 10 };
		composeChart[204][0] = new int[]{301, 206, 205, 498, 10 };
		composeChart[204][1] = new int[]{231, 498, 6 };
		composeChart[205][0] = new int[]{386, 216, 220 , -1 };
		composeChart[206][0] = new int[]{232, 498, 6 };
		composeChart[206][1] = new int[]{380, 214, 230, 498, 12, -1 };
		composeChart[206][2] = new int[]{377, 223, 202, 498, 12, -1 };
		composeChart[208][0] = new int[]{302, 207, 221, 498, 10 };
		composeChart[209][0] = new int[]{306, 212, 222, 498, 10 };
		composeChart[210][0] = new int[]{290, 124, 58, 18 , -1};
		composeChart[210][1] = new int[]{374, 209, 207, 498, 10 , -1};
		composeChart[211][0] = new int[]{388, 214, 222, 498, 10, -1 };
		composeChart[212][0] = new int[]{385, 289, 293, 221 , -1};
		composeChart[213][0] = new int[]{303, 200, 215, 498, 10 };
		composeChart[214][0] = new int[]{291, 498, 6 , -1};
		composeChart[216][0] = new int[]{304, 214, 223, 498, 10 };
		composeChart[216][1] = new int[]{225, 121, 62, 67 };
		composeChart[218][0] = new int[]{307, 201, 211, 498, 10 };
		composeChart[219][0] = new int[]{305, 220, 217, 498, 10 };
		composeChart[220][0] = new int[]{375, 200, 204, 498, 8 , -1};
		composeChart[221][0] = new int[]{373, 216, 226, 498, 10 , -1};
		composeChart[222][0] = new int[]{234, 51, 21, 6 };
		composeChart[230][0] = new int[]{384, 195, 213, 498, 16 , -1};
		// The result here equals its own outer index, so Awake leaves it out of the tab lists. It
		// still overwrites composeMats[285], which was filled earlier from row 126 slot 1.
		composeChart[285][0] = new int[]{285, 69, 2, 498, 2 };
		composeChart[291][0] = new int[]{381, 217, 284, 498, 8 , -1};
		composeChart[292][0] = new int[]{308, 228, 196, 498, 12 };
		composeChart[292][1] = new int[]{378, 226, 201, 498, 12 , -1};
		composeChart[293][0] = new int[]{382, 227, 210, 498, 12 , -1};
		composeChart[296][0] = new int[]{383, 296, 207, 498, 12 , -1};
		composeChart[297][0] = new int[]{389, 212, 211, 498, 15 , -1};

		// Inverts the table. For example, composeChart[10][0] = {50, 22, 6} becomes
		// composeMats[50] = {10, 22, 6}. A later outer index that produces the same result
		// replaces the earlier entry.
		for(int i = 0; i < composeMats.Length; i++) {
			if(composeChart[i] == null) continue;
			for(int j = 0; j < composeChart[i].Length; j++) {
				if(composeChart[i][j] == null) break;
				if(composeChart[i][j][0] >= max) break;
				int[] chartTarget = composeChart[i][j];
				int idxToPut = chartTarget[0];
				// Drops a trailing -1, so the copy ends with the last real value.
				composeMats[idxToPut] = new int[chartTarget[chartTarget.Length - 1] == -1 ? chartTarget.Length - 1 : chartTarget.Length];
				composeMats[idxToPut][0] = i;
				for(int k = 1; k < composeMats[idxToPut].Length; k++) {
					composeMats[idxToPut][k] = chartTarget[k];
				}
			}
		}

		// Outside the Play scene only the tables are built. The UI fields, the item pool and the
		// lists stay unassigned.
		if(!TaldaNix.TaldaNixManager.IsScene("Play")) {
			isShowingCharacInform = true;
			return;
		}

		// Spawned far off-screen with every script disabled. It only holds stats for
		// ShowCharacInform.
		composeChartTempCharac = GameManager.Instance.LoadPrefab("Characs/Prefabs/characForInform", transform, Vector3.up * 1000, Vector3.one).GetComponent<Character>();
		foreach(MonoBehaviour mb in composeChartTempCharac.GetComponents<MonoBehaviour>()) {
			mb.enabled = false;
		}

		matsParentObj = new GameObject();
		matsParentObj.transform.parent = _tf;
		matsParentObj.transform.localPosition = Vector3.zero;

		// Six pooled items are reused for whichever six rows are in view.
		_composeChartItems = new ComposeChartItem[6];
		for(int i = 0; i < 6; i++) {
			_composeChartItems[i] = GameManager.Instance.LoadPrefab("Play/ComposeChart/ComposeChartItem", matsParentObj.transform, Vector3.zero, Vector3.one).GetComponent<ComposeChartItem>();
		}

		int length = 6;
		_composeChartList = new List<int[]>[length];
		_curTapPos = new Vector3[length];
		heights = new float[length];
		_counts = new int[length];
		for(int i = 0 ; i < length; i++) {
			_composeChartList[i] = new List<int[]>();
			heights[i] = 17;
			_counts[i] = 0;
			// Starts each tab's saved camera position far to the left.
			_curTapPos[i] = Vector3.left * 1500;
		}
		for(int grade = 0; grade < composeChart.Length; grade++) {
			// Only slots 0..3 are listed; slots 4..7 never reach the tabs.
			for(int type = 0; type < 4; type++) {
				int[] chartTarget = composeChart[grade][type];
				if(chartTarget == null)continue;
				if(grade == chartTarget[0]) continue;

				bool isExist = false;
				for(int j = 0; j < exceptComposeChart.Length; j++) {
					if(exceptComposeChart[j] == chartTarget[0]) isExist = true;
				}
				// break skips the remaining slots of this outer index, not just this row.
				if(isExist) break;

				int targetGrade = GameManager.Instance.GetCharacGrade(chartTarget[0]);
				// Grades below 2 have no tab. Results with EvolveExp under 10 are also hidden.
				int listIdx = targetGrade - 2;
				if(listIdx < 0) continue;
				if(GameManager.Instance.characterInform[chartTarget[0]].EvolveExp < 10) continue;

				if(chartTarget[chartTarget.Length - 1] < 0) listIdx = 5;

				// Prepends the result and inserts the outer index after it, keeping any trailing
				// -1. For example, {50, 22, 6} under index 10 becomes {50, 10, 22, 6}.
				int[] chart = new int[chartTarget.Length + 1];
				for(int j = 1; j < chartTarget.Length; j++) {
					chart[j + 1] = chartTarget[j];
				}
				chart[1] = grade;
				chart[0] = chartTarget[0];

				string nameOfCharac = GameManager.Instance.GetCharacName(chartTarget[0]);
				bool isLargeOneFound = false;
				// Insertion sort by name: the row goes before the first name that compares
				// greater, or at the end. Equal names keep the order of arrival.
				for(int i = 0; i < _composeChartList[listIdx].Count; i++) {
					string target = GameManager.Instance.GetCharacName(_composeChartList[listIdx][i][0]);
					if(nameOfCharac.CompareTo(target) < 0) {
						isLargeOneFound = true;
						_composeChartList[listIdx].Insert(i, chart);
						break;
					}
				}
				if(!isLargeOneFound) {
					_composeChartList[listIdx].Add(chart);
				}

				heights[listIdx] -= _heightUnit;
				_counts[listIdx]++;
			}
		}

		Transform tf = PlayManager.Instance.ComposeChartUIBGCam.transform.Find("Btns");
		// The last child is skipped, the second to last becomes the back button, and the children
		// before it become tab buttons in tab order. With 8 children, children 0..5 are tabs and
		// child 6 is back.
		for(int i = 0; i < tf.childCount - 1; i++) {
            if (i == tf.childCount - 2)
            {
                backBtn = tf.GetChild(i).gameObject;
            }
            else
            {
                tapButtons.Add(tf.GetChild(i).gameObject);
            }
		}
		preButton = tapButtons[0];
		
		backBtn.SetActive(false);
		curShowingGrade = 0;


        // The chart starts hidden once everything is built.
        ShutDownComposeChart();
	}

	private void Start()
	{
		// Sets the EvolveExp threshold that the tab listing in Awake checks.
		GameManager.Instance.characterInform[407].EvolveExp = 10;
		GameManager.Instance.characterInform[408].EvolveExp = 10;
        
    }

	public void UpdateComposeChart(bool isUpdateAll) {
		Vector3 lclPos = PlayManager.Instance.ComposeChartUICam.transform.localPosition;
		// Remembers the scroll position for the current tab before anything else, so tab switches
		// can restore it.
		_curTapPos[curShowingGrade] = lclPos;

		// Converts the camera height to a row index. For example, y = -30 gives -30/11.5 = -2.6,
		// truncated to -2 and negated to 2.
		int showStartIdx = -(int)(lclPos.y / _heightUnit);
		if(showStartIdx == _preShowStartIdx && !isUpdateAll) {
			return;
		}
		int interval = Mathf.Abs(showStartIdx - _preShowStartIdx);

		// After the negation, isPlus is true when the first row moved up, meaning the new index is
		// lower than the previous one.
		bool isPlus = _preShowStartIdx < showStartIdx ? true : false;
		isPlus = !isPlus;

		_preShowStartIdx = showStartIdx;

		int composeItemCnt = _composeChartItems.Length;
		// A full refresh, or a jump of at least six rows, refills every item. Items past the end
		// of the list are parked off-screen at y = 2000.
		if(isUpdateAll || interval >= composeItemCnt) {
			for(int i = 0; i < composeItemCnt; i++) {
				if(_composeChartList[curShowingGrade].Count <= i + showStartIdx) {
					_composeChartItems[i].transform.localPosition = Vector3.up * 2000;
					continue;
				}
			
                // Row r sits at y = 17 - 11.5r, which matches the starting value of heights.
                _composeChartItems[i].transform.localPosition = new Vector3(0, -(showStartIdx + i) * _heightUnit + 17, 0);
                SetComposeChartItem(showStartIdx, i);
				
			}
            return;
		}
		// Rotates the pool right by interval, so items keep their content as their rows shift
		// down. Only the first interval slots, which are the new top rows, are refilled. For
		// example, moving from 3 to 1 moves the items for rows 3..6 into slots 2..5, and the two
		// items that showed rows 7 and 8 are refilled with rows 1 and 2.
		if(isPlus) {
			List<ComposeChartItem> intervals = new List<ComposeChartItem>();
			for(int i = 0; i < interval; i++) {
				intervals.Add(_composeChartItems[composeItemCnt - interval + i]);
			}
			for(int i = composeItemCnt - interval - 1; i >= 0; i--) {
				_composeChartItems[i + interval] = _composeChartItems[i];
			}
			for(int i = 0; i < interval; i++) {
				_composeChartItems[i] = intervals[i];
			}
			for(int i = 0; i < composeItemCnt; i++) {
				if(_composeChartList[curShowingGrade].Count <= i + showStartIdx) {
					_composeChartItems[i].transform.localPosition = Vector3.up * 2000;
					continue;
				}
			

				_composeChartItems[i].transform.localPosition = new Vector3(0, -(showStartIdx + i) * _heightUnit + 17, 0);
				
			}
			for(int i = interval - 1; i >= 0; i--) {
				SetComposeChartItem(showStartIdx, i);
			}
		} else {
			// Mirror case: rotates the pool left and refills only the last interval slots,
			// skipping any past the end of the list.
			List<ComposeChartItem> interval_ = new List<ComposeChartItem>();
			for(int i = 0; i < interval; i++) {
				interval_.Add(_composeChartItems[i]);
			}
			for(int i = 0; i < composeItemCnt - interval; i++)  {
				_composeChartItems[i] = _composeChartItems[i + interval];
			}
			for(int i = 0; i < interval; i++) {
				_composeChartItems[composeItemCnt - interval + i] = interval_[i];
			}
			for(int i = 0; i < composeItemCnt; i++) {
				if(_composeChartList[curShowingGrade].Count <= i + showStartIdx) {
					_composeChartItems[i].transform.localPosition = Vector3.up * 2000;
					continue;
				}
				

				_composeChartItems[i].transform.localPosition = new Vector3(0, -(showStartIdx + i) * _heightUnit + 17, 0);
				
			}
			for(int i = interval - 1; i >= 0; i--) {
				if(_composeChartList[curShowingGrade].Count <= composeItemCnt - interval + showStartIdx + i) continue;
				SetComposeChartItem(showStartIdx, composeItemCnt - interval + i);
			}
		}
	}

	void SetComposeChartItem(int showStartIdx, int i) {
		int[] chart = _composeChartList[curShowingGrade][i + showStartIdx];
		int length = chart.Length;
		// A trailing negative value is not drawn.
		if(chart[chart.Length - 1] < 0) length -= 1;

		// Highlights the row whose result is the id reached through Find.
		bool isSelected = chart[0] == curSelectedCharacId;
		_composeChartItems[i].selected.SetActive(isSelected);

		for(int j = 0; j < length; j++) {
			int id = chart[j];

			// Slots 0 and 1 stay on permanently. Later icons and the plus sign before each one are
			// switched on as needed.
			if(j >= 2) {
				_composeChartItems[i].composeIcons[j].gameObject.SetActive(true);
				_composeChartItems[i].plusObjs[j - 2].gameObject.SetActive(true);
			}

			ComposeIcon item = _composeChartItems[i].composeIcons[j];

			item.id = id;
			item.characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(id);
			item.characSprite.spriteMaterial = item.characSprite.atlas.spriteMaterial;
			item.characSprite.RemakeSprite(false, 0, GameManager.Instance.s_CharacNames[id]);
			
			MyDynamicStringSprite ds = item.firstName;
			string first;
			// For 497 and 498 the next value is a number shown as the label instead of a name. It
			// takes no icon slot: j skips past it and length shrinks by one. The copy into
			// chartNew shortens chart by its last element.
			if(id == 497 || id == 498) {
				first = chart[j+1].ToString();
				int[] chartNew = new int[chart.Length - 1];
				for(int k = 0; k < chartNew.Length; k++) {
					chartNew[k] = chart[k];
				}
				chart = chartNew;
				j++;
				length--;
			}
			else {
				first = GameManager.Instance.GetNarrowCharacName(id);
			}
			ds.Text = first;
			ds.TextColor = GameManager.Instance.GetCharacGradeOneColor(id);

			// Scales the label background to the text size: width is maxX * scale.x / 64, and
			// height is 0.15 - maxY * scale.y / 32.
			item.nameBgTf.localScale = new Vector3(ds.maxX * ds.scale.x * 0.015625f, 0 - ds.maxY * ds.scale.y * 0.03125f + .15f, 1);
		}
		// Switches off the icons and plus signs that this row does not use, up to the five icon
		// slots.
		for(int j = length; j < 5; j++) {
			_composeChartItems[i].composeIcons[j].gameObject.SetActive(false);
			_composeChartItems[i].plusObjs[j - 2].gameObject.SetActive(false);
		}
	}

	public void ShowComposeChart() {
		PlayManager.Instance.ComposeChartUIBGCam.gameObject.SetActive(true);
		PlayManager.Instance.ComposeChartUICam.gameObject.SetActive(true);
		PlayManager.Instance.ShutDownStatus();
		PlayManager.Instance.ShutDownViewGroupButtons();
		// Outside callers use this flag to know the chart is open.
		PlayManager.Instance.IsShowingCCC = true;
		matsParentObj.SetActive(true);

		// Full refresh, because the items may hold rows from another tab.
		this.UpdateComposeChart(true);
	}

	public void ShowComposeChart(GameObject button, int grade)
	{
        ChangeTapBtn(button);

		// Switching tabs by hand discards the Back history.
		_prevCharacIds.Clear();
		backBtn.SetActive(false);

		PlayManager.Instance.ShutDownStatus();


		// Expects grade 2..7, which gives tab 0..5.
		curShowingGrade = grade - 2;
		PlayManager.Instance.ComposeChartUICam.transform.localPosition = _curTapPos[curShowingGrade];
		UpdateComposeChart(true);
	}

	List<GameObject> tapButtons;
    GameObject backBtn;

    int curSelectedCharacId = 0;

	int _preShowStartIdx = 0;
	GameObject preButton;

	/// <summary>
	/// Only one tab button looks selected at a time. The previous button gets the unselected sprite
	/// with its label at y 0.2, and the new button gets the selected sprite with its label at y
	/// 0.8.
	/// </summary>
	void ChangeTapBtn(GameObject button)
	{
		if(preButton != null) {
            preButton.GetComponent<UICharacterSprite>().RemakeSprite(false, 0, s_NoSelectButton);
            Vector3 v = preButton.transform.localPosition;
            preButton.transform.localPosition = v;
            preButton.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, -1);
			
		}
        preButton = button;
        button.GetComponent<UICharacterSprite>().RemakeSprite(false, 0, s_SelectButton);
        Vector3 v2 = button.transform.localPosition;
        button.transform.localPosition = v2;
        button.transform.GetChild(0).localPosition = new Vector3(0, 0.8f, -1);
    }

	public void ShutDownComposeChart() {
		PlayManager.Instance.ComposeChartUIBGCam.gameObject.SetActive(false);
		PlayManager.Instance.ComposeChartUICam.gameObject.SetActive(false);
		matsParentObj.SetActive(false);
		PlayManager.Instance.IsShowingCCC = false;
		PlayManager.Instance.ShowViewGroupButtons();
		
		// Also closes the stat panel and resets the display character.
		this.ShutDownCharacInform();

        // Forces a garbage collection each time the chart closes.
        GC.Collect();
    }
	
	public void ShowCharacInform(int id) {
		// Outside the Play scene no display character exists, so nothing happens.
		if(composeChartTempCharac == null) return;
		isShowingCharacInform = true;
		// The flag and id are set before the info check below, so they stay set even when no info
		// is found.
		showingCharacId = id;
		Character character = composeChartTempCharac;
		CharacterInform inform = PlayManager.Instance.characterInform[id];
		if(inform == null) return;
		if(PlayManager.Instance != null) {
			PlayManager.Instance.MakeCleanCharacter(character);
		}
		character.id = id;
		Attack attack = character.attack;
		// Copies the base attack stats into the disabled character. UpdateData then derives the
		// working values.
		attack.attackType = inform.attackType.Value;
		attack.particleId = inform.particleId.Value;
		attack.OriAttackPower = inform.attackPower;
		attack.OriAttackRange = inform.attackRange_F.Value;
		attack.OriAttackRate = inform.attackRate;
		attack.UpdateData(false);
		attack.AtkTotalTime = character.myAnimation.GetAtkTotalTime();

		character.Init(GameManager.Instance.GetCharacGrade(id));

		
		if(PlayManager.Instance.statusUI.isActive){
			ShowStatus ss = PlayManager.Instance.statusUI;
			CharacterUI cu = ss.characUI;
			cu.Init(true, character);
			// The UI refresh is delayed by 0.01 seconds through Invoke.
			cu.Invoke("UpdateInform",0.01f);
			cu.Invoke("SetEnableFalse",0.01f);
			ss.UpdateProfile(character);
		} else {
			PlayManager.Instance.statusUI.go.SetActive(true);
		}
	}

	public void ShutDownCharacInform() {
		isShowingCharacInform = false;
		Character character = composeChartTempCharac;
		if(character != null && PlayManager.Instance != null) {
			PlayManager.Instance.MakeCleanCharacter(character);
		}
		if(PlayManager.Instance.statusUI != null) {
            PlayManager.Instance.statusUI.go.SetActive(false);
		}
	}

	public void Back() {
		// Stack.Pop throws if the history is empty. The back button is hidden as soon as the
		// history runs out.
		int prevId = _prevCharacIds.Pop();
		_GoTo(prevId);
		if(_prevCharacIds.Count <= 0) {
			backBtn.SetActive(false);
		}
	}

	public void Find(int prevCharacId, int characId) {
		// Passing -1 moves without recording a step, so Back cannot return to it.
		if(prevCharacId != -1) {
			_prevCharacIds.Push(prevCharacId);
		}

		bool isSuccess = _GoTo(characId);
		if(isSuccess && _prevCharacIds.Count > 0) {
			backBtn.SetActive(true);
		}
	}

	private bool _GoTo(int characId) {
		int characGrade = GameManager.Instance.GetCharacGrade(characId);
		// The hidden start index is read before the grade check, so it must exist for every grade
		// passed in.
		int hiddenStartIdx = GameManager.Instance.characHiddenStartIdx[characGrade];
		if(characGrade - 2 < 0 ) return false;
		// Ids at or above the grade's hidden start index go to tab 5.
		if(characId >= hiddenStartIdx) {
			curShowingGrade = 5;
		} else {
			curShowingGrade = characGrade - 2;
		}

        ChangeTapBtn(tapButtons[curShowingGrade]);
        
		int foundIdx = 0;
		// Keeps the last matching row. If there is no match, row 0 is used.
		for(int i = 0; i < _composeChartList[curShowingGrade].Count; i++) {
			if(_composeChartList[curShowingGrade][i][0] == characId) {
				foundIdx = i;
			}
		}

		// The highlight appears only after at least one Find step.
		if(_prevCharacIds.Count > 0) {
			curSelectedCharacId = characId;
		} else {
			curSelectedCharacId = 0;
		}

		Vector3 lclPos = PlayManager.Instance.ComposeChartUICam.transform.localPosition;
		// Puts the found row at the top. For example, row 4 gives y = -46, which
		// UpdateComposeChart turns back into first row 4.
		lclPos.y = -foundIdx * _heightUnit;
		PlayManager.Instance.ComposeChartUICam.transform.localPosition = lclPos;

		UpdateComposeChart(true);

		return true;
	}

	public static ComposeChartManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Falls back to a scene search when Awake has not run yet.
				_instance = FindObjectOfType(typeof(ComposeChartManager)) as ComposeChartManager;
			}
			return _instance;
		}
	}

	public void GetMaterialList(int targetCharacId, out int[] matList) {
		matList = null;
		// break exits only the inner loop, so a match under a higher outer index overwrites an
		// earlier one. The result is null when no row produces the target.
		for(int i = 0; i < composeChart.Length; i++) {
			if(composeChart[i] == null) continue;
			for(int j = 0; j < composeChart[i].Length; j++) {
				if(composeChart[i][j] == null) continue;
				if(composeChart[i][j][0] == targetCharacId) {
					// Output is [target, outer index, other values], keeping any trailing -1. For
					// example, 50 gives {50, 10, 22, 6}.
					matList = new int[composeChart[i][j].Length + 1];
					matList[0] = targetCharacId;
					matList[1] = i;
					for(int k = 1; k < composeChart[i][j].Length; k++) {
						matList[k + 1] = composeChart[i][j][k];
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gives direct access to the six tab lists, including replacing them.
	/// </summary>
	public List<int[]>[] ComposeChartList
	{
		get
		{
			return this._composeChartList;
		}
		set
		{
			this._composeChartList = value;
		}
	}
}
