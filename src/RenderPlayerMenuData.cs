/*
 * Declares the operations shared by the 3D menu's category and project data: titles and keywords
 * per language, language and icon checks, image loading, category type and project membership.
 * Each is an empty virtual method with a neutral default, so a subclass overrides only what it
 * uses. The defaults are true for IsVisible, null for lookups, empty strings for texts, false for
 * checks, zero for the image priority and None for the type. OnVisibilityUpdate is the one method
 * that calls another: it forwards to UpdateVisibility.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of the 3D menu's data (main, sub and synthetic categories, projects): declares what they
/// override. On a visibility update the data refreshes its own visibility.
/// </summary>
[Serializable]
public class RenderPlayerMenuData : MonoBehaviour {

	public virtual void Awake() {
	}

	public virtual void Start() {
	}

	/// <summary>
	/// Does nothing here unless a subclass overrides UpdateVisibility or this method.
	/// </summary>
	public virtual void OnVisibilityUpdate() {
		UpdateVisibility();
	}

	public virtual void UpdateVisibility() {
	}

	/// <summary>
	/// RenderPlayerMenuDataManager.UpdateProjectVisibility marks a sub category visible when any of
	/// its projects returns true here. A project type that keeps this default therefore always
	/// makes its sub category visible.
	/// </summary>
	public virtual bool IsVisible() {
		return true;
	}

	public virtual void ResetText() {
	}

	public virtual void AddTitle(GUITextLanguageData _title) {
	}

	public virtual void SetTitle() {
	}

	public virtual void SetTitle(int index) {
	}

	public virtual void SetTitle(string langId) {
	}

	public virtual void SetTitle(int index, GUITextLanguageData[] _titles) {
	}

	public virtual void SetTitle(string langId, GUITextLanguageData[] _titles) {
	}

	/// <summary>
	/// Null by default, so a caller must handle a missing title before reading its text.
	/// </summary>
	public virtual GUITextData GetTitle(string langId) {
		return null;
	}

	public virtual GUITextData GetTitle(string langId, bool ignoreSerializedData) {
		return null;
	}

	public virtual GUITextData GetTitle(string langId, GUITextLanguageData[] _titles) {
		return null;
	}

	public virtual string GetTitleText() {
		return string.Empty;
	}

	public virtual string GetTitleText(string langId) {
		return string.Empty;
	}

	public virtual string GetTitleText(string langId, bool ignoreSerializedData) {
		return string.Empty;
	}

	public virtual string GetTitleText(string langId, GUIStyle labelStyle, int maxWidth) {
		return string.Empty;
	}

	public virtual string GetTitleText(string langId, bool ignoreSerializedData, GUIStyle labelStyle, int maxWidth) {
		return string.Empty;
	}

	public virtual void AddKeyword(GUITextLanguageData _keyword) {
	}

	public virtual void SetKeyword() {
	}

	public virtual void SetKeyword(string langId) {
	}

	public virtual void SetKeyword(string langId, GUITextLanguageData[] _keywords) {
	}

	public virtual GUITextData GetKeyword(string langId) {
		return null;
	}

	public virtual GUITextData GetKeyword(string langId, bool ignoreSerializedData) {
		return null;
	}

	public virtual GUITextData GetKeyword(string langId, GUITextLanguageData[] _keywords) {
		return null;
	}

	public virtual string GetKeywordText(string langId) {
		return string.Empty;
	}

	public virtual string GetKeywordText(string langId, bool ignoreSerializedData) {
		return string.Empty;
	}

	public virtual void SplitKeyword() {
	}

	/// <summary>
	/// False by default, so data that does not override this reports no language.
	/// </summary>
	public virtual bool HasLanguage(string languageId) {
		return false;
	}

	public virtual bool HasLanguage(string languageId, string[] _languages) {
		return false;
	}

	public virtual bool HasIcon(string iconId) {
		return false;
	}

	public virtual bool HasIcon(string iconId, string[] _icons) {
		return false;
	}

	public virtual void SetImage(Texture2D _image) {
	}

	public virtual void SetImageLoadPriority(float priority) {
	}

	public virtual float GetImageLoadPriority() {
		return 0;
	}

	/// <summary>
	/// An empty coroutine: when started, it ends at once and sets no image.
	/// </summary>
	public virtual IEnumerator LoadImage(string imageUrl) {
		yield break;
	}

	public virtual string GetImagePath() {
		return string.Empty;
	}

	public virtual void SetType() {
	}

	public virtual void SetType(string _id) {
	}

	/// <summary>
	/// With None, RenderPlayerMenuDataManager.GetSyntheticCategory skips its keyword match, so such
	/// data is found only by its exact id.
	/// </summary>
	public virtual RenderPlayerMenuSyntheticCategoryType GetType(string id) {
		return RenderPlayerMenuSyntheticCategoryType.None;
	}

	public virtual void AddProject(RenderPlayerMenuProjectData projectData) {
	}

	public virtual void RemoveProject(RenderPlayerMenuProjectData projectData) {
	}

	public virtual void RemoveSyntheticCategory(RenderPlayerMenuSyntheticCategoryData syntheticCategory) {
	}
}
