using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;

/// <summary>
/// Only settingsPage is serialized. id, order, text, visibility and settings are rebuilt from JSON
/// on each load.
/// </summary>
[System.Serializable]
public class SettingsGroupStruct {
	// Properties
	[NonSerialized]
	public string id;
	[NonSerialized]
	public int order;
	[NonSerialized]
	public string text;
	[NonSerialized]
	public bool visible;
	[NonSerialized]
	public bool enabled;
	
	[NonSerialized]
	public SettingStruct[] settings;
	
	public kSettingsPage settingsPage;
	
	/********************************************************** 
	 * Constructor
	 **/
	public SettingsGroupStruct() {
		this.id		= string.Empty;
		this.text	= kConstants.STRING_TRIPLE_DOTS;
		this.enabled = true;
		this.settings		= new SettingStruct[0];
	} // End of Constructor
	
	/***********************************************************
	 * Method: JsonToObject
	 * Description: Sets properties from a JSON object
	 **/
	public virtual void JsonToObject(string _id, JsonData jsonData) {
		// Check
		if(jsonData != null) {
			try {
				// Convert
				this.id	= _id;
				this.order               = kJson.JsonToInt(jsonData["order"]);
				this.visible = kJson.JsonToBoolean(jsonData["visible"]);
				
				// Settings
				if(kJson.JsonContainsKey(jsonData, "settings")) {
					// Settings keep JSON key order. A failure partway keeps the settings already
					// added and stops before the version check.
					foreach (KeyValuePair<string, JsonData> jsonObject in jsonData["settings"]) {
						SettingStruct settingObject = new SettingStruct();
						settingObject.JsonToObject(jsonObject.Key, jsonObject.Value);
						settingObject.group = this;
						
						// Check
						this.settings = this.settings.Concat(new SettingStruct[] { settingObject }).ToArray();
					}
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
	 * Description: Sets this setting group's new text
	 **/
	public virtual void SetText(string _text, int contentWidth) {
		// Initialize
		bool textOk	= !kUtils.StringEmpty(_text);
		
		// Convert
		if(kService.data.IsRightToLeft() && textOk)
			_text = kConverter.TextToRTL(_text);

		// Set
		this.text = _text;
	} // End of Method: SetText
	
	/***********************************************************
	 * Method: SetVisible
	 * Description: Sets this group's visibility to the desired value
	 **/
	public virtual void SetVisible(bool _visible) {
		this.visible = _visible ? this.enabled : _visible;
	} // End of Method: SetVisible
	
	/***********************************************************
	 * Method: CheckResources
	 * Description: Requests missing texts and checks the settings' resources
	 **/
	public virtual void CheckResources() {
		// Text
		if(this.text == kConstants.STRING_TRIPLE_DOTS)
			if(settingsPage)
				settingsPage.UpdateTexts(this);
		
		// The group is passed explicitly, so this check works even if a setting's group link is
		// unset.
		for(int i=0; i<this.settings.Length; i++)
			this.settings[i].CheckResources(this);
	} // End of Method: CheckResources
} // End of SettingsGroupStruct Class
