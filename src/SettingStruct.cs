using UnityEngine;
using System;
using LitJson;

/// <summary>
/// A toggle state requested for a setting, identified by its group id and setting id.
/// </summary>
[System.Serializable]
public class PendingSettingsStruct {
	// Properties
	public string groupId;
	public string id;
	public bool state;
	
	public bool hasBeenSet;
	
	/***********************************************************
	 * Constructor
	 **/
	public PendingSettingsStruct(string _groupId, string _id, bool _state) {
		this.groupId = _groupId;
		this.id = _id;
		this.state = _state;
	} // End of Constructor
} // End of PendingSettingsStruct Class

/// <summary>
/// One settings entry. group is NonSerialized, so after deserialization it must be set again, as
/// SettingsGroupStruct.JsonToObject does.
/// </summary>
[System.Serializable]
public class SettingStruct {
	// Properties
	public string id;
	public SettingType type;
	public string text;
	public System.Object data;
	public Texture2D iconEnabled;
	public Texture2D iconDisabled;
	public Texture2D iconAdditional;
	public int order;
	public bool visible;
	public bool enabled;
	public bool state;
	public float sliderMin;
	public float sliderMax;
	public float sliderValue;
	public Rect rect;
	
	// Link to the group
	[NonSerialized]
	public SettingsGroupStruct group;
	
	/***********************************************************
	 * Constructor
	 **/
	public SettingStruct() {
		this.id		= string.Empty;
		this.type	= SettingType.None;
		this.text	= kConstants.STRING_TRIPLE_DOTS;
		this.enabled = true;
		
		// The nonzero default keeps the slider range non-empty when no JSON values set it.
		this.sliderMax = 1;		// defaults to 1
		
		this.rect	= kConstants.NULLRECT;
	} // End of Constructor
	
	/***********************************************************
	 * Method: JsonToObject
	 * Description: Sets properties from a JSON object
	 **/
	public virtual void JsonToObject(string _id, JsonData jsonData) {
		// Check
		if(jsonData != null) {
			// If a key is missing the error is logged and later fields keep their defaults, so
			// visible can stay false.
			try {
				// Convert
				this.id		= _id;
				// Any type string other than slider maps to Toggle, so unknown types never stay
				// None.
				this.type	= this.SettingTypeToEnum(kJson.JsonToString(jsonData["type"]));
				this.order 	= kJson.JsonToInt(jsonData["order"]);
				this.visible = kJson.JsonToBoolean(jsonData["visible"]);
				
				// Specific settings
				if(this.type == SettingType.Slider) {
					this.sliderMin = kJson.JsonToFloat(jsonData["sliderMin"]);
					this.sliderMax = kJson.JsonToFloat(jsonData["sliderMax"]);
					this.sliderValue = kJson.JsonToFloat(jsonData["sliderValue"]);
				} else if(this.type == SettingType.Toggle) {
					// Toggle Images
					this.LoadIcons();
				}

				// Verify Minimum Version
				if(kJson.JsonContainsKey(jsonData, "minVersion")) {
					// GET INFO
					string minimumVersion = kJson.JsonToString(jsonData["minVersion"]);
					VersionInfoStruct currentVersion = kService.self.GetVersionInfo();
										
					// CHECK
					if(currentVersion.CompareTo(minimumVersion) < 0)
						this.enabled = false;
				}
			} catch(System.Exception) {
				Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE);
			}
		}
	} // End of Method: JsonToObject
	
	/***********************************************************
	 * Method: SetText
	 * Description: Sets this setting's new text
	 **/
	public virtual void SetText(string _text, int contentWidth) {
		// Initialize
		bool textOk	= !kUtils.StringEmpty(_text);
		
		// Convert
		if(kService.data.IsRightToLeft() && textOk)
			_text = kConverter.TextToRTL(_text);

		// Set
		this.text = _text;
		this.ResetRect();
	} // End of Method: SetText
	
	/***********************************************************
	 * Method: SetVisible
	 * Description: Sets this setting's visibility to the desired value
	 **/
	public virtual void SetVisible(bool _visible) {
		// A setting can only be shown while it is enabled, so a version-disabled setting stays
		// hidden.
		this.visible = _visible ? this.enabled : _visible;
		this.ResetRect();
	} // End of Method: SetVisible
	
	/***********************************************************
	 * Method: SetState
	 * Description: Sets this setting's state to the desired value
	 **/
	public virtual void SetState(bool _state) {
		this.state = _state;
		this.ResetRect();
	} // End of Method: SetState
	
	/***********************************************************
	 * Method: SetAdditionalIcon
	 * Description: Sets this setting's new additional icon
	 **/
	public virtual void SetAdditionalIcon(Texture2D _icon) {
		this.iconAdditional = _icon;
		this.ResetRect();
	} // End of Method: SetAdditionalIcon
	
	/***********************************************************
	 * Method: SetSliderValue
	 * Description: Sets this setting's new slider value, given
	 * 				the minimum and maximum range
	 **/
	public virtual void SetSliderValue(float _value, float _minimum, float _maximum) {
		// Verify Type
		if(this.type == SettingType.Slider){
			this.sliderValue = _value;
			this.sliderMin = _minimum;
			this.sliderMax = _maximum;	
		}
	} // End of Method: SetSliderValue
		
	/***********************************************************
	 * Method: SetSliderValue
	 * Description: Sets this setting's new slider value
	 **/
	public virtual void SetSliderValue(float _value) {
		// Verify Type and range
		if(this.type == SettingType.Slider)
			this.sliderValue = _value;
	} // End of Method: SetSliderValue
	
	/***********************************************************
	 * Method: SetRect
	 * Description: Sets this menu's rect position
	 **/
	public virtual void SetRect(Rect _rect) {
		this.rect = _rect;
	} // End of Method: SetRect
	
	/***********************************************************
	 * Method: ResetRect
	 * Description: Resets this setting's rect position
	 **/
	public virtual void ResetRect() {
		this.rect = kConstants.NULLRECT;
	} // End of Method: ResetRect
	
	/***********************************************************
	 * Method: SetDefaultIcons
	 * Description: Loads the default icons
	 **/
	public virtual void SetDefaultIcons() {
		// LOAD ICONS
		this.LoadIcons();
	} // End of Method: SetDefaultIcons
	
	/***********************************************************
	 * Method: ReloadIcons
	 * Description: Reloads the icons
	 **/
	public virtual void ReloadIcons() {
		// LOAD ICONS
		this.LoadIcons();
	} // End of Method: ReloadIcons
	
	/***********************************************************
	 * Method: SettingTypeToEnum
	 * Description: Convert the setting type string to enumeration
	 **/
	private SettingType SettingTypeToEnum(string typeString) {
		// Initialize
		SettingType type = SettingType.None;
		string tempTypeString = typeString.Trim().ToLower();
		
		// Convert
		if(tempTypeString == kConstants.SETTING_TYPE_TOGGLE) {
			type = SettingType.Toggle;
		} else if(tempTypeString == kConstants.SETTING_TYPE_SLIDER) {
			type = SettingType.Slider;
		} else
			type = SettingType.Toggle;
		
		// End
		return type;
	} // End of Method: SettingTypeToEnum
	
	/***********************************************************
	 * Method: LoadIcons
	 * Description: Loads the icons for this setting
	 * Steps to load the icons:
	 * 		Change to the new skin directories
	 * 		Make sure the assets are img_setting_NAME_on.png
	 * 		and img_setting_NAME_off.png
	 **/
	private void LoadIcons() {
		// Initialize
		try {
			string prefix = string.Empty;
			SkinStruct skin = kSkinManager.skin;
			string naratedSuffix = string.Empty;
			
			// Reference language
			if(id.IndexOf(kConstants.SETTING_PREFIX_LANGUAGES) > -1) {
				// Get Language Id
				string languageId = id.Replace(kConstants.SETTING_PREFIX_LANGUAGES, string.Empty);
				
				// Has Narration
				if(k.audioListener.HasNarration(languageId))
					naratedSuffix = " " + kConstants.SETTING_TOGGLE_IMAGE_NARRATED;
			}
			
			// Change to Developent, NEW SKIN
			if (kService.skinManager.developmentSkin) {
				// Development skins load from Resources and always use the narrated disabled icon
				// name. Other skins fall back to the plain disabled icon when no narrated icon
				// exists.
				prefix =  kConstants.SKIN_GUI_SETTINGS + "/" + kService.skinManager.developmentSkinPrefix + kConstants.SETTING_TOGGLE_IMAGE_PREFIX;
				this.iconDisabled	= Resources.Load(prefix + " " + kConstants.DISABLED + naratedSuffix, typeof(Texture2D)) as Texture2D;
				this.iconEnabled	= Resources.Load(prefix + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
			} else {
				prefix = skin.prefix + kConstants.SETTING_TOGGLE_IMAGE_PREFIX;
				this.iconDisabled	= k.skinManager.LoadAsset(prefix + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
				
				// Check narrated icon
				Texture2D iconNarrated = k.skinManager.LoadAsset(prefix + " " + kConstants.DISABLED + naratedSuffix, typeof(Texture2D)) as Texture2D;
				if(naratedSuffix != string.Empty && iconNarrated)
					this.iconDisabled = iconNarrated;
				
				this.iconEnabled	= k.skinManager.LoadAsset(prefix + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
			}
		} catch(Exception) {}
	} // End of Method: LoadIcons
	
	/***********************************************************
	 * Method: CheckResources
	 * Description: Checks this setting's icons and text against its group
	 **/
	public virtual void CheckResources() {
		// CHECK
		this.CheckResources(this.group);
	} // End of Method: CheckResources
	
	/***********************************************************
	 * Method: CheckResources
	 * Description: Requests missing icons and texts from the settings page
	 **/
	public virtual void CheckResources(SettingsGroupStruct group) {
		// Check
		if(this.type == SettingType.Toggle && group != null) {
			// True when there is no additional icon and the group is the languages group, which
			// forces an icon update.
			bool forceIconUpdate = !this.iconAdditional;
			if(forceIconUpdate)
				forceIconUpdate = kUtils.StringsEqual(group.id, kConstants.SETTING_GROUP_ID_LANGUAGES, true);
			
			// Texture DISABLED
			if(!this.iconDisabled || !this.iconEnabled || forceIconUpdate)
				if(group.settingsPage)
					group.settingsPage.UpdateIcons(this);
			
			// Text
			if(this.text == kConstants.STRING_TRIPLE_DOTS)
				if(group.settingsPage)
					group.settingsPage.UpdateTexts(this);
		} // End of Toggle check
	} // End of Method: CheckResources
} // End of SettingStruct Class
