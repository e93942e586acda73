/*
 * Loads one audio or music clip into this object's AudioSource, either from external files through
 * k.external or from internal files through kService.dataSource, and keeps loaded clips per
 * language in languageData. Awake turns fileName into a relative path and installs a looping
 * generated clip; Load then picks a route by access mode. External loads that are not cached
 * finish later in OnExternalLoaded or OnExternalLoadError, which act only on the url that Load
 * stored. A music load error starts a single fallback to category music, and each frame
 * UpdateLanguageData applies whichever language entry is active.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExternalAudioLanguageData {
	
	public string name;
	public string id;
	public bool active;
	public bool available;
	public AudioClip clip;
	
	public ExternalAudioLanguageData( string _id ) {
		id = _id;
	}
	
	public ExternalAudioLanguageData( string _id, AudioClip _clip ) {
		id = _id;
		SetClip( _clip );
	}
	
	public virtual void SetClip( AudioClip _clip ) {
		
		if ( _clip ) {
			clip = _clip;
			available = true;
		}
	}
	
}

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Accessories/Misc/ExternalAudio")]
public class ExternalAudio : MonoBehaviour {
	
	public string fileName					= string.Empty;
	public bool loadOnAwake;
	public bool playOnAwake;
	public bool multilanguage				= true;
	public ExternalAudioType type			= ExternalAudioType.Audio;
	public bool sound3D;
	private bool loaded;
	private bool completed;
	private bool categoryMusic;
	private string relativePath				= string.Empty;
	private string url						= string.Empty;
	private bool originalLoop;
	private AudioClip dummyClip;
	
	/// <summary>
	/// Holds one entry per language id, or a single entry under NOLANG_ID when multilanguage is
	/// off. GetLanguageData appends entries, and Load reuses a clip marked available instead of
	/// loading it again.
	/// </summary>
	private ExternalAudioLanguageData[] languageData = new ExternalAudioLanguageData[0];
	
	/// <summary>
	/// The internal route runs only while waitBundleLoad is false or after wasBundleLoad is set;
	/// nothing here retries, so Load has to be called again after SetWasBundleLoad(true).
	/// </summary>
	private bool waitBundleLoad;
	private bool wasBundleLoad;
	
	private string NOLANG_ID				= "_nolang_";
	
	public virtual void Awake() {
		// The source must not start by itself; playback starts after loading, and only when this
		// component's own playOnAwake is set.
		if ( GetComponent<AudioSource>() ) GetComponent<AudioSource>().playOnAwake = false;
		
		kService.events.AddToReceivers( gameObject, MessageSendingMethod.Send, false );
		
		// A name with an extension is first passed through kUtils.ExtractName, then the desktop
		// audio extension is appended; an empty name stays empty, so relativePath then ends with
		// the directory and a slash.
		if ( kUtils.HasExtension( fileName ) ) fileName = kUtils.ExtractName( fileName );
		if ( !kUtils.StringEmpty( fileName ) ) fileName = fileName + "." + kConstants.EXTENSION_AUDIO_DESKTOP;

		if ( type == ExternalAudioType.Music ) relativePath = kConstants.DIRECTORY_EXTERNAL_MUSIC + "/" + fileName;
		else relativePath                                   = kConstants.DIRECTORY_EXTERNAL_AUDIO + "/" + fileName;
		
		InitDummyClip();
	}
	
	public virtual void Load( string _path ) {
		string extension			= kConstants.EXTENSION_AUDIO_DESKTOP;

		// Example: with a bundle path set and _path "a/b", the path becomes
		// DIRECTORY_SERVICE_RELATIVE + "/music/a/b/music." + the desktop extension; without a
		// bundle path, DIRECTORY_SERVICE_MODIFIED is the prefix.
		relativePath = ( !kUtils.StringEmpty( k.dataSource.GetBundlePath() ) ? kConstants.DIRECTORY_SERVICE_RELATIVE : kConstants.DIRECTORY_SERVICE_MODIFIED ) + "/music/" + _path + "/music." + extension;

		Load();
	}
	
	public virtual void Load() {
		bool getAudioClipImmediately = type == ExternalAudioType.Music;
		Load( getAudioClipImmediately );
	}
	
	public virtual void Load( bool getAudioClipImmediately ) {
		// IsLoaded reads false for the whole load, while completed is cleared only when an actual
		// load starts.
		loaded = false;
		if ( GetComponent<AudioSource>() && !kGlobals.runsWithoutExternalData ) {
			
			ExternalAudioLanguageData cachedLanguageData = GetLanguageData( kData.language.id );
			if ( cachedLanguageData == null || !cachedLanguageData.available ) {
				loaded = false;
				completed = false;
				DataAccessMode accessMode = k.dataSource.accessMode;
				if ( accessMode == DataAccessMode.External ) {
					if ( multilanguage ) url = k.dataSource.GetProjectRelativeFileUrl( relativePath, kData.language.id );
					else url = k.dataSource.GetProjectRelativeFileUrl( relativePath );
					
					if ( k.external.IsLoaded( url ) ) {
						kExternal.files[url].GetAudioClip();
						SetAudioClip( kExternal.files[url].audioClip );
						loaded = true;
						completed = true;
					} else {
						if ( multilanguage ) StartCoroutine( k.external.LoadAudio( url, relativePath, kData.language.id, false, sound3D, getAudioClipImmediately ) );
						else StartCoroutine( k.external.LoadAudio( url, relativePath, string.Empty, false, sound3D, getAudioClipImmediately ) );
					}
					
				} else if ( accessMode == DataAccessMode.Internal ) {
					if ( !waitBundleLoad || wasBundleLoad ) {
						
						AudioClip clip = null;
						string fileNameWithoutExtension = kUtils.ExtractName( fileName );
						if ( multilanguage ) {
							InternalFileLanguageStruct lang = kService.dataSource.GetInternalLanguageFiles( kData.language.id );
							if ( lang != null ) {
								if ( type == ExternalAudioType.Music ) clip = lang.GetMusic( fileNameWithoutExtension );
								else clip = lang.GetAudio( fileNameWithoutExtension );
							}
						} else {
							if ( type == ExternalAudioType.Music ) clip = kService.dataSource.internalFiles.GetMusic( fileNameWithoutExtension );
							else clip = kService.dataSource.internalFiles.GetAudio( fileNameWithoutExtension );
						}
						// A missing clip makes SetAudioClip fall back to the generated clip;
						// completed is set either way, and loaded tells whether a real clip was
						// found.
						SetAudioClip( clip );
						loaded = clip != null;
						completed = true;
						
						if ( type == ExternalAudioType.Music && loaded ) {
							SetMusicVisibleFromExternalFile();
						}
						
						if ( GetComponent<AudioSource>() && GetComponent<AudioSource>().clip && playOnAwake ) GetComponent<AudioSource>().Play();
					}
				}
			} else {
				loaded = true;
				SetAudioClip( cachedLanguageData.clip );
			}
		}
	}
	
	public virtual void SetWaitBundleLoad( bool waitBundleLoad ) {
		this.waitBundleLoad = waitBundleLoad;
	}
	
	public virtual void SetWasBundleLoad( bool wasBundleLoad ) {
		this.wasBundleLoad = wasBundleLoad;
	}
	
	public virtual bool IsLoaded() {
		return loaded;
	}
	
	public virtual bool IsCompleted() {
		return completed;
	}
	
	public virtual AudioSource GetAudioSource() {
		return GetComponent<AudioSource>();
	}
	
	public virtual string GetURL() {
		return url;
	}

	/// <summary>
	/// Swaps the clip but keeps play state and playback time, so the new clip continues from the
	/// same position. Replacing the generated clip restores the loop setting that InitDummyClip
	/// saved. A null clip falls back to the generated clip, and the recursion stops there because
	/// that clip is not null; without one, the source is cleared.
	/// </summary>
	private void SetAudioClip( AudioClip clip ) {
		if ( GetComponent<AudioSource>() ) {
			if ( clip ) {
				bool isPlaying = GetComponent<AudioSource>().isPlaying;
				float time = GetComponent<AudioSource>().time;
				
				
				if ( GetComponent<AudioSource>().clip && GetComponent<AudioSource>().clip.name == kConstants.DUMMY_AUDIO_CLIP_NAME ) GetComponent<AudioSource>().loop = originalLoop;

				GetComponent<AudioSource>().clip = clip;
				GetComponent<AudioSource>().time = time;
				if ( isPlaying ) GetComponent<AudioSource>().Play();
			} else {
				if ( dummyClip ) SetAudioClip( dummyClip );
				else GetComponent<AudioSource>().clip = null;
			}
		}
	}
	
	/// <summary>
	/// Runs only in External mode. Without a bundle path, it downloads the category database file;
	/// if that succeeds with non-empty text and kData.dbinit has an "id", it passes that id to the
	/// host page's OnRequestForLoadingCategoryMusic. With a bundle path, it loads from the
	/// categories in that path, or else from category/subcategory unless either equals the literal
	/// "CATEGORY" or "subcategory".
	/// </summary>
	public virtual IEnumerator LoadExternalCategoryMusic() {
		if ( k.dataSource.accessMode == DataAccessMode.External ) {
			if ( kUtils.StringEmpty( k.dataSource.GetBundlePath() ) ) {
				string url = k.dataSource.GetFileUrl( kConstants.DIRECTORY_SERVICE_MODIFIED + "/" + kConstants.DIRECTORY_SERVICE_JS + "/" + kConstants.FILENAME_CATEGORY_DB );
				WWW www = new WWW( url );
				yield return www;
				
				if ( string.IsNullOrEmpty( www.error ) && !kUtils.StringEmpty( www.text ) ) {
					try {
						if ( kJson.JsonContainsKey( kData.dbinit, "id" ) ) {
							string sceneId = kJson.JsonToString( kData.dbinit["id"] );
							Application.ExternalCall( "OnRequestForLoadingCategoryMusic", sceneId );
						}
					} catch ( System.Exception ) {
					}
				}
			} else {
				string categories = kUtils.GetCategoriesFromPath( k.dataSource.GetBundlePath() );
				if ( !kUtils.StringEmpty( categories ) ) Load( categories );
				else if ( !kUtils.StringEmpty( k.dataSource.category ) && !kUtils.StringEmpty( k.dataSource.subcategory ) && !kUtils.StringsEqual( k.dataSource.category, "CATEGORY" ) && !kUtils.StringsEqual( k.dataSource.subcategory, "subcategory" ) ) Load( k.dataSource.category + "/" + k.dataSource.subcategory );
			}
		}
	}
	
	/// <summary>
	/// parameters[0] is the reported url and parameters[3] the loaded file. On a match, the clip is
	/// applied and also stored in the current language's entry, so the next Load for that language
	/// reuses it.
	/// </summary>
	public virtual void OnExternalLoaded( object[] parameters ) {
		string reportedUrl = parameters[0] as string;
		var file = parameters[3] as ExternalFileStruct;

		if ( kUtils.StringsEqual( url, reportedUrl, true ) ) {
			SetAudioClip( file.audioClip );
			GetLanguageData( kData.language.id ).SetClip( file.audioClip );
			loaded = true;
			completed = true;
			
			if ( GetComponent<AudioSource>() && GetComponent<AudioSource>().clip && playOnAwake ) GetComponent<AudioSource>().Play();
			
			if ( type == ExternalAudioType.Music ) {
				SetMusicVisibleFromExternalFile();
			}
		}
	}
	
	public virtual void OnExternalLoadError( object[] parameters ) {
		string reportedUrl = parameters[0] as string;
		// categoryMusic makes the music fallback happen once: the first matching error starts
		// LoadExternalCategoryMusic, and every later error changes no state.
		if ( kUtils.StringsEqual( url, reportedUrl, true ) && !categoryMusic ) {
			SetAudioClip( null );
			loaded = false;
			completed = true;
			
			if ( type == ExternalAudioType.Music ) {
				categoryMusic = true;
				StartCoroutine( LoadExternalCategoryMusic() );
			}
		}
	}
	
	public virtual void OnReady() {
		if ( loadOnAwake ) Load();
	}
	
	public virtual void Update() {
		UpdateLanguageData();
	}
	
	public virtual void UpdateLanguageData() {
		for ( int i = 0; i < languageData.Length; i++ ) {
			// Only the first active entry whose clip differs from the source's clip is applied.
			// All other entries are then deactivated, so at most one stays active.
			if ( languageData[i].active && languageData[i].clip && GetComponent<AudioSource>().clip != languageData[i].clip ) {
				SetAudioClip( languageData[i].clip );
				for ( int j = 0; j < languageData.Length; j++ ) {
					if ( j != i ) languageData[j].active = false;
				}
				break;
			}
		}
	}
	
	public virtual void InitDummyClip() {
		// 1 * 440 = 440 samples at 440 samples per second gives a one-second mono clip that is not
		// streamed. The source's loop setting is saved in originalLoop before looping is forced
		// on.
		int length = 1;
		int freq = 440;
		dummyClip = AudioClip.Create( kConstants.DUMMY_AUDIO_CLIP_NAME, length * freq, 1, freq, false, false );
		GetComponent<AudioSource>().clip = dummyClip;
		originalLoop = GetComponent<AudioSource>().loop;
		GetComponent<AudioSource>().loop = true;
	}
	
	public virtual ExternalAudioLanguageData GetLanguageData( string id ) {
		// With multilanguage off, every id maps to NOLANG_ID, so all languages share one entry. An
		// unknown id appends a new entry that is not yet available, so the result is never null;
		// for example, the first call on the empty array grows it to length 1.
		string _id	= multilanguage ? id : NOLANG_ID;
		
		for ( int i = 0; i < languageData.Length; i++ ) {
			if ( languageData[i].id == _id ) return languageData[i];
		}
		ExternalAudioLanguageData newLanguageData = new ExternalAudioLanguageData( _id );
		System.Array.Resize( ref languageData, languageData.Length + 1 );
		languageData[languageData.Length - 1] = newLanguageData;
		return newLanguageData;
	}
	
	private void SetMusicVisibleFromExternalFile() {
		// The service value applies only when dbinit has no controls/music key. The dbinit value
		// is applied afterwards, so it wins. Errors in either lookup are ignored.
		try {
			if ( kJson.JsonContainsKey( kData.service, "controls/music" ) && !kJson.JsonContainsKey( kData.dbinit, "controls/music" ) ) k.control.SetMusicVisible( kJson.JsonToBoolean( kData.service["controls"]["music"] ) );
		} catch ( System.Exception ) {
		}
		
		try {
			if ( kJson.JsonContainsKey( kData.dbinit, "controls/music" ) ) k.control.SetMusicVisible( kJson.JsonToBoolean( kData.dbinit["controls"]["music"] ) );
		} catch ( System.Exception ) {
		}
	}
	
	public virtual void Main() { }
}
