using System;

/// <summary>
/// What kControl does by itself: select the start button from dbinit, and on a control button
/// click change the button state, the title and the info page; on an icon click change the icon
/// state.
/// </summary>
[Serializable]
public class AutomatedStruct {

	public bool startButton;
	public bool changeControlButtonState;
	public bool changeControlIconState;
	public bool changeTitle;
	public bool changeInfo;

	public AutomatedStruct () {
		this.startButton = true;
		this.changeControlButtonState = true;
		this.changeControlIconState = true;
		this.changeTitle = true;
		this.changeInfo = true;
	}
}
