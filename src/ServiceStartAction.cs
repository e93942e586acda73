/// <summary>
/// Start: kService initializes itself in Start. Wait: a caller (the launcher) calls Initialize.
/// </summary>
public enum ServiceStartAction {
	Start,
	Wait
}
