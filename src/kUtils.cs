using UnityEngine;
using System;
using System.Text;

/// <summary>
/// String, path, array and screen helpers used all over the service.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/Utils")]
public class kUtils : MonoBehaviour {

// STRINGS
	public static bool StringEmpty(string s) {
		return string.IsNullOrEmpty(s);
	}

	/// <summary>
	/// Ignores case: language ids are compared both lowercased ("sr_la") and with the region uppercased ("sr_LA").
	/// </summary>
	public static bool StringsEqual(string a, string b) {
		return StringsEqual(a, b, true);
	}

	public static bool StringsEqual(string a, string b, bool ignoreCase) {
		return string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
	}

	public static bool StringContains(string s, string part, bool ignoreCase) {
		if (s == null || part == null) return false;
		return s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) > -1;
	}

	public static string RemoveNewlines(string s) {
		if (s == null) return s;
		return s.Replace("\r", string.Empty).Replace("\n", " ");
	}

	/// <summary>
	/// Number of lines in the text; 0 for an empty text.
	/// </summary>
	public static int GetLineCount(string s) {
		if (string.IsNullOrEmpty(s)) return 0;
		int count = 1;
		for (int i = 0; i < s.Length; i++) if (s[i] == '\n') count++;
		return count;
	}

	/// <summary>
	/// Shortens the text with trailing dots until it fits in the width with the style.
	/// </summary>
	public static string EllipsizeString(string text, float width, GUIStyle style) {
		if (text == null || style.CalcSize(new GUIContent(text)).x <= width) return text;
		for (int length = text.Length - 1; length > 0; length--) {
			string shortText = text.Substring(0, length).TrimEnd() + kConstants.STRING_TRIPLE_DOTS;
			if (style.CalcSize(new GUIContent(shortText)).x <= width) return shortText;
		}
		return kConstants.STRING_TRIPLE_DOTS;
	}

	public static void CopyTextToClipboard(string text) {
		GUIUtility.systemCopyBuffer = text;
	}

// PATHS AND URLS
	public static bool HasProtocol(string path) {
		return path != null && path.IndexOf("://") > -1;
	}

	/// <summary>
	/// Extension of the last path element without the dot (query strings ignored); empty if none.
	/// </summary>
	public static string ExtractExtension(string path) {
		string name = ExtractFileName(path);
		int dot = name.LastIndexOf('.');
		return dot > -1 ? name.Substring(dot + 1) : string.Empty;
	}

	public static bool HasExtension(string path) {
		return ExtractExtension(path).Length > 0;
	}

	/// <summary>
	/// Last element of a path or URL, without its query string.
	/// </summary>
	public static string ExtractFileName(string path) {
		if (path == null) return string.Empty;
		int query = path.IndexOf('?');
		if (query > -1) path = path.Substring(0, query);
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// The path without the extension of its last element.
	/// </summary>
	public static string ExtractName(string path) {
		if (path == null) return string.Empty;
		int dot = path.LastIndexOf('.');
		if (dot > path.LastIndexOf('/')) return path.Substring(0, dot);
		return path;
	}

	/// <summary>
	/// "category/subcategory" of a project path ending in category/subcategory/project; empty when
	/// the path is shorter.
	/// </summary>
	public static string GetCategoriesFromPath(string path) {
		if (string.IsNullOrEmpty(path)) return string.Empty;
		int query = path.IndexOf('?');
		if (query > -1) path = path.Substring(0, query);
		int protocol = path.IndexOf("://");
		if (protocol > -1) path = path.Substring(protocol + 3);
		string[] parts = path.Trim('/').Split('/');
		if (parts.Length < 3) return string.Empty;
		return parts[parts.Length - 3] + "/" + parts[parts.Length - 2];
	}

	/// <summary>
	/// The same URL with the other of http and https.
	/// </summary>
	public virtual string GetAlternativeProtocolURL(string url) {
		if (url.StartsWith("https://")) return "http://" + url.Substring(8);
		if (url.StartsWith("http://")) return "https://" + url.Substring(7);
		return url;
	}

// NUMBERS
	public static float IncreaseByPercent(int value, int percent) {
		return value + value * percent / 100f;
	}

	/// <summary>
	/// Position of the value between min and max, from 0 to 1.
	/// </summary>
	public static float NormalizeMinMax(float value, float min, float max) {
		if (max == min) return 0f;
		return Mathf.Clamp01((value - min) / (max - min));
	}

// SCREEN (GUI y runs down, screen y runs up)
	public static float ReverseY(float y) {
		return Screen.height - y;
	}

	public static Vector2 ReverseY(Vector2 position) {
		return new Vector2(position.x, Screen.height - position.y);
	}

	public static Vector2 ReverseY(Vector3 position) {
		return new Vector2(position.x, Screen.height - position.y);
	}

// ARRAYS
	public static string[] RemoveItemFromArrayAtIndex(string[] array, int index) {
		string[] result = new string[array.Length - 1];
		Array.Copy(array, 0, result, 0, index);
		Array.Copy(array, index + 1, result, index, array.Length - index - 1);
		return result;
	}

	/// <summary>
	/// Sorts the array in place with the comparer (negative: first item comes first).
	/// </summary>
	public static void SelectionSort(object[] items, CompilerGenerated.ItemComparison compare) {
		for (int i = 0; i < items.Length - 1; i++) {
			int min = i;
			for (int j = i + 1; j < items.Length; j++) {
				if (compare(items[j], items[min]) < 0) min = j;
			}
			if (min != i) {
				object tmp = items[i];
				items[i] = items[min];
				items[min] = tmp;
			}
		}
	}
}
