// Stand-in for Unity's Mathf and Random (UnityEngine): float math over System.Math (rounding to
// even, as Unity's Round/RoundToInt do) and random numbers from one System.Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log10(float f) { return (float)Math.Log10(f); }

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// Restarts the sequence from a seed, so a run can be repeated.
		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// min inclusive, max exclusive; min when they are equal; when max < min the result lies in
		// (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + rng.NextInt64((long)max - min));
			return (int)(max + 1 + rng.NextInt64((long)min - max));
		}

		// Both ends inclusive.
		public static float Range(float min, float max)
		{
			float t = rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
			return min + (max - min) * t;
		}
	}
}
