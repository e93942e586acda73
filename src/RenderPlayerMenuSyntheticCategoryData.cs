/*
 * Menu category defined by a RenderPlayerMenuSyntheticCategoryType, grouping its own project list
 * and a set of sub-categories. SetType maps the id through the GetType switch and rewrites id as
 * the enum name. UpdateVisibility asks the data manager, found on this object or an ancestor
 * during Awake, to refresh each sub-category's projects. Title handling matches the sub-category
 * class: replace or append per language, then resolve with fallbacks.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class RenderPlayerMenuSyntheticCategoryData : RenderPlayerMenuData 
{
	public string id = "";
	
	public GUITextData title;
	public GUITextLanguageData[] titles = new GUITextLanguageData[0];
	public RenderPlayerMenuSyntheticCategoryType type;
	public RenderPlayerMenuProjectData[] projects = new RenderPlayerMenuProjectData[0];
	
	/// <summary>
	/// UpdateVisibility dereferences each entry's mainCategory, so it must be set.
	/// </summary>
	public RenderPlayerMenuSubCategoryData[] subCategories = new RenderPlayerMenuSubCategoryData[0];
	
	private RenderPlayerMenuDataManager renderPlayerMenuDataManager;
	
	public override void Awake () 
	{
		if( !renderPlayerMenuDataManager )
		{
			var transform = this.transform;
			while( transform && !renderPlayerMenuDataManager ) 
			{
				renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)transform.gameObject.GetComponent(typeof(RenderPlayerMenuDataManager));
				transform = transform.parent;
			}
		}
	}
	
	public override void Start () 
	{
	}
	
	public override void OnVisibilityUpdate () 
	{
	}
	
	public override void UpdateVisibility () 
	{
		// Without a manager found in Awake, the call does nothing.
		if( renderPlayerMenuDataManager )
		{
			for( var i = 0; i < subCategories.Length; i++ )
				renderPlayerMenuDataManager.UpdateProjectVisibility(subCategories[i].mainCategory.id,subCategories[i].id);
		}
	}
	
	public override void SetType () 
	{
		SetType(id);
	}
	
	/// <summary>
	/// Appends without checking for duplicates.
	/// </summary>
	public override void AddProject ( RenderPlayerMenuProjectData projectData ) 
	{
		projects = AddArrays(projects,new RenderPlayerMenuProjectData[]{projectData});
	}
	
	/// <summary>
	/// Keeps order and drops every occurrence; an unknown project leaves an equal copy.
	/// </summary>
	public override void RemoveProject ( RenderPlayerMenuProjectData projectData ) 
	{
		var keptProjects = new RenderPlayerMenuProjectData[0];
		
		for( var i = 0; i < this.projects.Length; i++ )
		{
			if( projectData != this.projects[i] )
				keptProjects = AddArrays(keptProjects,new RenderPlayerMenuProjectData[]{this.projects[i]});
		}
		
		this.projects = keptProjects;
	}
	
	/// <summary>
	/// Example: "okor" gives AntiqueHistory, and id becomes "AntiqueHistory". A second call finds
	/// no case for that name, so type becomes None and id becomes "None".
	/// </summary>
	public override void SetType ( string _id ) 
	{
		type = GetType(_id);
		id = type.ToString();
	}
	
	public override void AddTitle ( GUITextLanguageData _title ) 
	{
		// A title with the same language id replaces the old one; otherwise the title is appended.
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
		if( index >= 0 && index < titles.Length )
			title = titles[index].label;
	}
	
	public override void ResetText () 
	{
		SetTitle();
	}
	
	public override void SetTitle () 
	{
		SetTitle(kGlobals.languageId);
	}
	
	public override void SetTitle ( string langId ) 
	{
		var languages = new string[]{"","en","hu"};
		
		for( var j = 0; j < languages.Length; j++ )
		{
			for( var i = 0; i < titles.Length; i++ )
			{
				// Same lookup as the sub-category: in each pass, a title for langId or for that
				// pass's fallback id is taken, whichever comes first.
				if( kUtils.StringsEqual(titles[i].id,langId) || kUtils.StringsEqual(titles[i].id,languages[j]) )
				{
					title.Set(titles[i].label);
					title.GetText();
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Exact, case-sensitive match; a null or unlisted id falls to the default case and gives None.
	/// </summary>
	public override RenderPlayerMenuSyntheticCategoryType GetType ( string id ) 
	{
		switch( id )
		{
		case "muveszetek":
			return RenderPlayerMenuSyntheticCategoryType.Art;
		case "oskor":
			return RenderPlayerMenuSyntheticCategoryType.PrehistoricHistory;
		case "okor":
			return RenderPlayerMenuSyntheticCategoryType.AntiqueHistory;
		case "kozepkor":
			return RenderPlayerMenuSyntheticCategoryType.MiddleAgeHistory;
		case "ujkor":
			return RenderPlayerMenuSyntheticCategoryType.ModernHistory;
		case "modernkor":
			return RenderPlayerMenuSyntheticCategoryType.ContemporaryHistory;
		case "technika":
			return RenderPlayerMenuSyntheticCategoryType.Technology;
		case "kozlekedes":
			return RenderPlayerMenuSyntheticCategoryType.Transport;
		case "gazdasag":
			return RenderPlayerMenuSyntheticCategoryType.Economy;
		case "foldrajz":
			return RenderPlayerMenuSyntheticCategoryType.Geography;
		case "termeszetismeret":
			return RenderPlayerMenuSyntheticCategoryType.Nature;
		case "elovilag":
			return RenderPlayerMenuSyntheticCategoryType.Flora;
		case "ember":
			return RenderPlayerMenuSyntheticCategoryType.Fauna;
		case "kemiaszerves":
			return RenderPlayerMenuSyntheticCategoryType.OrganicChemistry;
		case "kemiaszervetlen":
			return RenderPlayerMenuSyntheticCategoryType.InorganicChemistry;
		case "kemiaaltalanos":
			return RenderPlayerMenuSyntheticCategoryType.GeneralChemistry;
		case "fizika":
			return RenderPlayerMenuSyntheticCategoryType.Physics;
		case "matematika":
			return RenderPlayerMenuSyntheticCategoryType.Mathematics;
		case "zene":
			return RenderPlayerMenuSyntheticCategoryType.Music;
		default:
			return RenderPlayerMenuSyntheticCategoryType.None;
		}
	}
	
	/// <summary>
	/// Builds a new array on each call, so the whole array is copied per append.
	/// </summary>
	private static T[] AddArrays<T> ( T[] first, T[] second ) 
	{
		var result = new T[first.Length+second.Length];
		first.CopyTo(result,0);
		second.CopyTo(result,first.Length);
		return result;
	}
}
