/*
 * Benchmark that spawns testCount objects carrying NormalMono, CustomMono or LegacyCustomMono and
 * times each frame from this component's Update to its LateUpdate. The LegacyCustom case first
 * creates a FixedUpdateManager object. After three seconds it prints the summed stopwatch ticks
 * and the summed real time.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Diagnostics;

public class UpdaterTest : MonoBehaviour
{
	public enum TestType
	{
		Normal,
		Custom,
		LegacyCustom,
	}

	public int testCount;
	public TestType testType;
	public Transform node;

	public List<GameObject> monos = new List<GameObject>(1024);

	private int i;
	private int count;
	private int blockCount = 10;
	private Stopwatch stopwatch;
	private float stopWatch_Time;
	List<long> ticks;
	private float totalTimes;

	private void Start()
	{
		ticks = new List<long>();
		totalTimes = 0;
		Type with = null;
		switch (testType)
		{
			case TestType.Custom:
				with = typeof(CustomMono);
				break;
			case TestType.LegacyCustom:
				new GameObject("FixedUpdateManager").AddComponent<FixedUpdateManager>();
				with = typeof(LegacyCustomMono);
				break;
			case TestType.Normal:
				with = typeof(NormalMono);
				break;
			default:
				// With no matching type nothing is spawned and stopwatch stays null.
				return;
		}
		while (i < testCount)
		{
			var go = new GameObject(i.ToString(), with);
			go.transform.SetParent(node);
			monos.Add(go);

			++i;
		}
		StartCoroutine(AddMono(with));
		stopwatch = new Stopwatch();
		stopWatch_Time = 0;
	}

	private void Update()
	{
		stopwatch.Reset();
		stopwatch.Start();
		stopWatch_Time = Time.realtimeSinceStartup;
	}

	private void LateUpdate()
	{
		stopwatch.Stop();
		// count rises every frame, so the first nine frames are skipped; sampling starts at the
		// tenth.
		if (++count < blockCount)
			return;
		// At most 100 tick samples are kept.
		if (ticks.Count < 100)
			ticks.Add(stopwatch.ElapsedTicks);
		totalTimes += Time.realtimeSinceStartup - stopWatch_Time;
		stopWatch_Time = Time.realtimeSinceStartup;
	}

	private IEnumerator AddMono(Type type)
	{
		yield return new WaitForSeconds(3);
		long total = 0;
		for (var i = 0; i < ticks.Count; ++i)
		{
			total += ticks[i];
		}
		print("Total Ticks = " + total);
		print("Total Times = " + totalTimes);
	}

	public void RemoveRandomMono()
	{
		if (monos.Count == 0)
			return;
		// Random.Range with ints excludes the upper bound, so any index in the list can be picked.
		var go = monos[UnityEngine.Random.Range(0, monos.Count)];
		monos.Remove(go);
		Destroy(go);
	}
}
