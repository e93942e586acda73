using UnityEngine;
using System;
using System.Collections;
using LitJson;


/// <summary>
/// Converts between the service state (the dbinit JSON) and the book application's JSON:
/// {"id", "globals": dbinit settings, "controls": dbinit controls, "initButton": dbinit
/// settings/startButton}. The book counts the volume from 0 to 10, the service from 0 to 1.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/Json Data Converter")]
public class JsonDataConverter : kAsset {

	public bool printDebugMode;

	public JsonDataConverter () {
	}

	/// <summary>
	/// The book JSON of the dbinit's state; withId also carries the project id (a state for the same
	/// project, not for opening another one).
	/// </summary>
	public virtual JsonData ParseServiceStateIntoMozaBookJson(JsonData dbinit, bool withId) {
		JsonData result = new JsonData();
		result.SetJsonType(JsonType.Object);
		IDictionary source = (IDictionary)dbinit;
		if (withId && source.Contains("id")) result["id"] = dbinit["id"];
		if (source.Contains("settings")) {
			JsonData globals = new JsonData();
			globals.SetJsonType(JsonType.Object);
			foreach (DictionaryEntry entry in (IDictionary)dbinit["settings"]) {
				string key = (string)entry.Key;
				JsonData value = (JsonData)entry.Value;
				if (key == "startButton") result["initButton"] = value;
				else if (key == "volume") globals[key] = ScaleVolume(value, 10f);
				else globals[key] = value;
			}
			result["globals"] = globals;
		}
		if (source.Contains("controls")) result["controls"] = dbinit["controls"];
		if (printDebugMode) Debug.Log("ParseServiceStateIntoMozaBookJson: " + result.ToJson(), this);
		return result;
	}

	/// <summary>
	/// The dbinit additions of a book JSON (its globals and controls), applied over the project's
	/// dbinit. The launcher passes its service JSON too; the conversion reads nothing from it.
	/// </summary>
	public virtual JsonData ParseValdatroBookJsonIntoService(JsonData json, string serviceJsonText) {
		JsonData result = new JsonData();
		result.SetJsonType(JsonType.Object);
		IDictionary source = (IDictionary)json;
		JsonData settings = new JsonData();
		settings.SetJsonType(JsonType.Object);
		if (source.Contains("globals")) {
			foreach (DictionaryEntry entry in (IDictionary)json["globals"]) {
				string key = (string)entry.Key;
				JsonData value = (JsonData)entry.Value;
				settings[key] = (key == "volume") ? ScaleVolume(value, 0.1f) : value;
			}
		}
		if (source.Contains("initButton")) settings["startButton"] = json["initButton"];
		result["settings"] = settings;
		if (source.Contains("controls")) result["controls"] = json["controls"];
		if (printDebugMode) Debug.Log("ParseValdatroBookJsonIntoService: " + result.ToJson(), this);
		return result;
	}

	/// <summary>
	/// Drops the start button, so another project opened with this state starts with its own.
	/// </summary>
	public virtual void RemoveInitButtonFromValdatroJson(JsonData json) {
		((IDictionary)json).Remove("initButton");
	}

	private JsonData ScaleVolume(JsonData value, float factor) {
		float volume = kJson.JsonToFloat(value) * factor;
		return new JsonData(Math.Round(volume, 3));
	}

	public override void Main() {
	}
}
