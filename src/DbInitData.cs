using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Loads the project's dbinit: the string passed by the host if there is one, else the project
/// file (External) or the internal file (Internal). The additive dbinit JSONs are applied over it
/// in their order by kData.ParseDbinit.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Data/Dbinit Data")]
public class DbInitData : kAsset {

	[NonSerialized]
	public JsonData[] additiveDbInitJsons = new JsonData[0];

	public override void Initialize() {
		base.Initialize();
		StartCoroutine(LoadDbinit());
	}

	public virtual IEnumerator LoadDbinit() {
		k.dataSource.SetLoadingState(DataLoadingState.Dbinit);
		string text = k.dataSource.GetPassedDbinitString();
		string url = string.Empty;
		DataAccessMode mode = k.dataSource.accessMode;
		if (kUtils.StringEmpty(text)) {
			if (mode == DataAccessMode.External) {
				url = k.dataSource.GetProjectRelativeFileUrl(kConstants.FILENAME_DBINIT);
				WWW www = new WWW(url);
				yield return www;
				if (!string.IsNullOrEmpty(www.error)) {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError(url, www.error);
					Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_DBINIT + " (" + url + ")", this);
					yield break;
				}
				text = www.text;
			} else if (mode == DataAccessMode.Internal) {
				if (k.dataSource.internalFiles == null || !k.dataSource.internalFiles.dbinit) {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError(string.Empty);
					Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_DBINIT, this);
					yield break;
				}
				text = k.dataSource.internalFiles.dbinit.text;
			} else {
				yield break;
			}
		}
		if (!k.data.ParseDbinit(text)) {
			k.dataSource.SetLoadingState(DataLoadingState.Error);
			k.events.DoDataLoadError(url);
			Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DBINIT + " (" + url + ")", this);
			yield break;
		}
		EndInitialization();
	}
}
