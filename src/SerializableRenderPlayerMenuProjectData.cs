/*
 * Asset snapshot of a project's titles, languages, icons and keywords. Setup copies them from a
 * live project, and Apply does nothing.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class SerializableRenderPlayerMenuProjectData : ScriptableObject 
{
	public GUITextLanguageData[] titles = new GUITextLanguageData[0];
	public string[] languages = new string[0];
	public string[] icons = new string[0];
	public GUITextLanguageData[] keywords = new GUITextLanguageData[0];
	
	public virtual void Setup ( RenderPlayerMenuProjectData _object ) 
	{
		Setup(_object,false);
	}
	
	public virtual void Setup ( RenderPlayerMenuProjectData _object, bool destroySource ) 
	{
		// Array references are shared, not cloned. With destroySource, the source gets empty
		// arrays, leaving this asset as the only holder.
		titles = _object.titles;
		languages = _object.languages;
		icons = _object.icons;
		keywords = _object.keywords;
		
		if( destroySource )
		{
			_object.titles = new GUITextLanguageData[0];
			_object.languages = new string[0];
			_object.icons = new string[0];
			_object.keywords = new GUITextLanguageData[0];
		}
	}
	
	public virtual void Apply ( RenderPlayerMenuProjectData _object ) 
	{
	}
}
