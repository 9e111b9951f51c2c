// Stand-in for Unity's Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		// Unity rounds halves to the even neighbour, as Math.Round does.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float f, float min, float max) { return f < min ? min : f > max ? max : f; }
		public static float Clamp01(float f) { return f < 0f ? 0f : f > 1f ? 1f : f; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int _seed;

		/// <summary>Setting the seed restarts the sequence, so runs with the same seed repeat.</summary>
		public static int seed
		{
			get { return _seed; }
			set { _seed = value; rng = new System.Random(value); }
		}

		/// <summary>From 0 to just below 1.</summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>min up to max, excluded; min when the range is empty.</summary>
		public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }

		/// <summary>Unity may return max itself; this stays just below it, so callers that truncate
		/// the result to an index never get one past the end.</summary>
		public static float Range(float min, float max)
		{
			float f = min + (float)(rng.NextDouble() * (max - min));
			return f >= max && max > min ? MathF.BitDecrement(max) : f;
		}
	}
}
