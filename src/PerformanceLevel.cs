/// <summary>
/// Rendering performance level; cameras scale their shadow distance by it.
/// </summary>
public enum PerformanceLevel {
	Low,
	Medium,
	High
}
