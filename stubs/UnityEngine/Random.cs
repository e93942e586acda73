// Stands in for the Unity engine's Random: a System.Random seeded afresh at each start, as the engine is; EngineLoop.Reset (the tests' world) seeds it with 0, so tests repeat.
namespace UnityEngine {
	public static class Random {
		static int m_seed = System.Environment.TickCount;
		static System.Random rng = new System.Random(m_seed);

		public static int seed {
			get { return m_seed; }
			set { m_seed = value; rng = new System.Random(value); }
		}

		/// <summary>Integer in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		/// <summary>Float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return (float)rng.Next(0, 16777217) / 16777216f; } }

		internal static void Reset() { seed = 0; }
	}
}
