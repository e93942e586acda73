using System;

/// <summary>
/// A camera switch the logic queued while a camera transition was running.
/// </summary>
[Serializable]
public class PendingLogicCameraSwitchStruct {
	public string cameraName;
	public float delay;

	public PendingLogicCameraSwitchStruct(string _cameraName, float _delay) {
		cameraName = _cameraName;
		delay = _delay;
	}
}
