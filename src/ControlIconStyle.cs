/// <summary>
/// The kinds of control icon: the VR (stereo) switch, the add-task and the give-task (board game)
/// icons.
/// </summary>
public enum ControlIconStyle {
	VR,
	AddTask,
	GiveTask
}
