// Stands in for the Unity engine's coroutine yield values: YieldInstruction, WaitForSeconds and WaitForEndOfFrame.
namespace UnityEngine {
	public class YieldInstruction {
	}

	/// <summary>Waits the given seconds of game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes after the frame's GUI pass.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
