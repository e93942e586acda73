/*
 * Menu sub-category holding per-language titles, its main category and its projects. Visibility
 * updates are passed to a data manager located by a scene-wide search. AddTitle and SetTitle keep
 * the displayed title in line with the titles array.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class RenderPlayerMenuSubCategoryData : RenderPlayerMenuData 
{
	public string id = "";
	
	public bool visible = false;
	
	public GUITextData title;
	public GUITextLanguageData[] titles = new GUITextLanguageData[0];
	public RenderPlayerMenuMainCategoryData mainCategory;
	public RenderPlayerMenuProjectData[] projects = new RenderPlayerMenuProjectData[0];
	
	public bool updateVisibility = false;
	
	private RenderPlayerMenuDataManager renderPlayerMenuDataManager;
	
	public override void Awake () 
	{
		base.Awake();
		
		// Takes any manager in the scene, unlike the ancestor search used by the synthetic
		// category class.
		renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)FindObjectOfType(typeof(RenderPlayerMenuDataManager));
	}
	
	public override void Start () 
	{
		base.Start();
	}
	
	public override void UpdateVisibility () 
	{
		// Needs both the manager and mainCategory to be set; the manager receives both ids.
		renderPlayerMenuDataManager.UpdateProjectVisibility(mainCategory.id,id);
	}
	
	public override void ResetText () 
	{
		SetTitle();
	}
	
	public override void AddTitle ( GUITextLanguageData _title ) 
	{
		for( var i = 0; i < titles.Length; i++ )
		{
			if( titles[i].id == _title.id ) 
			{
				titles[i] = _title;
				return;
			}
		}
		
		titles = AddArrays(titles,new GUITextLanguageData[]{_title});
	}
	
	public override void SetTitle ( int index ) 
	{
		// An out-of-range index leaves the title unchanged.
		if( index >= 0 && index < titles.Length )
			title = titles[index].label;
	}
	
	public override void SetTitle () 
	{
		SetTitle(kGlobals.languageId);
	}
	
	/// <summary>
	/// Takes the first title whose language matches langId; without one, the first title in "",
	/// then "en", then "hu".
	/// </summary>
	public override void SetTitle ( string langId ) 
	{
		var languages = new string[]{"","en","hu"};
		
		for( var j = 0; j < languages.Length; j++ )
		{
			for( var i = 0; i < titles.Length; i++ )
			{
				// In each pass, a title tagged langId and one tagged with that pass's fallback are
				// accepted alike, so the first such title in array order wins. In the first pass,
				// the fallback is the empty id.
				if( kUtils.StringsEqual(titles[i].id,langId) || kUtils.StringsEqual(titles[i].id,languages[j]) )
				{
					title.Set(titles[i].label);
					title.GetText();
					
					return;
				}
			}
		}
	}
	
	private static T[] AddArrays<T> ( T[] first, T[] second ) 
	{
		var result = new T[first.Length+second.Length];
		first.CopyTo(result,0);
		second.CopyTo(result,first.Length);
		return result;
	}
}
