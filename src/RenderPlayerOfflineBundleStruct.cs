/*
 * Record of a bundle kept for offline loading, pairing its category path and ID with its version
 * data and main-bundle flag. IsParseable is only a text check: the JSON must contain both braces
 * and each field name, and must pass the version data's own check.
 */
using UnityEngine;
using System;

[Serializable]
public class RenderPlayerOfflineBundleStruct
{
	public string bundleID;
	public string mainCategory;
	public string subCategory;
	public RenderPlayerBundleVersionData bundleInfo;
	public bool mainBundle;

	/// <summary>
	/// Leaves every field at its default, null or false.
	/// </summary>
	public RenderPlayerOfflineBundleStruct()
	{
	}

	public RenderPlayerOfflineBundleStruct(string mainCategory, string subCategory, string bundleID, RenderPlayerBundleVersionData bundleInfo, bool mainBundle)
	{
		this.mainCategory = mainCategory;
		this.subCategory = subCategory;
		this.bundleID = bundleID;
		this.bundleInfo = bundleInfo;
		this.mainBundle = mainBundle;
	}

	public static bool IsParseable(string json)
	{
		// A null json throws here, since Contains is called on it.
		return json.Contains("{") && 
			json.Contains("}") && 

			json.Contains("mainCategory") &&
			json.Contains("subCategory") &&
			json.Contains("bundleID") &&
			json.Contains("bundleInfo") &&
			json.Contains("mainBundle") &&
			RenderPlayerBundleVersionData.IsParseable(json);
	}
}
