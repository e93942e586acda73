/*
 * Builds a shared list of tool buttons from the "toolButtons" section of kData.service and sorts
 * it by each button's order. Callers look up buttons by id to read or change visibility, state and
 * slider value. A visibility or state call for an id not yet in the list is queued, and each
 * Update call retries the queue, applying and dropping the entries whose id now resolves. Hints
 * come from the matching "toolButtons" entry in the language data, with a triple-dots string as
 * the fallback. The private `button` field is a scratch slot reused by most methods, so its value
 * only means something within one call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Boo.Lang;

using LitJson;

using Boo.Lang.Runtime;

using UnityScript.Lang;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ToolButtons")]
public class kToolButtons : kGUIBase {
	private PendingButtonVisibilityStruct[] pendingButtonVisibility;

	private PendingButtonStateStruct[] pendingButtonState;

	private ToolButtonStruct button;

	/// <summary>
	/// Static, so every instance shares one list, and CreateButtonsArray replaces it as a whole.
	/// </summary>
	[NonSerialized]
	public static ToolButtonStruct[] buttons = new ToolButtonStruct[0];

	private CompilerGenerated.ItemComparison CompareButtonOrders;

	public kToolButtons() {
		pendingButtonVisibility = new PendingButtonVisibilityStruct[0];
		pendingButtonState = new PendingButtonStateStruct[0];
		// Returns -1 when item1's order is smaller, 1 when it is larger and 0 when they are equal;
		// for orders 3 and 5 it returns -1, so sorting with it gives ascending order.
		CompareButtonOrders = new CompilerGenerated.ItemComparison(delegate (object item1, object item2) {
			return (item1 as ToolButtonStruct).order >= (item2 as ToolButtonStruct).order ? (item1 as ToolButtonStruct).order <= (item2 as ToolButtonStruct).order ? 0 : 1 : -1;
		});
	}
	/// <summary>
	/// The list is built only on the first call, guarded by initialized, so repeated calls keep the
	/// existing buttons and pending queues.
	/// </summary>
	public override void Initialize() {
		base.Initialize();
		if (!(initialized)) {
			CreateButtonsArray();
			initialized = true;
		}
	}
	/// <summary>
	/// Linear scan returning the first button whose id matches under kUtils.StringsEqual with true
	/// as its third argument, or null when none does; callers treat null as "not created yet".
	/// </summary>
	public override ToolButtonStruct GetButton(string id) {
		ToolButtonStruct result = null;
		ToolButtonStruct toolButton;
		int i = 0;
		ToolButtonStruct[] buttonList = buttons;
		for (int length = buttonList.Length; i < length; i++) {
			toolButton = buttonList[i];
			if (kUtils.StringsEqual(id, toolButton.id, true)) {
				result = toolButton;
				break;
			}
		} 
		return result;
	}
	/// <summary>
	/// Looks for a key matching id in the "toolButtons" object of the given JSON and returns its
	/// value. The result is null when the section is missing, no key matches, or enumeration
	/// throws, because the catch swallows every exception.
	/// </summary>
	public override LitJson.JsonData GetButtonData(LitJson.JsonData jsonData, string id) {
		LitJson.JsonData result = null;
		if (kJson.JsonContainsKey(jsonData, "toolButtons")) {
			try {
				LitJson.JsonData item = jsonData["toolButtons"];
				KeyValuePair<string, LitJson.JsonData> keyValuePair;
				LitJson.JsonData buttonData;
				string buttonId;
				System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(item);
				while (enumerator.MoveNext()) {
					keyValuePair = (System.Collections.Generic.KeyValuePair<string, LitJson.JsonData>)enumerator.Current;
					buttonData = keyValuePair.Value;
					UnityRuntimeServices.Update(enumerator, keyValuePair);
					buttonId = keyValuePair.Key;
					UnityRuntimeServices.Update(enumerator, keyValuePair);
					if (kUtils.StringsEqual(id, buttonId, true)) {
						result = buttonData;
						break;
					}
				}
			} catch (System.Exception) {
			}
		} 
		return result;
	}
	/// <summary>
	/// For a known button the visibility is applied and every button rect is reset; for an unknown
	/// id the request is queued so it takes effect once a button with that id exists.
	/// </summary>
	public override void SetVisible(string id, bool visible) {
		button = GetButton(id);
		if (button != null) {
			button.SetVisible(visible);
			UpdateRects();
		} else {
			AddPendingButtonVisibility(id, visible);
		}
	}
	/// <summary>
	/// Unknown ids return false, the same as a hidden button.
	/// </summary>
	public override bool GetVisible(string id) {
		bool result = false;
		button = GetButton(id);
		if (button != null) {
			result = button.visible;
		} 
		return result;
	}
	/// <summary>
	/// Unlike SetVisible, a state change leaves the rects untouched.
	/// </summary>
	public override void SetState(string id, bool state) {
		button = GetButton(id);
		if (button != null) {
			button.SetState(state);
		} else {
			AddPendingButtonState(id, state);
		}
	}
	public override bool GetState(string id) {
		bool result = false;
		button = GetButton(id);
		if (button != null) {
			result = button.state;
		} 
		return result;
	}
	/// <summary>
	/// Appends by allocating a new array one element longer. Duplicates for one id are all kept and
	/// applied in queue order, so the last one queued wins.
	/// </summary>
	public override void AddPendingButtonVisibility(string id, bool visible) {
		pendingButtonVisibility = (PendingButtonVisibilityStruct[])RuntimeServices.AddArrays(typeof(PendingButtonVisibilityStruct), pendingButtonVisibility, new PendingButtonVisibilityStruct[]{ new PendingButtonVisibilityStruct(id, visible)});
	}
	public override void AddPendingButtonState(string id, bool state) {
		pendingButtonState = (PendingButtonStateStruct[])RuntimeServices.AddArrays(typeof(PendingButtonStateStruct), pendingButtonState, new PendingButtonStateStruct[]{ new PendingButtonStateStruct(id, state)});
	}
	/// <summary>
	/// Unknown ids and non-slider buttons are ignored silently, and nothing is queued.
	/// </summary>
	public override void SetSliderValue(string id, float value) {
		ToolButtonStruct toolButtonStruct = GetButton(id);
		if (toolButtonStruct != null && toolButtonStruct.type == ToolButtonType.Slider) {
			toolButtonStruct.SetSliderValue(value);
		} 
	}
	/// <summary>
	/// Returns 0 for unknown ids and for non-slider buttons.
	/// </summary>
	public override float GetSliderValue(string id) {
		float result = 0;
		button = GetButton(id);
		if (button != null && button.type == ToolButtonType.Slider) {
			result = button.sliderValue;
		} 
		return result;
	}
	public override void Update() {
		UpdatePendingButtonSettings();
	}
	protected override void UpdatePendingButtonSettings() {
		UpdatePendingButtonVisibilitySettings();
		UpdatePendingButtonStateSettings();
	}
	protected override void UpdatePendingButtonVisibilitySettings() {
		// Entries whose id resolves are applied once and dropped; the rest stay queued.
		if (pendingButtonVisibility.Length > 0) {
			// Unresolved entries are collected into a fresh array that replaces the queue after
			// the loop, so the array being iterated never changes mid-loop.
			PendingButtonVisibilityStruct[] pending = new PendingButtonVisibilityStruct[0];
			for (int i = 0; i < pendingButtonVisibility.Length; i++) {
				button = GetButton(pendingButtonVisibility[i].id);
				if (button != null) button.SetVisible(pendingButtonVisibility[i].visibility); else pending = (PendingButtonVisibilityStruct[])RuntimeServices.AddArrays(typeof(PendingButtonVisibilityStruct), pending, new PendingButtonVisibilityStruct[]{ pendingButtonVisibility[i]});
			}
			pendingButtonVisibility = pending;
		}
	}
	/// <summary>
	/// Runs the same apply-or-keep pass as the visibility queue, for state entries.
	/// </summary>
	protected override void UpdatePendingButtonStateSettings() {
		if (pendingButtonState.Length > 0) {
			PendingButtonStateStruct[] pending = new PendingButtonStateStruct[0];
			for (int i = 0; i < pendingButtonState.Length; i++) {
				button = GetButton(pendingButtonState[i].id);
				if (button != null) button.SetState(pendingButtonState[i].state); else pending = (PendingButtonStateStruct[])RuntimeServices.AddArrays(typeof(PendingButtonStateStruct), pending, new PendingButtonStateStruct[]{ pendingButtonState[i]});
			}
			pendingButtonState = pending;
		}
	}
	/// <summary>
	/// Every button's hint is looked up in kData.language.service; a button with no entry there
	/// gets kConstants.STRING_TRIPLE_DOTS.
	/// </summary>
	public override void UpdateHints() {
		ToolButtonStruct toolButton;
		LitJson.JsonData item;
		int i = 0;
		ToolButtonStruct[] buttonList = buttons;
		for (int length = buttonList.Length; i < length; i++) {
			toolButton = buttonList[i];
			item = GetButtonData(kData.language.service, toolButton.id);
			if ((object)item != null) {
				toolButton.SetHint(kJson.JsonToString(item["hint"]));
			} else {
				toolButton.SetHint(kConstants.STRING_TRIPLE_DOTS);
			} 
		} 
	}
	/// <summary>
	/// Only sets each button's rect to kConstants.NULLRECT; nothing in this method recomputes the
	/// rects.
	/// </summary>
	public override void UpdateRects() {
		ToolButtonStruct toolButton;
		int i = 0;
		ToolButtonStruct[] buttonList = buttons;
		for (int length = buttonList.Length; i < length; i++) {
			toolButton = buttonList[i];
			toolButton.rect = kConstants.NULLRECT;
		} 
	}
	public override void UpdateIcons() {
		ToolButtonStruct toolButton;
		int i = 0;
		ToolButtonStruct[] buttonList = buttons;
		for (int length = buttonList.Length; i < length; i++) {
			toolButton = buttonList[i];
			toolButton.ReloadIcons();
		} 
	}
	/// <summary>
	/// Starts from an empty list, turns each key/value pair into a button through JsonToObject and
	/// appends it, then sorts the list and loads hints. If kData.service has no "toolButtons" key,
	/// the list stays empty and UpdateHints is not called.
	/// </summary>
	private void CreateButtonsArray() {
		buttons = new ToolButtonStruct[0];
		if (kJson.JsonContainsKey(kData.service, "toolButtons")) {
			LitJson.JsonData item = kData.service["toolButtons"];
			if ((object)item != null) {
				System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(item);
				while (enumerator.MoveNext()) {
					KeyValuePair<string, LitJson.JsonData> keyValuePair = (KeyValuePair<string, LitJson.JsonData>)enumerator.Current;
					button = new ToolButtonStruct();
					button.JsonToObject(keyValuePair.Key, keyValuePair.Value);
					UnityRuntimeServices.Update(enumerator, keyValuePair);
					buttons = (ToolButtonStruct[])RuntimeServices.AddArrays(typeof(ToolButtonStruct), buttons, new ToolButtonStruct[]{ button});
				}
			} 
			if (buttons.Length > 0) {
				// Orders 5, 1, 3 end up as 1, 3, 5.
				kUtils.SelectionSort(buttons, CompareButtonOrders);
			} 
			UpdateHints();
		} 
	}
	public override void Main() {
	}
}
