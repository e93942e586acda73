/*
 * Shows a localized load-failure dialog after ShowError stores an error id and activates the
 * object. Enabling starts a setup coroutine that loads a blank scene additively, appends a
 * language override to the db init data, initializes the service and raises a flag. Update polls
 * until the dialog manager is initialized, then the show coroutine clears the flag, fills in the
 * dialog message and displays it.
 */
using System;
using Boo.Lang.Runtime;
using LitJson;
using UnityEngine;

[Serializable]
public class RenderPlayerBundleLoadFailed : MonoBehaviour
{
	public string errorId;

	public string blankAssetSceneName;

	public TextAsset dbinit;

	private bool showLoadFailedDialog;

	public RenderPlayerBundleLoadFailed()
	{
		this.blankAssetSceneName = "BlankAssetScene";
	}

	public virtual void OnEnable()
	{
		// A raised flag means setup already ran and the dialog is still pending, so re-enabling
		// does not load the blank scene again.
		if (!this.showLoadFailedDialog)
		{
			this.StartCoroutine_Auto(this.ShowLoadFailedDialogSetup());
		}
	}

	public virtual void Update()
	{
		if (this.showLoadFailedDialog && k.windowDialogManager != null && k.windowDialogManager.initialized)
		{
			// The show coroutine clears the flag before its first yield, so only one show
			// coroutine starts.
			this.StartCoroutine_Auto(this.ShowLoadFailedDialogShow());
		}
	}

	public virtual System.Collections.IEnumerator ShowLoadFailedDialogSetup()
	{
		// Only a stored "hu" is kept; any other value falls back to "en".
		string language = "en";
		if (PlayerPrefs.HasKey(kConstants.PLAYERPREFS_USER_SELECTED_LANG) && PlayerPrefs.GetString(kConstants.PLAYERPREFS_USER_SELECTED_LANG) == "hu")
		{
			language = "hu";
		}
		yield return new WaitForSeconds(0.5f);
		this.showLoadFailedDialog = true;
		Application.LoadLevelAdditive(this.blankAssetSceneName);
		yield return new WaitForSeconds(0.1f);
		RenderPlayer.renderPlayer.AddDBInitOverrides();
		// Appends an override such as {"settings":{"language":"hu"}} before Initialize is called.
		k.dbinitData.additiveDbInitJsons = (JsonData[])RuntimeServices.AddArrays(typeof(JsonData), k.dbinitData.additiveDbInitJsons, new JsonData[1] { JsonMapper.ToObject("{\"settings\":{\"language\":\"" + language + "\"}}") });
		k.service.Initialize();
	}

	public virtual System.Collections.IEnumerator ShowLoadFailedDialogShow()
	{
		this.showLoadFailedDialog = false;
		yield return new WaitForSeconds(0.5f);
		JsonData service = kData.language.service;
		if (!(service["windows"][kConstants.WDIALOG_LOAD_FAILED_WINDOW] as System.Collections.IDictionary).Contains(kConstants.WDIALOG_DIALOGMSG))
		{
			(service["windows"][kConstants.WDIALOG_LOAD_FAILED_WINDOW] as System.Collections.IDictionary).Add(kConstants.WDIALOG_DIALOGMSG, string.Empty);
		}
		if (string.IsNullOrEmpty(this.errorId))
		{
			// A null or empty id falls back to the "errorUnknown" plugin message.
			this.errorId = "errorUnknown";
		}
		service["windows"][kConstants.WDIALOG_LOAD_FAILED_WINDOW][kConstants.WDIALOG_DIALOGMSG] = service["pluginMessages"][this.errorId];
		k.windowDialogManager.ShowLoadFailedDialog();
	}

	public virtual void ShowError(string errorId)
	{
		this.errorId = errorId;
		this.gameObject.SetActive(true);
	}
}
