// Stands in for the Unity engine's SystemInfo: a desktop machine with no sensors.
using System;

namespace UnityEngine {
	public static class SystemInfo {
		public static bool supportsGyroscope { get { return false; } }
	}
}
