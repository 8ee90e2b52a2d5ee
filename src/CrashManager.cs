/*
 * Loads a crash log text resource and drops entries whose header lacks a target version. It then
 * collapses repeated entries while counting them, and writes out the entries seen more than four
 * times with their counts. A line containing YEAR marks an entry header, and the lines after it up
 * to the next header form that entry's body. Start runs these steps in order.
 * Except_RepetitionInform fills _countDic, which WriteToFile then reads.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class CrashManager : MonoBehaviour {

	private const string YEAR = "2017";
	private const string outputFileName = "crash_1201_out";
	private const string inputFileName = "crash";
	/// <summary>
	/// Maps an entry's concatenated body text to how many times it appeared; it is created in Init,
	/// so Init must run before the repetition pass.
	/// </summary>
	private Dictionary<string, int> _countDic;



	private List<string> Init() {
		_countDic = new Dictionary<string, int>();


		TextAsset text = Resources.Load(inputFileName) as TextAsset;
		string str = text.text;
		// Splitting on "\n" alone leaves any trailing "\r" in each line, so bodies are compared
		// with it included.
		string[] datas = str.Split(new string[] { "\n" }, System.StringSplitOptions.None);

		List<string> result = new List<string>(datas);

		return result;
	}

	void Start() {

		List<string> dataList = Init();
		Except_Not_Target_Version(new string[] { "1.432" }, ref dataList);
		Except_RepetitionInform(ref dataList);

		WriteToFile(dataList);
	}

	
	void Except_Not_Target_Version(string[] needVers, ref List<string> dataList) {
		int timelineIndex = -1;

		for (int i = 0; i < dataList.Count; i++) {
			if (dataList[i].Contains(YEAR)) {

				if (timelineIndex >= 0) {
					int delta = i - timelineIndex;
					dataList.RemoveRange(timelineIndex, delta);
					i -= delta;
				}

				bool isNeed = false;
				for (int j = 0; j < needVers.Length; j++) {
					if (dataList[i].Contains(needVers[j])) {
						isNeed = true;
					}
				}

				if (!isNeed) {
					timelineIndex = i;
				} else {
					timelineIndex = -1;
				}
			}
		}
	}

	void Except_CachedSystemInfo_And_Version(ref List<string> dataList) {
		for (int i = 0; i < dataList.Count; i++) {
			if (string.Compare(dataList[i], 0, YEAR, 0, YEAR.Length) == 0) {
				dataList.RemoveAt(i--);
			}
		}
	}

	void Except_RepetitionInform(ref List<string> dataList) {
		int timelineIndex = 0;
		StringBuilder build = new StringBuilder();
		List<string> infoList = new List<string>();
		string infoStr = string.Empty;
		for (int i = 0; i < dataList.Count; i++) {
			if (dataList[i].Contains(YEAR)) {

				build = new StringBuilder();

				for (int j = timelineIndex + 1; j < i; j++) {
					build.Append(dataList[j]);
				}
				infoStr = build.ToString();

				if (infoList.Contains(infoStr) == false) {
					infoList.Add(infoStr);
					_countDic.Add(infoStr, 1);
				} else {
					// On a duplicate body, the previous header and its body are removed, so only
					// the first occurrence stays, and i moves back to where that header stood.
					int delta = i - timelineIndex;
					dataList.RemoveRange(timelineIndex, delta);
					i -= delta;

					_countDic[infoStr]++;
				}

				timelineIndex = i;
			}
		}

		// The last entry has no following header, so it is handled here; it updates infoList and
		// the list but not _countDic.
		build = new StringBuilder();
		for (int i = timelineIndex + 1; i < dataList.Count; i++) {
			build.Append(dataList[i]);
		}
		infoStr = build.ToString();
		if (infoList.Contains(infoStr) == false) {
			infoList.Add(infoStr);
		} else {
			int delta = dataList.Count - timelineIndex;
			dataList.RemoveRange(timelineIndex, delta);
		}
	}

	void WriteToFile(List<string> dataList) {
		StreamWriter sr = File.CreateText(outputFileName);

		foreach (var item in _countDic) {
			// Only bodies counted five or more times are written, each followed by its count and
			// blank lines.
			if (item.Value > 4) {
				sr.WriteLine(item.Key + "\n" + item.Value + "\n\n");
			}
		}
		sr.Close();

		Debug.Log("Done Write to Defence/crash_1201_out");
		Debug.Log("Done Write to Defence/crash_1201_out");
		Debug.Log("Done Write to Defence/crash_1201_out");
	}
}
