// Stands in for the Unity engine's Screen (a fixed size the host sets, 1024x768 by default), Resolution and SleepTimeout.
namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
		public static ScreenOrientation orientation = ScreenOrientation.Landscape;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi = 96f;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;

		public static Resolution currentResolution {
			get { Resolution r = new Resolution(); r.width = width; r.height = height; r.refreshRate = 60; return r; }
		}

		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
	}
}
