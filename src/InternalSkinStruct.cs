using UnityEngine;
using System;

/// <summary>
/// One skin loaded by InternalSkinManager: its GUI skins for both text directions, fonts and
/// settings file.
/// </summary>
[Serializable]
public class InternalSkinStruct {
	public string skinId = string.Empty;
	public GUISkin skinLTR;
	public GUISkin skinRTL;
	public Font fontRegular;
	public Font fontBold;
	public TextAsset settingsDataString;
}
