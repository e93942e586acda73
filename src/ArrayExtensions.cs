/// <summary>
/// Array helpers called as extensions (priorityData.AddArrays(...)).
/// </summary>
public static class ArrayExtensions {

	/// <summary>
	/// Returns a new array holding first then second; neither input changes.
	/// </summary>
	public static T[] AddArrays<T>(this T[] first, T[] second) {
		T[] result = new T[first.Length + second.Length];
		first.CopyTo(result, 0);
		second.CopyTo(result, first.Length);
		return result;
	}
}
