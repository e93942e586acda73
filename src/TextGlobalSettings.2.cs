using System;
using UnityEngine;

/// <summary>
/// Scene-wide override holder for plain text labels; it only stores wrappers, and its lifecycle
/// methods do nothing.
/// </summary>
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
	/// The @ prefix lets the field use the keyword name fixed.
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
	/// <summary>
	/// Texture wrappers hold asset references, so turning an override on with no texture set means
	/// an override with a null texture.
	/// </summary>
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
