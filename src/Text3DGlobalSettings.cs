/*
 * A component that gathers one setting holder per 3D text property. The values are serialized
 * fields only, since Awake, Update and Main are empty. Most holder types come from Settings3D.cs,
 * but hintShowWhenAnimated reuses TextSettingHintShowWhenAnimated, whose bool defaults to true.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Accessories/Dummy/Text3DGlobalSettings")]
public class Text3DGlobalSettings : MonoBehaviour {
	
	/// <summary>
	/// Besides hintShowWhenAnimated, only hasTexture, loadFromXML, textureColor, textureSettings
	/// and XMLChildren1 hold values; the other holder types are empty classes.
	/// </summary>
	public Text3DSettingAnchor anchor;
	public Text3DSettingAlignment alignment;
	public Text3DSettingBendValue bendValue;
	public Text3DSettingCharacterSize characterSize;
	public Text3DSettingExcludedFrom excludedFrom;
	public Text3DSettingFadeDistance fadeDistance;
	public Text3DSettingFacing facing;
	public Text3DSettingFacingParented facingParented;
	public Text3DSettingFacingYAxisOnly facingYAxisOnly;
	public Text3DSettingFacingUpdateIn facingUpdateIn;
	public Text3DSettingFontSize fontSize;
	public Text3DSettingFontStyle fontStyle;
	public Text3DSettingHasTexture hasTexture;
	public Text3DSettingHint hint;
	public Text3DSettingHintMaxWidth hintMaxWidth;
	public TextSettingHintShowWhenAnimated hintShowWhenAnimated;
	public Text3DSettingHintUptime hintUptime;
	public Text3DSettingIsTrigger isTrigger;
	public Text3DSettingLineSpacing lineSpacing;
	public Text3DSettingLoadFromXML loadFromXML;
	public Text3DSettingTextColor textColor;
	public Text3DSettingTextureColor textureColor;
	public Text3DSettingTextureSettings textureSettings;
	public Text3DSettingShadow shadow;
	public Text3DSettingShadowColor shadowColor;
	public Text3DSettingShadowOffset shadowOffset;
	public Text3DSettingTranslatable translatable;
	public Text3DSettingVisible visible;
	public Text3DSettingXMLChildren1 XMLChildren1;
	
	public virtual void Awake() {
	}

	public virtual void Update() {
	}
	
	public virtual void Main() { }
}
