/// <summary>
/// Quality levels PlatformDependentBehaviour matches: low 1, medium 3, high 5.
/// </summary>
public enum PlatformDependentBehaviourQuality {
	anyQuality,
	low,
	medium,
	high,
	mediumAndLow,
	mediumAndHigh
}
