using UnityEngine;
using System;

/// <summary>
/// Each setting wrapper pairs a value with overrideProperty, and only wrappers with
/// overrideProperty set are meant to replace the label's own value.
/// </summary>
[Serializable]
public class Text3DSettingHasTexture {
	
	public bool overrideProperty;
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
	public Color textureColor = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	
}
[Serializable]
public class Text3DSettingTextureSettings {
	
	public bool overrideProperty;
	public TextureSettings textureSettings;
	
}
[Serializable]
public class Text3DSettingXMLChildren1 {
	
	public bool overrideProperty;
	public int XMLChildren1;
	
}
[Serializable]
public class Text3DSettingAnchor {
	
	public bool overrideProperty;
	public TextAnchor anchor = TextAnchor.MiddleCenter;
	
}
[Serializable]
public class Text3DSettingAlignment {
	
	public bool overrideProperty;
	public TextAlignment alignment = TextAlignment.Center;
	
}
[Serializable]
public class Text3DSettingBendValue {
	
	public bool overrideProperty;
	public float bendValue = 0;
	
}
[Serializable]
public class Text3DSettingCharacterSize {
	
	public bool overrideProperty;
	public float characterSize = 1;
	
}
[Serializable]
public class Text3DSettingExcludedFrom {
	
	public bool overrideProperty;
	public TextModeExclusion excludedFrom = TextModeExclusion.None;
	
}
[Serializable]
public class Text3DSettingFadeDistance {
	
	public bool overrideProperty;
	public FadeDistance3D fadeDistance;
	
}
[Serializable]
public class Text3DSettingFacing {
	
	public bool overrideProperty;
	public bool facing;
	
}
[Serializable]
public class Text3DSettingFacingParented {
	
	public bool overrideProperty;
	public bool facingParented;
	
}
[Serializable]
public class Text3DSettingFacingYAxisOnly {
	
	public bool overrideProperty;
	public bool facingYAxisOnly;
	
}
[Serializable]
public class Text3DSettingFacingUpdateIn {
	
	public bool overrideProperty;
	public UpdateIn facingUpdateIn = UpdateIn.Update;
	
}
[Serializable]
public class Text3DSettingFontSize {
	
	public bool overrideProperty;
	public int fontSize = 22;
	
}
[Serializable]
public class Text3DSettingFontStyle {
	
	public bool overrideProperty;
	public FontStyle fontStyle = FontStyle.Normal;
	
}
[Serializable]
public class Text3DSettingHint {
	
	public bool overrideProperty;
	public string hint = String.Empty;
	
}
[Serializable]
public class Text3DSettingHintMaxWidth {
	
	public bool overrideProperty;
	public float hintMaxWidth = 350;
	
}
[Serializable]
public class Text3DSettingHintUptime {
	
	public bool overrideProperty;
	public float hintUptime;
	
}
[Serializable]
public class Text3DSettingIsTrigger {
	
	public bool overrideProperty;
	public bool isTrigger;
	
}
[Serializable]
public class Text3DSettingLineSpacing {
	
	public bool overrideProperty;
	public float lineSpacing = 1;
	
}
[Serializable]
public class Text3DSettingTextColor {
	
	public bool overrideProperty;
	public Color textColor = Color.white;
	
}
[Serializable]
public class Text3DSettingShadow {
	
	public bool overrideProperty;
	public bool shadow;
	
}
[Serializable]
public class Text3DSettingShadowColor {
	
	public bool overrideProperty;
	public Color shadowColor = Color.black;
	
}
[Serializable]
public class Text3DSettingShadowOffset {
	
	public bool overrideProperty;
	public Vector3 shadowOffset = new Vector3( 0.4f, 0.4f, 0 );
	
}
[Serializable]
public class Text3DSettingTranslatable {
	
	public bool overrideProperty;
	public bool translatable = true;
	
}
[Serializable]
public class Text3DSettingVisible {
	
	public bool overrideProperty;
	public bool visible = true;
	
}
