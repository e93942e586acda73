using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using LitJson;


/// <summary>
/// One registered receiver of the service events.
/// </summary>
[Serializable]
public class EventReceiverStruct {
	public GameObject gameObject;
	public MessageSendingMethod method;
	public bool requireReceiver;

	public EventReceiverStruct (GameObject _gameObject, MessageSendingMethod _method, bool _requireReceiver) {
		this.gameObject = _gameObject;
		this.method = _method;
		this.requireReceiver = _requireReceiver;
	}
}

/// <summary>
/// The service's event bus. Each DoXxx(...) raises the event OnXxx with its arguments as one
/// object[]: broadcast to the service root (kService and every component under it), then sent or
/// broadcast to the registered receivers. The events the host page reacts to are also passed to
/// it with Application.ExternalCall.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Events")]
public class kEvents : kAsset {

	public bool logEvents;
	public EventReceiverStruct[] receivers = new EventReceiverStruct[0];

	public kEvents () {
	}

	/// <summary>
	/// Registers a game object outside the service root. An object already registered keeps its
	/// first entry.
	/// </summary>
	public virtual void AddToReceivers(GameObject receiver, MessageSendingMethod method, bool requireReceiver) {
		foreach (EventReceiverStruct r in receivers) {
			if (r.gameObject == receiver) return;
		}
		EventReceiverStruct[] result = new EventReceiverStruct[receivers.Length + 1];
		receivers.CopyTo(result, 0);
		result[receivers.Length] = new EventReceiverStruct(receiver, method, requireReceiver);
		receivers = result;
	}

	/// <summary>
	/// Raises an event under its own name (the name is used as it is, e.g. "OnEvaluateRestartClicked").
	/// </summary>
	public virtual void DoCustomEvent(string eventName, object[] @params) {
		SendEvent(eventName, @params);
	}

// SERVICE
	public virtual void DoInitStart() {
		SendEvent("OnInitStart");
		SendExternal("OnInitStart");
	}

	public virtual void DoRequestForExternalInit() {
		SendEvent("OnRequestForExternalInit");
		SendExternal("OnRequestForExternalInit");
	}

	public virtual void DoRunsWithoutExternalData() {
		SendEvent("OnRunsWithoutExternalData");
		SendExternal("OnRunsWithoutExternalData");
	}

	/// <summary>
	/// The receivers read the error text at index 1, so a load error without a text passes an
	/// empty one.
	/// </summary>
	public virtual void DoDataLoadError(string url) {
		DoDataLoadError(url, string.Empty);
	}

	public virtual void DoDataLoadError(string url, string error) {
		SendEvent("OnDataLoadError", url, error);
		SendExternal("OnDataLoadError", url, error);
	}

	public virtual void DoReady() {
		SendEvent("OnReady");
		SendExternal("OnReady");
	}

	public virtual void DoSceneChanged(int lastSceneIndex, int sceneIndex) {
		SendEvent("OnSceneChanged", lastSceneIndex, sceneIndex);
		SendExternal("OnSceneChanged", lastSceneIndex, sceneIndex);
	}

	public virtual void DoOpen3DMessage(string id) {
		SendEvent("OnOpen3DMessage", id);
		SendExternal("OnOpen3DMessage", id);
	}

	public virtual void DoTitleChanged(string title) {
		SendEvent("OnTitleChanged", title);
		SendExternal("OnTitleChanged", title);
	}

	/// <summary>
	/// A change made in the scene (control bar, watermark) is passed to the host page; a change the
	/// host page asked for (kService.OnRequestForFullScreen) is not sent back to it.
	/// </summary>
	public virtual void DoFullScreen(bool fullScreen) {
		DoFullScreen(fullScreen, true);
	}

	public virtual void DoFullScreen(bool fullScreen, bool external) {
		SendEvent("OnFullScreen", fullScreen, external);
		if (external) SendExternal("OnFullScreen", fullScreen);
	}

	public virtual void DoExternalApplicationQuit(ApplicationQuitEvent @event) {
		SendEvent("OnExternalApplicationQuit", @event);
		SendExternal("OnExternalApplicationQuit", @event);
	}

	/// <summary>
	/// The launcher handles this request as OnExternalExecuteMenu3D.
	/// </summary>
	public virtual void DoExecuteMenu3D() {
		SendEvent("OnExternalExecuteMenu3D");
		SendExternal("OnExecuteMenu3D");
	}

	public virtual void DoExecuteWebMenu() {
		SendEvent("OnExecuteWebMenu");
		SendExternal("OnExecuteWebMenu", kGlobals.webMenuAddress);
	}

	public virtual void DoExecuteRelated(RelatedStruct related) {
		SendEvent("OnExecuteRelated", related);
		SendExternal("OnExecuteRelated", related.id, related.category, related.url);
	}

	/// <summary>
	/// Writes the value into the dbinit data (making the section if it has none), then passes the
	/// change on, so the state sent to the host holds the current settings.
	/// </summary>
	public virtual void DoUpdateDbinitData(string section, string key, object value) {
		if (kData.dbinit != null) {
			if (!((IDictionary)kData.dbinit).Contains(section)) kData.dbinit[section] = new JsonData();
			kData.dbinit[section][key] = ToJsonData(value);
		}
		SendEvent("OnUpdateDbinitData", section, key, value);
		SendExternal("OnUpdateDbinitData", section, key, value);
	}

	public virtual void DoSendJsonMsgToMozaBook(string json) {
		SendEvent("OnSendJsonMsgToMozaBook", json);
		SendExternal("OnSendJsonMsgToMozaBook", json);
	}

	public virtual void DoLanguageChanged(string languageId, string oldLanguageId) {
		SendEvent("OnLanguageChanged", languageId, oldLanguageId);
	}

	public virtual void DoSetDemo(bool demo) {
		SendEvent("OnSetDemo", demo);
	}

	public virtual void DoLogChanged(string message, string stackTrace, LogType type) {
		SendEvent("OnLogChanged", message, stackTrace, type);
	}

// EXTERNAL FILES
	public virtual void DoExternalLoaded(string id, string url, FileType type, ExternalFileStruct file, bool cached) {
		SendEvent("OnExternalLoaded", id, url, type, file, cached);
	}

	public virtual void DoExternalLoadError(string id, string url, object type, string error) {
		SendEvent("OnExternalLoadError", id, url, type, error);
	}

// SCREEN AND INPUT
	public virtual void DoScreenResize(int width, int height, bool heightChanged, bool widthChanged) {
		SendEvent("OnScreenResize", width, height, heightChanged, widthChanged);
	}

	public virtual void DoScreenOrientationChanged(ScreenOrientation orientation) {
		SendEvent("OnScreenOrientationChanged", orientation);
	}

	public virtual void DoClickedAnywhere(object position) {
		SendEvent("OnClickedAnywhere", position);
	}

	public virtual void DoDoubleClicked() {
		SendEvent("OnDoubleClicked");
	}

	public virtual void DoJoystickMoveTurn(float move, float turn) {
		SendEvent("OnJoystickMoveTurn", move, turn);
	}

	public virtual void DoDragDropAvailableOnCamera(bool available) {
		SendEvent("OnDragDropAvailableOnCamera", available);
	}

// CAMERAS
	public virtual void DoBeforeCameraChange(kCameraControl fromCamera, kCameraControl toCamera, object changeMethod, object flying, object fading) {
		SendEvent("OnBeforeCameraChange", fromCamera, toCamera, changeMethod, flying, fading);
	}

	public virtual void DoCameraChanged(kCameraControl fromCamera, kCameraControl toCamera, object changeMethod, object flying, object fading) {
		SendEvent("OnCameraChanged", fromCamera, toCamera, changeMethod, flying, fading);
	}

	public virtual void DoCameraFadedOut(kCameraControl fromCamera, kCameraControl toCamera, object fading) {
		SendEvent("OnCameraFadedOut", fromCamera, toCamera, fading);
	}

	public virtual void DoCameraFadingIn(kCameraControl fromCamera, kCameraControl toCamera, object fading) {
		SendEvent("OnCameraFadingIn", fromCamera, toCamera, fading);
	}

	public virtual void DoCameraZoom(float value, float normalizedValue) {
		SendEvent("OnCameraZoom", value, normalizedValue);
	}

	public virtual void DoSetAnaglyph(bool anaglyph) {
		SendEvent("OnSetAnaglyph", anaglyph);
	}

	public virtual void DoPerformanceLevelChanged(object level) {
		SendEvent("OnPerformanceLevelChanged", level);
	}

	public virtual void DoHintShow(object hint) {
		SendEvent("OnHintShow", hint);
	}

// GUI
	public virtual void DoSkinReady() {
		SendEvent("OnSkinReady");
	}

	public virtual void DoSkinChanged() {
		SendEvent("OnSkinChanged");
	}

	public virtual void DoToolBarShow() {
		SendEvent("OnToolBarShow");
	}

	public virtual void DoToolBarHide() {
		SendEvent("OnToolBarHide");
	}

	public virtual void DoControlBarShow() {
		SendEvent("OnControlBarShow");
	}

	public virtual void DoControlBarHide() {
		SendEvent("OnControlBarHide");
	}

	public virtual void DoControlButtonClick(object button, object lastButton) {
		SendEvent("OnControlButtonClick", button, lastButton);
	}

	public virtual void DoControlIconClick(object icon) {
		SendEvent("OnControlIconClick", icon);
	}

	public virtual void DoThumbnailShow(object thumbnail) {
		SendEvent("OnThumbnailShow", thumbnail);
	}

	/// <summary>
	/// Also raised under the button's own name: id "volume" gives OnToolButtonVolumeClick.
	/// </summary>
	public virtual void DoToolButtonClick(ToolButtonStruct button) {
		SendEvent("OnToolButtonClick", button);
		SendEvent("OnToolButton" + IdToEventName(button.id) + "Click", button);
	}

	public virtual void DoToolButtonChange(ToolButtonStruct button, float value) {
		SendEvent("OnToolButtonChange", button, value);
		SendEvent("OnToolButton" + IdToEventName(button.id) + "Change", button, value);
	}

	public virtual void DoPopupMenuItemClick(PopupMenuItemStruct item, object region) {
		SendEvent("OnPopupMenuItemClick", item, region);
		SendEvent("OnPopupMenuItem" + IdToEventName(item.id) + "Click", item, region);
	}

	public virtual void DoPopupMenuItemChange(PopupMenuItemStruct item, float value) {
		SendEvent("OnPopupMenuItemChange", item, value);
		SendEvent("OnPopupMenuItem" + IdToEventName(item.id) + "Change", item, value);
	}

	public virtual void DoSubmenuItemClick(object parentItem, SubmenuItemStruct item, object region) {
		SendEvent("OnSubmenuItemClick", parentItem, item, region);
		SendEvent("OnSubmenuItem" + IdToEventName(item.id) + "Click", parentItem, item, region);
	}

	public virtual void DoSettingClick(object group, SettingStruct setting) {
		SendEvent("OnSettingClick", group, setting);
		SendEvent("OnSetting" + IdToEventName(setting.id) + "Click", group, setting);
	}

	public virtual void DoSettingChange(object group, SettingStruct setting, object value) {
		SendEvent("OnSettingChange", group, setting, value);
		SendEvent("OnSetting" + IdToEventName(setting.id) + "Change", group, setting, value);
	}

	public virtual void DoPageShow(kPage page) {
		SendEvent("OnPageShow", page);
	}

	public virtual void DoPageHide(kPage page) {
		SendEvent("OnPageHide", page);
	}

	public virtual void DoRelatedUpdated(bool available) {
		SendEvent("OnRelatedUpdated", available);
	}

	public virtual void DoText2DClick(object text2D, object region) {
		SendEvent("OnText2DClick", text2D, region);
	}

	public virtual void DoScreenshotModeEnabled(object type) {
		SendEvent("OnScreenshotModeEnabled", type);
	}

	public virtual void DoScreenshotModeDisabled() {
		SendEvent("OnScreenshotModeDisabled");
	}

// SENDING
	/// <summary>
	/// Delivers one event. Receivers that take no parameter get the call too; a receiver destroyed
	/// since it registered is skipped.
	/// </summary>
	protected virtual void SendEvent(string eventName, params object[] @params) {
		// The log callback raises OnLogChanged, so that event is not logged again.
		if (logEvents && eventName != "OnLogChanged") Debug.Log("Event: " + eventName + "(" + ParamsToString(@params) + ")", this);

		if (kService.service) kService.service.BroadcastMessage(eventName, @params, SendMessageOptions.DontRequireReceiver);
		foreach (EventReceiverStruct r in receivers) {
			if (!r.gameObject) continue;
			SendMessageOptions options = r.requireReceiver ? SendMessageOptions.RequireReceiver : SendMessageOptions.DontRequireReceiver;
			if (r.method == MessageSendingMethod.Broadcast) r.gameObject.BroadcastMessage(eventName, @params, options);
			else r.gameObject.SendMessage(eventName, @params, options);
		}
	}

	/// <summary>
	/// Passes an event to the host page (a JavaScript function of the same name).
	/// </summary>
	protected virtual void SendExternal(string functionName, params object[] args) {
		Application.ExternalCall(functionName, args);
	}

	/// <summary>
	/// "volume" gives "Volume", "menu3D" gives "Menu3D".
	/// </summary>
	private static string IdToEventName(string id) {
		if (string.IsNullOrEmpty(id)) return string.Empty;
		return id.Substring(0, 1).ToUpper() + id.Substring(1);
	}

	private static string ParamsToString(object[] @params) {
		string result = string.Empty;
		for (int i = 0; i < @params.Length; i++) {
			if (i > 0) result += ", ";
			result += (@params[i] == null) ? "null" : @params[i].ToString();
		}
		return result;
	}

	/// <summary>
	/// Floats are written with their shortest text, so 0.7f is stored as 0.7.
	/// </summary>
	private static JsonData ToJsonData(object value) {
		if (value == null) return null;
		if (value is bool) return new JsonData((bool)value);
		if (value is int) return new JsonData((int)value);
		if (value is long) return new JsonData((long)value);
		if (value is float) return new JsonData(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
		if (value is double) return new JsonData((double)value);
		return new JsonData(value.ToString());
	}

	public override void Main() {
	}
}
