/*
 * Starts and coordinates the scene's service object. Awake finds components on fixed child
 * transforms and stores them in static fields, which are mirrored into k. It also creates helper
 * objects and logs a version line. Initialize then does one of three things: marks the scene ready
 * when there is no data, starts initialization at once, or waits for ExternalInitialize. The
 * startup builds a list of InitializationProcess entries, each naming a target and the assets it
 * depends on. Update polls the list until every target reports initialized, then EndInitialization
 * queues control setup steps that run one per frame. A loader camera is shown during loading, and
 * the camera callbacks remove it and raise the ready and scene-changed events.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Boo.Lang;
using LitJson;


[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Main/Service")]

public class kService : kAsset {
	/// <summary>
	/// Only these constants build versionString in LogVersionInfo; GetVersionInfo uses
	/// ASSETS_VERSION alone.
	/// </summary>
	[NonSerialized]
	public static string ASSETS_NAME = "Main Assets NG";
	[NonSerialized]
	public static string ASSETS_VERSION = "1.1.36";
	[NonSerialized]
	public static string ASSETS_DATE = "2016-04-26";
	[NonSerialized]
	public static string ASSETS_NOTE = string.Empty;
	/// <summary>
	/// Filled by LogVersionInfo during Awake, so it is empty until then.
	/// </summary>
	[NonSerialized]
	public static string versionString = string.Empty;

	/// <summary>
	/// Serialized, but Initialize empties it whenever a data source is used, so only the list built
	/// in CreateInitializationProcessData is ever polled in that case.
	/// </summary>
	public InitializationProcess[] initializationProcessData = new InitializationProcess[0];
	/// <summary>
	/// With ServiceStartAction.Start, Start calls Initialize itself; with any other value, some
	/// other caller must invoke Initialize.
	/// </summary>
	public ServiceStartAction startAction = ServiceStartAction.Start;
	/// <summary>
	/// Read by ApplicationQuitRequest to choose between quitting at once, asking through a dialog,
	/// or raising an external event.
	/// </summary>
	public ServiceQuitAction quitAction = ServiceQuitAction.QuitImmediatelly;
	/// <summary>
	/// Chooses the channel SendMsgToMozaBook uses and which of the two Send methods actually
	/// forwards data.
	/// </summary>
	public MozaBookCommunicationMode mozaBookCommunicationMode = MozaBookCommunicationMode.ExternalService;
// CLASS OBJECT REFERENCES
	[NonSerialized]
	public static kService self;

// CLASS REFERENCES
// -----------------------------
	[NonSerialized]
	public static kAnaglyph anaglyph;
	/// <summary>
	/// These static references are set by CreateScriptReferences and stay null when their child
	/// transform or component is missing. Because they are static, the most recent kService to run
	/// Awake overwrites them.
	/// </summary>
	[NonSerialized]
	public static kAnimations animations;
	[NonSerialized]
	public static kAudioListener audioListener;
	[NonSerialized]
	public static kCameraManager cameraManager;
	[NonSerialized]
	public static kConstants constants;
	[NonSerialized]
	public static kContrast contrast;
	[NonSerialized]
	public static kContrastBar contrastBar;
	[NonSerialized]
	public static kControl control;
	[NonSerialized]
	public static kControlBar controlBar;
	[NonSerialized]
	public static kControlButtons controlButtons;
	[NonSerialized]
	public static kControlIcons controlIcons;
	[NonSerialized]
	public static kConverter converter;
	[NonSerialized]
	public static kData data;
	[NonSerialized]
	public static ServiceData serviceData;
	[NonSerialized]
	public static DbInitData dbinitData;
	[NonSerialized]
	public static XMLData xmlData;
	[NonSerialized]
	public static ConfigData configData;
	[NonSerialized]
	public static LanguageData languageData;
	[NonSerialized]
	public static kDataSource dataSource;
	[NonSerialized]
	public static kDragDrop dragDrop;
	[NonSerialized]
	public static kEvents events;
	[NonSerialized]
	public static kExecuteInEditMode executeInEditMode;
	[NonSerialized]
	public static kExternal external;
	[NonSerialized]
	public static kFps fps;
	[NonSerialized]
	public static kFpsClickArrow fpsClickArrow;
	[NonSerialized]
	public static kGlobals globals;
	[NonSerialized]
	public static kGUIManager guiManager;
	[NonSerialized]
	public static JsonDataConverter jsonDataConverter;
	[NonSerialized]
	public static kHacks hacks;
	[NonSerialized]
	public static kHelpPage helpPage;
	[NonSerialized]
	public static kHTML html;
	[NonSerialized]
	public static kImageDrop imageDrop;
	[NonSerialized]
	public static kInfos infos;
	[NonSerialized]
	public static kInfoPage infoPage;
	[NonSerialized]
	public static kInput input;
	[NonSerialized]
	public static kJson json;
	[NonSerialized]
	public static kLoader loader;
	[NonSerialized]
	public static kLog log;
	[NonSerialized]
	public static kLogMessages logMessages;
	[NonSerialized]
	public static kLogProjectData logProjectData;
	[NonSerialized]
	public static kLogUsers logUsers;
	[NonSerialized]
	public static MozaBookJsonInspector mozaBookJsonInspector;
	[NonSerialized]
	public static kMenuButton menuButton;
	[NonSerialized]
	public static kMenuButtonBar menuButtonBar;
	[NonSerialized]
	public static kObjects objects;
	[NonSerialized]
	public static kPageManager pageManager;
	[NonSerialized]
	public static kPerformance performance;
	[NonSerialized]
	public static kPlatform platform;
	[NonSerialized]
	public static kPopupMenu popupMenu;
	[NonSerialized]
	public static kRelatedPage relatedPage;
	[NonSerialized]
	public static kRender render;
	[NonSerialized]
	public static kScenes scenes;
	[NonSerialized]
	public static kScreen screen;
	[NonSerialized]
	public static kSettingsPage settingsPage;
	[NonSerialized]
	public static kSiteLock siteLock;
	[NonSerialized]
	public static kSkinManager skinManager;
	[NonSerialized]
	public static kSounds sounds;
	[NonSerialized]
	public static kSubmenu submenu;
	[NonSerialized]
	public static kTemporary temporary;
	[NonSerialized]
	public static kTestMode testMode;
	[NonSerialized]
	public static kTextToSpeech textToSpeech;
	[NonSerialized]
	public static kTextGame textGame;
	[NonSerialized]
	public static kTextGameWindow textGameWindow;
	[NonSerialized]
	public static kTextHint textHint;
	[NonSerialized]
	public static kTextManager textManager;
	[NonSerialized]
	public static kThumbnail thumbnail;
	[NonSerialized]
	public static kToolBar toolBar;
	[NonSerialized]
	public static kToolButtons toolButtons;
	[NonSerialized]
	public static kUtils utils;
	[NonSerialized]
	public static kVersionInfo versionInfo;
	[NonSerialized]
	public static kVirtualJoystick virtualJoystick;
	[NonSerialized]
	public static kWatermark watermark;
	[NonSerialized]
	public static kWindowDialogManager windowDialogManager;
	[NonSerialized]
	public static kWindowManager windowManager;
	[NonSerialized]
	public static kXML xml;
	[NonSerialized]
	public static kZoom zoom;
	[NonSerialized]
	public static kZoomBar zoomBar;
	

// GAME OBJECTS
// -----------------------------
	[NonSerialized]
	public static GameObject service;
	/// <summary>
	/// Used at most once: Initialize copies it to a local and clears the field, so a later
	/// Initialize call takes the branch without an internal service.
	/// </summary>
	public InternalService internalService;

// VARIABLES
// -----------------------------
	private InitState initState = InitState.None;
	/// <summary>
	/// Camera that InitializeLoader found active before it switched to the loader camera;
	/// FadeOutLoaderCamera switches back to it.
	/// </summary>
	private int originalCameraIndex = 0;
	private kCameraControl originalCamera;
	/// <summary>
	/// Index returned by the loader; -1 means the loader has no camera, and then the active camera
	/// is left unchanged.
	/// </summary>
	private int loaderCameraIndex;
// QUEUE FUNCTIONS
// -----------------------------
	private ICallable[] functionQueue = new ICallable[0];
	/// <summary>
	/// Scratch array used only inside UpdateFunctionQueue to rebuild the queue without its first
	/// entry.
	/// </summary>
	private ICallable[] remainingFunctions;



// FUNCTIONS AWAKE
// ==============================================================
// ==============================================================
	public virtual void Awake() {
		// initState advances through Start, PreSetup and then Data, Texts or PostSetup, and ends
		// in Done or Error; GetInitState exposes it to other code.
		initState = InitState.Start;
		kGlobals.sceneStarted = false;
		kGlobals.sceneStartedWithErrors = false;

		// Must run before the reference lookups, because the static service GameObject is
		// published for other components.
		service = gameObject;

		// Order matters: the quick references copy the static fields, so they must be filled
		// first, and CreateObjects and the log call below use them.
		CreateScriptReferences();
		CreateQuickReferences();
		// Needs the temporary, audioListener, fpsClickArrow and virtualJoystick references, so the
		// MAIN_OBJECTS and MAIN_SYSTEM children must exist.
		CreateObjects();

		log.RegisterLogCallback();

		// The NoData access mode is the only case treated as running without external data;
		// Initialize and DoInitialize both branch on this flag.
		kGlobals.runsWithoutExternalData = (dataSource.accessMode == DataAccessMode.NoData);
		// Test mode is forced off outside the editor; DoTestMode can still toggle it with
		// Ctrl+Shift+F12.
		if (!Application.isEditor) testMode.enabled = false;
		LogVersionInfo();
		CheckOldies();

		// The warning and event are raised only before the first project scene has started, not
		// again on later scenes.
		if (!kGlobals.projectStarted && kGlobals.runsWithoutExternalData) {
			Debug.LogWarning(kLogMessages.WRN_RUNS_WITHOUT_EXTERNAL_DATA, this);
			events.DoRunsWithoutExternalData();
		}
	}

// FUNCTIONS START
// ==============================================================
// ==============================================================
	public virtual void Start() {
		// Start is the only automatic entry point; other start actions leave initialization to an
		// external caller.
		if (startAction == ServiceStartAction.Start) Initialize();
	}

// FUNCTIONS PUBLIC
// ==============================================================
// ==============================================================
	public override void Initialize() {
		// The branches below select the startup path. In NoData mode the scene is marked ready at
		// once. Off web platforms, in the editor, or with Internal access, initialization runs
		// locally. On a web build with an external data source, the code raises an event and waits
		// for ExternalInitialize.
		base.Initialize();
		// no DB, display view without any data come from external service (if exists)
		if (dataSource.accessMode != DataAccessMode.NoData) {
			// Clearing the list first makes CreateInitializationProcessData rebuild it, because
			// that method only fills an empty list.
			initializationProcessData = new InitializationProcess[0];
			// Switches to the loader camera before loading begins; OnCameraChanged later removes
			// the loader and calls DoReady.
			InitializeLoader();
			// TeltatixAssets Service
			if (!kPlatform.IsWebPlatform() || kPlatform.IsEditor() || dataSource.accessMode == DataAccessMode.Internal) {
				var intServ = internalService;
				internalService = null;
				// With an internal service present, only the process list is built here, and the
				// request is handed to that service instead of calling DoInitialize directly.
				if (intServ) {
					CreateInitializationProcessData();
					intServ.OnRequestForExternalInit();
				} else {
					CreateInitializationProcessData();
					DoInitialize();
					events.DoInitStart();
				}
			// Outer Service
			} else {
				events.DoRequestForExternalInit();
			}
		} else {
			DoReady();
		}
	}

	public virtual void CreateInitializationProcessData() {
		// Unity runs a coroutine body synchronously up to its first yield, and with delay 0 there
		// is none, so the list is filled before this call returns.
		StartCoroutine(CreateInitializationProcessData(0));
	}

	public virtual IEnumerator CreateInitializationProcessData(float delay) {
		// A positive delay postpones the build by that many seconds; zero or a negative value
		// builds at once.
		if (delay > 0) yield return new WaitForSeconds(delay);

		// The build is skipped when entries already exist, so repeated calls, such as from
		// SetServicePath, leave the current list untouched.
		if (initializationProcessData.Length == 0) {
			// Each entry names a target and then the assets it depends on, for example textManager
			// waits on languageData and skinManager. The third, empty array is passed unchanged
			// for every entry.
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(serviceData, new kAsset[0], new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(configData, new kAsset[0], new kAsset[0]));

			initializationProcessData = Append(initializationProcessData, new InitializationProcess(dbinitData, new kAsset[] { serviceData }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(languageData, new kAsset[] { dbinitData }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(skinManager, new kAsset[] { dbinitData }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(textManager, new kAsset[] { languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(guiManager, new kAsset[] { dbinitData, languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(toolBar, new kAsset[] { dbinitData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(controlBar, new kAsset[] { languageData, skinManager, toolBar }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(popupMenu, new kAsset[] { languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(menuButtonBar, new kAsset[] { languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(watermark, new kAsset[] { skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(contrastBar, new kAsset[] { skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(zoomBar, new kAsset[] { skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(pageManager, new kAsset[] { languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(helpPage, new kAsset[] { languageData, skinManager, pageManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(infoPage, new kAsset[] { languageData, skinManager, pageManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(relatedPage, new kAsset[] { languageData, skinManager, pageManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(settingsPage, new kAsset[] { languageData, skinManager, pageManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(windowManager, new kAsset[] { languageData, skinManager }, new kAsset[0]));
			initializationProcessData = Append(initializationProcessData, new InitializationProcess(windowDialogManager, new kAsset[] { windowManager }, new kAsset[0]));
		}
	}

	/// <summary>
	/// While the process list is non-empty and initState is below Done, each frame polls every
	/// entry and checks whether all targets are initialized.
	/// </summary>
	public virtual void Update() {
		var processReady = false;
		var allReady = false;
		if ((initializationProcessData.Length > 0) && (initState < InitState.Done)) {
			allReady = true;
			foreach (var init in initializationProcessData) {
				// Each entry's Update receives the negation of the previous entry's result, and
				// the first entry receives true. For example, results true, false give the second
				// entry false and the third true.
				processReady = init.Update(!processReady);
				// The service itself is skipped as a target; any other target that is not yet
				// initialized keeps allReady false for this frame.
				if ((init.target != this) && !init.target.IsInitialized()) allReady = false;
			}

			// EndInitialization sets initState to Done, which stops this polling on later frames.
			if (allReady) EndInitialization();
		}

		DoTestMode();
		// Runs every frame, even after initialization, and calls at most one queued function per
		// frame.
		UpdateFunctionQueue();
	}

	public virtual void FadeOutLoaderCamera() {
		StartCoroutine(FadeOutLoaderCamera(0));
	}

	public virtual IEnumerator FadeOutLoaderCamera(float delay) {
		if (delay > 0) yield return new WaitForSeconds(delay);
		// The switch back happens only while the loader camera is still active and the camera
		// manager is neither fading nor flying; otherwise the call does nothing and is not
		// retried.
		if ((loaderCameraIndex == k.cameraManager.cameraIndex) && !k.cameraManager.IsFading() && !k.cameraManager.IsFlying()) {
			cameraManager.Switch(originalCameraIndex, FadingMethod.SolidColor);
		}
	}

	public virtual InitState GetInitState() {
		return initState;
	}

	public virtual VersionInfoStruct GetVersionInfo() {
		// Built from ASSETS_VERSION only; the name, date and note are not included.
		return new VersionInfoStruct(ASSETS_VERSION);
	}

	public virtual kCameraControl GetOriginalCamera() {
		return originalCamera;
	}

// EXTERNAL PUBLIC INTERFACE :: JAVA-SCRIPT
// ==============================================================
// ==============================================================
	public virtual void ExternalInitialize(string jsonString) {
		// An empty jsonString keeps whatever dbinit string the data source already holds; a
		// non-empty one is passed on before initialization starts.
		if (!kUtils.StringEmpty(jsonString)) dataSource.SetPassedDbinitString(jsonString);
		// Follows the same two steps as the local path in Initialize, so an external caller ends
		// up in the same state.
		DoInitialize();
		events.DoInitStart();
	}

	public virtual void OnRequestForSkinResize(float skinSize) {
		k.skinManager.ResizeSkin(skinSize);
	}

	public virtual void SetServicePath(string servicePath) {
		// An empty path is ignored, leaving the service directories as they were.
		if (servicePath != string.Empty) {
			kConstants.DIRECTORY_SERVICE_RELATIVE = servicePath;
			kConstants.DIRECTORY_SERVICE_MODIFIED = kConstants.DIRECTORY_SERVICE_RELATIVE;
			// In the editor, the modified directory gets two upper-directory levels added through
			// AddUpperDirToPath, while the relative one keeps the given path.
			if (kPlatform.IsEditor()) kConstants.DIRECTORY_SERVICE_MODIFIED = k.dataSource.AddUpperDirToPath(kConstants.DIRECTORY_SERVICE_RELATIVE, 2);
			// This rebuilds the process list only if it is still empty; a list already built is
			// kept.
			CreateInitializationProcessData();
		}
	}

	public virtual void SetBrowser(string _browser) {
		k.testMode.SetBrowser(_browser);
	}

	public virtual void OnRequestForFullScreen(int state) {
		// Any non-zero state means full screen; for example, 1 or -1 turn it on and 0 turns it
		// off.
		bool fullScreen = state != 0;
		control.SetFullScreen(fullScreen);
		events.DoFullScreen(fullScreen, false);
	}

	public virtual void OverrideOriginalCamera(int newIndex) {
		originalCameraIndex = newIndex;
		// newIndex must be a valid index into cameraManager.cameras, or the lookup throws before
		// either field is consistent.
		originalCamera = k.cameraManager.cameras[newIndex];
	}

// INITIALIZE
// ==============================================================
// ==============================================================
	public virtual void CreateScriptReferences() {
		// Each block looks up one named child transform. When a child is missing, the whole block
		// is skipped and its references stay null.
		self = this;
		control = (kControl)gameObject.GetComponent(typeof(kControl));
		versionInfo = (kVersionInfo)gameObject.GetComponent(typeof(kVersionInfo));

		// Main Cam
		Transform _MAIN_CAMERA_ = transform.Find(kConstants.MAIN_CAMERA);
		if (_MAIN_CAMERA_) {
			anaglyph = (kAnaglyph)_MAIN_CAMERA_.GetComponent(typeof(kAnaglyph));
			cameraManager = (kCameraManager)_MAIN_CAMERA_.GetComponent(typeof(kCameraManager));
			contrast = (kContrast)_MAIN_CAMERA_.GetComponent(typeof(kContrast));
			menuButton = (kMenuButton)_MAIN_CAMERA_.GetComponent(typeof(kMenuButton));
			zoom = (kZoom)_MAIN_CAMERA_.GetComponent(typeof(kZoom));
		}
		// MAIN_DATA
		Transform _MAIN_DATA_ = transform.Find(kConstants.MAIN_DATA);
		if (_MAIN_DATA_) {
			data = (kData)_MAIN_DATA_.gameObject.GetComponent(typeof(kData));
			dataSource = (kDataSource)_MAIN_DATA_.gameObject.GetComponent(typeof(kDataSource));
			serviceData = (ServiceData)_MAIN_DATA_.gameObject.GetComponent(typeof(ServiceData));
			// The data components are created when absent, so when MAIN_DATA exists, these
			// references are never left null.
			if (!serviceData) serviceData = (ServiceData)_MAIN_DATA_.gameObject.AddComponent(typeof(ServiceData));
			dbinitData = (DbInitData)_MAIN_DATA_.gameObject.GetComponent(typeof(DbInitData));
			if (!dbinitData) dbinitData = (DbInitData)_MAIN_DATA_.gameObject.AddComponent(typeof(DbInitData));
			xmlData = (XMLData)_MAIN_DATA_.gameObject.GetComponent(typeof(XMLData));
			if (!xmlData) xmlData = (XMLData)_MAIN_DATA_.gameObject.AddComponent(typeof(XMLData));
			configData = (ConfigData)_MAIN_DATA_.gameObject.GetComponent(typeof(ConfigData));
			if (!configData) configData = (ConfigData)_MAIN_DATA_.gameObject.AddComponent(typeof(ConfigData));
			languageData = (LanguageData)_MAIN_DATA_.gameObject.GetComponent(typeof(LanguageData));
			if (!languageData) languageData = (LanguageData)_MAIN_DATA_.gameObject.AddComponent(typeof(LanguageData));
		}
		// MAIN_DEPRECATED
		Transform _MAIN_DEPRECATED_ = transform.Find(kConstants.MAIN_DEPRECATED);
		if (_MAIN_DEPRECATED_) {
			animations = (kAnimations)_MAIN_DEPRECATED_.GetComponent(typeof(kAnimations));
			objects = (kObjects)_MAIN_DEPRECATED_.GetComponent(typeof(kObjects));
			render = (kRender)_MAIN_DEPRECATED_.GetComponent(typeof(kRender));
			sounds = (kSounds)_MAIN_DEPRECATED_.GetComponent(typeof(kSounds));
		}
		// GUI
		Transform _MAIN_GUI_ = transform.Find(kConstants.MAIN_GUI);
		if (_MAIN_GUI_) {
			contrastBar = (kContrastBar)_MAIN_GUI_.GetComponent(typeof(kContrastBar));
			controlBar = (kControlBar)_MAIN_GUI_.GetComponent(typeof(kControlBar));
			controlButtons = (kControlButtons)_MAIN_GUI_.GetComponent(typeof(kControlButtons));
			controlIcons = (kControlIcons)_MAIN_GUI_.GetComponent(typeof(kControlIcons));
			guiManager = (kGUIManager)_MAIN_GUI_.GetComponent(typeof(kGUIManager));
			helpPage = (kHelpPage)_MAIN_GUI_.GetComponent(typeof(kHelpPage));
			infos = (kInfos)_MAIN_GUI_.GetComponent(typeof(kInfos));
			infoPage = (kInfoPage)_MAIN_GUI_.GetComponent(typeof(kInfoPage));
			menuButtonBar = (kMenuButtonBar)_MAIN_GUI_.GetComponent(typeof(kMenuButtonBar));
			pageManager = (kPageManager)_MAIN_GUI_.GetComponent(typeof(kPageManager));
			popupMenu = (kPopupMenu)_MAIN_GUI_.GetComponent(typeof(kPopupMenu));
			relatedPage = (kRelatedPage)_MAIN_GUI_.GetComponent(typeof(kRelatedPage));
			settingsPage = (kSettingsPage)_MAIN_GUI_.GetComponent(typeof(kSettingsPage));
			skinManager = (kSkinManager)_MAIN_GUI_.GetComponent(typeof(kSkinManager));
			submenu = (kSubmenu)_MAIN_GUI_.GetComponent(typeof(kSubmenu));
			textHint = (kTextHint)_MAIN_GUI_.GetComponent(typeof(kTextHint));
			textGameWindow = (kTextGameWindow)_MAIN_GUI_.GetComponent(typeof(kTextGameWindow));
			thumbnail = (kThumbnail)_MAIN_GUI_.GetComponent(typeof(kThumbnail));
			toolBar = (kToolBar)_MAIN_GUI_.GetComponent(typeof(kToolBar));
			toolButtons = (kToolButtons)_MAIN_GUI_.GetComponent(typeof(kToolButtons));
			watermark = (kWatermark)_MAIN_GUI_.GetComponent(typeof(kWatermark));
			windowDialogManager = (kWindowDialogManager)_MAIN_GUI_.GetComponent(typeof(kWindowDialogManager));
			// windowDialogManager is the only GUI component that gets added when missing, because
			// the process list and ApplicationQuitRequest depend on it.
			if (!windowDialogManager) windowDialogManager = (kWindowDialogManager)_MAIN_GUI_.gameObject.AddComponent(typeof(kWindowDialogManager));
			windowManager = (kWindowManager)_MAIN_GUI_.GetComponent(typeof(kWindowManager));
			zoomBar = (kZoomBar)_MAIN_GUI_.GetComponent(typeof(kZoomBar));
		}
		// MAIN_LOG
		Transform _MAIN_LOG_ = transform.Find(kConstants.MAIN_LOG);
		if (_MAIN_LOG_) {
			log = (kLog)_MAIN_LOG_.GetComponent(typeof(kLog));
			logProjectData = (kLogProjectData)_MAIN_LOG_.GetComponent(typeof(kLogProjectData));
			logUsers = (kLogUsers)_MAIN_LOG_.GetComponent(typeof(kLogUsers));
		}
		// MAIN_OBJECTS
		Transform _MAIN_OBJECTS_ = transform.Find(kConstants.MAIN_OBJECTS);
		if (_MAIN_OBJECTS_) {
			fpsClickArrow = (kFpsClickArrow)_MAIN_OBJECTS_.GetComponent(typeof(kFpsClickArrow));
			loader = (kLoader)_MAIN_OBJECTS_.GetComponent(typeof(kLoader));
			temporary = (kTemporary)_MAIN_OBJECTS_.GetComponent(typeof(kTemporary));
			virtualJoystick = (kVirtualJoystick)_MAIN_OBJECTS_.GetComponent(typeof(kVirtualJoystick));
		}
		// MAIN_STATIC
		Transform _MAIN_STATIC_ = transform.Find(kConstants.MAIN_STATIC);
		if (_MAIN_STATIC_) {
			constants = (kConstants)_MAIN_STATIC_.GetComponent(typeof(kConstants));
			globals = (kGlobals)_MAIN_STATIC_.GetComponent(typeof(kGlobals));
			logMessages = (kLogMessages)_MAIN_STATIC_.GetComponent(typeof(kLogMessages));
		}
		// MAIN_SYSTEM
		Transform _MAIN_SYSTEM_ = transform.Find(kConstants.MAIN_SYSTEM);
		if (_MAIN_SYSTEM_) {
			audioListener = (kAudioListener)_MAIN_SYSTEM_.GetComponent(typeof(kAudioListener));
			dragDrop = (kDragDrop)_MAIN_SYSTEM_.GetComponent(typeof(kDragDrop));
			events = (kEvents)_MAIN_SYSTEM_.GetComponent(typeof(kEvents));
			hacks = (kHacks)_MAIN_SYSTEM_.GetComponent(typeof(kHacks));
			imageDrop = (kImageDrop)_MAIN_SYSTEM_.GetComponent(typeof(kImageDrop));
			// imageDrop, siteLock and textToSpeech are created on demand; the other system
			// components must already be on the child.
			if (!imageDrop) imageDrop = (kImageDrop)_MAIN_SYSTEM_.gameObject.AddComponent(typeof(kImageDrop));
			input = (kInput)_MAIN_SYSTEM_.GetComponent(typeof(kInput));
			performance = (kPerformance)_MAIN_SYSTEM_.GetComponent(typeof(kPerformance));
			platform = (kPlatform)_MAIN_SYSTEM_.GetComponent(typeof(kPlatform));
			scenes = (kScenes)_MAIN_SYSTEM_.GetComponent(typeof(kScenes));
			screen = (kScreen)_MAIN_SYSTEM_.GetComponent(typeof(kScreen));
			siteLock = (kSiteLock)_MAIN_SYSTEM_.GetComponent(typeof(kSiteLock));
			if (!siteLock) siteLock = (kSiteLock)_MAIN_SYSTEM_.gameObject.AddComponent(typeof(kSiteLock));
			textGame = (kTextGame)_MAIN_SYSTEM_.GetComponent(typeof(kTextGame));
			textManager = (kTextManager)_MAIN_SYSTEM_.GetComponent(typeof(kTextManager));
			textToSpeech = (kTextToSpeech)_MAIN_SYSTEM_.GetComponent(typeof(kTextToSpeech));
			if (!textToSpeech) textToSpeech = (kTextToSpeech)_MAIN_SYSTEM_.gameObject.AddComponent(typeof(kTextToSpeech));
		}
		// MAIN_UTILS
		Transform _MAIN_UTILS_ = transform.Find(kConstants.MAIN_UTILS);
		if (_MAIN_UTILS_) {
			converter = (kConverter)_MAIN_UTILS_.GetComponent(typeof(kConverter));
			executeInEditMode = (kExecuteInEditMode)_MAIN_UTILS_.GetComponent(typeof(kExecuteInEditMode));
			external = (kExternal)_MAIN_UTILS_.GetComponent(typeof(kExternal));
			fps = (kFps)_MAIN_UTILS_.GetComponent(typeof(kFps));
			html = (kHTML)_MAIN_UTILS_.GetComponent(typeof(kHTML));
			json = (kJson)_MAIN_UTILS_.GetComponent(typeof(kJson));
			jsonDataConverter = (JsonDataConverter)_MAIN_UTILS_.GetComponent(typeof(JsonDataConverter));
			// jsonDataConverter and mozaBookJsonInspector are added when missing because the
			// message methods below call them through k.
			if(!jsonDataConverter) jsonDataConverter = (JsonDataConverter)_MAIN_UTILS_.gameObject.AddComponent(typeof(JsonDataConverter));
			mozaBookJsonInspector = (MozaBookJsonInspector)_MAIN_UTILS_.GetComponent(typeof(MozaBookJsonInspector));
			if(!mozaBookJsonInspector) mozaBookJsonInspector = (MozaBookJsonInspector)_MAIN_UTILS_.gameObject.AddComponent(typeof(MozaBookJsonInspector));
			testMode = (kTestMode)_MAIN_UTILS_.GetComponent(typeof(kTestMode));
			utils = (kUtils)_MAIN_UTILS_.GetComponent(typeof(kUtils));
			xml = (kXML)_MAIN_UTILS_.GetComponent(typeof(kXML));
		}
	}

	public virtual void CreateQuickReferences() {
		// Copies every static reference into k, plus the service instance. It must run after
		// CreateScriptReferences, or k receives nulls.
		k.anaglyph = anaglyph;
		k.animations = animations;
		k.audioListener = audioListener;
		k.cameraManager = cameraManager;
		k.constants = constants;
		k.contrast = contrast;
		k.contrastBar = contrastBar;
		k.control = control;
		k.controlBar = controlBar;
		k.controlButtons = controlButtons;
		k.controlIcons = controlIcons;
		k.converter = converter;
		k.data = data;
		k.dataSource = dataSource;
		k.serviceData = serviceData;
		k.dbinitData = dbinitData;
		k.xmlData = xmlData;
		k.configData = configData;
		k.languageData = languageData;
		k.dragDrop = dragDrop;
		k.events = events;
		k.executeInEditMode = executeInEditMode;
		k.external = external;
		k.fps = fps;
		k.fpsClickArrow = fpsClickArrow;
		k.globals = globals;
		k.guiManager = guiManager;
		k.hacks = hacks;
		k.helpPage = helpPage;
		k.html = html;
		k.imageDrop = imageDrop;
		k.infos = infos;
		k.infoPage = infoPage;
		k.input = input;
		k.json = json;
		k.jsonDataConverter = jsonDataConverter;
		k.loader = loader;
		k.log = log;
		k.logMessages = logMessages;
		k.logProjectData = logProjectData;
		k.logUsers = logUsers;
		k.menuButton = menuButton;
		k.menuButtonBar = menuButtonBar;
		k.mozaBookJsonInspector = mozaBookJsonInspector;
		k.objects = objects;
		k.pageManager = pageManager;
		k.performance = performance;
		k.platform = platform;
		k.popupMenu = popupMenu;
		k.relatedPage = relatedPage;
		k.render = render;
		k.scenes = scenes;
		k.screen = screen;
		k.self = self;
		k.settingsPage = settingsPage;
		// Unlike the other fields, this assigns the kService instance directly rather than the
		// static service GameObject.
		k.service = this;
		k.siteLock = siteLock;
		k.skinManager = skinManager;
		k.sounds = sounds;
		k.submenu = submenu;
		k.temporary = temporary;
		k.testMode = testMode;
		k.textToSpeech = textToSpeech;
		k.textGame = textGame;
		k.textGameWindow = textGameWindow;
		k.textHint = textHint;
		k.textManager = textManager;
		k.thumbnail = thumbnail;
		k.toolBar = toolBar;
		k.toolButtons = toolButtons;
		k.utils = utils;
		k.versionInfo = versionInfo;
		k.virtualJoystick = virtualJoystick;
		k.watermark = watermark;
		k.windowDialogManager = windowDialogManager;
		k.windowManager = windowManager;
		k.xml = xml;
		k.zoom = zoom;
		k.zoomBar = zoomBar;
	}

	private void CreateObjects() {
		// Each call dereferences its reference with no null check, so all four components must
		// have been found by CreateScriptReferences.
		temporary.Create();
		audioListener.Create();
		fpsClickArrow.Create();
		virtualJoystick.Create();
	}

	public virtual void DoInitialize() {
		// PreSetup runs before initState moves on, so platform pre-setup always precedes data
		// loading.
		initState = InitState.PreSetup;
		PreSetup();
		// Without external data the data source is disabled and loading is skipped, jumping
		// straight to PostSetup.
		if (kGlobals.runsWithoutExternalData) {
			dataSource.SetEnabled(false);
			initState = InitState.PostSetup;
		} else {
			// On the first scene of a project, data is loaded (Data). Later scenes disable the
			// data source and go straight to Texts, reusing the data already loaded.
			if (!kGlobals.projectStarted) {
				initState = InitState.Data;
			} else {
				dataSource.SetEnabled(false);
				initState = InitState.Texts;
			}
		}
	}

    private void InitializeLoader() {
        loader.Create();
        // The current camera is saved before switching, so FadeOutLoaderCamera can return to it.
        originalCameraIndex = cameraManager.cameraIndex;
        originalCamera = cameraManager.GetCamera(cameraManager.cameraIndex);
        loaderCameraIndex = loader.GetCameraIndex();
        // A loader index of -1 means no loader camera, so the active camera is kept.
        if (loaderCameraIndex > -1) cameraManager.cameraIndex = loaderCameraIndex;
    }

	private void CheckOldies() {
		// Each group logs one warning if any object of the listed component types is found,
		// however many there are.
		if (
		(FindObjectsOfType(typeof(Text3D)).Length > 0) ||
		(FindObjectsOfType(typeof(Line)).Length > 0)
		) Debug.LogWarning(kLogMessages.WRN_OLD_TEXTS_FOUND);
		if (
		(FindObjectsOfType(typeof(AnimationPlayer)).Length > 0) ||
		(FindObjectsOfType(typeof(AnimationPlayerList)).Length > 0) ||
		(FindObjectsOfType(typeof(SoundPlayer)).Length > 0) ||
		(FindObjectsOfType(typeof(SoundPlayerList)).Length > 0)
		) Debug.LogWarning(kLogMessages.WRN_OLD_PLAYERS_FOUND);
		if (
		(FindObjectsOfType(typeof(CameraControl)).Length > 0) ||
		(FindObjectsOfType(typeof(ClickWalkArrow)).Length > 0)
		) Debug.LogWarning(kLogMessages.WRN_OLD_CAMERAS_FOUND);
	}

	private void PreSetup() {
		platform.PreSetupPlatforms();
	}

	private void LogVersionInfo() {
		// Format is NAME, two spaces, VERSION, two spaces, then the date in brackets. For example,
		// name N and version 1.0 give "N  1.0  [date]".
		versionString = ASSETS_NAME + "  " + ASSETS_VERSION + "  [" + ASSETS_DATE + "]";
		// The note is appended in parentheses only when it is not blank after trimming, so a note
		// of "  " adds nothing.
		if (ASSETS_NOTE.Trim() != string.Empty) versionString += " (" + ASSETS_NOTE + ")";
		Debug.Log(versionString, this);
	}

	private void DoTestMode() {
		// Either Control key plus either Shift key must be held, and F12 must be pressed this
		// frame, so holding F12 toggles only once.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) &&
			(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) &&
			(Input.GetKeyDown(KeyCode.F12))) testMode.enabled = !testMode.enabled;
	}

	public virtual void ApplicationQuitRequest(ApplicationQuitEvent @event) {
		// In both dialog modes, Escape or the toolbar exit button opens the quit dialog, and the
		// dialog's Yes answer quits. Any other event is ignored in those modes.
		switch (quitAction) {
		case ServiceQuitAction.QuitImmediatelly:
			DoApplicationQuit();
			break;
		case ServiceQuitAction.QuitDialoge:
		case ServiceQuitAction.QuitDialogeAndEvent:
			if ((@event == ApplicationQuitEvent.EscapeKeyCode) || (@event == ApplicationQuitEvent.ToolBarExitButton)) {
				k.windowDialogManager.ShowQuitWindowDialog();
			} else if (@event == ApplicationQuitEvent.QuitDialogWindowYes) {
				DoApplicationQuit();
			}
			break;
		// In this mode the service never quits itself; it only forwards the event.
		case ServiceQuitAction.ExternalApplicationQuitEvent:
			k.events.DoExternalApplicationQuit(@event);
			break;
		}
	}

	public virtual void DoApplicationQuit() {
		Application.Quit();
	}

	public virtual void SendMsgToMozaBook() {
        // The External channel sends inspector parameters as an array, and the Internal channel
        // sends a JSON string. With Off, nothing is sent.
        if (mozaBookCommunicationMode == MozaBookCommunicationMode.ExternalService) {
			k.service.SendDataMsgToMozaBook(k.mozaBookJsonInspector.GetParameters());
		} else if (k.service.mozaBookCommunicationMode == MozaBookCommunicationMode.InternalService) {
            k.service.SendJsonMsgToMozaBook(k.mozaBookJsonInspector.GetJson());
		}
    }

	public virtual void SendDataMsgToMozaBook(object[] datas) {
		// A null or empty array is ignored before the mode is checked.
		if ((datas != null) && (datas.Length > 0)) { 
			switch (mozaBookCommunicationMode) {
			case MozaBookCommunicationMode.ExternalService:
				break;
			// Internal mode only logs an error, because SendMsgToMozaBook routes that mode to
			// SendJsonMsgToMozaBook instead.
			case MozaBookCommunicationMode.InternalService:
				Debug.LogError("Rosszúl van meghívva ezt a SendJsonMsgToMozaBook kezeli");
				break;
			case MozaBookCommunicationMode.Off:
				break;
			}
		}	
	}

	public virtual void SendJsonMsgToMozaBook(string json) {
		// A null or empty string is ignored; only Internal mode forwards the JSON through the
		// events component.
		if (!string.IsNullOrEmpty(json) && json != string.Empty) {
			switch (mozaBookCommunicationMode) {
			case MozaBookCommunicationMode.ExternalService:
				Debug.LogError("Rosszúl van meghívva ezt a SendDataMsgToMozaBook kezeli");
				break;
			case MozaBookCommunicationMode.InternalService:
				k.events.DoSendJsonMsgToMozaBook(json);
				break;
			case MozaBookCommunicationMode.Off:
				break;
			}
		}
	}

	public virtual void SendServiceStateToMozaBook(JsonData dbinit) {
		// Only Internal mode sends state, and a null dbinit sends nothing.
		if ((dbinit!=null) && k.service.mozaBookCommunicationMode == MozaBookCommunicationMode.InternalService) {
			//propagáljuk
			string b64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(JsonMapper.ToJson(k.jsonDataConverter.ParseServiceStateIntoMozaBookJson(dbinit,true))));
			// The Base64 text has no quotes or backslashes, so it can be placed inside the JSON
			// string literal as is. Replace substitutes the placeholder once and does not rescan,
			// so the result is {"OnUpdateState":{"state":"<base64>"}}.
			k.events.DoSendJsonMsgToMozaBook("{\"OnUpdateState\":{\"state\":\"JSON\"}}".Replace("JSON",b64));
		}
	}

// EVENTS
// ==============================================================
// ==============================================================
	public virtual void OnDataLoaded(object[] @params) {
		Debug.Log(kLogMessages.LOG_DATA_LOAD_SUCCESS, this);
	}

	public virtual void OnDataLoadError(object[] @params) {
		// Load errors and timeouts set the same flags; with sceneStartedWithErrors set, DoReady
		// later raises no events.
		initState = InitState.Error;
		kGlobals.sceneStartedWithErrors = true;
	}

	public virtual void OnDataLoadTimeout(object[] @params) {
		initState = InitState.Error;
		kGlobals.sceneStartedWithErrors = true;
	}

	public virtual void OnCameraFadedOut(object[] @params) {
		// params[0] must be a kCameraControl; anything else turns into null, and then, assuming
		// the lookup returns -1, nothing happens.
		int _index = cameraManager.GetCameraIndex(@params[0] as kCameraControl);
		if ((_index > -1) && (_index == loaderCameraIndex) && loader.Exists()) {
			var loaderObject = loader.GetObject();
			if (loaderObject) {
				// Only the loader's first GUITexture in its children is hidden; the loader objects
				// are destroyed later in OnCameraChanged.
				GUITexture loaderTexture = (GUITexture)loaderObject.GetComponentInChildren(typeof(GUITexture));
				if (loaderTexture) loaderTexture.enabled = false;
			}
		}
	}

	public virtual IEnumerator OnCameraChanged(object[] @params) {
		int _index = cameraManager.GetCameraIndex(@params[0] as kCameraControl);
		if ((_index > -1) && (_index == loaderCameraIndex) && loader.Exists()) {
			// The loader is destroyed even after load errors, but setup and the watermark are
			// skipped in that case.
			loader.DestroyObjects();
			if (!kGlobals.sceneStartedWithErrors) {
                // DelayedSetup runs only for the first scene of a project. The 0.1 second wait
                // comes before the watermark check, so the check reads the fullScreen flag after
                // the setup.
                if (!kGlobals.projectStarted) control.DelayedSetup();
                yield return new WaitForSeconds(0.1f);
                if (kGlobals.fullScreen) watermark.Show();
			}
			// Called even when errors occurred; DoReady itself checks sceneStartedWithErrors and
			// then does nothing.
			DoReady();
		}
	}

	protected virtual void DoReady() {
		if (!kGlobals.sceneStartedWithErrors) {
            // projectStarted is set here and cleared by RenderPlayer.ClearRunningScene. The ready
            // event is therefore raised only for the first scene of a project that starts cleanly,
            // the scene-changed event for each scene that starts cleanly.
            kGlobals.sceneStarted = true;
            if (!kGlobals.projectStarted) {
    			kGlobals.projectStarted = true;
    			events.DoReady();
            }

    			if (kGlobals.projectStarted) {
    				// The previous scene index is passed before it is overwritten. For example,
    				// moving from scene 0 to scene 2 raises the event with 0 and 2 and then stores
    				// 2.
    				events.DoSceneChanged(kGlobals.lastSceneIndex, Application.loadedLevel);
    				kGlobals.lastSceneIndex = Application.loadedLevel;
    			}
		}
	}

// FUNCTION QUEUE
// ==============================================================
// ==============================================================
	public virtual void AddFunctionQueue(ICallable func) {
		// Each call copies the array to append one item, so the queue keeps the order items were
		// added.
		functionQueue = Append(functionQueue, func);
	}

	protected virtual void UpdateFunctionQueue() {
		// Works first in, first out: the first function runs, and the queue is rebuilt from the
		// remaining entries. For example, with four queued setup steps, one runs per frame over
		// four frames.
		if (functionQueue.Length > 0) {
			remainingFunctions = new ICallable[0];
			functionQueue[0].Call(new object[0]);
			if (functionQueue.Length > 1) {
				for (int i = 1; i < functionQueue.Length; i++) remainingFunctions = Append(remainingFunctions, functionQueue[i]);
			}
			functionQueue = remainingFunctions;
		}
	}

	private static T[] Append<T>(T[] array, T item) {
		// array must not be null; the result is one item longer, and the new item goes last.
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}

	protected override void EndInitialization() {
		// Setting Done first stops Update from polling the process list again.
		initState = InitState.Done;

		// These four setup steps run one per Update. When EndInitialization is reached from
		// Update, the first one runs later in that same frame.
		AddFunctionQueue(new CallableAction(k.control.SetupStartButton));
		AddFunctionQueue(new CallableAction(k.control.SetupFromService));
		AddFunctionQueue(new CallableAction(k.control.SetupFromDbinit));
		AddFunctionQueue(new CallableAction(k.control.SetupMisc));

		platform.PostSetupPlatforms();

		base.EndInitialization();

		// Reads the id from kData.dbinit, so dbinit must be loaded and contain "id" by the time
		// initialization ends.
		k.events.DoOpen3DMessage(kJson.JsonToString(kData.dbinit["id"]));
	}

	public virtual void OnApplicationQuit() {
		// The listener is unmuted only when its original volume was above zero, and before the
		// final state message is sent.
		if (k.audioListener.GetOriginalVolume() > 0) k.audioListener.Unmute();

		SendServiceStateToMozaBook(kData.dbinit);
	    var listener = audioListener.GetListener();
		// The global AudioListener.volume is set to zero only when the service has a listener
		// object.
		if (listener) AudioListener.volume = 0;
	}

	/// <summary>
	/// Lets a parameterless Action sit in the ICallable queue; Call ignores its arguments and
	/// always returns null.
	/// </summary>
	private class CallableAction : ICallable {
		private readonly Action action;

		public CallableAction(Action action) {
			this.action = action;
		}

		public object Call(object[] args) {
			action();
			return null;
		}
	}
}
