using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using LitJson;

/// <summary>
/// Helpers for the service's JSON data: key paths such as "settings/volume" and tolerant readers
/// of values that may arrive as text, numbers or booleans.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/Json")]
public class kJson : MonoBehaviour {

	/// <summary>
	/// Whether every key of the "/"-separated path exists, each one in the object before it.
	/// </summary>
	public static bool JsonContainsKey(JsonData json, string path) {
		if (json == null) return false;
		string[] keys = path.Split('/');
		for (int i = 0; i < keys.Length; i++) {
			if (json == null || !json.IsObject || !((IDictionary)json).Contains(keys[i])) return false;
			json = json[keys[i]];
		}
		return true;
	}

	/// <summary>
	/// The value at the "/"-separated path; the caller checks first that the path exists.
	/// </summary>
	public static JsonData JsonGetData(JsonData json, string path) {
		string[] keys = path.Split('/');
		for (int i = 0; i < keys.Length; i++) json = json[keys[i]];
		return json;
	}

	public static string JsonToString(JsonData json) {
		if (json == null) return string.Empty;
		if (json.IsString) return (string)json;
		if (json.IsDouble) return ((double)json).ToString(CultureInfo.InvariantCulture);
		if (json.IsBoolean) return (bool)json ? "true" : "false";
		if (json.IsInt || json.IsLong) return json.ToString();
		return json.ToJson();
	}

	public static string JsonToString(string text) {
		return text;
	}

	/// <summary>
	/// true, a non-zero number, or the text "true"/"1" (any case) give true.
	/// </summary>
	public static bool JsonToBoolean(JsonData json) {
		if (json == null) return false;
		if (json.IsBoolean) return (bool)json;
		if (json.IsInt) return (int)json != 0;
		if (json.IsLong) return (long)json != 0;
		if (json.IsDouble) return (double)json != 0;
		if (json.IsString) {
			string text = ((string)json).Trim();
			return kUtils.StringsEqual(text, "true", true) || text == "1";
		}
		return false;
	}

	public static float JsonToFloat(JsonData json) {
		if (json == null) return 0f;
		if (json.IsDouble) return (float)(double)json;
		if (json.IsInt) return (int)json;
		if (json.IsLong) return (long)json;
		if (json.IsBoolean) return (bool)json ? 1f : 0f;
		if (json.IsString) return float.Parse(((string)json).Trim(), CultureInfo.InvariantCulture);
		return 0f;
	}

	public static int JsonToInt(JsonData json) {
		if (json == null) return 0;
		if (json.IsInt) return (int)json;
		if (json.IsLong) return (int)(long)json;
		if (json.IsDouble) return (int)Math.Round((double)json);
		if (json.IsBoolean) return (bool)json ? 1 : 0;
		if (json.IsString) return (int)Math.Round(double.Parse(((string)json).Trim(), CultureInfo.InvariantCulture));
		return 0;
	}

	/// <summary>
	/// Removes what would stop the JSON reader: byte order marks, NUL characters and surrounding
	/// white space.
	/// </summary>
	public static string CleanJsonDataString(string text) {
		if (text == null) return string.Empty;
		return text.Replace("\uFEFF", string.Empty).Replace("\0", string.Empty).Trim();
	}
}
