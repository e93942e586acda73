// Stands in for the Unity engine's Time: a fixed step of 1/30 s per frame (times timeScale), so runs repeat exactly.
using System.Diagnostics;

namespace UnityEngine {
	public static class Time {
		public const float frameStep = 1f / 30f;
		internal static Stopwatch stopwatch = Stopwatch.StartNew();
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = frameStep;
		public static int frameCount { get { return EngineLoop.frameCount; } }
		public static float realtimeSinceStartup { get { return (float)stopwatch.Elapsed.TotalSeconds; } }

		internal static void Advance() {
			deltaTime = frameStep * timeScale;
			time += deltaTime;
		}

		internal static void Reset() {
			time = 0f; deltaTime = 0f; timeScale = 1f; fixedDeltaTime = frameStep;
		}
	}
}
