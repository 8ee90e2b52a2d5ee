/*
 * Keeps one shared MyRan that hands out seeds for fresh MyRan instances. Init creates it on first
 * use from a random TEMP_SEED.
 */
using UnityEngine;

public static class RandomManager
{
	public static int		TEMP_SEED = 50;
	private static MyRan	_seedGenerator = null;

	public static void SetSeed(int val)
	{
		TEMP_SEED = val;
	}

	public static void Init()
	{
		// Every Init call draws a new TEMP_SEED, but the shared generator is built only the first
		// time, so SetSeed and later Init calls never reseed it.
		TEMP_SEED = new System.Random().Next(0, 1000000);
		
		if (_seedGenerator == null)
		{
			_seedGenerator = new MyRan(TEMP_SEED, TEMP_SEED);
		}
	}
	
	public static MyRan GetRan()
	{
		if (_seedGenerator == null)
		{
			Init();
		}
		
		// MyRan builds its state from the second argument alone, so each instance is seeded by a
		// shared-generator draw from 0 to 99,999,999.
		return new MyRan(TEMP_SEED, _seedGenerator.Ran(0, 100000000));
	}
	
	public static MyRan GetRanRan()
	{
		if (_seedGenerator == null)
		{
			Init();
		}
		
		return new MyRan(_seedGenerator.Ran(0, 100000000), _seedGenerator.Ran(0, 100000000));
	}

	public static void TestStandardDeviation()
	{
		// 1,000,000 draws over 10,000 buckets give an expected 100 per bucket. The logged figure
		// is the square root of the sample variance after truncating that variance to a whole
		// number.
		int testCount = 1000000;

		for (int i = 10; i <= 10; i++)
		{
			int classCountBuffer = 1000 * i;
			int[] cnt = new int[classCountBuffer];
			MyRan myRan = new MyRan(100, 100);
			for (int j = 0; j < testCount; j++)
			{
				int ranNum = myRan.Ran(0, classCountBuffer);
				cnt[ranNum]++;
			}

			for (int j = 0; j < 100; j++)
			{
				Debug.Log(cnt[j]);
			}

			double total = 0;

			for (int j = 0; j < classCountBuffer; j++)
			{
				total += cnt[j];
			}

			double avg = total / (double)classCountBuffer;

			Debug.Log("Mid - " + avg);

			total = 0;

			for (int j = 0; j < classCountBuffer; j++)
			{
				double moe = cnt[j] - avg;
				total += moe * moe;
			}
			double mol = total / (classCountBuffer - 1);

			Debug.Log(classCountBuffer + "-> Standard Deviation = " + Mathf.Sqrt((long)mol));
		}
	}
}
