using System;

/// <summary>
/// Maps a skin resource name (such as "(Flat) Skin LTR") to its Resources path.
/// </summary>
[Serializable]
public class InternalSkinResourcePathStruct {
	public string id = string.Empty;
	public string path = string.Empty;
}
