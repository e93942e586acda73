using UnityEngine;
using System;

/// <summary>
/// Where the project data comes from and how its file URLs are made. External data is read by URL
/// from the base URL (the bundle path once a bundle is loaded), the project's files from the project
/// folder under it; internal data comes from InternalData components.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Data/Data Source")]
public class kDataSource : kAsset {

	public DataAccessMode accessMode = DataAccessMode.External;
	/// <summary>
	/// URL of the folder that the data paths start from; empty means Application.dataPath.
	/// </summary>
	public string baseUrl = string.Empty;
	/// <summary>
	/// The project folder relative to the base URL; not used once a bundle path is set, because the
	/// bundle path is the project folder itself.
	/// </summary>
	public string projectPath = string.Empty;
	public string category = "CATEGORY";
	public string subcategory = "subcategory";
	public InternalData internalFiles;

	private InternalData[] addedInternalData = new InternalData[0];
	private string bundlePath = string.Empty;
	private string bundleUrlPostFix = string.Empty;
	private string passedDbinitString = string.Empty;
	private DataLoadingState loadingState = DataLoadingState.None;

// URLS
	public virtual string GetBaseUrl() {
		string url = !kUtils.StringEmpty(bundlePath) ? bundlePath : (!kUtils.StringEmpty(baseUrl) ? baseUrl : Application.dataPath);
		if (!url.EndsWith("/")) url += "/";
		return PrepareFileUrl(url);
	}

	public virtual string GetFileUrl(string path) {
		return PrepareFileUrl(kConverter.ApplyParentsInUrl(GetBaseUrl() + path)) + bundleUrlPostFix;
	}

	/// <summary>
	/// A path of the project folder, relative to the base URL.
	/// </summary>
	public virtual string GetProjectRelativePath(string path) {
		if (!kUtils.StringEmpty(bundlePath) || kUtils.StringEmpty(projectPath)) return path;
		return projectPath.TrimEnd('/') + "/" + path;
	}

	public virtual string GetProjectRelativeFileUrl(string path) {
		return GetFileUrl(GetProjectRelativePath(path));
	}

	/// <summary>
	/// URL of the language version of a project file (languages/langId/path); the plain file when
	/// no language is given.
	/// </summary>
	public virtual string GetProjectRelativeFileUrl(string path, string langId) {
		if (kUtils.StringEmpty(langId)) return GetProjectRelativeFileUrl(path);
		return GetProjectRelativeFileUrl(kConstants.DIRECTORY_EXTERNAL_LANGUAGES + "/" + langId + "/" + path);
	}

	/// <summary>
	/// A path without protocol becomes a file URL; URLs are returned as they are.
	/// </summary>
	public virtual string PrepareFileUrl(string path) {
		if (kUtils.HasProtocol(path)) return path;
		return "file://" + (path.StartsWith("/") ? string.Empty : "/") + path;
	}

	public virtual string AddUpperDirToPath(string path, int count) {
		for (int i = 0; i < count; i++) path = "../" + path;
		return path;
	}

	public virtual void SetBundlePath(string path) {
		bundlePath = path;
	}

	public virtual string GetBundlePath() {
		return bundlePath;
	}

	public virtual void SetBundleUrlPostFix(string postFix) {
		bundleUrlPostFix = postFix;
	}

// DBINIT PASSED BY THE HOST
	public virtual void SetPassedDbinitString(string dbinit) {
		passedDbinitString = dbinit;
	}

	public virtual string GetPassedDbinitString() {
		return passedDbinitString;
	}

// LOADING STATE
	public virtual void SetLoadingState(DataLoadingState state) {
		loadingState = state;
	}

	public virtual DataLoadingState GetLoadingState() {
		return loadingState;
	}

// INTERNAL DATA
	/// <summary>
	/// Adds internal data delivered later (a narration bundle); its files join those of internalFiles.
	/// </summary>
	public virtual void AddInternalData(InternalData data) {
		if (!data) return;
		Array.Resize(ref addedInternalData, addedInternalData.Length + 1);
		addedInternalData[addedInternalData.Length - 1] = data;
	}

	/// <summary>
	/// All internal files of a language, gathered from internalFiles and the added data; null if
	/// none has the language.
	/// </summary>
	public virtual InternalFileLanguageStruct GetInternalLanguageFiles(string langId) {
		InternalFileLanguageStruct result = null;
		for (int i = -1; i < addedInternalData.Length; i++) {
			InternalData data = i < 0 ? internalFiles : addedInternalData[i];
			if (!data) continue;
			InternalFileLanguageStruct files = data.GetLanguageFiles(langId);
			if (files == null) continue;
			if (result == null) {
				result = new InternalFileLanguageStruct();
				result.id = files.id;
			}
			result.Add(files);
		}
		return result;
	}
}
