using UnityEngine;
using System;

/// <summary>
/// The 3D menu's data: main categories (with their sub categories), projects, synthetic categories
/// and the menu's languages. Looks items up by id, works out which categories have visible projects,
/// and stores a search index as its serialized asset.
/// </summary>
[Serializable]
public class RenderPlayerMenuDataManager : MonoBehaviour {
	public RenderPlayerMenuDataSource source = new RenderPlayerMenuDataSource();
	public RenderPlayerMenuMainCategoryData[] mainCategories = new RenderPlayerMenuMainCategoryData[0];
	public RenderPlayerMenuProjectData[] projects = new RenderPlayerMenuProjectData[0];
	public RenderPlayerMenuSyntheticCategoryData[] syntheticCategories = new RenderPlayerMenuSyntheticCategoryData[0];

	public virtual RenderPlayerMenuMainCategoryData GetMainCategory(string mainCategoryId) {
		for (int i = 0; i < mainCategories.Length; i++)
			if (mainCategories[i].id == mainCategoryId)
				return mainCategories[i];
		return null;
	}

	public virtual RenderPlayerMenuSubCategoryData GetSubCategory(string mainCategoryId, string subCategoryId) {
		RenderPlayerMenuMainCategoryData mainCategory = GetMainCategory(mainCategoryId);
		if (mainCategory) {
			for (int i = 0; i < mainCategory.subCategories.Length; i++)
				if (mainCategory.subCategories[i].id == subCategoryId)
					return mainCategory.subCategories[i];
		}
		return null;
	}

	public virtual RenderPlayerMenuProjectData GetProject(string projectId) {
		for (int i = 0; i < projects.Length; i++)
			if (projects[i].id == projectId)
				return projects[i];
		return null;
	}

	/// <summary>
	/// By id, or by the category keyword (such as "zene") that names its type.
	/// </summary>
	public virtual RenderPlayerMenuSyntheticCategoryData GetSyntheticCategory(string categoryId) {
		for (int i = 0; i < syntheticCategories.Length; i++) {
			if (syntheticCategories[i].id == categoryId)
				return syntheticCategories[i];
			RenderPlayerMenuSyntheticCategoryType type = syntheticCategories[i].GetType(categoryId);
			if (type != RenderPlayerMenuSyntheticCategoryType.None && syntheticCategories[i].type == type)
				return syntheticCategories[i];
		}
		return null;
	}

	/// <summary>
	/// A sub category is visible when one of its projects is.
	/// </summary>
	public virtual void UpdateProjectVisibility(string mainCategoryId, string subCategoryId) {
		RenderPlayerMenuSubCategoryData subCategory = GetSubCategory(mainCategoryId, subCategoryId);
		if (subCategory) {
			bool visible = false;
			for (int i = 0; i < subCategory.projects.Length; i++)
				if (subCategory.projects[i] && subCategory.projects[i].IsVisible())
					visible = true;
			subCategory.visible = visible;
		}
	}

	/// <summary>
	/// Updates each sub category of the main category; the main category is visible when one of
	/// them is.
	/// </summary>
	public virtual void UpdateSubCategoryVisibility(string mainCategoryId) {
		RenderPlayerMenuMainCategoryData mainCategory = GetMainCategory(mainCategoryId);
		if (mainCategory) {
			bool visible = false;
			for (int i = 0; i < mainCategory.subCategories.Length; i++) {
				UpdateProjectVisibility(mainCategoryId, mainCategory.subCategories[i].id);
				if (mainCategory.subCategories[i].visible)
					visible = true;
			}
			mainCategory.visible = visible;
		}
	}

	/// <summary>
	/// Stores the search index as its serialized asset and points the search data at it.
	/// </summary>
	public virtual void DoSerializeObject(RenderPlayerMenuSearchData searchData) {
		SerializableRenderPlayerMenuSearchData serializedData = ScriptableObject.CreateInstance<SerializableRenderPlayerMenuSearchData>();
		serializedData.Setup(searchData);
		searchData.serializedData = serializedData;
	}
}

/// <summary>
/// Where the menu data comes from: the languages it has texts in.
/// </summary>
[Serializable]
public class RenderPlayerMenuDataSource {
	public string[] languages = new string[0];
}
