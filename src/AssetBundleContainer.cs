using UnityEngine;
using System;

/// <summary>
/// One bundle load request with its settings, progress flags, timings and results; filled in by
/// RenderPlayer.SetupAssetBundleContainer and RenderPlayerAssetBundleLoader.
/// </summary>
[Serializable]
public class AssetBundleContainer {
	public string id = string.Empty;
	public AssetBundleType type = AssetBundleType.ProjectBundleMain;
	public bool createInstance = true;
	public bool ignoreCaching;
	public bool unloadAfterInstantiate;

	[Space(10)]
	public string bundleId = string.Empty;
	public string bundleUrl = string.Empty;
	public string urlPostFix = string.Empty;
	public bool setupDone;
	public bool isDone;
	/// <summary>
	/// Starts out failed, like RenderPlayerBundleWWW; a successful load clears it.
	/// </summary>
	public bool loadFailed = true;
	public bool cacheLoadFailed;
	public bool foundVersionTxT;

	[NonSerialized]
	public WWW www;
	[NonSerialized]
	public AssetBundle assetBundle;
	public GameObject bundleInstance;
	public RenderPlayerBundleVersionData bundleInfo;

	[Space(10)]
	public float versionloadingTime;
	public float loadingTime;
	public float instantiateTime;
	public float fullLoadingTime;
}
