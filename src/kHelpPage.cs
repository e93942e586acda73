/*
 * The help page loads the help HTML of the current language, splits it into blocks with
 * kHTML.Parse, and draws each block with a style chosen by its kind. Images that are not loaded
 * yet are requested from kExternal. OnExternalLoaded later puts the texture into each block with
 * the same src.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// The help page: the HTML of the language service "pages/&lt;id&gt;/text", drawn as headings,
/// paragraphs and images.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/HelpPage")]
public class kHelpPage : kPage {
	protected HTMLBlock[] blocks = new HTMLBlock[0];

	public override void Awake() {
		base.Awake();
		// The id is set in Awake so that LoadContent, which runs during Initialize, builds its
		// JSON path from it.
		id = kConstants.PAGE_ID_HELP;
	}

	public override void Initialize() {
		// The content loads only on the first Initialize, before the base initialization runs.
		// UpdateTexts reloads it after a language change.
		if (!initialized) LoadContent();
		base.Initialize();
	}

	public virtual void UpdateTexts() {
		title = GetPageTitle();
		LoadContent();
	}

	protected virtual void LoadContent() {
		string html = string.Empty;
		// Without a language, or without this key, the HTML stays empty and the page ends up with
		// no blocks.
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, "pages/" + id + "/text")) html = kJson.JsonToString(kData.language.service["pages"][id]["text"]);
		blocks = k.html.Parse(html);
		foreach (HTMLBlock block in blocks) {
			HTMLImage image = block as HTMLImage;
			if (image == null || kUtils.StringEmpty(image.src)) continue;
			// The src serves as both the file key and the load name. An image that is still
			// loading is drawn only after OnExternalLoaded sets its texture.
			if (k.external.IsLoaded(image.src)) image.image = kExternal.files[image.src].texture;
			else k.external.LoadTexture(image.src, image.src);
		}
	}

	protected override void Content(bool isRTL, Event _event) {
		base.Content(isRTL, _event);
		string prefix = GetPageStylePrefix();
		foreach (HTMLBlock block in blocks) {
			if (block is HTMLHeading) GUILayout.Label(RTL(block.GetText(), isRTL), prefix + " Heading");
			else if (block is HTMLImageCaption) GUILayout.Label(RTL(block.GetText(), isRTL), prefix + " Caption");
			else if (block is HTMLImage) {
				HTMLImage image = (HTMLImage)block;
				// A width or height of 0 falls back to the texture's own size. For example,
				// width="0" on a 256-pixel-wide texture draws it 256 pixels wide.
				if (image.image) GUILayout.Box(image.image, prefix + " Image", GUILayout.Width(image.width > 0 ? image.width : image.image.width), GUILayout.Height(image.height > 0 ? image.height : image.image.height));
			} else GUILayout.Label(RTL(block.GetText(), isRTL), prefix + " Text");
		}
	}

	private string RTL(string text, bool isRTL) {
		return isRTL ? kConverter.TextToRTL(text) : text;
	}

	public override void OnExternalLoaded(object[] @params) {
		string src = (string)@params[0];
		// Only texture loads concern this page; other file types are ignored.
		if ((FileType)@params[2] != FileType.Texture) return;
		ExternalFileStruct file = @params[3] as ExternalFileStruct;
		foreach (HTMLBlock block in blocks) {
			HTMLImage image = block as HTMLImage;
			if (image != null && image.src == src && file != null) image.image = file.texture;
		}
	}
}
