using System;

/// <summary>
/// A message kept to be sent again later with SendMessage (function name and its parameter).
/// </summary>
[Serializable]
public class GameObjectReSendMessageStruct {
	public string functionName;
	public object[] @params;

	public GameObjectReSendMessageStruct(string functionName, object[] @params) {
		this.functionName = functionName;
		this.@params = @params;
	}
}
