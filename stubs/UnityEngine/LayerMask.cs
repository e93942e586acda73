// Stands in for the Unity engine's LayerMask: an int bit mask.
namespace UnityEngine {
	public struct LayerMask {
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
	}
}
