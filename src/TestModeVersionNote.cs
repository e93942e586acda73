using System;

/// <summary>
/// A version line shown by the test mode, one per owner.
/// </summary>
[Serializable]
public class TestModeVersionNote {

	public object owner;
	public string name;
	public string version;

	public TestModeVersionNote (object _owner, string _name, string _version) {
		this.owner = _owner;
		this.name = _name;
		this.version = _version;
	}
}
