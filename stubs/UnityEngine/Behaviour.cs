// Stands in for the Unity engine's Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable when
// toggled on an active object).
namespace UnityEngine {
	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}
	}
}
