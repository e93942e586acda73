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
