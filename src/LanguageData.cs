/*
 * Loads the data for each configured language one at a time, then applies any language switch that
 * was waiting on that load. Initialize builds a queue of per-language load records from the dbinit
 * settings and puts the default language first. Each frame, Update walks that queue through the
 * stages dbinit, data.xml, service and flag, and starts one coroutine per stage that reads either
 * external files over WWW or internal assets. LoadLanguage and LoadSecondaryLanguage move a
 * requested language forward in the queue, and EndLanguageDataLoad applies the queued switch when
 * its load finishes. Initialization ends once the entry at queue position 0, normally the default
 * language, is done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RTLLanguage;
using UnityEngine.UI;

// - Language data class

[System.Serializable]
public class LanguageData: kAsset {
	/// <summary>
	/// When true, each finished language lets the next queued one start; when false, the queue
	/// stops after each language until DoLoadLanguage asks for another.
	/// </summary>
	public bool autoLoadNextLanguage;
	/// <summary>
	/// One load record per configured language, in dbinit order; its indexes are the values stored
	/// in pendingLanguageDataLoadOrder.
	/// </summary>
	public PendingLanguageDataLoad[] pendingLanguageDataLoad;
		/// <summary>
		/// Load order as indexes into pendingLanguageDataLoad; position 0 holds the default
		/// language after Initialize, and DoLoadLanguage swaps entries to move a request forward.
		/// </summary>
		private int[] pendingLanguageDataLoadOrder;
	/// <summary>
	/// One-shot permission to start the next not-yet-started entry; UpdateLanguageDataLoad clears
	/// it as soon as it starts one.
	/// </summary>
	private bool doLoadNextLanguage;
	private string languageChangeInbound; // id of the language to change to AFTER on-demand loading it
	/// <summary>
	/// Same as languageChangeInbound, but applied through SetSecondaryLanguage.
	/// </summary>
	private string secondaryLanguageChangeInbound;
	
	// Constructor
	public LanguageData() {
		// Empty arrays let UpdateLanguageDataLoad and DoLoadLanguage run over zero entries before
		// Initialize has filled them.
		pendingLanguageDataLoad = new PendingLanguageDataLoad[0];
		pendingLanguageDataLoadOrder = new int[0];
	}
	
	// Append item to array
	private static T[] AddItem<T>(T[] array, T item) {
		// Builds a new array one longer on every call, so filling n items copies O(n²) elements;
		// callers must store the returned array.
		T[] result = new T[array.Length+1];
		Array.Copy(array, result, array.Length);
		result[array.Length] = item;
		return result;
	}
	
	// Initialize
	override public void Initialize() {
		base.Initialize();
		// enumerate languages
		string currentLanguage = null;
		// create pending load order
		this.pendingLanguageDataLoadOrder = new int[0];
		// enumerate dbinit languages
		int tmpLanguagesLen = kData.dbinit["settings"]["languages"].Count;
		// For each configured language: add its index to the order, create its data struct, and
		// add its popup menu and settings page entries.
		for (int tmpLang = 0; tmpLang < tmpLanguagesLen; tmpLang++) {
			// Concatenating with "" turns the dbinit node into a string, and ids are lowercased so
			// that later comparisons use one form.
			currentLanguage = (""+kData.dbinit["settings"]["languages"][tmpLang]).ToLower();
			// store load queue
			 this.pendingLanguageDataLoadOrder = AddItem(pendingLanguageDataLoadOrder, tmpLang);
			// create and store referernce to made struct in datasource, create popup menu entry
			k.data.CreateLanguageStruct(currentLanguage);
			k.popupMenu.AddPopupMenuLanguageItem(currentLanguage);
			k.settingsPage.AddSettingsPageLanguageItem(currentLanguage);
		} // for tmpLang
		// ... before making shure default language is loaded first
		for (int tmpLang = 0; tmpLang < tmpLanguagesLen; tmpLang++) {
			currentLanguage = (""+kData.dbinit["settings"]["languages"][tmpLang]).ToLower();
			// Exact comparison with the lowercased id, so kData.defaultLanguage only matches if it
			// is written in the same lowercase form.
			if (currentLanguage == kData.defaultLanguage) {
				if (tmpLang>0) {
					// Swaps the default index into position 0. Example: languages [en, de, fr]
					// with default de give the order [1, 0, 2]; a default already at index 0
					// leaves the order unchanged.
					int tmpOrder = this.pendingLanguageDataLoadOrder[0];
					this.pendingLanguageDataLoadOrder[0] = tmpLang;
					this.pendingLanguageDataLoadOrder[tmpLang] = tmpOrder;
				}
			break; // found default
			} // if default
		} // for tmpLang
		
		// enumerate languages again
		for (int tmpLang = 0; tmpLang < tmpLanguagesLen; tmpLang++) {
			currentLanguage = (""+kData.dbinit["settings"]["languages"][tmpLang]).ToLower();
			// Appends records in dbinit order, starting from the empty array set in the
			// constructor, so record index i matches language i in the order array.
			this.pendingLanguageDataLoad =  AddItem(pendingLanguageDataLoad, new PendingLanguageDataLoad(currentLanguage) );
		} // for tmpLang
		k.data.SortSupportedLanguages();
		
		// start loading first language if any exist
		this.doLoadNextLanguage = true; 
		
	}
	
	
	
	// Update
	virtual public void Update() {
		// Drives the load state machine once per frame.
		UpdateLanguageDataLoad();
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// Language ///////////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	// Uppercase region part of language id
	public static string GetUppercaseLanguageId(string langId) {
		// Keeps only the first two parts and uppercases the second. Example: "pt_br" gives
		// "pt_BR", "a_b_c" gives "a_B", and "de" stays "de".
		string[] splitLang = langId.Split('_');
		if (splitLang.Length>1)
			langId = splitLang[0] + "_" + splitLang[1].ToUpper();
		return langId;
	}
	
	/// <summary>
	/// Maps LANGUAGE_SR_LA to LANGUAGE_SR after normalising the region case, so the Latin-script
	/// variant reads its files from the base language's folder.
	/// </summary>
	public static string GetAlternateLanguageId(string langId) {
		langId = GetUppercaseLanguageId(langId);
		if (kUtils.StringsEqual(langId, kConstants.LANGUAGE_SR_LA))
			langId = kConstants.LANGUAGE_SR;
		return langId;
	}
	
	/// <summary>
	/// Compares the id as given, without the uppercase normalisation that GetAlternateLanguageId
	/// applies.
	/// </summary>
	public static bool IsAlternateLanguageId(string langId) {
		return kUtils.StringsEqual(langId, kConstants.LANGUAGE_SR_LA);
	}

	/// <summary>
	/// Uses the currently active language to decide whether to transliterate Serbian Cyrillic text
	/// to Latin.
	/// </summary>
	public virtual string GetAlternateLanguageText(string _text) {
		if (kUtils.StringsEqual(kData.language.id, kConstants.LANGUAGE_SR_LA))
			_text = kConverter.SerbianCyrillicToLatin(_text); // translit languages
		return _text;
	}

	/// <summary>
	/// Decides by the given id rather than the active language, so loaders can convert text for a
	/// language that is not yet selected.
	/// </summary>
	public virtual string GetAlternateLanguageText(string _langId, string _text) {
		if (kUtils.StringsEqual(_langId, kConstants.LANGUAGE_SR_LA))
			_text = kConverter.SerbianCyrillicToLatin(_text); // translit languages
		return _text;
	}

	
	// Load secondary language
	public virtual void LoadSecondaryLanguage(string langId) {
		// Queues langId like LoadLanguage, but the switch it triggers goes to the secondary
		// language.
		DoLoadLanguage(langId, false);
	} // LoadSecondaryLanguage

	
	// Load language
	public virtual void LoadLanguage(string langId) {
		DoLoadLanguage(langId, true);
	} // LoadLanguage

	
	// Load language
	public virtual void DoLoadLanguage(string langId, bool primaryLanguage) {
		// Finds two queue positions: the first entry not yet started (nextLang) and the entry
		// whose id matches and has not started (lang; if ids repeat, the last match wins).
		string nextLangId = null;
		int nextLang = -1, nextLangOrder = -1;
		int langOrder = -1, lang = -1; 
		// find next and current
		for (int i = 0; i<pendingLanguageDataLoad.Length && i<pendingLanguageDataLoadOrder.Length; i++) {
			int at = pendingLanguageDataLoadOrder[i];
			if (pendingLanguageDataLoad[at].stage == PendingLanguageDataLoadStage.None && nextLang == -1) {
				nextLangId = pendingLanguageDataLoad[at].langId;
				nextLang = at; nextLangOrder = i;
			}
			if (pendingLanguageDataLoad[at].langId == langId && pendingLanguageDataLoad[at].stage == PendingLanguageDataLoadStage.None) {
				lang = at; langOrder = i;
			} 
		} // for i
		
		// found exisiting lang
		if (nextLang>-1 && lang>-1) {
			// swap order
			this.pendingLanguageDataLoadOrder[langOrder] = nextLang;
			// Swapping puts the requested language where the next load will start. Example: order
			// [1, 0, 2] with entry 1 done and a request for entry 2 gives [1, 2, 0]. A language
			// already loading or done is never found, so nothing changes and no switch is queued.
			this.pendingLanguageDataLoadOrder[nextLangOrder] = lang;
			// Allows the moved entry to start even when autoLoadNextLanguage is off; if another
			// language is mid-load, that one finishes first.
			this.doLoadNextLanguage = true; 
			
			// The queued change is applied in EndLanguageDataLoad when this language finishes,
			// matched by id.
			if (primaryLanguage)
				this.languageChangeInbound = langId;
			else
				this.secondaryLanguageChangeInbound = langId;
		}
	} // DoLoadLanguage
	
	


	
	// Watch lngauge data load
	public virtual void UpdateLanguageDataLoad() {
		// Handles only the first unfinished entry in the order each frame, then breaks, so
		// languages load strictly one after another. That entry either waits for permission,
		// advances through the stages or watches a WWW download.
		int i;
		bool hasActiveLoadings = true; 
		for (i = 0; i<pendingLanguageDataLoad.Length && i<pendingLanguageDataLoadOrder.Length; i++) {
			hasActiveLoadings = false;
			int j = pendingLanguageDataLoadOrder[i];
			// if data hasnt finished loading, proceed
			if (pendingLanguageDataLoad[j].stage<PendingLanguageDataLoadStage.Done) {
				// load one language at a time (depening on flow triggered by LoadLanguage)
				if (pendingLanguageDataLoad[j].stage == PendingLanguageDataLoadStage.None) {									// start loading language
					// A not-started entry at the head of the queue waits here until DoLoadLanguage
					// or EndLanguageDataLoad grants permission.
					if (this.doLoadNextLanguage==true) {
						this.doLoadNextLanguage = false;
						pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.DbinitLang;
						pendingLanguageDataLoad[j].name = pendingLanguageDataLoad[j].langId + " - Start!";
					}
				}
				else if (pendingLanguageDataLoad[j].stage == PendingLanguageDataLoadStage.DbinitLang) {
					// External mode: the coroutine set www before its first yield, so later frames
					// copy its progress and advance once it is done, whether or not it failed.
					if(pendingLanguageDataLoad[j].dbinitData.www!=null) {	// review load status
						pendingLanguageDataLoad[j].dbinitData.progress = pendingLanguageDataLoad[j].dbinitData.www.progress;
						if (pendingLanguageDataLoad[j].dbinitData.www.isDone)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.XMLDataLang;
					}
					else {													// load and review result			
						// StartCoroutine runs the coroutine up to its first yield at once; the
						// internal branch never yields, so its parsing is finished here and the
						// stage can move on in the same frame.
						StartCoroutine(LoadDbinitLang(pendingLanguageDataLoad[j]));
						if (k.dataSource.accessMode == DataAccessMode.Internal)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.XMLDataLang;
					}
				}
				else if (pendingLanguageDataLoad[j].stage == PendingLanguageDataLoadStage.XMLDataLang) {
					if(pendingLanguageDataLoad[j].xmlData.www!=null) {
						pendingLanguageDataLoad[j].xmlData.progress = pendingLanguageDataLoad[j].xmlData.www.progress;
						if (pendingLanguageDataLoad[j].xmlData.www.isDone)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.ServiceLang;
					}
					else {
						StartCoroutine(LoadDataXMLLang(pendingLanguageDataLoad[j]));
						if (k.dataSource.accessMode == DataAccessMode.Internal)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.ServiceLang;
					}
				} 
				else if (pendingLanguageDataLoad[j].stage == PendingLanguageDataLoadStage.ServiceLang) {
					if(pendingLanguageDataLoad[j].serviceData.www!=null) {
						pendingLanguageDataLoad[j].serviceData.progress = pendingLanguageDataLoad[j].serviceData.www.progress;
						if (pendingLanguageDataLoad[j].serviceData.www.isDone)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.Flag;
					}
					else {
						StartCoroutine(LoadServiceLang(pendingLanguageDataLoad[j]));
						if (k.dataSource.accessMode == DataAccessMode.Internal)
							pendingLanguageDataLoad[j].stage = PendingLanguageDataLoadStage.Flag;
					}
				} 
				else if (pendingLanguageDataLoad[j].stage == PendingLanguageDataLoadStage.Flag) {
					// The flag is the last stage; finishing it marks the language done through
					// EndLanguageDataLoad.
					if(pendingLanguageDataLoad[j].flagLargeData.www!=null) {
						pendingLanguageDataLoad[j].flagLargeData.progress = pendingLanguageDataLoad[j].flagLargeData.www.progress;
						if (pendingLanguageDataLoad[j].flagLargeData.www.isDone)
							EndLanguageDataLoad(j);
					}
					else {
						StartCoroutine(LoadFlag(pendingLanguageDataLoad[j]));
						if (k.dataSource.accessMode == DataAccessMode.Internal) 
							EndLanguageDataLoad(j);
					}
				} 

				hasActiveLoadings = true;
				break;
			}
		}
		// Initialization ends once the entry at order position 0 is done; other languages may
		// still be queued or loading.
		if (pendingLanguageDataLoad.Length>0 && pendingLanguageDataLoadOrder.Length>0) {
			// if any data hasnt finished loading proceed
			if (!this.initialized && pendingLanguageDataLoad[pendingLanguageDataLoadOrder[0]].stage == PendingLanguageDataLoadStage.Done) {
				this.EndInitialization();
			}
		}
	} // UpdateLanguageDataLoad



	// On finished last language data load
	private void EndLanguageDataLoad(int i) {
		// Marks the entry done, applies any primary or secondary switch that was waiting for this
		// id and clears it, then allows the next queued language to start only if
		// autoLoadNextLanguage is set.
		pendingLanguageDataLoad[i].stage = PendingLanguageDataLoadStage.Done; 
		pendingLanguageDataLoad[i].name = pendingLanguageDataLoad[i].langId + " - Done!";
		// check for excisting language change bound
		if (this.languageChangeInbound == pendingLanguageDataLoad[i].langId) {
			k.control.SetLanguage(pendingLanguageDataLoad[i].langId);
			this.languageChangeInbound = null;
		}
		if (this.secondaryLanguageChangeInbound == pendingLanguageDataLoad[i].langId) {
			k.control.SetSecondaryLanguage(pendingLanguageDataLoad[i].langId);
			this.secondaryLanguageChangeInbound = null;
		}
		// continue to next data load
		if (this.autoLoadNextLanguage)
			this.doLoadNextLanguage = true;
			
	} // EndLanguageDataLoad



	/// Load service.lang
	private IEnumerator LoadServiceLang(PendingLanguageDataLoad pendingLanguageDataLoad) {
		// The file comes from the alternate id's folder, but its text is transliterated and stored
		// under the original id, so a Latin-script variant is built from the base language's
		// Cyrillic files.
		string id = pendingLanguageDataLoad.langId;
		DataAccessMode accessMode = k.dataSource.accessMode;
		// Load language data file (language/id/service.lang)
		string url;
		if (accessMode == DataAccessMode.External) {
			// A non-empty bundle path selects the relative service directory; otherwise the
			// modified service directory is used.
			url = k.dataSource.GetFileUrl(
				(!kUtils.StringEmpty(k.dataSource.GetBundlePath()) ? kConstants.DIRECTORY_SERVICE_RELATIVE : kConstants.DIRECTORY_SERVICE_MODIFIED)+
				"/"+kConstants.DIRECTORY_SERVICE_LANGUAGES+"/"+GetAlternateLanguageId(id)+"/"+kConstants.FILENAME_SERVICE_LANG
				);
			pendingLanguageDataLoad.serviceData.www = new WWW(url);
			yield return pendingLanguageDataLoad.serviceData.www;
			if (String.IsNullOrEmpty(pendingLanguageDataLoad.serviceData.www.error)) {	
				// A file that downloads but fails to parse is retried from the service js folder
				// beside Application.dataPath.
				if (!k.data.ParseServiceLang(id, GetAlternateLanguageText(id, pendingLanguageDataLoad.serviceData.www.text))) {
					url = k.dataSource.PrepareFileUrl (
						kConverter.ApplyParentsInUrl (
							Application.dataPath+"/../"+
							kConstants.DIRECTORY_SERVICE+"/"+kConstants.DIRECTORY_SERVICE_JS+"/"+kConstants.DIRECTORY_SERVICE_LANGUAGES+"/"+GetAlternateLanguageId(id)+"/"+kConstants.FILENAME_SERVICE_LANG
						)
					);
					pendingLanguageDataLoad.serviceData.www = new WWW(url);
					yield return pendingLanguageDataLoad.serviceData.www;
					if (String.IsNullOrEmpty(pendingLanguageDataLoad.serviceData.www.error)) {		
						if (!k.data.ParseServiceLang(id, GetAlternateLanguageText(id, pendingLanguageDataLoad.serviceData.www.text))) {
							// Only a failure of this second attempt sets the error state, raises
							// the load error event and logs.
							k.dataSource.SetLoadingState(DataLoadingState.Error);
							k.events.DoDataLoadError(url);
							Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE_LANG + " (" + url + ")", this);
						}
					}
					else {
						k.dataSource.SetLoadingState(DataLoadingState.Error);
						k.events.DoDataLoadError(url, pendingLanguageDataLoad.serviceData.www.error);
						Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE_LANG + " (" + url + ")", this);
					}
				}
			}
			else {
				// A download error skips the parse and goes straight to the same fallback path.
				url = k.dataSource.PrepareFileUrl (
					kConverter.ApplyParentsInUrl (
						Application.dataPath+"/../"+
						kConstants.DIRECTORY_SERVICE+"/"+kConstants.DIRECTORY_SERVICE_JS+"/"+kConstants.DIRECTORY_SERVICE_LANGUAGES+"/"+GetAlternateLanguageId(id)+"/"+kConstants.FILENAME_SERVICE_LANG
					)
				);
				pendingLanguageDataLoad.serviceData.www = new WWW(url);
				yield return pendingLanguageDataLoad.serviceData.www;
				if (String.IsNullOrEmpty(pendingLanguageDataLoad.serviceData.www.error)) {		
					if (!k.data.ParseServiceLang(id, GetAlternateLanguageText(id, pendingLanguageDataLoad.serviceData.www.text))) {
						k.dataSource.SetLoadingState(DataLoadingState.Error);
						k.events.DoDataLoadError(url);
						Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE_LANG + " (" + url + ")", this);
					}
				}
				else {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError(url, pendingLanguageDataLoad.serviceData.www.error);
					Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE_LANG + " (" + url + ")", this);
				}
			}
		}
		else if (accessMode == DataAccessMode.Internal) {
			// Internal mode reads the packaged assets for the alternate id; a missing record or
			// service asset counts as a load error, and a parse failure as a format error.
			InternalFileLanguageStruct files = k.dataSource.GetInternalLanguageFiles(GetAlternateLanguageId(id));
			if (files!=null && files.service) {
				if (!k.data.ParseServiceLang(id, GetAlternateLanguageText(id, files.service.text))) {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError("");
					Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE_LANG + " (" + id + ")", this);
				}
			}
			else {
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				kService.events.DoDataLoadError("");
				Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE_LANG + " (" + id + ")", this);
			}
			
		} // internal
	}


	/// Load dbinit.lang
	private IEnumerator LoadDbinitLang(PendingLanguageDataLoad pendingLanguageDataLoad) {
		// Same external/internal split as LoadServiceLang, but with a project-relative path and no
		// fallback location: any failure sets the error state, raises the event and logs.
		string id = pendingLanguageDataLoad.langId;
		DataAccessMode accessMode = k.dataSource.accessMode;
		// load dbinit
		string url;
		if (accessMode == DataAccessMode.External) {
			url = k.dataSource.GetFileUrl(
				k.dataSource.GetProjectRelativePath(kConstants.DIRECTORY_EXTERNAL_LANGUAGES+"/"+GetAlternateLanguageId(id)+"/"+kConstants.FILENAME_DBINIT_LANG)
			);
			pendingLanguageDataLoad.dbinitData.www = new WWW(url);
			yield return pendingLanguageDataLoad.dbinitData.www;
			if (String.IsNullOrEmpty(pendingLanguageDataLoad.dbinitData.www.error)) {		
				if (!k.data.ParseDbinitLang(id, GetAlternateLanguageText(id, pendingLanguageDataLoad.dbinitData.www.text))) {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError(url);
					Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DBINIT_LANG + " (" + url + ")", this);
				}
			}
			else {
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				k.events.DoDataLoadError(url, pendingLanguageDataLoad.dbinitData.www.error);
				Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_DBINIT_LANG + " (" + url + ")", this);
			}
		}
		else if (accessMode == DataAccessMode.Internal) {
			InternalFileLanguageStruct files = k.dataSource.GetInternalLanguageFiles(GetAlternateLanguageId(id));
			if (files!=null && files.dbinit) {
				if (!k.data.ParseDbinitLang(id, GetAlternateLanguageText(id, files.dbinit.text))) {
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					k.events.DoDataLoadError("");
					Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DBINIT_LANG + " (" + id + ")", this);
				}
			}
			else {
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				k.events.DoDataLoadError("");
				Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_DBINIT_LANG + " (" + id + ")", this);
			}
		}
	}


	
	/// Load data.xml
	private IEnumerator LoadDataXMLLang(PendingLanguageDataLoad pendingLanguageDataLoad) {
		// Stays empty when data.xml is missing, and the parser is still called with the empty
		// string.
		string xml = "";
		string id = pendingLanguageDataLoad.langId;
		bool xmlParseWasSuccessful = false; 
		
		DataAccessMode accessMode = k.dataSource.accessMode;
		// load xml
		if (accessMode == DataAccessMode.External) {
			string url = k.dataSource.GetFileUrl(
				k.dataSource.GetProjectRelativePath(kConstants.DIRECTORY_EXTERNAL_LANGUAGES+"/"+GetAlternateLanguageId(id)+"/"+kConstants.DIRECTORY_EXTERNAL_DATA+"/"+kConstants.FILENAME_DATA_XML)
			);
			pendingLanguageDataLoad.xmlData.www = new WWW(url);
			yield return pendingLanguageDataLoad.xmlData.www;
			// parse xml
			if (String.IsNullOrEmpty(pendingLanguageDataLoad.xmlData.www.error)) {
				xml = (GetAlternateLanguageText(id, pendingLanguageDataLoad.xmlData.www.text));
			}
			else {
				// A missing data.xml only logs a warning; the outcome then depends on whether
				// ParseDataXMLLang accepts empty input.
				Debug.LogWarning(kLogMessages.WRN_DATA_LOADERROR_DATA_XML + " (" + url + ")", this); // not exist yet
			}
			// A successful parse re-sorts the languages; a failure sets the error state and ends
			// the coroutine.
			xmlParseWasSuccessful = kService.data.ParseDataXMLLang(id, xml);
			if (xmlParseWasSuccessful)
				kService.data.SortLanguages();
			else {
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				kService.events.DoDataLoadError(url);
				Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DATA_XML + " (" + url + ")", this);
				yield break;
			}
		} // external
		else if (accessMode == DataAccessMode.Internal) {
			InternalFileLanguageStruct files = k.dataSource.GetInternalLanguageFiles(GetAlternateLanguageId(id));
			// parse xml
			if (files!=null && files.dataXML) {
				xml = GetAlternateLanguageText(id, files.dataXML.text);
			}
			xmlParseWasSuccessful = kService.data.ParseDataXMLLang(id, xml);
			if (xmlParseWasSuccessful) {
				kService.data.SortLanguages();
				// The internal path also adds a popup menu entry after a successful parse.
				k.popupMenu.AddPopupMenuLanguageItem(id);
			}
			else {
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				kService.events.DoDataLoadError("");
				Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DATA_XML + " (" + id + ")", this);
				yield break;
			}
			// This missing-file warning is reached only when parsing succeeded, because a failed
			// parse has already left the coroutine.
			if (files==null || !files.dataXML)
				Debug.LogWarning(kLogMessages.WRN_DATA_LOADERROR_DATA_XML + " (" + id + ")", this); // not exist yet
		}
	}


	/// Load flag.png
	private IEnumerator LoadFlag(PendingLanguageDataLoad pendingLanguageDataLoad) {
		// Does nothing when no language struct exists for the id; otherwise it sets the struct's
		// large flag from a file or asset, and falls back to the default flag resource.
		string id = pendingLanguageDataLoad.langId;
		LanguageStruct langStruct = k.data.GetLanguageStruct(id);
		if  (langStruct!=null) {
			// Load large flag
			DataAccessMode accessMode = k.dataSource.accessMode;
			if (accessMode == DataAccessMode.External) {
				string urlLarge = k.dataSource.GetFileUrl(
					(!kUtils.StringEmpty(k.dataSource.GetBundlePath()) ? kConstants.DIRECTORY_SERVICE_RELATIVE : kConstants.DIRECTORY_SERVICE_MODIFIED)+
					"/"+kConstants.DIRECTORY_SERVICE_FLAGS_LARGE+"/"+kConstants.FLAG_PREFIX+""+GetAlternateLanguageId(id)+"."+kConstants.EXTENSION_FLAG
				);
				pendingLanguageDataLoad.flagLargeData.www = new WWW(urlLarge);
				yield return pendingLanguageDataLoad.flagLargeData.www;
				// After yielding on a WWW, isDone is true, so in practice this only chooses
				// between the downloaded texture and the fallback.
				if (pendingLanguageDataLoad.flagLargeData.www.isDone)
					if(String.IsNullOrEmpty(pendingLanguageDataLoad.flagLargeData.www.error))
						langStruct.flags.large = pendingLanguageDataLoad.flagLargeData.www.texture;
					else {
						Debug.LogWarning(kLogMessages.WRN_FLAG_LARGE_LOADERROR + " (" + urlLarge + ")", this); // default falllback
						// Any download error replaces the flag with the default large flag loaded
						// from Resources.
						langStruct.flags.large = (Texture2D)Resources.Load(kConstants.FLAG_DEFAULT_LARGE, typeof(Texture2D));
					}
			}
			else if (accessMode == DataAccessMode.Internal) {
				// Uses the packaged large flag for the alternate id when present, and the default
				// resource otherwise.
				InternalFileLanguageStruct files = k.dataSource.GetInternalLanguageFiles(GetAlternateLanguageId(id));
				if (files!=null && files.largeFlag)
					langStruct.flags.large = files.largeFlag;
				else {
					Debug.LogWarning(kLogMessages.WRN_FLAG_LARGE_LOADERROR + " (" + id + ")", this); // default falllback
					langStruct.flags.large = (Texture2D)Resources.Load(kConstants.FLAG_DEFAULT_LARGE, typeof(Texture2D));
				}
			} // internal
		} // found lang
	}

} // LanguageData
