/*
 * Downloads one asset bundle over WWW, optionally instantiates the prefab inside it that is named
 * by bundleID, and records timings and failure flags. GetWWW adds a new instance of this component
 * to the RenderPlayer's game object. LoadRenderPlayerBundle then picks one of three paths: a plain
 * download, a cache load using version data stored for offline mode, or fetching a ".txt" version
 * file first and loading from the cache with its version and CRC. Each path that downloads ends in
 * EndLoading, which is the only place loadFailed is cleared. The component registers itself with
 * RenderPlayer whatever the outcome.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class RenderPlayerBundleWWW : MonoBehaviour
{
	public string		bundleID;
	public bool			mainBundle;
	public string		bundleUrl;
	/// <summary>
	/// Starts true and is cleared only after Instantiate succeeds, so any path that skips
	/// instantiation reports failure.
	/// </summary>
	public bool			loadFailed;
	public bool			cacheLoadFailed;
	public bool			foundVersionTxT;
	
	public AssetBundle				assetBundle;
	public GameObject				bundleInstance;
	public RenderPlayerBundleVersionData	bundleInfo;
	
	[Space(10)]
	public float		versionloadingTime;
	public float		loadingTime;
	public float		instantiateTime;
	public float		fullLoadingTime;
	

	public RenderPlayerBundleWWW()
	{
		// Defaulting to failure means early exits report as failed without setting the flag
		// themselves: no version file, no offline record, or a download error.
		loadFailed = true;
	}

	public static RenderPlayerBundleWWW GetWWW(string bundleID, string bundleUrl)
	{
		return RenderPlayer.renderPlayer.gameObject.AddComponent<RenderPlayerBundleWWW>().Init(bundleID, kConverter.SpecialCharactersToASCII(bundleUrl));
	}

	public RenderPlayerBundleWWW Init(string bundleID, string bundleUrl)
	{
		this.bundleID = bundleID;
		this.bundleUrl = bundleUrl;

		return this;
	}

	public IEnumerator Load(bool createInstance)
	{
		WWW www = null;

		// A plain WWW request does not go through Unity's bundle cache; the session postfix from
		// RenderPlayer is appended to every URL built here.
		www = new WWW(bundleUrl + RenderPlayer.renderPlayer.GetUrlSessionPostFix());

		yield return StartCoroutine(DoYieldTimeCounted(www));

		yield return StartCoroutine(EndLoading(www, createInstance));
	}

	public IEnumerator LoadBundleVersion()
	{
		// The version file sits beside the bundle, so "a/b.unity3d" is fetched as
		// "a/b.unity3d.txt" followed by the session postfix.
		WWW www = new WWW(bundleUrl + ".txt" + RenderPlayer.renderPlayer.GetUrlSessionPostFix());

		yield return StartCoroutine(DoVersionTxtYieldTimeCounted(www));

		if(string.IsNullOrEmpty(www.error))
		{
			bundleInfo = RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData(www.text);
			
			// A file that downloads but does not parse leaves foundVersionTxT false and sets no
			// error id.
			if(bundleInfo != null)
				foundVersionTxT = true;
		}
		else
		{
			RenderPlayer.renderPlayer.SetBundleLoadFailedErrorIdFromWWWError(www.error);
		}
		www.Dispose();
	}

	public IEnumerator LoadFromCacheOrDownload(int bundleVersion, uint bundleCRC, bool createInstance)
	{
		WWW www = null;

		www = WWW.LoadFromCacheOrDownload(bundleUrl + RenderPlayer.renderPlayer.GetUrlSessionPostFix(), bundleVersion, bundleCRC);

		yield return StartCoroutine(DoYieldTimeCounted(www));

		yield return StartCoroutine(EndLoading(www, createInstance));
	}

	public IEnumerator LoadFromCacheOrDownload(bool createInstance)
	{
		WWW www = null;

		// get new bundle info
		yield return StartCoroutine(LoadBundleVersion());

		if(foundVersionTxT)
		{
			// check if we have loaded this bundle before
			RenderPlayerOfflineBundleStruct offlineBundleStruct = RenderPlayer.offlineBundleManager.GetOfflineBundleStruct(bundleID);
			
			// Loads when there is no offline record, or when the record has version data that
			// IsBadBundleVersion accepts against the new data. A record with null bundleInfo, or a
			// rejected version, skips the load and leaves loadFailed true.
			if(offlineBundleStruct == null || (offlineBundleStruct != null && offlineBundleStruct.bundleInfo != null && !RenderPlayerBundleVersionData.IsBadBundleVersion(offlineBundleStruct.bundleInfo, bundleInfo)))
			{
				www = WWW.LoadFromCacheOrDownload(bundleUrl + RenderPlayer.renderPlayer.GetUrlSessionPostFix(), bundleInfo.version, bundleInfo.crc);
				
				yield return StartCoroutine(DoYieldTimeCounted(www));
				
				yield return StartCoroutine(EndLoading(www, createInstance));
			}
		}
	}
	
	public IEnumerator LoadRenderPlayerBundle(bool mainBundle)
	{
		RenderPlayerOfflineBundleStruct offlineBundleStruct = null;

		float startTime = Time.realtimeSinceStartup;

		this.mainBundle = mainBundle;

		// Ignoring the cache takes precedence over offline mode.
		if(RenderPlayer.renderPlayer.GetIgnoreCachedBundleLoading())
		{
			yield return StartCoroutine(Load(true));
		}
		else if(RenderPlayer.renderPlayer.GetOfflineModeOn())
		{
			offlineBundleStruct = RenderPlayer.offlineBundleManager.GetOfflineBundleStruct(bundleID);
			
			// In offline mode with no stored record nothing is loaded, so loadFailed stays true.
			// This path never sets bundleInfo, so the offline-set update below cannot run.
			if(offlineBundleStruct != null)
			{
				yield return StartCoroutine(LoadFromCacheOrDownload(offlineBundleStruct.bundleInfo.version, offlineBundleStruct.bundleInfo.crc, true));
			}
		}
		else
		{
			yield return StartCoroutine(LoadFromCacheOrDownload(true));
		}

		// Only the online path with a parsed version file and a successful instantiation can
		// satisfy every condition.
		if(!loadFailed && bundleInfo != null && foundVersionTxT && !cacheLoadFailed && !RenderPlayer.renderPlayer.GetIgnoreCachedBundleLoading() && !RenderPlayer.renderPlayer.GetOfflineModeOn())
			RenderPlayer.offlineBundleManager.AddToOfflineSet(RenderPlayer.renderPlayer.GetCurrent3DMainCategory(), RenderPlayer.renderPlayer.GetCurrent3DSubCategory(), bundleID, bundleInfo, mainBundle);


		// Registered even on failure, so RenderPlayer can read the flags and ResultLog.
		RenderPlayer.renderPlayer.AddBundleWWW(this);

		fullLoadingTime = Time.realtimeSinceStartup - startTime;
	}



	public string ResultLog()
	{
		// Times are rounded to two decimals, for example 1.23456 becomes Round(123.456) / 100 =
		// 1.23.
		return "BundleLoadResult:" + bundleUrl + RenderPlayer.renderPlayer.GetUrlSessionPostFix()
			+ "\nLoadFailed: " + loadFailed
			+ "  CacheLoadFailed: " + cacheLoadFailed
			+ "  FoundVersionTxT: " + foundVersionTxT
			+ "  BundleVersion: " + (bundleInfo == null? "Unavailable": bundleInfo.version.ToString())
			+ "  BundleCRC: " + (bundleInfo == null? "Unavailable": bundleInfo.crc.ToString())
			+ "\nVersionloadingTime: " + Mathf.Round(versionloadingTime * 100) / 100
			+ "  LoadingTime: " + Mathf.Round(loadingTime * 100) / 100
			+ "  InstantiateTime: " + Mathf.Round(instantiateTime * 100) / 100
			+ "  FullLoadingTime: " + Mathf.Round(fullLoadingTime * 100) / 100
			;
	}


	IEnumerator EndLoading(WWW www, bool createInstance)
	{
		if(string.IsNullOrEmpty(www.error))
		{
			float startTime = Time.realtimeSinceStartup;

			// The bundle is kept even when createInstance is false, but loadFailed then stays
			// true.
			assetBundle = www.assetBundle;

			if(createInstance)
			{
				AssetBundleRequest request = assetBundle.LoadAsync(bundleID, typeof(GameObject));

				if(mainBundle)
					RenderPlayer.loadingProgress.Start3DInitialisingPhase(request);

				// Yielding the request waits until the asset has finished loading.
				yield return request;

				// A missing asset or a failed cast to GameObject is caught here, leaving
				// loadFailed true and reporting the id "errorUnknown".
				try
				{
					bundleInstance = (GameObject)Instantiate(request.asset);

					loadFailed = false;
				}
				catch(Exception e)
				{
					RenderPlayer.renderPlayer.SetBundleLoadFailedErrorId(e.ToString(), "errorUnknown");
				}
			}

			// The start time is taken before LoadAsync, so this figure covers loading the asset as
			// well as instantiating it.
			instantiateTime = Time.realtimeSinceStartup - startTime;

			// Any failure after a clean download, including a load without instantiation, drops
			// the bundle from the offline set.
			if(loadFailed)
				RenderPlayer.offlineBundleManager.RemoveFromOfflineSet(bundleID, false);
		}
		else
		{
			RenderPlayer.renderPlayer.SetBundleLoadFailedErrorIdFromWWWError(www.error);
		}
	}
	

	IEnumerator DoYieldTimeCounted(WWW www)
	{
		float startTime = Time.realtimeSinceStartup;
		
		if(mainBundle)
			RenderPlayer.loadingProgress.StartBundleLoadingPhase(www);

		// Yielding the WWW suspends the coroutine until the download completes or fails.
		yield return www;
		
		loadingTime = Time.realtimeSinceStartup - startTime;
	}
	
	IEnumerator DoVersionTxtYieldTimeCounted(WWW www)
	{
		float startTime = Time.realtimeSinceStartup;
		
		yield return www;
		
		versionloadingTime = Time.realtimeSinceStartup - startTime;
	}
}
