using System;
using UnityEngine;

/// <summary>
/// The info text of a control button, from the language dbinit "infos/&lt;id&gt;": title and text
/// (the text may hold &lt;b&gt; and &lt;i&gt; tags).
/// </summary>
[Serializable]
public class InfoStruct {
	public string id = string.Empty;
	public string title = string.Empty;
	public string text = string.Empty;

	public virtual bool HasText() {
		return !kUtils.StringEmpty(text);
	}
}
