using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class InternalSkinManager : MonoBehaviour
{
/// <summary>
/// Each entry is shared by reference, so assets assigned while LoadSkin runs become visible through
/// this array as they arrive.
/// </summary>
public InternalSkinStruct[] skins = new InternalSkinStruct[0]; //List of currently loaded skins.
public InternalSkinResourcePathStruct[] skinResourcePathDatas = new InternalSkinResourcePathStruct[0];
public string[] resourcePathsToLoad = new string[]{"/Development/Resources/"};

[Space(10)]
public string fontRegularPathNameTemplate = "(skinId) Font Regular";
public string fontBoldPathNameTemplate = "(skinId) Font Bold";
public string skinLTRPathNameTemplate = "(skinId) Skin LTR";
public string skinRTLPathNameTemplate = "(skinId) Skin RTL";
public string settingsPathNameTemplate = "(skinId) Settings";

private Dictionary<string,string> skinResourcePaths = new Dictionary<string,string>();

public virtual void Awake()
{
	//First we create data dictionary.
	int i = 0;
	string id = null;
	for (i = 0; i < skinResourcePathDatas.Length; i++)
	{
		// Keys are lowercased so the lookup in GetResourcePathName is case-insensitive. A later
		// entry with the same id replaces an earlier one.
		id = skinResourcePathDatas[i].id.ToLower();
		if (skinResourcePaths.ContainsKey(id))
			skinResourcePaths[id] = skinResourcePathDatas[i].path;
		else
			skinResourcePaths.Add(id, skinResourcePathDatas[i].path);
	}
}

//System intenal loading method. Cares about creating path name from templates and skin Id.
//It does also care about storing loaded skins to the internal list.
public virtual IEnumerator LoadSkin(string skinId)
{
	//Let's check if skin wasn't already loaded
	if(GetSkin(skinId) == null)
	{
		//Yep. We have to load skin.
		InternalSkinStruct skin = new InternalSkinStruct(); //We create skin.
		ResourceRequest resource = null; //We will use it for all requests.
		skin.skinId = skinId;
		// The skin is registered before the first yield so that a second LoadSkin for the same id,
		// started during loading, finds it and does not load it twice.
		skins = skins.Concat(new InternalSkinStruct[]{skin}).ToArray(); //We add skin to list, so we know that it is already loaded.
		
		//Skin (LTR)
		resource = Resources.LoadAsync(GetResourcePathName(GetTemplateName(skinLTRPathNameTemplate, skinId)), typeof(GUISkin));
		// A skin's assets load one after another. A failed or missing asset leaves its field unset
		// rather than stopping the load.
		yield return resource;
		if (resource.isDone	&& resource.asset)
			skin.skinLTR = resource.asset as GUISkin;
		
		//Skin (RTL)
		resource = Resources.LoadAsync(GetResourcePathName(GetTemplateName(skinRTLPathNameTemplate, skinId)), typeof(GUISkin));
		yield return resource;
		if (resource.isDone	&& resource.asset)
			skin.skinRTL = resource.asset as GUISkin;
		
		//Font (Regular)
		resource = Resources.LoadAsync(GetResourcePathName(GetTemplateName(fontRegularPathNameTemplate, skinId)), typeof(Font));
		yield return resource;
		if (resource.isDone	&& resource.asset)
			skin.fontRegular = resource.asset as Font;
		
		//Font (Bold)
		resource = Resources.LoadAsync(GetResourcePathName(GetTemplateName(fontBoldPathNameTemplate, skinId)), typeof(Font));
		yield return resource;
		if (resource.isDone	&& resource.asset)
			skin.fontBold = resource.asset as Font;
		
		//Settings file
		skin.settingsDataString = Resources.Load(GetResourcePathName(GetTemplateName(settingsPathNameTemplate, skinId)), typeof(TextAsset)) as TextAsset;
	}
}

//This method returns an InternalSkinStruct for given skinId.
public virtual InternalSkinStruct GetSkin(string skinId)
{
	int i = 0;
	for (i = 0; i < skins.Length; i++)
	{
		// This comparison is case-sensitive, unlike the path lookup.
		if (skins[i].skinId == skinId)
			return skins[i];
	}
	return null;
}

//Looks up the resource path mapped to the given name.
public virtual string GetResourcePathName(string name)
{
	string n = name.ToLower();
	// Names with no mapping return String.Empty.
	return skinResourcePaths.ContainsKey(n) ? skinResourcePaths[n] : String.Empty;
}

//Helper method to synchronise file name with skinId.
public virtual string GetTemplateName(string template, string skinId)
{
	// With skinId "dark", "(skinId) Font Regular" becomes "(dark) Font Regular". The parentheses
	// stay in, and the match is case-sensitive.
	return template.Replace("skinId", skinId);
}
}
