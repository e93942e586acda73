/*
 * Serializable setting holders for text, plus the TextGlobalSettings component that owns one of
 * each. Each holder pairs an overrideProperty flag with one value, and most values get a default
 * from their initializer. The component's Awake, Update and Main are empty, so the values are only
 * stored and serialized here. Text3DGlobalSettings also uses TextSettingHintShowWhenAnimated.
 */
using System;
using UnityEngine;

[Serializable]
public class TextSettingAlignment {

	public bool overrideProperty;
	public TextAlignment alignment = TextAlignment.Center;

}
[Serializable]
public class TextSettingExcludedFrom {

	public bool overrideProperty;
	public TextModeExclusion excludedFrom = TextModeExclusion.None;

}
[Serializable]
public class TextSettingFadeDistance {

	public bool overrideProperty;
	public FadeDistance fadeDistance;

}
[Serializable]
public class TextSettingFadeSpeed {

	public bool overrideProperty;
	/// <summary>
	/// The default fade speed is 4.
	/// </summary>
	public float fadeSpeed = 4f;

}
[Serializable]
public class TextSettingFontSize {

	public bool overrideProperty;
	/// <summary>
	/// The default font size is 22.
	/// </summary>
	public int fontSize = 22;

}
[Serializable]
public class TextSettingFontStyle {

	public bool overrideProperty;
	public FontStyle fontStyle = FontStyle.Normal;

}
[Serializable]
public class TextSettingFixed {

	public bool overrideProperty;
	/// <summary>
	/// The @ prefix lets the C# keyword fixed serve as a field name; it defaults to false.
	/// </summary>
	public bool @fixed;

}
[Serializable]
public class TextSettingFixedHorzAlign {

	public bool overrideProperty;
	/// <summary>
	/// Fixed text defaults to the top-left corner, Left here and Top in TextSettingFixedVertAlign,
	/// with a zero offset.
	/// </summary>
	public HorzAlign fixedHorzAlign = HorzAlign.Left;

}
[Serializable]
public class TextSettingFixedVertAlign {

	public bool overrideProperty;
	public VertAlign fixedVertAlign = VertAlign.Top;

}
[Serializable]
public class TextSettingFixedOffset {

	public bool overrideProperty;
	public Vector2 fixedOffset = Vector2.zero;

}
[Serializable]
public class TextSettingHint {

	public bool overrideProperty;
	public string hint = String.Empty;

}
[Serializable]
public class TextSettingHintMaxWidth {

	public bool overrideProperty;
	/// <summary>
	/// Same default width, 350, as Text3D.hintMaxWidth.
	/// </summary>
	public float hintMaxWidth = 350;

}
[Serializable]
public class TextSettingHintShowWhenAnimated {

	public bool overrideProperty;
	public bool hintShowWhenAnimated = true;

}
[Serializable]
public class TextSettingHintUptime {

	public bool overrideProperty;
	public float hintUptime;

}
[Serializable]
public class TextSettingHasTexture {

	public bool overrideProperty;
	/// <summary>
	/// Defaults to true, unlike Text3DSettingHasTexture and Text3D.hasTexture, which default to
	/// false.
	/// </summary>
	public bool hasTexture = true;

}
[Serializable]
public class TextSettingOffset {

	public bool overrideProperty;
	public float offset;

}
[Serializable]
public class TextSettingPadding {

	public bool overrideProperty;
	/// <summary>
	/// Passes 8, 8, 8 and 9 to the TextPadding constructor, so the fourth value differs from the
	/// other three.
	/// </summary>
	public TextPadding padding = new TextPadding( 8, 8, 8, 9 );

}
[Serializable]
public class TextSettingTextColor {

	public bool overrideProperty;
	/// <summary>
	/// Opaque white, the same as Text3D.textColor's default of Color.white.
	/// </summary>
	public Color textColor = new Color( 1, 1, 1, 1 );

}
[Serializable]
public class TextSettingTexture {

	public bool overrideProperty;
	/// <summary>
	/// Has no initializer, so this texture holder and the two after it stay null until a texture is
	/// assigned.
	/// </summary>
	public Texture2D texture;
}
[Serializable]
public class TextSettingTextureSelectedNormal {

	public bool overrideProperty;
	public Texture2D textureSelectedNormal;
}
[Serializable]
public class TextSettingTextureSelectedWrong {

	public bool overrideProperty;
	public Texture2D textureSelectedWrong;
}
[Serializable]
public class TextSettingTextureColor {

	public bool overrideProperty;
	public Color textureColor = new Color( 0.5f, 0.5f, 0.5f, 0.5f );

}
[Serializable]
public class TextSettingTranslatable {

	public bool overrideProperty;
	public bool translatable = true;

}

[Serializable]
public class TextSettingVisibilityObject {

	public bool overrideProperty;
	/// <summary>
	/// Has no default object, while visibilityPoint below defaults to the origin.
	/// </summary>
	public Transform visibilityObject;

}

[Serializable]
public class TextSettingVisibilityPoint {

	public bool overrideProperty;
	public Vector3 visibilityPoint = Vector3.zero;

}

[Serializable]
public class TextSettingVisible {

	public bool overrideProperty;
	public bool visible = true;

}
[Serializable]
public class TextSettingXMLChildren1 {

	public bool overrideProperty;
	public int XMLChildren1;

}
[Serializable]
[AddComponentMenu("Accessories/Dummy/TextGlobalSettings")]
public class TextGlobalSettings : MonoBehaviour {
		
	public TextSettingAlignment alignment;
	public TextSettingExcludedFrom excludedFrom;
	public TextSettingFadeDistance fadeDistance;
	public TextSettingFadeSpeed fadeSpeed;
	public TextSettingFontSize fontSize;
	public TextSettingFontStyle fontStyle;
	/// <summary>
	/// Uses the same @ escape as TextSettingFixed because fixed is a C# keyword.
	/// </summary>
	public TextSettingFixed @fixed;
	public TextSettingFixedHorzAlign fixedHorzAlign;
	public TextSettingFixedVertAlign fixedVertAlign;
	public TextSettingFixedOffset fixedOffset;
	public TextSettingHasTexture hasTexture;
	public TextSettingHint hint;
	public TextSettingHintMaxWidth hintMaxWidth;
	public TextSettingHintShowWhenAnimated hintShowWhenAnimated;
	public TextSettingHintUptime hintUptime;
	public TextSettingOffset offset;
	public TextSettingPadding padding;
	public TextSettingTextColor textColor;
	public TextSettingTexture texture;
	public TextSettingTextureSelectedNormal textureSelectedNormal;
	public TextSettingTextureSelectedWrong textureSelectedWrong;
	public TextSettingTextureColor textureColor;
	public TextSettingTranslatable translatable;
	public TextSettingVisibilityObject visibilityObject;
	public TextSettingVisibilityPoint visibilityPoint;
	public TextSettingVisible visible;
	public TextSettingXMLChildren1 XMLChildren1;

	public virtual void Awake() {
	}

	public virtual void Update() {
	}
	
	public virtual void Main() { }
}
