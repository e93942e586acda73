using System;

/// <summary>
/// A menu text: the raw text as written, the text to show, and the shown text cached per font size
/// and width (as the right-to-left conversion gives it).
/// </summary>
[Serializable]
public class GUITextData {
	public string rawText = string.Empty;
	public string text = string.Empty;
	public int[] cachedFontSizes = new int[0];
	public int[] cachedWidths = new int[0];
	public string[] cachedTexts = new string[0];

	/// <summary>
	/// Copies another text, its cache included.
	/// </summary>
	public virtual void Set(GUITextData source) {
		rawText = source.rawText;
		text = source.text;
		cachedFontSizes = (int[])source.cachedFontSizes.Clone();
		cachedWidths = (int[])source.cachedWidths.Clone();
		cachedTexts = (string[])source.cachedTexts.Clone();
	}

	public virtual string GetRawText() {
		return rawText;
	}

	/// <summary>
	/// The text to show; when only the raw text is set it is taken as the shown text.
	/// </summary>
	public virtual string GetText() {
		if (string.IsNullOrEmpty(text))
			text = rawText;
		return text;
	}

	/// <summary>
	/// The text cached for this font size and width, or String.Empty when none is stored yet.
	/// </summary>
	public virtual string GetText(int fontSize, int maxWidth) {
		for (int i = 0; i < cachedTexts.Length; i++)
			if (cachedFontSizes[i] == fontSize && cachedWidths[i] == maxWidth)
				return cachedTexts[i];
		return string.Empty;
	}

	public virtual void SetText(string _text, int fontSize, int maxWidth) {
		for (int i = 0; i < cachedTexts.Length; i++) {
			if (cachedFontSizes[i] == fontSize && cachedWidths[i] == maxWidth) {
				cachedTexts[i] = _text;
				return;
			}
		}
		cachedFontSizes = cachedFontSizes.AddArrays(new int[] { fontSize });
		cachedWidths = cachedWidths.AddArrays(new int[] { maxWidth });
		cachedTexts = cachedTexts.AddArrays(new string[] { _text });
	}
}
