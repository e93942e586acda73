// Stands in for the Unity engine's LayerMask: an int bit mask, with the engine's built-in layer names.
namespace UnityEngine {
	public struct LayerMask {
		int m_Mask;

		/// <summary>Layer names by number; the built-in ones are set, the rest can be set by the host.</summary>
		public static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] : ""; }

		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < 32; i++) if (layerNames[i] == layerName) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
			return mask;
		}
	}
}
