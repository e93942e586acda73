/*
 * Keeps a persisted record of which downloaded asset bundles are available offline, and removes
 * saved 3D icon images that no longer match one. Entries are added or replaced by bundle ID, and
 * every change is written to PlayerPrefs as one JSON object per line. LoadOfflineBundleList reads
 * that text back and keeps only entries whose version is still in Unity's cache. A parse error
 * wipes both the list and the cache. Clearing can also be deferred:
 * ClearOfflineBundlesOnNextAction sets a flag that DoClearOfflineBundlesOnNextAction consumes
 * once.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;


[ExecuteInEditMode]
[System.Serializable]
public class RenderPlayerOfflineBundleManager : MonoBehaviour {
	
	/// <summary>
	/// In-memory list, and the source of truth for saving. Every change replaces the array rather
	/// than resizing it.
	/// </summary>
	public RenderPlayerOfflineBundleStruct[] offlineList = new RenderPlayerOfflineBundleStruct[0];

	[Space(10)]
	public string testJsonParse = string.Empty;

	/// <summary>
	/// When set, LoadOfflineBundleList logs the raw stored text before parsing it.
	/// </summary>
	public bool logOfflineList;

	
	private string OFFLINE_BUNDLE_LIST = "RENDERPLAYER_OFFLINE_BUNDLE_LIST";
	private string BUNDLE_IMAGE_DIRECTORY = "/3DIcons";
	
	/// <summary>
	/// Set by ClearOfflineBundlesOnNextAction and reset by DoClearOfflineBundlesOnNextAction, so
	/// one request causes at most one clear.
	/// </summary>
	private bool clearOfflineBundlesOnNextAction;

	
	
	public virtual void Awake () {
		RenderPlayer.offlineBundleManager = this;
	}
	
	
	/// <summary>
	/// Bundle IDs stay unique: a matching ID is overwritten in place, and an unknown ID is appended
	/// at the end.
	/// </summary>
	public virtual void AddToOfflineSet (string mainCategory, string subCategory, string bundleID, RenderPlayerBundleVersionData bundleInfo, bool mainBundle) {
		int i;
		bool added = false;
		
		for (i = 0; i < offlineList.Length; i++) {
			if (offlineList[i].bundleID == bundleID) {
				offlineList[i] = new RenderPlayerOfflineBundleStruct(mainCategory, subCategory, bundleID, bundleInfo, mainBundle);
				added = true;
				break;
			}
		}
		
		if (!added) offlineList = AddArrays(offlineList, new RenderPlayerOfflineBundleStruct[] {new RenderPlayerOfflineBundleStruct(mainCategory, subCategory, bundleID, bundleInfo, mainBundle)});

		SaveOfflineBundleList();
		// Runs on every add, so the cache timestamps of the menu-3D bundles are refreshed each
		// time the set changes.
		MarkAsUsedMenu3DKeepInCache();
	}
	
	
	/// <summary>
	/// Rebuilds the list without the bundle. With clearRelated it also drops the entry named bundle
	/// + BUNDLE_LANGTEXT and any entry starting with bundle + BUNDLE_LANGNARRS.
	/// </summary>
	public virtual void RemoveFromOfflineSet (string bundle, bool clearRelated) {
		RenderPlayerOfflineBundleStruct[] keptBundles = new RenderPlayerOfflineBundleStruct[0];
		
		for (int i = 0; i < offlineList.Length; i++) {
			if (offlineList[i].bundleID != bundle &&
			    !(clearRelated && offlineList[i].bundleID == bundle + kConstants.BUNDLE_LANGTEXT) &&
			    !(clearRelated && offlineList[i].bundleID.StartsWith(bundle + kConstants.BUNDLE_LANGNARRS))
			    ) {
				   keptBundles = AddArrays(keptBundles, new RenderPlayerOfflineBundleStruct[] {offlineList[i]});
			}
		}
		
		offlineList = keptBundles;
		SaveOfflineBundleList();
	}
	
	public virtual void Save3DIconImageJPG(Texture2D texture){
		string parentPath = RenderPlayer.renderPlayer.GetLocalDriveModePath()+BUNDLE_IMAGE_DIRECTORY;
		string filePath = parentPath+"/"+texture.name+".jpg";
		
		if (!Directory.Exists(parentPath)) Directory.CreateDirectory(parentPath);
		// An existing file with the same texture name is never overwritten, so the first saved
		// image for a name wins.
		if (texture && !File.Exists(filePath)) File.WriteAllBytes(filePath, texture.EncodeToJPG());
	}
	
	public virtual void SaveOfflineBundleList () {
		// An empty list deletes the key instead of storing an empty string, so a later load sees
		// no key and leaves offlineList as it is.
		if (offlineList.Length > 0) {
			StringBuilder listText = new StringBuilder();
			for (int i = 0; i < offlineList.Length; i++) {
				listText.AppendLine(JsonMapper.ToJson(offlineList[i]));
			}
			
			PlayerPrefs.SetString(OFFLINE_BUNDLE_LIST, listText.ToString());
		}
		else {
			PlayerPrefs.DeleteKey(OFFLINE_BUNDLE_LIST);
		}
	}
	
	private void RemoveUnCached3DIcons(){
		string parentPath = RenderPlayer.renderPlayer.GetLocalDriveModePath()+BUNDLE_IMAGE_DIRECTORY;
		string[] filePaths = null;
		string bundleName = null;
		bool remove;
		if (Directory.Exists(parentPath)){
			filePaths = Directory.GetFiles(parentPath+"/", "*.jpg");
			for (int i = 0; i < filePaths.Length; i++) {
				remove = true;
				// Strips the directory, ".jpg" and any "_220" or "_110" to get a bundle ID, e.g.
				// ".../3DIcons/abc_220.jpg" becomes "abc". Only entries marked mainBundle protect
				// an icon.
				bundleName = filePaths[i].Substring(filePaths[i].LastIndexOf('/')+1).Replace(".jpg",string.Empty).Replace("_220",string.Empty).Replace("_110",string.Empty);
				for (int j = 0; j < offlineList.Length; j++) {
					if (offlineList[j].mainBundle && offlineList[j].bundleID == bundleName) {
						remove = false; 
						break;
					}
				}
				
				if (remove) File.Delete(filePaths[i]);
			}
		}
		
	}
	
	public virtual void LoadOfflineBundleList () {
		if (PlayerPrefs.HasKey(OFFLINE_BUNDLE_LIST)) {
			if (logOfflineList) Debug.Log(PlayerPrefs.GetString(OFFLINE_BUNDLE_LIST));
			
			// Removes "\r" before splitting on "\n". AppendLine's trailing newline leaves an empty
			// last element, which the loop skips.
			string[] offlineBundleList = PlayerPrefs.GetString(OFFLINE_BUNDLE_LIST).Replace("\r", string.Empty).Split('\n');
			
			if (offlineBundleList.Length > 0) {
				offlineList = new RenderPlayerOfflineBundleStruct[0];
				
				for (int i = 0; i < offlineBundleList.Length; i++) {
					if (offlineBundleList[i] != string.Empty && RenderPlayerOfflineBundleStruct.IsParseable(offlineBundleList[i])) {
						try {
							RenderPlayerOfflineBundleStruct offlineStruct = JsonMapper.ToObject<RenderPlayerOfflineBundleStruct>(offlineBundleList[i]);
							
							// Entries whose bundle version has been evicted from Unity's cache are
							// silently dropped rather than treated as errors.
							if (Caching.IsVersionCached(offlineStruct.bundleID+RenderPlayer.renderPlayer.GetPlatformExt(), offlineStruct.bundleInfo.version)) {
								offlineList = AddArrays(offlineList, new RenderPlayerOfflineBundleStruct[] {offlineStruct});
							}
						}
						catch (Exception) {
							// A JSON error wipes the cache and the list and stops parsing. Entries
							// already added are discarded as well.
							ClearOfflineBundles();
							break;
						}
					}
					else {
						// Only a non-empty line that IsParseable rejects counts as corruption;
						// blank lines are ignored.
						if (!kUtils.StringEmpty(offlineBundleList[i])) {
							ClearOfflineBundles();
							break;
						}
					}
				}
			}
		
			
			// Re-saves so the stored text matches the filtered list. Uncached and corrupt entries
			// are therefore removed from PlayerPrefs too.
			SaveOfflineBundleList();
			
			RemoveUnCached3DIcons();
		}
	}
	
	public virtual RenderPlayerOfflineBundleStruct GetOfflineBundleStruct (string bundle) {
		foreach (RenderPlayerOfflineBundleStruct offlineBundle in offlineList) {
			if (offlineBundle.bundleID == bundle) return offlineBundle;
		}
		
		return null;
	}
	
	public virtual void ClearOfflineBundles () {
		Debug.Log("ClearOfflineBundles");
		// Logs one of two messages, depending on whether Caching.CleanCache reports success.
		if (Caching.CleanCache()) 
			RenderPlayer.renderPlayer.ErrorLog("Sikerült üríteni a cache-t.");
		else RenderPlayer.renderPlayer.ErrorLog("Nem sikerült üríteni a cache-t, vagy már üres volt!!");
		
		
		offlineList = new RenderPlayerOfflineBundleStruct[0];
		SaveOfflineBundleList();
	}
	
	public virtual void ClearOfflineBundlesOnNextAction () {
		clearOfflineBundlesOnNextAction = true;
	}
	
	public virtual void DoClearOfflineBundlesOnNextAction () {
		if (clearOfflineBundlesOnNextAction) {
			clearOfflineBundlesOnNextAction = false;
			ClearOfflineBundles();
		}
	}
	
	public virtual void MarkAsUsedMenu3DKeepInCache () {
		for (int i = 0; i < offlineList.Length; i++) {
			// Caching.MarkAsUsed sets the cached file's timestamp to now, so bundles whose ID
			// starts with menu3DProjectID look recently used to cache eviction.
			if (offlineList[i].bundleID.StartsWith(RenderPlayer.renderPlayer.menu3DProjectID)) Caching.MarkAsUsed(offlineList[i].bundleID+RenderPlayer.renderPlayer.GetPlatformExt(), offlineList[i].bundleInfo.version);
		}
	}
	
	/// <summary>
	/// Returns a new array holding first followed by second. Each append therefore copies the whole
	/// list.
	/// </summary>
	private static T[] AddArrays<T> (T[] first, T[] second) {
		T[] result = new T[first.Length + second.Length];
		first.CopyTo(result, 0);
		second.CopyTo(result, first.Length);
		return result;
	}
}
