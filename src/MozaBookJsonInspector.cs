using UnityEngine;
using System;
using System.Collections;
using LitJson;


/// <summary>
/// Gathers the functions the service sends to the book application ({"OnImageDrop":{...}},
/// {"OnExerciseDrop":{...}}) until kService sends them, and runs the requests the book sends to the
/// service ({"MethodName":{"argument":value}} reaches the service root as a message).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/MozaBook Json Inspector")]
public class MozaBookJsonInspector : kAsset {

	private JsonData functions = NewObject();
	private bool printExecuteRequestResult;

	public MozaBookJsonInspector () {
	}

	public virtual void AddImageDropFunction(string image, string title) {
		JsonData parameters = NewObject();
		parameters["image"] = image;
		parameters["title"] = title;
		functions["OnImageDrop"] = parameters;
	}

	/// <summary>
	/// image may be null (an exercise without a picture); mode is "boardgame" for board game data.
	/// </summary>
	public virtual void AddExerciseDropFunction(string image, string type, string state, string mode) {
		JsonData parameters = NewObject();
		parameters["image"] = image;
		parameters["type"] = type;
		parameters["state"] = state;
		parameters["mode"] = mode;
		functions["OnExerciseDrop"] = parameters;
	}

	/// <summary>
	/// The gathered functions as one JSON object; they are taken off the list.
	/// </summary>
	public virtual string GetJson() {
		string json = (functions.Count > 0) ? functions.ToJson() : string.Empty;
		functions = NewObject();
		return json;
	}

	/// <summary>
	/// The gathered functions as name and parameter pairs; they are taken off the list.
	/// </summary>
	public virtual object[] GetParameters() {
		object[] result = new object[functions.Count * 2];
		int i = 0;
		foreach (DictionaryEntry entry in (IDictionary)functions) {
			result[i++] = entry.Key;
			result[i++] = ((JsonData)entry.Value).ToJson();
		}
		functions = NewObject();
		return result;
	}

	public virtual void SetPrintExecuteRequestResult(bool print) {
		printExecuteRequestResult = print;
	}

	/// <summary>
	/// Each key of the request is a message to the service root; the first value of its object (if
	/// any) is the argument, as a string, int, float or bool.
	/// </summary>
	public virtual void ExecuteRequestFunction(string json) {
		JsonData request = JsonMapper.ToObject(kJson.CleanJsonDataString(json));
		foreach (DictionaryEntry entry in (IDictionary)request) {
			string functionName = (string)entry.Key;
			JsonData parameters = (JsonData)entry.Value;
			object argument = null;
			if (parameters != null && parameters.IsObject && parameters.Count > 0) argument = ToArgument(parameters[0]);
			else if (parameters != null && !parameters.IsObject && !parameters.IsArray) argument = ToArgument(parameters);
			if (argument != null) k.service.gameObject.SendMessage(functionName, argument, SendMessageOptions.DontRequireReceiver);
			else k.service.gameObject.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
			if (printExecuteRequestResult) Debug.Log("ExecuteRequestFunction: " + functionName + "(" + argument + ")", this);
		}
	}

	private static object ToArgument(JsonData value) {
		if (value == null) return null;
		if (value.IsString) return (string)value;
		if (value.IsInt) return (int)value;
		if (value.IsLong) return (int)(long)value;
		if (value.IsDouble) return (float)(double)value;
		if (value.IsBoolean) return (bool)value;
		return value.ToJson();
	}

	private static JsonData NewObject() {
		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Object);
		return data;
	}

	public override void Main() {
	}
}
