// Stands in for the Unity engine's Screen (a fixed size the host sets, 1024x768 by default) and SleepTimeout.
namespace UnityEngine {
	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation = ScreenOrientation.Landscape;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width; Screen.height = height;
		}
	}
}
