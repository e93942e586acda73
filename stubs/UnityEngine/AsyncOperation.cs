// Stand-in for UnityEngine.AsyncOperation and the requests built on it (ResourceRequest and AssetBundleRequest).
// Loads here finish at once, so a request is done when it is made; a coroutine that
// yields it resumes at its next step.
namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal bool m_Done = true;
		internal float m_Progress = 1f;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
	}

	public class ResourceRequest : AsyncOperation {
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation {
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}
