using System;
using UnityEngine;

/// <summary>
/// The info page: the info text of the current control button (kControl sets it on a button
/// click). The text keeps its &lt;b&gt; and &lt;i&gt; tags.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/InfoPage")]
public class kInfoPage : kPage {
	protected InfoStruct info;

	public override void Awake() {
		base.Awake();
		id = kConstants.PAGE_ID_INFO;
	}

	public virtual void SetInfo(InfoStruct _info) {
		info = _info;
		ResetScrollPosition();
	}

	public virtual bool HasInfo() {
		return info != null && info.HasText();
	}

	/// <summary>
	/// The info text shown on the page, tags included; empty without info.
	/// </summary>
	public virtual string GetSelectedText() {
		return HasInfo() ? info.text : string.Empty;
	}

	/// <summary>
	/// Takes the title and the info of the same id again in the current language.
	/// </summary>
	public virtual void UpdateTexts() {
		title = GetPageTitle();
		if (info != null) info = k.infos.GetInfo(info.id);
	}

	protected override void Content(bool isRTL, Event _event) {
		base.Content(isRTL, _event);
		if (!HasInfo()) return;
		string prefix = GetPageStylePrefix();
		if (!kUtils.StringEmpty(info.title)) GUILayout.Label(isRTL ? kConverter.TextToRTL(info.title) : info.title, prefix + " Heading");
		GUILayout.Label(isRTL ? kConverter.TextToRTL(info.text) : info.text, prefix + " Text");
	}
}
