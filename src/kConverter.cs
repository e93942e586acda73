using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Text conversions: right-to-left display order, word wrapping, transliteration, URL and colour
/// formats, Base64.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/Converter")]
public class kConverter : MonoBehaviour {

	[NonSerialized]
	private static Dictionary<object, string[]> rtlCache = new Dictionary<object, string[]>();

// RIGHT TO LEFT
	/// <summary>
	/// Puts the text in display order for a right-to-left language: every line is reversed, while
	/// runs of digits and Latin letters keep their reading order and brackets are mirrored.
	/// </summary>
	public static string TextToRTL(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		string[] lines = text.Replace("\r", string.Empty).Split('\n');
		for (int i = 0; i < lines.Length; i++) lines[i] = LineToRTL(lines[i]);
		return string.Join("\n", lines);
	}

	/// <summary>
	/// As TextToRTL(text); the result is kept for the owner and reused while its text is unchanged.
	/// </summary>
	public static string TextToRTL(string text, object owner) {
		string[] cached;
		if (rtlCache.TryGetValue(owner, out cached) && cached[0] == text) return cached[1];
		string result = TextToRTL(text);
		rtlCache[owner] = new string[] { text, result };
		return result;
	}

	/// <summary>
	/// Wraps the text to the width with the style first, then converts each line, so the lines keep
	/// their order from top to bottom.
	/// </summary>
	public static string TextToRTL(string text, float width, GUIStyle style) {
		return TextToRTL(WordWrap(text, width, style));
	}

	private static string LineToRTL(string line) {
		StringBuilder result = new StringBuilder(line.Length);
		int i = line.Length - 1;
		while (i >= 0) {
			if (IsLeftToRightChar(line[i])) {
				int end = i;
				// A run keeps inner spaces and punctuation between left-to-right characters.
				while (i >= 0 && (IsLeftToRightChar(line[i]) || (IsRunInnerChar(line[i]) && i > 0 && IsLeftToRightChar(line[i - 1])))) i--;
				result.Append(line, i + 1, end - i);
			} else {
				result.Append(MirrorChar(line[i]));
				i--;
			}
		}
		return result.ToString();
	}

	private static bool IsLeftToRightChar(char c) {
		return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '\u00C0' && c <= '\u024F');
	}

	private static bool IsRunInnerChar(char c) {
		return c == '.' || c == ',' || c == ':' || c == '/' || c == '-' || c == ' ';
	}

	private static char MirrorChar(char c) {
		switch (c) {
		case '(': return ')';
		case ')': return '(';
		case '[': return ']';
		case ']': return '[';
		case '{': return '}';
		case '}': return '{';
		case '<': return '>';
		case '>': return '<';
		}
		return c;
	}

	/// <summary>
	/// Breaks the text into lines that fit in the width with the style; existing line breaks stay.
	/// </summary>
	public static string WordWrap(string text, float width, GUIStyle style) {
		if (string.IsNullOrEmpty(text)) return text;
		string[] paragraphs = text.Replace("\r", string.Empty).Split('\n');
		StringBuilder result = new StringBuilder();
		for (int p = 0; p < paragraphs.Length; p++) {
			if (p > 0) result.Append('\n');
			string line = string.Empty;
			string[] words = paragraphs[p].Split(' ');
			for (int w = 0; w < words.Length; w++) {
				string candidate = line.Length == 0 ? words[w] : line + " " + words[w];
				if (line.Length > 0 && style.CalcSize(new GUIContent(candidate)).x > width) {
					result.Append(line).Append('\n');
					line = words[w];
				} else {
					line = candidate;
				}
			}
			result.Append(line);
		}
		return result.ToString();
	}

// TRANSLITERATION
	private static readonly string[] SERBIAN_CYRILLIC = new string[] {
		"А","Б","В","Г","Д","Ђ","Е","Ж","З","И","Ј","К","Л","Љ","М","Н","Њ","О","П","Р","С","Т","Ћ","У","Ф","Х","Ц","Ч","Џ","Ш",
		"а","б","в","г","д","ђ","е","ж","з","и","ј","к","л","љ","м","н","њ","о","п","р","с","т","ћ","у","ф","х","ц","ч","џ","ш"
	};
	private static readonly string[] SERBIAN_LATIN = new string[] {
		"A","B","V","G","D","Đ","E","Ž","Z","I","J","K","L","Lj","M","N","Nj","O","P","R","S","T","Ć","U","F","H","C","Č","Dž","Š",
		"a","b","v","g","d","đ","e","ž","z","i","j","k","l","lj","m","n","nj","o","p","r","s","t","ć","u","f","h","c","č","dž","š"
	};

	/// <summary>
	/// Serbian Cyrillic letters to their Latin spelling; other characters are kept.
	/// </summary>
	public static string SerbianCyrillicToLatin(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++) {
			int index = Array.IndexOf(SERBIAN_CYRILLIC, text[i].ToString());
			if (index > -1) result.Append(SERBIAN_LATIN[index]); else result.Append(text[i]);
		}
		return result.ToString();
	}

	/// <summary>
	/// Accented letters to their plain ASCII letters (for file names in URLs).
	/// </summary>
	public static string SpecialCharactersToASCII(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		string decomposed = text.Normalize(NormalizationForm.FormD);
		StringBuilder result = new StringBuilder(decomposed.Length);
		for (int i = 0; i < decomposed.Length; i++) {
			if (CharUnicodeInfo.GetUnicodeCategory(decomposed[i]) != UnicodeCategory.NonSpacingMark) result.Append(decomposed[i]);
		}
		return result.ToString().Normalize(NormalizationForm.FormC);
	}

// STRINGS FOR HAND-WRITTEN JSON
	/// <summary>
	/// Escapes quote marks so the text can stand inside a JSON string.
	/// </summary>
	public static string ReplaceQuoteMarks(string text) {
		if (text == null) return string.Empty;
		return text.Replace("\"", "\\\"");
	}

	/// <summary>
	/// Exchanges angle and square brackets ("&lt;b&gt;" becomes "[b]" and back).
	/// </summary>
	public static string SwapBrackets(string text) {
		if (text == null) return text;
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++) {
			switch (text[i]) {
			case '<': result.Append('['); break;
			case '>': result.Append(']'); break;
			case '[': result.Append('<'); break;
			case ']': result.Append('>'); break;
			default: result.Append(text[i]); break;
			}
		}
		return result.ToString();
	}

	public static string EncodeBase64(string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
	}

// URLS
	/// <summary>
	/// Resolves the "." and ".." elements of a path or URL ("a/b/../c" becomes "a/c").
	/// </summary>
	public static string ApplyParentsInUrl(string url) {
		string prefix = string.Empty;
		int protocol = url.IndexOf("://");
		if (protocol > -1) {
			prefix = url.Substring(0, protocol + 3);
			url = url.Substring(protocol + 3);
		}
		string[] parts = url.Split('/');
		List<string> result = new List<string>();
		for (int i = 0; i < parts.Length; i++) {
			if (parts[i] == ".") continue;
			if (parts[i] == ".." && result.Count > 0 && result[result.Count - 1] != ".." && result[result.Count - 1] != string.Empty) {
				result.RemoveAt(result.Count - 1);
			} else if (parts[i] == ".." && result.Count == 1 && result[0] == string.Empty) {
				continue;
			} else {
				result.Add(parts[i]);
			}
		}
		return prefix + string.Join("/", result.ToArray());
	}

// COLOURS
	/// <summary>
	/// Colour as "RRGGBBAA" hexadecimal text.
	/// </summary>
	public static string ColorToHex(Color color) {
		Color32 c = color;
		return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
	}

	/// <summary>
	/// Colour from "RRGGBB" or "RRGGBBAA" hexadecimal text, with or without a leading "#".
	/// </summary>
	public static Color HexToColor(string hex) {
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(r, g, b, a);
	}
}
