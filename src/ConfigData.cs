/*
 * Loads the config XML as a kAsset: Initialize starts LoadConfig, which marks the Config loading
 * state, takes the text from a project-relative URL (External) or the internal config asset
 * (Internal) and adds it to config for the narration phase manager. Only the empty-text warning
 * and the success path reach EndInitialization; a parse failure sets Error and raises the
 * load-error event.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Loads the project's config XML (narration phases) into config. A project without a config file
/// only gets a warning.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Data/Config Data")]
public class ConfigData : kAsset {

	public ConfigStruct config = new ConfigStruct();

	public override void Initialize() {
		base.Initialize();
		StartCoroutine(LoadConfig());
	}

	public virtual IEnumerator LoadConfig() {
		k.dataSource.SetLoadingState(DataLoadingState.Config);
		string text = string.Empty;
		string url = string.Empty;
		DataAccessMode mode = k.dataSource.accessMode;
		if (mode == DataAccessMode.External) {
			url = k.dataSource.GetProjectRelativeFileUrl(kConstants.FILENAME_CONFIG_XML);
			WWW www = new WWW(url);
			yield return www;
			// A request error leaves text empty, so it ends in the warning, not the error.
			if (string.IsNullOrEmpty(www.error)) text = www.text;
		} else if (mode == DataAccessMode.Internal) {
			if (k.dataSource.internalFiles != null && k.dataSource.internalFiles.config) text = k.dataSource.internalFiles.config.text;
		} else {
			yield break;
		}
		if (kUtils.StringEmpty(text)) {
			Debug.LogWarning(kLogMessages.WRN_DATA_LOADERROR_CONFIG + " (" + url + ")", this);
		} else if (kXML.Parse(text) == null) {
			k.dataSource.SetLoadingState(DataLoadingState.Error);
			k.events.DoDataLoadError(url);
			Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_CONFIG + " (" + url + ")", this);
			yield break;
		} else {
			config.AddConfig(ConfigType.NarrationPhaseManager, text);
		}
		EndInitialization();
	}
}
