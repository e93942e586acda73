/*
 * Maps projects and category pairs to a synthetic category type. Setup takes project entries from
 * the logo manager's GetProjectData. It builds one category entry per manager categoryData item
 * from that item's main-category id, sub-category id and synthetic category type. GetCategoryType
 * looks up the project id first, then the main and sub-category pair, and otherwise returns None.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class SerializableRenderPlayerMenuProjectLogoDataStruct 
{
	public string projectId;
	public RenderPlayerMenuSyntheticCategoryType categoryType;

	public SerializableRenderPlayerMenuProjectLogoDataStruct ( string projectId, RenderPlayerMenuSyntheticCategoryType categoryType ) 
	{
		this.projectId = projectId;
		this.categoryType = categoryType;
	}
}

[System.Serializable()]
public class SerializableRenderPlayerMenuCategoryLogoDataStruct 
{
	public string mainCategoryId;
	public string subCategoryId;
	public RenderPlayerMenuSyntheticCategoryType categoryType;

	public SerializableRenderPlayerMenuCategoryLogoDataStruct ( string mainCategoryId, string subCategoryId, RenderPlayerMenuSyntheticCategoryType categoryType ) 
	{
		this.mainCategoryId = mainCategoryId;
		this.subCategoryId = subCategoryId;
		this.categoryType = categoryType;
	}
}

[System.Serializable()]
public class SerializableRenderPlayerMenuProjectLogoData : ScriptableObject 
{
	public SerializableRenderPlayerMenuProjectLogoDataStruct[] projectData = new SerializableRenderPlayerMenuProjectLogoDataStruct[0];
	public SerializableRenderPlayerMenuCategoryLogoDataStruct[] categoryData = new SerializableRenderPlayerMenuCategoryLogoDataStruct[0];
	
	/// <summary>
	/// Project entries take precedence: a project mapped to Art inside a category pair mapped to
	/// Music yields Art. Within each list, the first match wins.
	/// </summary>
	public virtual RenderPlayerMenuSyntheticCategoryType GetCategoryType ( string mainCategoryId, string subCategoryId, string projectId ) 
	{
		for( var i = 0; i < projectData.Length; i++ )
		{
			if( projectData[i].projectId == projectId )
				return projectData[i].categoryType;
		}
		
		for( var i = 0; i < categoryData.Length; i++ )
		{
			if( categoryData[i].mainCategoryId == mainCategoryId && categoryData[i].subCategoryId == subCategoryId )
				return categoryData[i].categoryType;
		}
		
		return RenderPlayerMenuSyntheticCategoryType.None;
	}

	public virtual void Setup ( RenderPlayerMenuProjectLogoManager logoData ) 
	{
		projectData = logoData.GetProjectData();
		
		// Category entries are rebuilt from scratch, and each item's mainCategory, subCategory and
		// syntheticCategory references are dereferenced.
		categoryData = new SerializableRenderPlayerMenuCategoryLogoDataStruct[0];
		
		for( var i = 0; i < logoData.categoryData.Length; i++ )
		{
			categoryData = AddArrays(categoryData,new SerializableRenderPlayerMenuCategoryLogoDataStruct[]{new SerializableRenderPlayerMenuCategoryLogoDataStruct
				(
					logoData.categoryData[i].mainCategory.id,
					logoData.categoryData[i].subCategory.id,
					logoData.categoryData[i].syntheticCategory.type
				)});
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
