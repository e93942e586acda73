/*
 * A window showing a wrapped message above a row of up to three buttons (yes, no, cancel). A
 * button whose text is empty is left out, and separators are drawn only between buttons that are
 * present. UpdateText stores the texts, converted for right-to-left languages, and marks them
 * stale. The next Content call then fetches the styles, wraps the message once to the wider of the
 * header width and minWidth, and measures the laid-out label. Presses go to k.windowDialogManager
 * with the pressed button's constant, and on Repaint the window is resized to fit the measured
 * content.
 */
using System;

using UnityEngine;

using Boo.Lang;

using LitJson;

using Boo.Lang.Runtime;

using UnityScript.Lang;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/WindowDialog")]
public class kWindowDialog : kWindow {
	private string dialogMsg;
	private bool dialogMsgSet;
	private string yesButton;
	private string noButton;
	private string cancelButton;
	private float minWidth;
	private float maxButtonWidth;
	private float maxButtonHeight;
	private bool maxButtonUpdated;
	private float dialogWidth;
	private float dialogHeight;
	private bool dialogSizeUpdated;
	private bool textUpdated;
	private bool origContentHeightSet;
	private float origContentHeight;
	private GUIStyle labelStyle;
	private GUIStyle buttonStyle;
	private GUIStyle separatorHorizontalStyle;
	private GUIStyle separatorVerticalStyle;
	private string labelStyleName;
	private string buttonStyleName;
	private string separatorHorizontalStyleName;
	private string separatorVerticalStyleName;
	public kWindowDialog() {
		minWidth = 250;
		maxButtonWidth = 50;
		dialogSizeUpdated = true;
		labelStyleName = "Window Dialog Label";
		buttonStyleName = "Window Dialog Button";
		separatorHorizontalStyleName = "Window Dialog Separator Horizontal";
		separatorVerticalStyleName = "Window Dialog Separator Vertical"; 
	}
	/// <summary>
	/// Window settings are assigned before base.Awake, SkinSizeMultiply and Initialize run:
	/// disabled, centred, not closable, draggable, with a header and no icon.
	/// </summary>
	public override void Awake() {
		enabled = false;
		closable = false;
		iconType = WindowIconType.None;
		customIconStyle = new CustomIconStyleStruct();
		titleAlign = WindowTitleAlign.Center;
		windowType = WindowType.Header;
		left = 0;
		top = 0;
		width = 250;
		height = 70;
		horizontalAlign = HorizontalAlign.Center;
		verticalAlign = VerticalAlign.Center;
		horizontalOffset = 0;
		verticalOffset = 0;
		popupScale = 0.8f;
		popupSpeed = 15f;
		draggable = true;
		base.Awake();
		base.SkinSizeMultiply();
		base.Initialize();
	}
	/// <summary>
	/// Aligns before Show so the dialog appears at the centred position.
	/// </summary>
	public override void ShowDialog() {
		base.AlignToScreen();
		base.Show();
	}
	public override void Update() {
		base.Update();
	}
	/// <summary>
	/// Each time the component is enabled, the alignment goes back to centre on both axes.
	/// </summary>
	public override void OnEnable() {
		horizontalAlign = HorizontalAlign.Center;
		verticalAlign = VerticalAlign.Center;
	}
	public override void OnDisable() {
		base.OnDisable();
	}
	/// <summary>
	/// Skin and language changes only mark the text stale; the next Content call refetches styles
	/// and remeasures.
	/// </summary>
	public override void OnSkinChanged() {
		textUpdated = false;
	}
	public override void OnLanguageChanged() {
		textUpdated = false;
	}
	/// <summary>
	/// cancel arrives as an object and is coerced to string through RuntimeServices.Coerce when it
	/// is not already one. Clearing dialogMsgSet makes Content wrap the new message.
	/// </summary>
	public override void UpdateText(string titleMsg, string dialog, string yes, string no, object cancel) {
		dialogMsg = dialog;
		dialogMsgSet = false;
		if (kService.data.IsRightToLeft()) {
			title = kConverter.TextToRTL(titleMsg);
			yesButton = kConverter.TextToRTL(yes);
			noButton = kConverter.TextToRTL(no);
			object cancelText = cancel;
			if (!(cancel is string)) {
				cancelText = RuntimeServices.Coerce(cancelText, typeof(string));
			} 
			cancelButton = kConverter.TextToRTL((string)cancelText);
		} else {
			title = titleMsg;
			yesButton = yes;
			noButton = no;
			object cancelText = cancel;
			if (!(cancel is string)) {
				cancelText = RuntimeServices.Coerce(cancelText, typeof(string));
			} 
			cancelButton = (string)cancelText;
		} 
		textUpdated = false;
	}
	protected override void Content(Rect rect, bool isRTL, Event @event) {
		// The first content height seen is kept in origContentHeight.
		if (!(origContentHeightSet)) {
			origContentHeight = rect.height;
			origContentHeightSet = true;
		} 
		if (!(textUpdated)) {
			labelStyle = GUI.skin.GetStyle(labelStyleName);
			buttonStyle = GUI.skin.GetStyle(buttonStyleName);
			separatorVerticalStyle = GUI.skin.GetStyle(separatorVerticalStyleName);
			separatorHorizontalStyle = GUI.skin.GetStyle(separatorHorizontalStyleName);
			UpdateMinimumHeaderWidth(rect, isRTL, @event);
			textUpdated = true;
			maxButtonUpdated = false;
			maxButtonWidth = 50;
			maxButtonHeight = 0;
			dialogWidth = 0;
			// An empty message has nothing to measure, so its size counts as already known.
			dialogSizeUpdated = dialogMsg == string.Empty;
			if (!(dialogMsgSet) && dialogMsg != string.Empty) {
				dialogMsgSet = true;
				// With a header width of 180 and minWidth 250, the message wraps at 250.
				float wrapWidth = Mathf.Max(new float[]{minimumHeaderWidth, minWidth});
				if (kService.data.IsRightToLeft()) {
					dialogMsg = kConverter.TextToRTL(dialogMsg, wrapWidth, labelStyle);
				} else {
					dialogMsg = kConverter.WordWrap(dialogMsg, wrapWidth, labelStyle);
				} 
			} 
		} 
		GUILayout.BeginArea(rect);
		GUILayout.BeginVertical(new GUILayoutOption[]{});
		if (dialogMsg != string.Empty) {
			GUILayout.BeginHorizontal(new GUILayoutOption[]{});
			GUILayout.FlexibleSpace();
			GUILayout.Label(dialogMsg, labelStyle, new GUILayoutOption[]{});
			// GetLastRect returns a 1×1 placeholder during the Layout event, so the label size is
			// kept only once the rect is larger than 1 in both dimensions.
			if (!(dialogSizeUpdated)) {
				Rect messageRect = GUILayoutUtility.GetLastRect();
				if (messageRect.width > 1 && messageRect.height > 1) {
					dialogWidth = messageRect.width;
					dialogHeight = messageRect.height;
					dialogSizeUpdated = true;
				} 
			} 
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Box(string.Empty, separatorHorizontalStyle, new GUILayoutOption[]{});
		} 
		GUILayout.BeginHorizontal(new GUILayoutOption[]{});
		// Right-to-left order is cancel, no, yes; a separator goes before a button only when
		// another button was drawn before it.
		if (kService.data.IsRightToLeft()) {
			if (!(kUtils.StringEmpty(cancelButton)) && GUILayout.Button(cancelButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_CANCELBUTTON);
			if (!(kUtils.StringEmpty(noButton))) {
				if (!(kUtils.StringEmpty(cancelButton))) {
					DrawSeparator();
				} 
				if (GUILayout.Button(noButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_NOBUTTON);
			} 
			if (!(kUtils.StringEmpty(yesButton))) {
				if (!(kUtils.StringEmpty(cancelButton)) || !(kUtils.StringEmpty(noButton))) {
					DrawSeparator();
				} 
				if (GUILayout.Button(yesButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_YESBUTTON);
			} 
		} else {
			if (!(kUtils.StringEmpty(yesButton)) && GUILayout.Button(yesButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_YESBUTTON);
			if (!(kUtils.StringEmpty(noButton))) {
				if (!(kUtils.StringEmpty(yesButton))) {
					DrawSeparator();
				} 
				if (GUILayout.Button(noButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_NOBUTTON);
			} 
			if (!(kUtils.StringEmpty(cancelButton))) {
				if (!(kUtils.StringEmpty(yesButton)) || !(kUtils.StringEmpty(noButton))) {
					DrawSeparator();
				} 
				if (GUILayout.Button(cancelButton, buttonStyle, new GUILayoutOption[]{GUILayout.MinHeight(maxButtonHeight)})) k.windowDialogManager.ProcessButtonPress(this, kConstants.WDIALOG_CANCELBUTTON);
			} 
		} 
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		Rect areaRect = GUILayoutUtility.GetLastRect();
		GUILayout.EndArea();
		// With maxButtonWidth 50 and Screen.width 1000, buttonsWidth = 100 + 20 = 120. The width
		// is the largest of the header width, minWidth, that value and the measured message width.
		// The height adds the button style's empty-content height to the message height, both
		// measured at maxButtonWidth.
		float buttonsWidth = maxButtonWidth*2 + Screen.width*0.02f;
		float contentWidth = Mathf.Max(new float[]{minimumHeaderWidth, minWidth, buttonsWidth, dialogWidth});
		float contentHeight = buttonStyle.CalcHeight(new GUIContent(string.Empty), maxButtonWidth) + ((dialogMsg != string.Empty) ? labelStyle.CalcHeight(new GUIContent(dialogMsg), maxButtonWidth) : 0 );
		// Resizing only on Repaint keeps the layout and repaint passes of one frame working on the
		// same window size.
		if (@event.type == EventType.Repaint) {
			ResizeToContentSize((int)contentWidth, (int)contentHeight);
		} 
	}
	/// <summary>
	/// A column as wide as the vertical separator style, with flexible space above and below,
	/// centres the separator box vertically between buttons.
	/// </summary>
	private void DrawSeparator() {
		GUILayout.BeginVertical(new GUILayoutOption[]{GUILayout.Width(separatorVerticalStyle.fixedWidth)});
		GUILayout.FlexibleSpace();
		GUILayout.Box(string.Empty, separatorVerticalStyle, new GUILayoutOption[]{});
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
	}
	public override void Main() {
	}
}
