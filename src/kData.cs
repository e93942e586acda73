/*
 * Keeps a project's loaded data and the components that fetch it. RenderPlayerBundleVersionData
 * reads a bundle version record from JSON or from two plain lines, and compares a cached record
 * with a loaded one. ServiceData and XMLData are coroutine loaders: they get the service JSON or
 * the data XML from a URL (in External mode) or from internal files (in Internal mode). They hand
 * the text to ParseService on k.data or ParseDataXML on kService.data, and on failure set the
 * Error loading state, raise DoDataLoadError and log. The narration config classes turn one XML
 * text into nested arrays of narrations, languages and phases. kData keeps the parsed JSON, XML
 * and language tables in static fields, so every instance shares them.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using RTLService;

/// <summary>
/// Version record of an asset bundle: a branch version, a CRC, a time stamp and the asset and
/// editor versions it was made with.
/// </summary>
[Serializable]
public class RenderPlayerBundleVersionData{

//	FIELDS

	//integer - branch version number
	public int			version;
	//assetBundle.file CRC in integer
	public uint			crc;
	/// <summary>
	/// DateTime.MinValue means no time stamp; Init then leaves both version strings at their
	/// placeholder text.
	/// </summary>
	public DateTime		timeStamp;
	public string		mainAssetVersion;
	public string		unityEditorVersion;
	
	/// <summary>
	/// Set to true only by ParseRenderPlayerBundleVersionData on its JSON path; IsBadBundleVersion
	/// only flags a loaded record that has it.
	/// </summary>
	private bool		isJson = false;
	private bool		_awakeCalled;

	
//	CONSTRUCTION & DESTRUCTION
	
	public RenderPlayerBundleVersionData(){
		
		// Both version strings start as the placeholder; when the JSON mapper builds a record,
		// JSON fields found in the text replace these values after construction.
		if(_awakeCalled) return;
		
		mainAssetVersion	= "Not available";
		unityEditorVersion	= "Not available";
		
		_awakeCalled		= true;
		
	}
	
	public RenderPlayerBundleVersionData(int version, uint crc){
		
		if(!_awakeCalled){
			
			mainAssetVersion	= "Not available";
			unityEditorVersion	= "Not available";
			
			_awakeCalled		= true;
			
		}
		
		// With no time stamp the record keeps the placeholders. For example, new(3, 12345) gives
		// version 3, crc 12345, timeStamp MinValue and "Not available" twice.
		Init(version, crc, DateTime.MinValue);
		
	}
	
	public RenderPlayerBundleVersionData(int version, uint crc, DateTime timeStamp){
		
		if(!_awakeCalled){
			
			mainAssetVersion	= "Not available";
			unityEditorVersion	= "Not available";
			
			_awakeCalled		= true;
			
		}
		
		// Any time stamp other than MinValue makes Init stamp the record with the current
		// ASSETS_VERSION and Application.unityVersion.
		Init(version, crc, timeStamp);
		
	}
	
//	FUNCTION
	
	private void Init(int version, uint crc, DateTime timeStamp){
		
		this.version		= version;
		this.crc			= crc;
		this.timeStamp		= timeStamp;
		
		// The current versions are written only for a real time stamp, so records read from the
		// two-line text never claim versions they did not carry.
		if(timeStamp != DateTime.MinValue){
			
			mainAssetVersion	= kService.ASSETS_VERSION;
			unityEditorVersion	= Application.unityVersion;
			
		}
		
	}
	
	/// <summary>
	/// A text test only: true when both braces and all five key names appear anywhere in the
	/// string; it does not check that the JSON is well formed. A null string throws here.
	/// </summary>
	public static bool IsParseable(string json){
		
		if(json.Contains("{"))
			
			if(json.Contains("}"))
			
			if(json.Contains("version"))
			
			if(json.Contains("crc"))
			
			if(json.Contains("timeStamp"))
			
			if(json.Contains("mainAssetVersion"))
			
			if(json.Contains("unityEditorVersion"))
			
			return true;
		
		// Reached as soon as any one of the seven substrings is missing.
		return false;
		
	}
	
	/// <summary>
	/// Gives the public data as JSON; IsBadBundleVersion uses it to print both records in its log
	/// line.
	/// </summary>
	public virtual string ToJson(){
		
		return LitJson.JsonMapper.ToJson(this);
		
	}
	
	/// <summary>
	/// Tries JSON first when IsParseable passes, else the two-line form: the first line is the
	/// version and the second the CRC. For example, "12\r\n3456789\r\n" gives version 12, crc
	/// 3456789 and no time stamp. Any exception (null text, fewer than two lines, a bad number, a
	/// mapping failure) is swallowed, and the method returns null.
	/// </summary>
	public static RenderPlayerBundleVersionData ParseRenderPlayerBundleVersionData(string bundleVersionText){
		
		try{
			
			RenderPlayerBundleVersionData data	=null;
			
			if(IsParseable(bundleVersionText)){
				
				data	=LitJson.JsonMapper.ToObject<RenderPlayerBundleVersionData>(bundleVersionText);
				
				// Marks the JSON origin so that IsBadBundleVersion can tell the two formats apart.
				data.isJson	=true;
				
				return data;
				
			}
			
			// Carriage returns are removed first, so Windows line endings still split into clean
			// lines for int.Parse and uint.Parse.
			string[] lines	=bundleVersionText.Replace("\r", string.Empty).Split('\n');
			
			int _version	=int.Parse(lines[0]);
			
			uint _crc		=uint.Parse(lines[1]);
			
			return new RenderPlayerBundleVersionData(_version, _crc);
			
		}catch(Exception) {}
		
		return null;
		
	}
	
	/// <summary>
	/// True only when both records exist, the cached version is at least the loaded one, the loaded
	/// record came from JSON, and the cached time stamp is earlier. For example, cached v5 at 10:00
	/// and loaded JSON v5 at 11:00 gives true and a log line. A loaded two-line record never counts
	/// as bad.
	/// </summary>
	public static bool IsBadBundleVersion(RenderPlayerBundleVersionData cached, RenderPlayerBundleVersionData loaded){
		
		if(cached != null && loaded != null)
			
			if(cached.version >= loaded.version && loaded.IsJson() && cached.timeStamp < (loaded.timeStamp))
			
			{
			
				Debug.Log("FIGYELEM!: Rossz bundle verzió fájl valami el lett kavarva a verziókkal!\nCached:" + cached.ToJson() + "\nLoaded:" +  loaded.ToJson());
			
				return true;
			
			}

		return false;

	}
	
	public virtual bool IsJson(){

		return isJson;
		
	}
	
}
 

/// <summary>
/// Loader component that reads the service JSON when the asset is initialized.
/// </summary>
[Serializable]
public class ServiceData:kAsset{
	
	public ServiceData() {}

	public virtual void Start(){}

	public override void Initialize(){
		
		base.Initialize();

		// Loading runs as a coroutine, so Initialize returns before the service text is in.
		StartCoroutine(LoadService());

	}

	public virtual void Update(){}

	/// <summary>
	/// In External mode the first URL is tried. On a fetch error or a parse failure, one fallback
	/// URL next to the application folder is tried. Only a failure there sets the Error state,
	/// raises DoDataLoadError and logs. In Internal mode the internal service asset is parsed
	/// directly. EndInitialization runs only after a successful parse.
	/// </summary>
	public virtual IEnumerator LoadService(){

		k.dataSource.SetLoadingState(DataLoadingState.Service);

		DataAccessMode mode	=k.dataSource.accessMode;

		if(mode == DataAccessMode.External){

			// The relative service directory depends on whether the data source reports a bundle
			// path: with one it is DIRECTORY_SERVICE_RELATIVE, without one
			// DIRECTORY_SERVICE_MODIFIED.
			string relPath	=!kUtils.StringEmpty(k.dataSource.GetBundlePath())? kConstants.DIRECTORY_SERVICE_RELATIVE: kConstants.DIRECTORY_SERVICE_MODIFIED;
				
			string url		=k.dataSource.GetFileUrl(
								     relPath
								+	"/"
								+	kConstants.DIRECTORY_SERVICE_JS
								+	"/"
								+	kConstants.FILENAME_SERVICE
								);
			
			// The yield below suspends the coroutine until the request has finished; only then are
			// error and text read.
			WWW www			 =new WWW (url);

			yield return www;
			
			if(string.IsNullOrEmpty (www.error)){
				
				if (k.data.ParseService (www.text)) {
					
					EndInitialization();
					
					Debug.Log("Service betöltése sikeres. (" + url + ")", this);
					
				}else{
						
					//Direktben nem lett betöltve => Próbálkozzunk azzal hogy direktbe un. hátrafus // Nem szép de szabályozott.
					
						url = k.dataSource.PrepareFileUrl(
												kConverter.ApplyParentsInUrl(
												UnityEngine.Application.dataPath
											+	"/../"
											+	kConstants.DIRECTORY_SERVICE
											+	"/"
											+	kConstants.DIRECTORY_SERVICE_JS
											+	"/"
											+	kConstants.FILENAME_SERVICE));

					// Second try after a parse failure: the path is built from the folder above
					// Application.dataPath, passed through ApplyParentsInUrl and PrepareFileUrl.
					www =new WWW (url);

					yield return www;
					
					if(string.IsNullOrEmpty (www.error)){
	
						// Rendben megtaláltuk
						if (k.data.ParseService (www.text)) {
							
							Debug.Log("Service betöltése sikeres. (" + url + ")", this);
							EndInitialization ();
						
						} else {
			
							//Nagyban le van törve ezt nem sikerült kiértékelni... 
								
							k.dataSource.SetLoadingState(DataLoadingState.Error);
							
							// A parse failure on the fallback reports the URL with no error text.
							k.events.DoDataLoadError(url);
							
							Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE + " ("+url+")", this);
								
						}
	
					}else{
						
						// Ez után be lehet fejezni mert egyáltala nem töltött be olyat ami hibát okozott volna, simán kihagytuk lejebb
						k.dataSource.SetLoadingState(DataLoadingState.Error);
						
						// A fetch failure on the fallback also passes the request's error text to
						// the event.
						k.events.DoDataLoadError(url, www.error);
					
						Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE + " ("+url+")", this);
					
					}
			
				}
				
			}else{
				
				//Nem töltött be - akkor próbálkozzunk azzal hogy direktbe un. hátrafus // Nem szép de szabályozott.
				
				url = k.dataSource.PrepareFileUrl(
											kConverter.ApplyParentsInUrl(
											UnityEngine.Application.dataPath
										+	"/../"
										+	kConstants.DIRECTORY_SERVICE
										+	"/"
										+	kConstants.DIRECTORY_SERVICE_JS
										+	"/"
										+	kConstants.FILENAME_SERVICE));

				// Same fallback as in the parse-failure branch, used here when the first request
				// itself returned an error.
				www =new WWW (url);

				yield return www;

				if(string.IsNullOrEmpty (www.error)){

					// Rendben megtaláltuk
					if (k.data.ParseService (www.text)) {

						Debug.Log("Service betöltése sikeres. (" + url + ")", this);
						EndInitialization ();
					
					} else {
					
						//Nagyban le van törve ezt nem sikerült kiértékelni... 
							
						k.dataSource.SetLoadingState(DataLoadingState.Error);
							
						k.events.DoDataLoadError(url);
							
						Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE + " ("+url+")", this);
							
					}
					
					
				}else{
					
					// Ez után be lehet fejezni mert egyáltala nem töltött be olyat ami hibát okozott volna, simán kihagytuk lejebb
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					
					k.events.DoDataLoadError(url, www.error);
						
					Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE + " ("+url+")", this);
					
				}

			}				

		}else if(mode == DataAccessMode.Internal){

			// A missing internal asset counts as a load error and an unparsable one as a format
			// error; both report an empty URL.
			if(k.dataSource.internalFiles.service != null){

				if (k.data.ParseService (k.dataSource.internalFiles.service.text)) {
					EndInitialization ();
				}else{
					
					k.dataSource.SetLoadingState(DataLoadingState.Error);
					
					k.events.DoDataLoadError(string.Empty);
					
					Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_SERVICE, this);
					
				}

			}else{
				
				k.dataSource.SetLoadingState(DataLoadingState.Error);
				
				k.events.DoDataLoadError(string.Empty);
				
				Debug.LogError(kLogMessages.ERR_DATA_LOADERROR_SERVICE, this);
				
			}
				
		}

	}

	/// <summary>
	/// Supported languages are built from the service just parsed, before the base
	/// EndInitialization runs.
	/// </summary>
	protected override void EndInitialization(){

		kService.data.SetupSupportedLanguages();

		base.EndInitialization();

	}

}

/// <summary>
/// Loader component that reads the data XML when the asset is initialized.
/// </summary>
[Serializable]
public class XMLData:kAsset{
	
	public XMLData() {}

	public virtual void Start(){}
	
	public override void Initialize(){
	
		base.Initialize();

		StartCoroutine(LoadDataXML());

	}

	public virtual void Update(){}

	public virtual IEnumerator LoadDataXML(){

		// Data install state
		k.dataSource.SetLoadingState(DataLoadingState.DataXML);
	
		string text = string.Empty;
	
		DataAccessMode mode = k.dataSource.accessMode;

		if(mode == DataAccessMode.External){

			string url = k.dataSource.GetFileUrl(k.dataSource.GetProjectRelativePath(kConstants.FILENAME_DATA_XML));

			WWW www = new WWW(url);

			yield return www;

			// A fetch error leaves text empty, and the empty text still goes to ParseDataXML; only
			// a false result from that call is reported, as a format error with the URL.
			if(string.IsNullOrEmpty (www.error)){
				text = www.text;
            }
            if (!kService.data.ParseDataXML(text)) {

                k.dataSource.SetLoadingState(DataLoadingState.Error);

                kService.events.DoDataLoadError(url);

                Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DATA_XML + " ("+url+")", this);

                // Stops the coroutine without EndInitialization.
                yield break;

            }

			EndInitialization();

		}else if(mode == DataAccessMode.Internal){
		
			// With no internal data XML asset, parsing is skipped and initialization still ends
			// below.
			if(k.dataSource.internalFiles.dataXML != null){
			
				text = k.dataSource.internalFiles.dataXML.text;
			
                if (!kService.data.ParseDataXML(text)) {
	
                    k.dataSource.SetLoadingState(DataLoadingState.Error);

                    kService.events.DoDataLoadError(string.Empty);

                    Debug.LogError(kLogMessages.ERR_DATA_FORMATERROR_DATA_XML, this);
				
					yield break;
				
				}

			}

			EndInitialization();

		}

	}

}

/// <summary>
/// Holds the parsed configs by type. Only NarrationPhaseManager is handled; other types are
/// ignored, and a repeated call replaces the earlier config.
/// </summary>
[Serializable]
public class ConfigStruct {

	public NarrationPhaseManagerConfigStruct narrationPhaseManager;

	public ConfigStruct () {}
	
	public virtual void AddConfig(ConfigType configType, string textData){
		if (configType == ConfigType.NarrationPhaseManager) {
			narrationPhaseManager = new NarrationPhaseManagerConfigStruct(textData);
		}
	}

}

/// <summary>
/// Parses the narration phase config text. Each child of the root node becomes one narration, each
/// of its children one language, and each of theirs one phase.
/// </summary>
[Serializable]
public class NarrationPhaseManagerConfigStruct {
	public string textData;
	public XMLNode xmlData;
	public NarrationPhaseManagerConfigNarrationStruct[] narrations;
	
	public NarrationPhaseManagerConfigStruct(string _textData) {
		textData = _textData;
		// The parsed root is used directly: its children array is read at once, so the parse must
		// return a node.
		xmlData = kXML.Parse(textData);
		narrations = new NarrationPhaseManagerConfigNarrationStruct[0];
		NarrationPhaseManagerConfigNarrationStruct newNarration;
		for (int i = 0; i < xmlData.children.Length; i++) {
			newNarration = new NarrationPhaseManagerConfigNarrationStruct (xmlData.children[i]);
			// Each pass builds a new array one element longer, so narrations keep the order of the
			// XML children.
			narrations = (NarrationPhaseManagerConfigNarrationStruct[])RuntimeServices.AddArrays(typeof(NarrationPhaseManagerConfigNarrationStruct), narrations, new NarrationPhaseManagerConfigNarrationStruct[]{ newNarration });
		}
	}
}

[Serializable]
public class NarrationPhaseManagerConfigNarrationStruct {
	public NarrationPhaseManagerConfigLanguageStruct[] languages;
	
	/// <summary>
	/// A null node leaves languages null, not an empty array.
	/// </summary>
	public NarrationPhaseManagerConfigNarrationStruct(XMLNode xmlData) {
		if (xmlData != null) {
			languages = new NarrationPhaseManagerConfigLanguageStruct[0];
			NarrationPhaseManagerConfigLanguageStruct newLanguage;
			for (int i = 0; i < xmlData.children.Length; i++) {
				newLanguage = new NarrationPhaseManagerConfigLanguageStruct (xmlData.children[i]);
				languages = (NarrationPhaseManagerConfigLanguageStruct[])RuntimeServices.AddArrays(typeof(NarrationPhaseManagerConfigLanguageStruct), languages, new NarrationPhaseManagerConfigLanguageStruct[]{ newLanguage });
			}
		}
	}
}

[Serializable]
public class NarrationPhaseManagerConfigLanguageStruct {
	public string id;
	public float length;
	public NarrationPhaseManagerConfigLanguagePhaseStruct[] phases;
	
	/// <summary>
	/// Phases are read from the child nodes. The id and length attributes are read only when there
	/// is at least one phase, because length is parsed through phases[0].
	/// </summary>
	public NarrationPhaseManagerConfigLanguageStruct(XMLNode xmlData) {
		if (xmlData != null) {
			phases = new NarrationPhaseManagerConfigLanguagePhaseStruct[0];
			NarrationPhaseManagerConfigLanguagePhaseStruct newPhase;
			for (int i = 0; i < xmlData.children.Length; i++) {
				newPhase = new NarrationPhaseManagerConfigLanguagePhaseStruct (xmlData.children[i]);
				phases = (NarrationPhaseManagerConfigLanguagePhaseStruct[])RuntimeServices.AddArrays(typeof(NarrationPhaseManagerConfigLanguagePhaseStruct), phases, new NarrationPhaseManagerConfigLanguagePhaseStruct[]{ newPhase });
			}
			if (phases.Length > 0) {
				if (xmlData.HasAttribute(kConstants.CONFIG_NARRATION_PHASE_MANAGER_LANGUAGE_ID_ATTRIBUTE)) {
					id = xmlData.attributes[kConstants.CONFIG_NARRATION_PHASE_MANAGER_LANGUAGE_ID_ATTRIBUTE];
				}
				if (xmlData.HasAttribute(kConstants.CONFIG_NARRATION_PHASE_MANAGER_NARRATION_LENGTH_ATTRIBUTE)) {
					// For example, a length attribute of "12.5" gives 12.5, and an unparsable one
					// gives 0.
					length = phases[0].StringToFloat(xmlData.attributes[kConstants.CONFIG_NARRATION_PHASE_MANAGER_NARRATION_LENGTH_ATTRIBUTE]);
				}
			}
		}
	}
}

[Serializable]
public class NarrationPhaseManagerConfigLanguagePhaseStruct {
	[HideInInspector]
	public string name;
	public float from;
	public bool skip;
	public NarrationPhaseManagerPhaseType type;
	
	/// <summary>
	/// Missing attributes keep their defaults: from 0, skip false and the default phase type.
	/// </summary>
	public NarrationPhaseManagerConfigLanguagePhaseStruct(XMLNode xmlData) {
		if (xmlData != null) {
			if (xmlData.HasAttribute(kConstants.CONFIG_NARRATION_PHASE_MANAGER_FROM_ATTRIBUTE)) {
				from = StringToFloat (xmlData.attributes[kConstants.CONFIG_NARRATION_PHASE_MANAGER_FROM_ATTRIBUTE]);
			}
			if (xmlData.HasAttribute(kConstants.CONFIG_NARRATION_PHASE_MANAGER_SKIP_ATTRIBUTE)) {
				skip = StringToBoolean (xmlData.attributes[kConstants.CONFIG_NARRATION_PHASE_MANAGER_SKIP_ATTRIBUTE]);
			}
			if (xmlData.HasAttribute(kConstants.CONFIG_NARRATION_PHASE_MANAGER_TYPE_ATTRIBUTE)) {
				type = StringToNarrationPhaseManagerPhaseType(xmlData.attributes[kConstants.CONFIG_NARRATION_PHASE_MANAGER_TYPE_ATTRIBUTE]);
			}
			// Label built from the values. For example, from 1.5 with skip and the Begin type
			// gives "1.5 SKIP Begin". The float is formatted with the current culture, unlike the
			// invariant parse below.
			name = "" + from + (skip == false? "": " SKIP") + " " + type;
		}
	}
	
	public virtual float StringToFloat(string text)
	{
		if (!string.IsNullOrEmpty (text)) {
			float parsed = 0;
			// The text is read with a dot decimal separator whatever the device locale. Null, empty
			// or unparseable text gives 0.
			if (float.TryParse (text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed)) {
				return parsed;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Only the exact text "1" is true; "true", "yes" and null give false.
	/// </summary>
	public virtual bool StringToBoolean(string text)
	{
		return text == "1";
	}
	
	/// <summary>
	/// A text matching none of the three constants gives the enum's default value.
	/// </summary>
	public virtual NarrationPhaseManagerPhaseType StringToNarrationPhaseManagerPhaseType(string text)
	{
		NarrationPhaseManagerPhaseType phaseType = default(NarrationPhaseManagerPhaseType);
		if (text == kConstants.CONFIG_NARRATION_PHASE_MANAGER_TYPE_STRETCH) {
			phaseType = NarrationPhaseManagerPhaseType.Stretch;
		} else if (text == kConstants.CONFIG_NARRATION_PHASE_MANAGER_TYPE_BEGIN) {
			phaseType = NarrationPhaseManagerPhaseType.Begin;
		} else if (text == kConstants.CONFIG_NARRATION_PHASE_MANAGER_TYPE_END) {
			phaseType = NarrationPhaseManagerPhaseType.End;
		}
		return phaseType;
	}
}

/// <summary>
/// The three flag images of a language; each may be left unset.
/// </summary>
[Serializable]
public class FlagStruct {
	
	public Texture2D large;
	public Texture2D small;
	public Texture2D icon;
	
	public FlagStruct () {}

}

// Language data

[Serializable]
public class LanguageStruct{

	/// <summary>
	/// Id as given to CreateLanguageStruct; lookups match it with kUtils.StringsEqual.
	/// </summary>
	public string			id;
	public string			caption;
	public string			captionHu;

	/// <summary>
	/// Each interface element its own name and its own caption.
	/// </summary>
	public JsonData			dbinit;
	/// <summary>
	/// Combined in one database the everything.
	/// </summary>
	public JsonData			service;                   
	/// <summary>
	/// Data.xml a translated frames, subtitles and progress track for narration.
	/// </summary>
	public XMLNode			dataXML;

	public bool				isLatin;

	public bool				arabNum;

	/// <summary>
	/// Sort key for SortLanguages, copied from the supported language of the same id.
	/// </summary>
	public int				order;

	public TextDirection	textDirection;
	public FlagStruct		flags;
	public bool				visible;
	
	/// <summary>
	/// A new language is Latin, left to right and visible, with empty texts and an empty
	/// FlagStruct.
	/// </summary>
	public LanguageStruct(){

		id				=string.Empty;
		caption			=string.Empty;
		captionHu		=string.Empty;
		isLatin			=true;
		textDirection	=TextDirection.LeftToRight;
		flags			=new FlagStruct();
		visible			=true;
		
	}
	
}

/// <summary>
/// Language properties read from the service JSON; CreateLanguageStruct copies them into a project
/// language with the same id.
/// </summary>
[Serializable]
public class SupportedLanguageStruct{

	public string			id;
	public string			caption;
	public string			captionHu;
	public bool				isLatin;
	public bool				arabNum;
	public int				order;
	public TextDirection	textDirection;
	
	public SupportedLanguageStruct(){

		id				=string.Empty;
		caption			=string.Empty;
		captionHu		=string.Empty;
		isLatin			=true;
		textDirection	=TextDirection.LeftToRight;
		
	}
	
}

/// <summary>
/// The project's data once read: the service JSON, the dbinit JSON, the data XML and the languages
/// with their texts. The current language is kData.language.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Data/Data")]
public class kData : kAsset {

	/// <summary>
	/// These static fields are shared by all kData instances and are excluded from serialization,
	/// so they hold only what was parsed at run time.
	/// </summary>
	[NonSerialized]
	public static JsonData service;
	[NonSerialized]
	public static JsonData dbinit;
	[NonSerialized]
	public static XMLNode dataXML;
	[NonSerialized]
	public static string defaultLanguage = string.Empty;
	/// <summary>
	/// Replaced by CreateLanguageStruct and SetLanguage; ParseDbinit resets it to an empty
	/// language.
	/// </summary>
	[NonSerialized]
	public static LanguageStruct language = new LanguageStruct();
	[NonSerialized]
	public static LanguageStruct[] languages = new LanguageStruct[0];
	[NonSerialized]
	public static SupportedLanguageStruct[] supportedLanguages = new SupportedLanguageStruct[0];

	/// <summary>
	/// The id of the current language, kept beside the static language and updated with it.
	/// </summary>
	public string languageId = string.Empty;
	public string secondaryLanguageId = string.Empty;

// PARSE
	public virtual bool ParseService(string text) {
		// Invalid JSON returns false. Valid JSON that is not an object is still stored in service
		// but also returns false.
		try {
			service = JsonMapper.ToObject(kJson.CleanJsonDataString(text));
		} catch (Exception) {
			return false;
		}
		return service != null && service.IsObject;
	}

	/// <summary>
	/// Reads the dbinit, applies the additive dbinit JSONs of DbInitData over it in their order, and
	/// takes the default language from settings/language (else the first of settings/languages).
	/// The languages of an earlier project are dropped.
	/// </summary>
	public virtual bool ParseDbinit(string text) {
		JsonData json;
		try {
			json = JsonMapper.ToObject(kJson.CleanJsonDataString(text));
		} catch (Exception) {
			return false;
		}
		if (json == null || !json.IsObject) return false;
		// When k.dbinitData is set, its additive JSONs are merged in array order, so a later one
		// wins on the same key; null entries are skipped.
		if (k.dbinitData) {
			for (int i = 0; i < k.dbinitData.additiveDbInitJsons.Length; i++) {
				if (k.dbinitData.additiveDbInitJsons[i] != null) MergeJson(json, k.dbinitData.additiveDbInitJsons[i]);
			}
		}
		dbinit = json;
		// The language table, the current language and the default are reset before the default is
		// read again.
		languages = new LanguageStruct[0];
		language = new LanguageStruct();
		defaultLanguage = string.Empty;
		// The default language is lowercased. For example, settings {"language":"HU"} gives "hu",
		// and without it, {"languages":["en","de"]} gives "en".
		if (kJson.JsonContainsKey(dbinit, "settings/language")) defaultLanguage = kJson.JsonToString(dbinit["settings"]["language"]).ToLower();
		else if (kJson.JsonContainsKey(dbinit, "settings/languages") && dbinit["settings"]["languages"].Count > 0) defaultLanguage = kJson.JsonToString(dbinit["settings"]["languages"][0]).ToLower();
		return true;
	}

	/// <summary>
	/// Deep merge: when both sides hold an object under a key, it recurses; otherwise the source
	/// value replaces the target's. For example, {"a":{"x":1,"y":2}} merged with {"a":{"y":3}}
	/// gives {"a":{"x":1,"y":3}}. Arrays are replaced whole.
	/// </summary>
	private static void MergeJson(JsonData target, JsonData source) {
		if (!source.IsObject) return;
		foreach (string key in source.Keys) {
			JsonData value = source[key];
			if (value != null && value.IsObject && kJson.JsonContainsKey(target, key) && target[key] != null && target[key].IsObject) MergeJson(target[key], value);
			else target[key] = value;
		}
	}

	public virtual bool ParseDataXML(string text) {
		// Success means only that kXML.Parse returned a node.
		dataXML = kXML.Parse(text);
		return dataXML != null;
	}

	public virtual bool ParseDbinitLang(string langId, string text) {
		// The language must already exist through CreateLanguageStruct, else the text is not
		// parsed and false is returned.
		LanguageStruct lang = GetLanguageStruct(langId);
		if (lang == null) return false;
		try {
			lang.dbinit = JsonMapper.ToObject(kJson.CleanJsonDataString(text));
		} catch (Exception) {
			return false;
		}
		return lang.dbinit != null && lang.dbinit.IsObject;
	}

	public virtual bool ParseServiceLang(string langId, string text) {
		LanguageStruct lang = GetLanguageStruct(langId);
		if (lang == null) return false;
		try {
			lang.service = JsonMapper.ToObject(kJson.CleanJsonDataString(text));
		} catch (Exception) {
			return false;
		}
		if (lang.service == null || !lang.service.IsObject) return false;
		// The tool bar may start before the start language's texts are in: its hints are read again.
		if (lang == language && k.toolButtons.initialized) k.toolButtons.UpdateHints();
		return true;
	}

	/// <summary>
	/// A language may have no data XML: empty text is accepted and leaves its dataXML null.
	/// </summary>
	public virtual bool ParseDataXMLLang(string langId, string text) {
		LanguageStruct lang = GetLanguageStruct(langId);
		if (lang == null) return false;
		if (kUtils.StringEmpty(text)) return true;
		lang.dataXML = kXML.Parse(text);
		return lang.dataXML != null;
	}

// LANGUAGES
	/// <summary>
	/// Reads service supportedLanguages/&lt;id&gt;{caption, captionHu, isLatin, arabNum, order, rtl}.
	/// </summary>
	public virtual void SetupSupportedLanguages() {
		// Rebuilt from scratch on each call. Without a supportedLanguages key the table stays
		// empty. Ids are lowercased, and keys missing from an item keep the constructor defaults.
		supportedLanguages = new SupportedLanguageStruct[0];
		if (!kJson.JsonContainsKey(service, "supportedLanguages")) return;
		JsonData items = service["supportedLanguages"];
		foreach (string id in items.Keys) {
			JsonData item = items[id];
			SupportedLanguageStruct lang = new SupportedLanguageStruct();
			lang.id = id.ToLower();
			if (kJson.JsonContainsKey(item, "caption")) lang.caption = kJson.JsonToString(item["caption"]);
			if (kJson.JsonContainsKey(item, "captionHu")) lang.captionHu = kJson.JsonToString(item["captionHu"]);
			if (kJson.JsonContainsKey(item, "isLatin")) lang.isLatin = kJson.JsonToBoolean(item["isLatin"]);
			if (kJson.JsonContainsKey(item, "arabNum")) lang.arabNum = kJson.JsonToBoolean(item["arabNum"]);
			if (kJson.JsonContainsKey(item, "order")) lang.order = kJson.JsonToInt(item["order"]);
			// Only a true rtl value changes the direction; false or a missing key keeps left to
			// right.
			if (kJson.JsonContainsKey(item, "rtl") && kJson.JsonToBoolean(item["rtl"])) lang.textDirection = TextDirection.RightToLeft;
			Array.Resize(ref supportedLanguages, supportedLanguages.Length + 1);
			supportedLanguages[supportedLanguages.Length - 1] = lang;
		}
		// The sort is by order; Array.Sort is not stable, so languages with equal order may come
		// out in any order.
		SortSupportedLanguages();
	}

	public virtual SupportedLanguageStruct GetSupportedLanguageStruct(string langId) {
		for (int i = 0; i < supportedLanguages.Length; i++) {
			if (kUtils.StringsEqual(supportedLanguages[i].id, langId, true)) return supportedLanguages[i];
		}
		return null;
	}

	/// <summary>
	/// Adds a language of the project with the properties of the supported language of the same id.
	/// The default language (or the first one) becomes the current language.
	/// </summary>
	public virtual void CreateLanguageStruct(string langId) {
		// A duplicate id is ignored, so the first struct created for an id is kept.
		if (GetLanguageStruct(langId) != null) return;
		LanguageStruct lang = new LanguageStruct();
		lang.id = langId;
		SupportedLanguageStruct supported = GetSupportedLanguageStruct(langId);
		if (supported != null) {
			lang.caption = supported.caption;
			lang.captionHu = supported.captionHu;
			lang.isLatin = supported.isLatin;
			lang.arabNum = supported.arabNum;
			lang.order = supported.order;
			lang.textDirection = supported.textDirection;
		}
		Array.Resize(ref languages, languages.Length + 1);
		languages[languages.Length - 1] = lang;
		// The first language created becomes current, and the default language takes over when it
		// is added. For example, with default "de", creating "en" then "de" leaves "de" current.
		// No language-changed event is raised here.
		if (languages.Length == 1 || kUtils.StringsEqual(langId, defaultLanguage, true)) {
			language = lang;
			languageId = langId;
		}
	}

	public virtual LanguageStruct GetLanguageStruct(string langId) {
		for (int i = 0; i < languages.Length; i++) {
			if (kUtils.StringsEqual(languages[i].id, langId, true)) return languages[i];
		}
		return null;
	}

	public virtual bool IsLanguageAvailable(string langId) {
		return GetLanguageStruct(langId) != null;
	}

	public virtual void SortLanguages() {
		// The sort is by order and, like Array.Sort in general, may reorder languages with equal
		// order.
		Array.Sort(languages, (a, b) => a.order.CompareTo(b.order));
	}

	public virtual void SortSupportedLanguages() {
		Array.Sort(supportedLanguages, (a, b) => a.order.CompareTo(b.order));
	}

	/// <summary>
	/// Makes the language current. A language whose texts are not loaded yet is loaded first;
	/// LanguageData sets it through kControl once its files are in.
	/// </summary>
	public virtual void SetLanguage(string langId) {
		LanguageStruct lang = GetLanguageStruct(langId);
		if (lang == null) return;
		if (lang.dbinit == null || lang.service == null) {
			k.languageData.LoadLanguage(lang.id);
			return;
		}
		string oldLanguageId = languageId;
		language = lang;
		languageId = lang.id;
		// The event fires only when the id really changes, with the new id first and the old one
		// second.
		if (oldLanguageId != languageId) k.events.DoLanguageChanged(languageId, oldLanguageId);
	}

	public virtual void SetSecondaryLanguage(string langId) {
		LanguageStruct lang = GetLanguageStruct(langId);
		if (lang == null) return;
		// The secondary id is set at once, even when its texts still have to be loaded.
		secondaryLanguageId = lang.id;
		if (lang.dbinit == null || lang.service == null) k.languageData.LoadSecondaryLanguage(lang.id);
	}

	public virtual bool IsRightToLeft() {
		// No current language counts as left to right.
		return language != null && language.textDirection == TextDirection.RightToLeft;
	}

	public virtual bool IsLatin() {
		// No current language counts as Latin.
		return language == null || language.isLatin;
	}
}
