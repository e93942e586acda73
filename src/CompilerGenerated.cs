/// <summary>
/// Holder of the delegate types the UnityScript compiler generated for closures.
/// </summary>
public static class CompilerGenerated {
	/// <summary>
	/// Comparer of two items: negative, zero or positive as the first sorts before, with or after
	/// the second (used by kUtils.SelectionSort for the tool buttons).
	/// </summary>
	public delegate int ItemComparison(object item1, object item2);
}
