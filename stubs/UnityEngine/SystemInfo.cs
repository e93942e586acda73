// Stands in for the Unity engine's SystemInfo: a desktop machine with no sensors, unless the host reports a gyroscope
// (a phone; the Cardboard stand-in's head then stays at rest).
using System;

namespace UnityEngine {
	public static class SystemInfo {
		/// <summary>Set by the host (--gyroscope).</summary>
		public static bool supportsGyroscope;
	}
}
