/*
 * Serializable setting holders used as the field types of Text3DGlobalSettings. Each holder that
 * carries data pairs an overrideProperty flag with a single value whose name and type match a
 * Text3D field, such as hasTexture or XMLChildren1. Flag and value are plain fields with no logic.
 */
using UnityEngine;
using System;

[Serializable]
public class Text3DSettingHasTexture {
	
	public bool overrideProperty;
	/// <summary>
	/// Defaults to false, like Text3D.hasTexture, whereas TextSettingHasTexture defaults to true.
	/// </summary>
	public bool hasTexture;
	
}
[Serializable]
public class Text3DSettingLoadFromXML {
	
	public bool overrideProperty;
	public bool loadFromXML;
	
}
[Serializable]
public class Text3DSettingTextureColor {
	
	public bool overrideProperty;
	/// <summary>
	/// Same default as Text3D.textureColor: mid grey at half alpha, 0.5 on every channel.
	/// </summary>
	public Color textureColor = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	
}
[Serializable]
public class Text3DSettingTextureSettings {
	
	public bool overrideProperty;
	/// <summary>
	/// Has no initializer, so it holds whatever the serializer or inspector assigns.
	/// </summary>
	public TextureSettings textureSettings;
	
}
[Serializable]
public class Text3DSettingXMLChildren1 {
	
	public bool overrideProperty;
	public int XMLChildren1;
	
}
// The other settings types of Text3DGlobalSettings: nothing reads their values.
[Serializable]
public class Text3DSettingAnchor {
}
[Serializable]
public class Text3DSettingAlignment {
}
[Serializable]
public class Text3DSettingBendValue {
}
[Serializable]
public class Text3DSettingCharacterSize {
}
[Serializable]
public class Text3DSettingExcludedFrom {
}
[Serializable]
public class Text3DSettingFadeDistance {
}
[Serializable]
public class Text3DSettingFacing {
}
[Serializable]
public class Text3DSettingFacingParented {
}
[Serializable]
public class Text3DSettingFacingYAxisOnly {
}
[Serializable]
public class Text3DSettingFacingUpdateIn {
}
[Serializable]
public class Text3DSettingFontSize {
}
[Serializable]
public class Text3DSettingFontStyle {
}
[Serializable]
public class Text3DSettingHint {
}
[Serializable]
public class Text3DSettingHintMaxWidth {
}
[Serializable]
public class Text3DSettingHintUptime {
}
[Serializable]
public class Text3DSettingIsTrigger {
}
[Serializable]
public class Text3DSettingLineSpacing {
}
[Serializable]
public class Text3DSettingTextColor {
}
[Serializable]
public class Text3DSettingShadow {
}
[Serializable]
public class Text3DSettingShadowColor {
}
[Serializable]
public class Text3DSettingShadowOffset {
}
[Serializable]
public class Text3DSettingTranslatable {
}
[Serializable]
public class Text3DSettingVisible {
}
