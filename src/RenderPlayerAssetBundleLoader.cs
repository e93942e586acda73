/*
 * Loads Unity asset bundles for the render player with coroutines that fill in a shared
 * AssetBundleContainer with the WWW request, bundle, instance, flags and timings.
 * LoadRenderPlayerBundle is the entry point. It either instantiates a bundle already present,
 * downloads without caching, or loads through Unity's cache, offline from stored version data or
 * online after fetching a ".txt" version file. After a successful download, EndLoading takes the
 * bundle and instantiates its GameObject. Results are logged through ResultLog.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RenderPlayerAssetBundleLoader : MonoBehaviour {

	public virtual void Awake() {
		// The static field is overwritten on each Awake, so the instance that awoke last is the
		// one registered.
		RenderPlayer.assetBundleLoader = this;
	}

	public virtual IEnumerator Load(AssetBundleContainer container) {
		container.www = new WWW(container.bundleUrl + container.urlPostFix);
		yield return StartCoroutine_Auto(DoYieldTimeCounted(container));
		yield return StartCoroutine_Auto(EndLoading(container));
	}
	
	public virtual IEnumerator LoadBundleVersion(AssetBundleContainer container) {
		// The postfix goes after the extension, e.g. "x.unity3d" + ".txt" + "?v=1".
		container.www = new WWW(container.bundleUrl + ".txt" + container.urlPostFix);
		yield return StartCoroutine_Auto(DoVersionTxtYieldTimeCounted(container));
		// On a WWW error, bundleInfo is left as it was and foundVersionTxT stays unset.
		if(string.IsNullOrEmpty(container.www.error)) {
			container.bundleInfo = RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData(container.www.text);
			if(container.bundleInfo != null)
				container.foundVersionTxT = true;
		} else {
			RenderPlayer.renderPlayer.SetBundleLoadFailedErrorIdFromWWWError(container.www.error);
		}
		container.www.Dispose();
	}

	public virtual IEnumerator LoadFromCacheOrDownload(AssetBundleContainer container) {
		// In offline mode bundleInfo is already set, so no version file is requested.
		if (container.bundleInfo == null)
			yield return StartCoroutine_Auto(LoadBundleVersion(container));
		if (container.bundleInfo != null) {
			RenderPlayerOfflineBundleStruct bundleData = RenderPlayer.offlineBundleManager.GetOfflineBundleStruct(container.bundleId);
			// Downloads when there is no offline record, or when the stored record's version is
			// not judged bad against the current one. Otherwise nothing is loaded and loadFailed
			// is not changed.
			if(bundleData == null || (bundleData != null && bundleData.bundleInfo != null && !RenderPlayerBundleVersionData.IsBadBundleVersion(bundleData.bundleInfo, container.bundleInfo))) {
				// Unity reuses a cached copy only when the version matches, and the crc is checked
				// on load.
				container.www = WWW.LoadFromCacheOrDownload (container.bundleUrl + container.urlPostFix, container.bundleInfo.version, container.bundleInfo.crc);
				yield return StartCoroutine_Auto(DoYieldTimeCounted(container));
				yield return StartCoroutine_Auto(EndLoading(container));
			}
		}
	}

	public virtual IEnumerator LoadRenderPlayerBundle(AssetBundleContainer container) {
		RenderPlayerOfflineBundleStruct bundleData = null;
		float startTime = UnityEngine.Time.realtimeSinceStartup;
		bool onlyCreate = false;
		RenderPlayer.renderPlayer.SetupAssetBundleContainer(container);
		// Create Instance
		if (container.createInstance && !container.loadFailed && container.assetBundle != null) {
			yield return StartCoroutine_Auto(CreateInstance(container));
			onlyCreate = true;
		// Load Bundle not from cache (no CRC check)
		} else if (container.ignoreCaching == true) {
			yield return StartCoroutine_Auto(Load(container));
		// Load Bundle Offline Mode On: only use sloppy cache
		} else if (RenderPlayer.renderPlayer.GetOfflineModeOn() == true) {
			// In offline mode, a bundle with no stored record is not loaded at all.
			bundleData = RenderPlayer.offlineBundleManager.GetOfflineBundleStruct(container.bundleId);
			if (bundleData != null) {
				container.bundleInfo = bundleData.bundleInfo;
				yield return StartCoroutine_Auto(LoadFromCacheOrDownload(container));
			} 
		// Load from cache or Download ( normal case )
		} else {
			yield return StartCoroutine_Auto(LoadFromCacheOrDownload(container));
		}

		if(!onlyCreate) {
			//####### save/update offlineBundelData ################################################################################################
			if(!container.loadFailed && container.bundleInfo != null && container.foundVersionTxT && !container.cacheLoadFailed && RenderPlayer.renderPlayer.GetIgnoreCachedBundleLoading() == false && RenderPlayer.renderPlayer.GetOfflineModeOn() == false)
				RenderPlayer.offlineBundleManager.AddToOfflineSet(RenderPlayer.renderPlayer.GetCurrent3DMainCategory(), RenderPlayer.renderPlayer.GetCurrent3DSubCategory(), container.bundleId, container.bundleInfo, (container.type == AssetBundleType.ProjectBundleMain));
			// Covers the version fetch, download and instantiation, but not reuse-only calls.
			container.fullLoadingTime = UnityEngine.Time.realtimeSinceStartup - startTime;
			container.isDone = true;
			RenderPlayer.renderPlayer.ErrorLog(ResultLog(container));
		}
	}
	
	public virtual string ResultLog(AssetBundleContainer container){			
		// Times are rounded to two decimals: 1.23456 becomes Round(123.456) = 123, which is 1.23.
		// The cast to object lets the ternary mix numbers with "Unavailable".
		return "BundleLoadResult:" + container.bundleUrl + container.urlPostFix + "\nLoadFailed: " + container.loadFailed + "  CacheLoadFailed: " + container.cacheLoadFailed + "  FoundVersionTxT: " + container.foundVersionTxT + "  BundleVersion: " + (container.bundleInfo != null ? (object)container.bundleInfo.version : "Unavailable" ) + 
			 "  BundleCRC: " + (container.bundleInfo != null ? (object)container.bundleInfo.crc : "Unavailable" ) + "\nVersionloadingTime: " + (Mathf.Round(container.versionloadingTime * 100) / 100) + "  LoadingTime: " + (Mathf.Round(container.loadingTime * 100) / 100) + "  InstantiateTime: " + (Mathf.Round(container.instantiateTime * 100) / 100) + "  FullLoadingTime: " + (Mathf.Round(container.fullLoadingTime * 100) / 100);
	}

	public virtual IEnumerator CreateInstance(AssetBundleContainer container, string customAssetName) {
		if(container.assetBundle && container.createInstance && !container.loadFailed) {
			// When customAssetName is null, the asset name defaults to bundleId.
			AssetBundleRequest request = container.assetBundle.LoadAsync((customAssetName != null) ? customAssetName : container.bundleId, typeof(GameObject));
			if(container.type == AssetBundleType.ProjectBundleMain)
				RenderPlayer.loadingProgress.Start3DInitialisingPhase(request);
			yield return request;
			try {
				// An exception here sets loadFailed, and EndLoading then removes the bundle from
				// the offline set.
				container.bundleInstance = (GameObject)GameObject.Instantiate(request.asset);
			} catch(System.Exception instantiateException) {
				container.loadFailed = true;
				RenderPlayer.renderPlayer.SetBundleLoadFailedErrorId(instantiateException.ToString(), "errorUnknown");
			} 
			// Unload(false) frees the bundle but keeps the instantiated objects. It runs even when
			// instantiation failed.
			if(container.unloadAfterInstantiate)
				container.assetBundle.Unload(false);
		}
	}
	
	public virtual IEnumerator CreateInstance(AssetBundleContainer container) {
		yield return StartCoroutine_Auto(CreateInstance(container, null));
	}
	
	private IEnumerator EndLoading(AssetBundleContainer container) {
		if(string.IsNullOrEmpty(container.www.error)) {
			float instantiateStartTime = UnityEngine.Time.realtimeSinceStartup;
			container.assetBundle = container.www.assetBundle;
			// This reset is needed because CreateInstance does nothing while loadFailed is true.
			container.loadFailed = false;
			yield return StartCoroutine_Auto(CreateInstance(container));
			container.instantiateTime = UnityEngine.Time.realtimeSinceStartup - instantiateStartTime;
			if(container.loadFailed)
				RenderPlayer.offlineBundleManager.RemoveFromOfflineSet(container.bundleId, false);
		} else {
			RenderPlayer.renderPlayer.SetBundleLoadFailedErrorIdFromWWWError(container.www.error);
		}
	}
	
	private IEnumerator DoYieldTimeCounted(AssetBundleContainer container) {
		float startTime = UnityEngine.Time.realtimeSinceStartup;
		if(container.type == AssetBundleType.ProjectBundleMain)
			RenderPlayer.loadingProgress.StartBundleLoadingPhase(container.www);
		// Yielding the WWW suspends until the download ends. The elapsed time uses
		// realtimeSinceStartup, which is not affected by time scaling.
		yield return container.www;
		container.loadingTime = UnityEngine.Time.realtimeSinceStartup - startTime;
	}
	
	private IEnumerator DoVersionTxtYieldTimeCounted(AssetBundleContainer container) {
		float startTime = UnityEngine.Time.realtimeSinceStartup;
		yield return container.www;
		container.versionloadingTime = UnityEngine.Time.realtimeSinceStartup - startTime;
	}
}
