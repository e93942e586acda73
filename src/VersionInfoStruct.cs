using System;


/// <summary>
/// A dotted version number ("1.1.36"). Versions compare part by part as numbers, so 1.1.36 is
/// above 1.1.4; a missing part counts as 0.
/// </summary>
[Serializable]
public class VersionInfoStruct {

	public string version;

	public VersionInfoStruct (string _version) {
		this.version = _version;
	}

	/// <summary>
	/// Negative if this version is below the other one, 0 if equal, positive if above.
	/// </summary>
	public virtual int CompareTo(string other) {
		int[] a = ToNumbers(version);
		int[] b = ToNumbers(other);
		for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
			int x = (i < a.Length) ? a[i] : 0;
			int y = (i < b.Length) ? b[i] : 0;
			if (x != y) return x.CompareTo(y);
		}
		return 0;
	}

	public override string ToString() {
		return version;
	}

	public static implicit operator string(VersionInfoStruct info) {
		return info.version;
	}

	/// <summary>
	/// A part that is not a number counts as 0.
	/// </summary>
	private static int[] ToNumbers(string text) {
		string[] parts = text.Split('.');
		int[] numbers = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			int n;
			numbers[i] = int.TryParse(parts[i], out n) ? n : 0;
		}
		return numbers;
	}
}
