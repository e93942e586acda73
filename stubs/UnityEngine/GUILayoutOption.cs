// Stands in for the Unity engine's GUILayoutOption (a size or stretch request given to a GUILayout control).
using System;

namespace UnityEngine {
	public sealed class GUILayoutOption {
		internal enum Type { fixedWidth, fixedHeight, minWidth, maxWidth, minHeight, maxHeight, stretchWidth, stretchHeight }

		internal Type type;
		internal float value;

		internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
	}
}
