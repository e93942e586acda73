/*
 * Creates up to three kWindowDialog components on this GameObject when first needed: quit,
 * navigate to Menu3D and load failed. Each is registered with k.windowManager and given texts from
 * the "windows" section of the language data. Dialogs report presses back through
 * ProcessButtonPress, which picks the action by which dialog sent the press. Pressing Escape after
 * Initialize asks k.service to quit.
 */
using System;

using UnityEngine;

using Boo.Lang;

using LitJson;

using UnityScript.Lang;
[System.Serializable]
public class kWindowDialogManager : kAsset {
	private kWindowDialog quitDialog;
	private kWindowDialog navigateToMenu3DDialog;
	private kWindowDialog loadFailedDialog;
	public kWindowDialogManager() {
	}
	public override void Initialize() {
		initialized = true;
	}
	public virtual void Update() {
		if (initialized && Input.GetKeyDown(KeyCode.Escape)) {
			k.service.ApplicationQuitRequest(ApplicationQuitEvent.EscapeKeyCode);
		} 
	}
	public virtual void ShowQuitWindowDialog() {
		// The dialog is created and registered only once; later calls reuse it and show it only
		// when it is not already enabled.
		if (!(quitDialog)) {
			quitDialog = gameObject.AddComponent<kWindowDialog>();
			k.windowManager.AddWindow(quitDialog);
			SetupMessages(kConstants.WDIALOG_QUITWINDOW, quitDialog);
		} 
		if (!(quitDialog.enabled)) quitDialog.ShowDialog();
	}
	public virtual void ShowNavigateToMenu3DDialog() {
		if (!(navigateToMenu3DDialog)) {
			navigateToMenu3DDialog = gameObject.AddComponent<kWindowDialog>();
			k.windowManager.AddWindow(navigateToMenu3DDialog);
			SetupMessages(kConstants.WDIALOG_NAVIGATE_TO_Menu3D_WINDOW, navigateToMenu3DDialog);
		} 
		if (!(navigateToMenu3DDialog.enabled)) navigateToMenu3DDialog.ShowDialog();
	}
	public virtual void ShowLoadFailedDialog() {
		if (!(loadFailedDialog)) {
			loadFailedDialog = gameObject.AddComponent<kWindowDialog>();
			k.windowManager.AddWindow(loadFailedDialog);
			SetupMessages(kConstants.WDIALOG_LOAD_FAILED_WINDOW, loadFailedDialog);
		} 
		if (!(loadFailedDialog.enabled)) loadFailedDialog.ShowDialog();
	}
	/// <summary>
	/// On the quit dialog, yes activates the quit-screen object and sends it a message when that
	/// object is found, and otherwise asks k.service to quit; any press hides the dialog. Any press
	/// on the load-failed dialog quits the application.
	/// </summary>
	public virtual void ProcessButtonPress(kWindowDialog dialog, string button) {
		if (dialog == quitDialog) {
			if (button == kConstants.WDIALOG_YESBUTTON) {
				GameObject quitScreen = GameObject.Find(kConstants.QUIT_SCREEN_OBJECT);
				if (quitScreen) {
					quitScreen.SetActive(true);
					quitScreen.SendMessage(kConstants.QUIT_SCREEN_DOQUITSCREEN);
				} else k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes);
			} 
			quitDialog.Hide();
		} else if (dialog == navigateToMenu3DDialog) {
			if (button == kConstants.WDIALOG_YESBUTTON) k.events.DoExecuteMenu3D();
			navigateToMenu3DDialog.Hide();
		} else if (dialog == loadFailedDialog) {
			Application.Quit();
		}
	}
	/// <summary>
	/// Reloads texts for the quit and navigate dialogs only; loadFailedDialog keeps its texts.
	/// </summary>
	public virtual void OnLanguageChanged(object[] @params) {
		if (initialized) {
			if ((quitDialog)) SetupMessages(kConstants.WDIALOG_QUITWINDOW, quitDialog);
			if ((navigateToMenu3DDialog)) SetupMessages(kConstants.WDIALOG_NAVIGATE_TO_Menu3D_WINDOW, navigateToMenu3DDialog);
		} 
	}
	/// <summary>
	/// A key missing from the entry gives an empty string, which hides that button in
	/// kWindowDialog. If the lookup throws, the error is logged and any text not yet read keeps the
	/// triple-dots default.
	/// </summary>
	private void SetupMessages(string dialogName, kWindowDialog dialog) {
		string titleMsg = kConstants.STRING_TRIPLE_DOTS;
		string dialogMsg = kConstants.STRING_TRIPLE_DOTS;
		string yes = kConstants.STRING_TRIPLE_DOTS;
		string no = kConstants.STRING_TRIPLE_DOTS;
		string cancel = kConstants.STRING_TRIPLE_DOTS;
		try {
			LitJson.JsonData jsonData = kData.language.service["windows"][dialogName];
			if (kJson.JsonContainsKey(jsonData, kConstants.WDIALOG_TITLEMSG)) {
				titleMsg = kJson.JsonToString(jsonData[kConstants.WDIALOG_TITLEMSG]);
			} else titleMsg = string.Empty;
			if (kJson.JsonContainsKey(jsonData, kConstants.WDIALOG_DIALOGMSG)) {
				dialogMsg = kJson.JsonToString(jsonData[kConstants.WDIALOG_DIALOGMSG]);
			} else dialogMsg = string.Empty;
			if (kJson.JsonContainsKey(jsonData, kConstants.WDIALOG_YESBUTTON)) {
				yes = kJson.JsonToString(jsonData[kConstants.WDIALOG_YESBUTTON]);
			} else yes = string.Empty;
			if (kJson.JsonContainsKey(jsonData, kConstants.WDIALOG_NOBUTTON)) {
				no = kJson.JsonToString(jsonData[kConstants.WDIALOG_NOBUTTON]);
			} else no = string.Empty;
			if (kJson.JsonContainsKey(jsonData, kConstants.WDIALOG_CANCELBUTTON)) {
				cancel = kJson.JsonToString(jsonData[kConstants.WDIALOG_CANCELBUTTON]);
			} else cancel = string.Empty;
		} catch (System.Exception) {
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE_LANG);
		} 
		dialog.UpdateText(titleMsg, dialogMsg, yes, no, cancel);
	}
}
