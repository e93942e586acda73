/// <summary>
/// Kind of a setting on the settings page.
/// </summary>
public enum SettingType {
	None,
	Toggle,
	Slider
}
