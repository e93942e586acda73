// Stand-in for UnityEngine.AsyncOperation and the requests built on it (ResourceRequest, AssetBundleRequest,
// AssetBundleCreateRequest). Loads here finish at once, so a request is done when it is made; a coroutine that
// yields it resumes at its next step.
namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal bool m_Done = true;
		internal float m_Progress = 1f;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public int priority;
		public bool allowSceneActivation = true;
	}

	public class ResourceRequest : AsyncOperation {
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation {
		internal Object m_Asset;
		internal Object[] m_AllAssets;
		public Object asset { get { return m_Asset; } }
		public Object[] allAssets { get { return m_AllAssets ?? (m_Asset != null ? new Object[] { m_Asset } : new Object[0]); } }
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
}
