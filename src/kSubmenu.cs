/*
 * Keeps the items of every submenu in one flat list tagged by parentId; parent names the submenu
 * that is open. Show positions it through UpdateRects from the popup menu's rect and the skin's
 * styles, then enables the component so OnGUI draws it; showing the open parent again closes it.
 * Clicks go through Click, which raises the event first and updates the item states afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary>
/// The submenus of the popup menu items (font sizes, text modes, languages), shown beside the popup
/// menu one at a time. A click marks the item in its submenu (label, left or right icon) and raises
/// DoSubmenuItemClick(parent item, item, region).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/Submenu")]
public class kSubmenu : kAsset {
	/// <summary>
	/// Items of all submenus together; each lookup filters by parentId.
	/// </summary>
	private List<SubmenuItemStruct> items = new List<SubmenuItemStruct>();
	/// <summary>
	/// The open submenu's parent item; null while hidden, and OnGUI then draws nothing.
	/// </summary>
	private PopupMenuItemStruct parent;
	/// <summary>
	/// Stays NULLRECT until the first UpdateRects with a skin and a parent.
	/// </summary>
	private Rect submenuRect = kConstants.NULLRECT;

	public virtual void Awake() {
		// Starts hidden; Unity does not call OnGUI on a disabled component.
		enabled = false;
	}

	public virtual void AddItem(SubmenuItemStruct item) {
		// No duplicate check: with two items of the same parent and id, GetItem returns the first
		// one added.
		items.Add(item);
	}

	public virtual SubmenuItemStruct[] GetItems(string parentId) {
		return items.Where(i => kUtils.StringsEqual(i.parentId, parentId, true)).ToArray();
	}

	public virtual void RemoveItems(string parentId) {
		items.RemoveAll(i => kUtils.StringsEqual(i.parentId, parentId, true));
	}

	public virtual SubmenuItemStruct GetItem(string parentId, string id) {
		foreach (SubmenuItemStruct item in items) if (kUtils.StringsEqual(item.parentId, parentId, true) && kUtils.StringsEqual(item.id, id, true)) return item;
		return null;
	}

	public virtual void SetItemState(object parentId, string id, bool state) {
		// A parentId that is not a string is looked up as null.
		SubmenuItemStruct item = GetItem(parentId as string, id);
		if (item != null) item.SetState(state);
	}

	public virtual void ResetItemStates(string parentId) {
		foreach (SubmenuItemStruct item in GetItems(parentId)) item.SetState(false);
	}

	public virtual void ResetIconLeftStates(string parentId) {
		foreach (SubmenuItemStruct item in GetItems(parentId)) item.SetIconLeftState(false);
	}

	public virtual void ResetIconRightStates(string parentId) {
		foreach (SubmenuItemStruct item in GetItems(parentId)) item.SetIconRightState(false);
	}

	/// <summary>
	/// Texts from the language service "submenuItems/&lt;id&gt;/text"; font sizes fall back to their
	/// percentage and languages keep their caption.
	/// </summary>
	public virtual void UpdateTexts() {
		JsonData texts = null;
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, "submenuItems")) texts = kData.language.service["submenuItems"];
		foreach (SubmenuItemStruct item in items) {
			if (texts != null && kJson.JsonContainsKey(texts, item.id + "/text")) item.SetText(kJson.JsonToString(texts[item.id]["text"]));
			else if (item.data is float) item.SetText(Mathf.RoundToInt((float)item.data * 100f) + "%");
			else if (item.data is LanguageStruct) item.SetText(!kUtils.StringEmpty(((LanguageStruct)item.data).caption) ? ((LanguageStruct)item.data).caption : ((LanguageStruct)item.data).id);
		}
	}

	public virtual void UpdateIcons() {
		foreach (SubmenuItemStruct item in items) item.LoadIcons();
	}

	public virtual void Show(PopupMenuItemStruct _parent) {
		if (_parent == null) return;
		// Showing the submenu that is already open closes it.
		if (enabled && parent == _parent) {
			Hide();
			return;
		}
		parent = _parent;
		// The rect is computed before enabling, so the first OnGUI uses the current position.
		UpdateRects();
		enabled = true;
	}

	public virtual void Hide() {
		enabled = false;
		parent = null;
	}

	/// <summary>
	/// Beside the popup menu, level with the parent item, kept on screen.
	/// </summary>
	public virtual void UpdateRects() {
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (!skin || parent == null) return;
		GUIStyle menuStyle = skin.GetStyle("Submenu");
		GUIStyle itemStyle = skin.GetStyle("Submenu Item");
		int count = GetItems(parent.id).Count(i => i.visible);
		// Height is the padding plus each visible item's height and margins. Example: padding 4 +
		// 4, 3 items of height 30 with margins 2 + 2 gives 8 + 3 × 34 = 110.
		float height = menuStyle.padding.top + menuStyle.padding.bottom + count * (itemStyle.fixedHeight + itemStyle.margin.top + itemStyle.margin.bottom);
		Rect popupRect = k.popupMenu.GetRect();
		// Right to left places the submenu to the right of the popup menu; otherwise it sits to
		// the left, one submenu width away.
		float x = k.data.IsRightToLeft() ? popupRect.x + popupRect.width : popupRect.x - menuStyle.fixedWidth;
		// The parent item's stored rect is relative to the popup menu, so its y is added to the
		// popup's y; without a stored rect the submenu starts level with the popup's top.
		float y = popupRect.y + (parent.rect != kConstants.NULLRECT ? parent.rect.y : 0f);
		// Max(0, …) keeps the upper clamp bound from going negative, so on a screen smaller than
		// the submenu it is pinned at 0.
		submenuRect = new Rect(Mathf.Clamp(x, 0f, Mathf.Max(0f, Screen.width - menuStyle.fixedWidth)), Mathf.Clamp(y, 0f, Mathf.Max(0f, Screen.height - height)), menuStyle.fixedWidth, height);
	}

	public virtual bool IsMouseOverSubmenu() {
		// submenuRect is in GUI coordinates, while Input.mousePosition counts y from the bottom of
		// the screen.
		return enabled && submenuRect.Contains(kUtils.ReverseY(Input.mousePosition));
	}

	public virtual void OnGUI() {
		if (parent == null) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_TOOLBAR;
		bool isRTL = k.data.IsRightToLeft();
		Event e = Event.current;
		GUILayout.BeginArea(submenuRect, string.Empty, "Submenu");
		foreach (SubmenuItemStruct item in GetItems(parent.id)) {
			if (!item.visible) continue;
			GUILayout.BeginHorizontal("Submenu Item");
			// Right to left swaps the icon sides, so the left icon is drawn on the right.
			if (isRTL) {
				DrawIconRight(item);
				DrawLabel(item);
				DrawIconLeft(item);
			} else {
				DrawIconLeft(item);
				DrawLabel(item);
				DrawIconRight(item);
			}
			GUILayout.EndHorizontal();
			if (e.type == EventType.Repaint) item.rect = GUILayoutUtility.GetLastRect();
		}
		GUILayout.EndArea();
		// Input events over the submenu are marked used after drawing, so OnGUI code that handles
		// them later sees them as used.
		if (e.type != EventType.Layout && e.type != EventType.Repaint && submenuRect.Contains(e.mousePosition)) e.Use();
	}

	private void DrawIconLeft(SubmenuItemStruct item) {
		if (item.hasIconLeft && GUILayout.Button(item.iconLeftState ? item.iconLeftEnabled : item.iconLeftDisabled, "Submenu Item Icon")) Click(item, SubmenuItemRegion.IconLeft);
	}

	private void DrawIconRight(SubmenuItemStruct item) {
		if (item.hasIconRight && GUILayout.Button(item.iconRightState ? item.iconRightEnabled : item.iconRightDisabled, "Submenu Item Icon")) Click(item, SubmenuItemRegion.IconRight);
	}

	private void DrawLabel(SubmenuItemStruct item) {
		if (GUILayout.Button(item.text, item.state ? "Submenu Item Label Selected" : "Submenu Item Label")) Click(item, SubmenuItemRegion.Label);
	}

	/// <summary>
	/// Each submenu is a choice of one: the event goes out with the states before the click (kControl
	/// reads them), then the clicked item (or its clicked icon) is marked and the others cleared.
	/// </summary>
	private void Click(SubmenuItemStruct item, SubmenuItemRegion region) {
		// Before the scene starts a click changes nothing and raises no event.
		if (!kGlobals.sceneStarted) return;
		PopupMenuItemStruct parentItem = parent;
		k.events.DoSubmenuItemClick(parentItem, item, region);
		// A right-icon click moves only the right-icon mark. A label or left-icon click selects
		// the item and, when it has a left icon, moves the left-icon mark with it.
		if (region == SubmenuItemRegion.IconRight) {
			ResetIconRightStates(item.parentId);
			item.SetIconRightState(true);
		} else {
			ResetItemStates(item.parentId);
			item.SetState(true);
			if (item.hasIconLeft) {
				ResetIconLeftStates(item.parentId);
				item.SetIconLeftState(true);
			}
		}
	}
}
