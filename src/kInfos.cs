using System;
using UnityEngine;
using LitJson;

/// <summary>
/// Looks up the info texts of the current language (language dbinit "infos").
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/Infos")]
public class kInfos : kAsset {
	/// <summary>
	/// The info with this id, or null when the current language has none.
	/// </summary>
	public virtual InfoStruct GetInfo(object id) {
		string infoId = id as string;
		if (kUtils.StringEmpty(infoId) || kData.language == null || !kJson.JsonContainsKey(kData.language.dbinit, "infos/" + infoId)) return null;
		JsonData data = kData.language.dbinit["infos"][infoId];
		InfoStruct info = new InfoStruct();
		info.id = infoId;
		if (kJson.JsonContainsKey(data, "title")) info.title = kJson.JsonToString(data["title"]);
		if (kJson.JsonContainsKey(data, "text")) info.text = kJson.JsonToString(data["text"]).Replace("\\n", "\n");
		return info;
	}
}
