/*
 * Loads project asset bundles from a URL, instantiates them and hands control to the project's
 * services, while keeping a single scene clean between projects. Loads start from three places: a
 * JSON request from the host (LoadBundleFromValdatroBook), the development menu drawn in OnGUI
 * (LoadFromTestServer), or a related/3D-menu jump (DoExecuteRelated). Each load clears the running
 * scene, then fetches the language-text bundle (skipped in external data mode), then the main
 * bundle, and on success EndSuccessfullBundleLoadProcess wires the data source and starts the
 * service. The shared flag loadingInProgress makes a second load request a no-op until the first
 * finishes. Update also drives narration reloads on language change, focus pausing and the
 * multi-instance check through a PlayerPrefs timestamp.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Cloud.Analytics;

[System.Serializable]
public partial class RenderPlayer : MonoBehaviour
{
    #region references
    /// <summary>
    /// Assigned to this instance in Awake.
    /// </summary>
    static public RenderPlayer                      renderPlayer;
    /// <summary>
    /// Read in Start to load the offline bundle list, by the development GUI's cache-clear button,
    /// and in ClearRunningScene, which is the only place that null-checks it.
    /// </summary>
    static public RenderPlayerOfflineBundleManager  offlineBundleManager;
    /// <summary>
    /// Creates the loader screen in Prepare3DLoading, cleans up after failed loads, and its
    /// GameObject hosts the service-delay component added in AddServiceInitDelayDummy.
    /// </summary>
    static public RenderPlayerLoadingProgress       loadingProgress;
    /// <summary>
    /// Filters and sorts the development project list; OnGUI hides items whose isFiltered is set.
    /// </summary>
    static public RenderPlayerProjectFilter         projectFilter;
    /// <summary>
    /// Runs the coroutine for each container passed to NewAssetBundleLoadRequest.
    /// </summary>
    static public RenderPlayerAssetBundleLoader     assetBundleLoader;
    /// <summary>
    /// Looked up once in Awake; when found, every entry of customBundleLoading is registered with
    /// it before any load starts.
    /// </summary>
    static public AssetBundleManager                assetBundleManager;
    #endregion references

    #region fields
    /// <summary>
    /// Drives most branching through IsInModeGroup and direct comparisons; Unset matches none of
    /// the explicit modes tested in OnExternalApplicationQuit, so quit events take the generic
    /// branch.
    /// </summary>
    [HideInInspector]
    public RenderPlayerMode playerMode = RenderPlayerMode.Unset;
    #region Startup
    /// <summary>
    /// Logged in Awake and written into the test-mode version note after each successful load.
    /// </summary>
    public string versionID = string.Empty;
    /// <summary>
    /// Written into the session postfix as "1.0." plus this number, so 7 gives a version parameter
    /// of 1.0.7.
    /// </summary>
    public int versionNumber;
    /// <summary>
    /// Enables the development menu and the camera. LoadFromTestServer turns it off for the
    /// duration of a load and restores it from guiServerLoaderEnabled.
    /// </summary>
    public bool useGUIServerLoader;
    /// <summary>
    /// When true, startupHelpPrefab is never instantiated after a load.
    /// </summary>
    public bool ignoreStartupHelp;
    /// <summary>
    /// In Awake this disables external communication and the GUI loader and shows the error screen
    /// with loadFailedTestErrorId; it also makes BundleLoadFailedDisplay show regardless of mode.
    /// </summary>
    public bool loadFailedTestOn;
    public string loadFailedTestErrorId = "errorUnknown";
    [Tooltip("SetupManager állítja be!\nA futó jelenetben visszacsatolás a teszt üzemódról.")]
    public bool testBuild;
    /// <summary>
    /// Gates ErrorLog; when false, ErrorLog calls print nothing.
    /// </summary>
    public bool debugMessages;
    /// <summary>
    /// Copied into the JSON converter and inspector debug flags right before a host request is
    /// parsed.
    /// </summary>
    public bool debugJsonConversion;
    #endregion Startup

    #region 3D Menu Return Support
    [Space(10)]
    public bool returnToMenu3D;
    /// <summary>
    /// Joined with menu3DSubCategory as "MOZ/tool" to form the category path that
    /// DoExternalExecuteMenu3D loads menu3DProjectID from.
    /// </summary>
    public string menu3DMainCategory = "MOZ";
    public string menu3DSubCategory = "tool";
    public string menu3DProjectID = "3dmenu";
    /// <summary>
    /// Set to the previous mainBundleName on every successful load; decides whether quitting
    /// returns to the menu and becomes the starterId injected by AddMenu3DDbinitOverride.
    /// </summary>
    private string previousProjectID = string.Empty;
    /// <summary>
    /// Filled by SetCurrentCategories only when the URL yields exactly two category segments,
    /// otherwise the old values stay; passed to the loader screen.
    /// </summary>
    private string currentMainCategory = string.Empty;
    private string currentSubCategory = string.Empty;
    /// <summary>
    /// Set after a successful load of the menu project when k.control is non-null; Update keeps
    /// calling TurnOffIkonsInMenu3D until that method clears it.
    /// </summary>
    private bool needMenu3DIconHack;
    #endregion 3D Menu Return Support

    #region service ctrl
    [Space(10)]
    public ServiceStartAction startAction = ServiceStartAction.Wait;
    public ServiceQuitAction quitAction = ServiceQuitAction.ExternalApplicationQuitEvent;
    public MozaBookCommunicationMode valdatroBookCommunicationMode = MozaBookCommunicationMode.InternalService;
    /// <summary>
    /// Platforms listed here count as external data mode: the language-text and narration bundles
    /// are not downloaded and the data source access mode becomes External.
    /// </summary>
    public RuntimePlatform[] externalDataAccessModes = new RuntimePlatform[0];
    #endregion service ctrl

    #region bundle loading feaures
    [Space(10)]
    public bool unloadProjectBundlesAfterInstantiate = true;
    /// <summary>
    /// Inverted into ignoreCachedBundleLoading in Awake; the development toggle and local file URLs
    /// can later force it on.
    /// </summary>
    public bool useBundleCaching = true;
    /// <summary>
    /// Converted to bytes for the cache limit: 150 becomes 150 * 1024 * 1024 = 157,286,400.
    /// </summary>
    public int bundleCacheSizeInMB = 150;
    #endregion bundle loading feaures

    #region valdatroWeb standAlone features
    [Space(10)]
    public bool forceValdatroWebStandAloneOpenResolution = false;
    public int valdatroWebStandAloneResWidth = 980;
    public int valdatroWebStandAloneResHeight = 610;
    #endregion valdatroWeb standAlone features

    #region Bundle Load Development Test Params
    /// <summary>
    /// Selects test versus release base URL in the development menu and becomes the "1" or "0" flag
    /// in the project list request.
    /// </summary>
    private bool showTestBundles;
    /// <summary>
    /// Snapshot of useGUIServerLoader taken in Start, so LoadFromTestServer can re-enable the menu
    /// after it switches it off.
    /// </summary>
    private bool guiServerLoaderEnabled;
    /// <summary>
    /// Set by SetBundleLoadFailedErrorId; keeps its previous value when an error message matches
    /// none of the known patterns.
    /// </summary>
    private string bundleLoadFailedErrorId;
    #endregion Bundle Load Development Test Params

    #region service database override feature
    [Space(10)]
    public TextAsset[] dbInitOverrides = new TextAsset[0];
    /// <summary>
    /// Passed to the converter with each host request and used as the last skin fallback, so both
    /// paths read its text.
    /// </summary>
    public TextAsset serviceJson;
    #endregion service database override feature

    #region startup helpscreen
    [Space(10)]
    public GameObject startupHelpPrefab;
    #endregion startup helpscreen

    #region free view canvas
    public string valdatroWebFreeViewCanvasResourcePath = "RenderPlayer/Prefabs/valdatroWebFreeViewCanvas";
    /// <summary>
    /// Created at most once in ThereWasNoExternalOpen for iOS web mode and added to
    /// keepTheseObjects so scene clears leave it alive.
    /// </summary>
    private ValdatroWebFreeViewManager valdatroWebFreeViewCanvas;
    #endregion free view canvas

    #region component references
    /// <summary>
    /// ShowError is called on it after the scene has been cleared; BundleLoadFailedHide deactivates
    /// its GameObject.
    /// </summary>
    public RenderPlayerBundleLoadFailed bundleLoadFailedDisplay;
    /// <summary>
    /// Receives the bundle-run and bundle-loading flags through SetBundleRun and
    /// SetBundleIsLoading, and the quit message in OnApplicationQuit.
    /// </summary>
    public RenderPlayerExternalCommunication externalCommunication;
    public InternalData internalDataService;
    #endregion component references

    #region bundle handling
    /// <summary>
    /// Root objects listed here survive ClearRunningScene; this component's own root must be listed
    /// or it is destroyed along with the rest of the scene.
    /// </summary>
    public GameObject[] keepTheseObjects = new GameObject[0];
    /// <summary>
    /// Registered with assetBundleManager in Awake, in array order.
    /// </summary>
    public AssetBundleContainer[] customBundleLoading = new AssetBundleContainer[0];
    /// <summary>
    /// Grown one element at a time by AddBundleWWW and reset in ClearRunningScene; LoadNarration
    /// and GetBundleMainAssetVersion search it.
    /// </summary>
    private RenderPlayerBundleWWW[] bundles = new RenderPlayerBundleWWW[0];
    /// <summary>
    /// The instance of the running project's main bundle; ClearRunningScene deactivates and
    /// destroys it.
    /// </summary>
    private GameObject bundleGameObject;
    /// <summary>
    /// Guards both load coroutines: while it is true a new load request does nothing, and it is
    /// reset at the end of each load whether it succeeded or failed.
    /// </summary>
    private bool loadingInProgress;
    /// <summary>
    /// Awake sets this and platformDir to the standalone constants; every bundle URL is built from
    /// them.
    /// </summary>
    private string platformExt = string.Empty;
    private string platformDir = string.Empty;
    /// <summary>
    /// Id of the running project; compared with menu3DProjectID for menu return logic and used in
    /// narration bundle names.
    /// </summary>
    private string mainBundleName = string.Empty;
    /// <summary>
    /// Language of the narration currently loaded; emptied on each clear so NarrationLoadHandler
    /// loads narration again for the next project.
    /// </summary>
    private string currentLang = string.Empty;
    [Space(10)]
    private string developmentBundleBaseUrl = string.Empty;
    public string developmentBundleBaseUrlReleaseMode = string.Empty;
    public string developmentBundleBaseUrlTestMode = string.Empty;
    /// <summary>
    /// FinishProjectListUpdate concatenates these pieces with the test flag, platform directory and
    /// current categories into the list request.
    /// </summary>
    public string developmentProjectListApiUrlBase = string.Empty;
    public string developmentProjectListApiUrlPlatform = string.Empty;
    public string developmentProjectListApiUrlMain = string.Empty;
    public string developmentProjectListApiUrlSub = string.Empty;

    /// <summary>
    /// Fetched once by TestInternet; any error switches the development menu to offline mode.
    /// </summary>
    public string internetTestUrl = "http://www.google.com";
    /// <summary>
    /// Opened just before quitting when a non-iOS web build starts without an external open.
    /// </summary>
    public string valdatroWebOpenUrl = string.Empty;
    public string valdatroWebOpenUrlLangTemplate = string.Empty;
    /// <summary>
    /// Minimum seconds between multi-instance checks; valdatroWebMultiAppTestDelta holds when the
    /// last check passed.
    /// </summary>
    public float valdatroWebMultiAppTestInSeconds = 1;
    private float valdatroWebMultiAppTestDelta;
    /// <summary>
    /// Tick count written to PlayerPrefs at startup; a different stored value means a newer
    /// instance has started.
    /// </summary>
    private string openTimeStamp = string.Empty;
    /// <summary>
    /// Base URL of the project being loaded; all bundle, narration, container and data source URLs
    /// are derived from it.
    /// </summary>
    private string urlBase = string.Empty;
    /// <summary>
    /// Query string built from webSessionID and mozabook_query, appended to data source and
    /// container requests.
    /// </summary>
    private string urlSessionPostFix = string.Empty;
    /// <summary>
    /// sessionID comes from the request; lastSession is the value stored from an earlier run, and
    /// the two decide whether the startup help is shown.
    /// </summary>
    private string sessionID;
    private string lastSession;

    #endregion bundle handling

    #endregion fields

    //
    // Bundle list Handling
    //
    private string OFFLINE_BUNDLE_LIST = "RENDERPLAYER_OFFLINE_BUNDLE_LIST";
    //first time application open -> this openTimeStamp not exists
    private string APP_OPEN_TIMESTAMP = "RENDERPLAYER_APPLICATION_OPEN_TIMESTAMP";
    //version matching
    private string PLAYER_VERSION_ID = "m3dplayer_version";

    private string FILE_PREFIX = "file://";

    //
    // Development bundle Loading GUI
    //
    private bool ignoreCachedBundleLoading;
    /// <summary>
    /// menuList is what OnGUI draws; FinishProjectListUpdate appends fetched entries to
    /// menuListOrig.
    /// </summary>
    public LoaderMenuItem[] menuList = new LoaderMenuItem[0];
    public LoaderMenuItem[] menuListOrig = new LoaderMenuItem[0];
    /// <summary>
    /// 0 lists main categories, 1 subcategories and 2 projects; a click at level 2 loads the
    /// project instead of descending.
    /// </summary>
    private int menuLevel;
    /// <summary>
    /// OnGUI draws the menu only while this is true; every navigation or mode switch clears it, and
    /// FinishProjectListUpdate sets it once a list has been fetched.
    /// </summary>
    private bool levelUpdated;
    /// <summary>
    /// True while FinishProjectListUpdate is running.
    /// </summary>
    private bool finishProjectListUpdate;
    /// <summary>
    /// Written only through SetBundleRun, which mirrors it to externalCommunication.
    /// </summary>
    private bool bundleRun;
    /// <summary>
    /// Category path of the current level: empty at 0, "Main/" at 1 and "Main/Sub/" at 2, always
    /// ending in a slash when not empty.
    /// </summary>
    private string directory = string.Empty;
    /// <summary>
    /// Subdirectory inserted between urlBase and platformDir; it is emptied for local file URLs
    /// whose folder lacks it.
    /// </summary>
    private string bundleDir = kConstants.BUNDLE_SUB_DIR;
    /// <summary>
    /// Set by the GUI switch, after which the server navigation and back button are hidden.
    /// </summary>
    private bool localDriveModeOn;
    private string localDriveModePath;
    /// <summary>
    /// Set when TestInternet fails; hides the release/test switch and the cache toggle.
    /// </summary>
    private bool offlineModeOn;

    private Vector2 scrolPos = Vector2.zero;
    /// <summary>
    /// Every non-empty log message is appended through HandleLog; only the GUI clear button
    /// shortens it.
    /// </summary>
    private string logText = "Debug üzenetek:\n";
    private Vector2 logScrolPos = Vector2.zero;
    /// <summary>
    /// Layout metrics recomputed by UpdateGUISize whenever the screen size changes.
    /// </summary>
    private float rowH;
    private float leftW;
    private float rightW;
    private float debugH;
    /// <summary>
    /// Last seen resolution; a mismatch triggers the layout recalculation.
    /// </summary>
    private Vector2 screenRes = Vector2.zero;

    /// <summary>
    /// Fetched lazily because GUI.skin can only be read inside OnGUI.
    /// </summary>
    private GUIStyle labelStyle;
    private Vector2 logSize = Vector2.zero;

    #region servicde init delay
    /// <summary>
    /// Component inserted into the service initialization queue ahead of dbinit;
    /// EndServiceInitDelay releases and destroys it.
    /// </summary>
    private RenderPlayerServiceInitializationDelay serviceDelay;
    /// <summary>
    /// Action deferred while the loader fades out; OnCameraChanged replays it once the loader
    /// camera is active.
    /// </summary>
    private GameObjectReSendMessageStruct pendingMessage;
    #endregion servicde init delay

    #region valdatroWeb specific controll vars
    /// <summary>
    /// Ensures the analytics SDK is started only on the first load that gets past the language-text
    /// bundle.
    /// </summary>
    private bool analyticsStarted;
    private string analyticsProjectId = "YOUR_UNITY_ANALYTICS_PROJECT_ID";
    /// <summary>
    /// Set when a failed host load has already shown its specific error, so the generic
    /// errorUnknown display is skipped.
    /// </summary>
    private bool hasErrorId;
    /// <summary>
    /// Tracks the last focus state so focus events only act on a real change.
    /// </summary>
    private bool lastFocused = true;
    /// <summary>
    /// Saved time settings restored on refocus; the defaults are Unity's 1 and 0.02.
    /// </summary>
    private float timeScale = 1;
    private float fixedDeltaTime = 0.02f;
    /// <summary>
    /// Cameras that were enabled when focus was lost; ActivateContent re-enables exactly these.
    /// </summary>
    private Camera[] allActiveCameras = new Camera[0];
    #endregion valdatroWeb specific controll vars

    #region monobehaviour events

    /// <summary>
    /// Started by Start, which waits for it in development modes; in external data mode it does
    /// nothing.
    /// </summary>
    public IEnumerator TestInternet()
    {
        if (!IsExternalDataMode())
        {
            WWW test = new WWW(internetTestUrl);
            yield return test;
            if (!String.IsNullOrEmpty(test.error))
            {
                ErrorLog("Nincs internet elérés offline mód, online módhoz újra kell indítani a programot!");
                // Offline mode with levelUpdated cleared makes the menu rebuild from the offline
                // state.
                offlineModeOn = true;
                levelUpdated = false;
            }
        }
    }

    public void Awake()
    {
        if (Application.isPlaying)
        {
            // After one second, an Android web build with nothing running or loading falls back to
            // ThereWasNoExternalOpen.
            StartCoroutine(MozawebAndroidNoRunningReturnToWebsite(true));
            assetBundleManager = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;
            if (assetBundleManager)
            {
                for (int i = 0; i < customBundleLoading.Length; i++)
                    assetBundleManager.AddContainer(customBundleLoading[i], true);
            }

            // Writing a fresh timestamp is what makes an older running instance notice the change
            // and quit.
            UpdateOpenTimeStamp();

            renderPlayer = this;

            // Routes all log output into logText for the development log panel.
            Application.RegisterLogCallback(HandleLog);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            ignoreCachedBundleLoading = !useBundleCaching;
            Caching.maximumAvailableDiskSpace = bundleCacheSizeInMB * 1024 * 1024;
            localDriveModePath = Application.persistentDataPath;
            // The trailing slash is trimmed so that the file prefix plus this path plus "/" joins
            // into a single path.
            localDriveModePath = localDriveModePath.TrimEnd('/');

            ErrorLog("VERSION: " + versionID);
            ErrorLog("localDriveModePath: " + localDriveModePath);
            FILE_PREFIX = "file:///";
            platformExt = kConstants.BUNDLE_EXT_STANDALONE;
            platformDir = kConstants.BUNDLE_DIRECTORY_STANDALONE;

            // Every run starts against the release server; only the GUI switch moves to the test
            // server.
            developmentBundleBaseUrl = developmentBundleBaseUrlReleaseMode;
            externalCommunication.SetDevelopmentBundleBaseUrl(developmentBundleBaseUrl);

            // Test mode shows the failure screen immediately and turns off both loading paths.
            if (loadFailedTestOn)
            {
                externalCommunication.enabled = false;
                useGUIServerLoader = false;
                this.BundleLoadFailedDisplay(true, loadFailedTestErrorId);
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine; in development modes it waits for the internet test so offlineModeOn is
    /// settled before the offline list is loaded.
    /// </summary>
    public IEnumerator Start()
    {
        if (Application.isPlaying)
        {
            guiServerLoaderEnabled = useGUIServerLoader;
            if (IsInModeGroup(RenderPlayerModeGroups.Development))
                yield return StartCoroutine("TestInternet");

            offlineBundleManager.LoadOfflineBundleList();
            // The camera is only enabled here when the development menu will be shown.
            if (useGUIServerLoader)
                camera.enabled = true;

            UpdateGUISize();
        }
    }

    public void OnGUI()
    {
        GUI.skin.verticalScrollbar.fixedWidth = 38;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 38;
        // Marks test builds while a load is running and no project is shown yet.
        if (testBuild && !bundleRun && loadingInProgress)
            GUI.Button(new Rect(0, 0, leftW, rowH), "Teszt Build!!!");
        // Everything below is drawn only when no project runs, the current level's list is ready,
        // and the GUI loader is on.
        if (!bundleRun && levelUpdated && Application.isPlaying && useGUIServerLoader)
        {
            // The button is only drawn, and only reacts, above level 0 in online server mode; a
            // click skips the rest of the menu for that frame.
            if (menuLevel > 0 && !offlineModeOn && !localDriveModeOn && GUI.Button(new Rect(0, 0, leftW * 0.7f, rowH), "Vissza (cd..)"))
            {
                menuLevel -= 1;
                levelUpdated = false;
                if (menuLevel == 0)
                {
                    directory = string.Empty;
                }
                else
                {
                    // Going back from level 2 keeps only the main category: "Main/Sub/" becomes
                    // "Main/".
                    directory = directory.Split('/')[0] + "/";
                }
            }
            else
            {
                if (!localDriveModeOn && GUI.Button(new Rect(Screen.width - (leftW * 2), rowH * 3, leftW, rowH), "!!Váltás!! Lokális App Data Path-re!\nAndroid-on:com.quanovex.renderplayer/files/"))
                {
                    localDriveModeOn = true;
                    offlineModeOn = false;
                    levelUpdated = false;
                    developmentBundleBaseUrl = FILE_PREFIX + localDriveModePath;
                }
                else if (localDriveModeOn)
                {
                    GUI.Label(new Rect(0, 0, leftW, rowH), "Lokális App Data mód\nKi kell lépni Online módhoz!");
                }

                if (!offlineModeOn)
                {
                    // The release/test switch exists only at the top level; switching marks the
                    // list stale so it is fetched again.
                    if (menuLevel == 0)
                    {
                        if (showTestBundles && GUI.Button(new Rect(0, 0, leftW, rowH), "!!Váltás!! ÉLES bundle-re!"))
                        {
                            developmentBundleBaseUrl = developmentBundleBaseUrlReleaseMode;
                            showTestBundles = !showTestBundles;
                            levelUpdated = false;
                        }
                        else if (!showTestBundles && GUI.Button(new Rect(0, 0, leftW, rowH), "!!Váltás!! TESZT bundle-re!"))
                        {
                            developmentBundleBaseUrl = developmentBundleBaseUrlTestMode;
                            showTestBundles = !showTestBundles;
                            levelUpdated = false;
                        }
                    }
                    // Overrides the startup caching choice; LoadFromTestServer and other readers
                    // see it through GetIgnoreCachedBundleLoading.
                    ignoreCachedBundleLoading = GUI.Toggle(new Rect(Screen.width - (leftW * 2), rowH * 5, leftW, rowH), ignoreCachedBundleLoading, "Kényszerítés szerverről letöltésre!");
                }
                else
                {
                    GUI.Label(new Rect(Screen.width - leftW, rowH * 2, leftW, rowH), "Offline Mode!!");
                }

                if (GUI.Button(new Rect(Screen.width - leftW, rowH * 3, leftW, rowH), "Eszköz cache ürítése!"))
                {
                    offlineBundleManager.ClearOfflineBundles();
                    levelUpdated = false;
                }
                if (GUI.Button(new Rect(Screen.width - leftW, rowH * 5, leftW * 0.5f, rowH), "Kilépés!"))
                    Application.Quit();
                if (GUI.Button(new Rect(Screen.width - leftW, rowH * 4, leftW, rowH), "Lenti Log ürítése!"))
                    logText = "Log ürítve!\n";
                if (menuList.Length > 0)
                {
                    projectFilter.ProjectFilterGUI(leftW, rowH);
                    // Width fits the picture column, the button, and 40 extra pixels for the
                    // scrollbar.
                    Rect scrolView = new Rect(0, rowH * 3, rowH + leftW * 0.7f + 40, Screen.height - rowH * 3);
                    scrolPos = GUI.BeginScrollView(scrolView, scrolPos, new Rect(0, rowH * 3, rowH + leftW * 0.7f, menuList.Length * rowH));

                    // Counts only visible rows, so filtered entries leave no gap in the list.
                    int i = 0;
                    for (int m = 0; m < menuList.Length; m++)
                    {
                        if (!menuList[m].isFiltered && menuList[m].isBundle && menuList[m].isLoaded)
                            GUI.Label(new Rect(0, rowH * 3 + rowH * i, rowH, rowH), menuList[m].picture);
                        // Bundle rows are shifted right by one row height to make room for the
                        // picture, and the translated text is preferred when present.
                        if (!menuList[m].isFiltered && GUI.Button(new Rect((!menuList[m].isBundle ? 0 : rowH), rowH * 3 + rowH * i, leftW * 0.7f, rowH), (menuList[m].translation != string.Empty ? menuList[m].translation : menuList[m].menuText)))
                        {
                            if (menuLevel < 2)
                            {
                                // Appends the clicked name to the path, e.g. "" becomes "Main/"
                                // and "Main/" becomes "Main/Sub/".
                                directory = directory + menuList[m].menuText + "/";
                                levelUpdated = false;
                                menuLevel += 1;
                                if (menuLevel == 2)
                                    projectFilter.SetProjectFilter(string.Empty);
                            }
                            else
                            {
                                // At level 2 the clicked entry's name is the bundle id to load
                                // from the current directory.
                                StartCoroutine(LoadFromTestServer(menuList[m].menuText));
                            }
                            // The list is about to change, so the remaining rows are not drawn
                            // this frame.
                            break;
                        }
                        if (!menuList[m].isFiltered)
                            i++;
                    }
                    GUI.EndScrollView();
                }
            }

            if (labelStyle == null)
                labelStyle = GUI.skin.GetStyle("Label");
            logSize = labelStyle.CalcSize(new GUIContent(logText));

            // Log panel sits in the bottom right, sized to the full text so it scrolls in both
            // directions.
            logScrolPos = GUI.BeginScrollView(new Rect(Screen.width - rightW, Screen.height - debugH, rightW, debugH), logScrolPos, new Rect(0, 0, logSize.x, logSize.y));
            GUI.Label(new Rect(0, 0, logSize.x, logSize.y), logText);
            GUI.EndScrollView();
        }
    }

    public void OnApplicationQuit()
    {
        // Tells the host the player is exiting before local cleanup.
        externalCommunication.OnSendJsonMsgToValdatroBook(new object[] { "{\"OnUnityExit\":{}}" });
        SetResolutionSettingsBeforClose();
        ClearRunningScene();
    }

    public void OnExternalApplicationQuit(object[] @params)
    {
        if (@params != null && @params.Length > 0)
        {
            // The first parameter must be an ApplicationQuitEvent; a null or empty array is only
            // logged.
            ApplicationQuitEvent quitEvent = (ApplicationQuitEvent)@params[0];
            if (playerMode == RenderPlayerMode.ValdatroWeb_Android)
            {
                if (quitEvent == ApplicationQuitEvent.EscapeKeyCode)
                {
                    // On Android the escape key sends the app to the background instead of
                    // quitting.
                    SentAppToBackGround();
                }
                else if (quitEvent == ApplicationQuitEvent.ToolBarExitButton)
                {
                    if (k.windowDialogManager)
                        k.windowDialogManager.ShowQuitWindowDialog();
                }
                else if (quitEvent == ApplicationQuitEvent.QuitDialogWindowYes)
                {
                    Application.Quit();
                }
            }
            else if (playerMode == RenderPlayerMode.ValdatroWeb_Ios)
            {
                // On iOS an externally opened player quits like a normal app, while one started
                // without a request returns to the free view canvas.
                if (externalCommunication.WasExternalOpening())
                {
                    if (quitEvent == ApplicationQuitEvent.ToolBarExitButton && k.windowDialogManager)
                        k.windowDialogManager.ShowQuitWindowDialog();
                    else if (quitEvent == ApplicationQuitEvent.EscapeKeyCode || quitEvent == ApplicationQuitEvent.QuitDialogWindowYes)
                        Application.Quit();
                }
                else
                {
                    if (quitEvent == ApplicationQuitEvent.ToolBarExitButton || quitEvent == ApplicationQuitEvent.EscapeKeyCode)
                    {
                        ClearRunningScene();
                        valdatroWebFreeViewCanvas.gameObject.SetActive(true);
                    }
                }
            }
            else if (playerMode == RenderPlayerMode.ValdatroBook_Windows)
            {
                //do nothing
            }
            else
            {
                if (returnToMenu3D)
                {
                    // Trace: opening project p1 from the menu gives previous = menu id and main =
                    // p1, so quitting reloads the menu; quitting the menu itself resets the
                    // development menu.
                    if (mainBundleName != menu3DProjectID && previousProjectID == menu3DProjectID)
                    {
                        OnExternalExecuteMenu3D(new object[0]);
                    }
                    else
                    {
                        if (mainBundleName == menu3DProjectID)
                            SetDevelopmentMenuToMain();
                        previousProjectID = string.Empty;
                        mainBundleName = string.Empty;
                        ClearRunningScene();
                    }
                }
                else
                {
                    ClearRunningScene();
                }
            }
        }
        else
        {
            Debug.Log("FIGYELEM: OnExternalApplicationQuit(event : ApplicationQuitEvent) helytelen paraméterezés");
        }
    }

    public void OnExecuteRelated(object[] @params)
    {
        // The first parameter must be a RelatedStruct with id and category.
        RelatedStruct related = (RelatedStruct)@params[0];
        LoaderObjectManager loaderObjectManager = FindObjectOfType(typeof(LoaderObjectManager)) as LoaderObjectManager;
        // With a loader present, the jump is deferred until the fade-out has switched to the
        // loader camera; OnCameraChanged then replays DoExecuteRelated.
        if (loaderObjectManager)
        {
            loaderObjectManager.DoFadeOut(related.id);
            pendingMessage = new GameObjectReSendMessageStruct("DoExecuteRelated", @params);
        }
        else
        {
            StartCoroutine(DoExecuteRelated(@params));
        }
    }

    public IEnumerator DoExecuteRelated(object[] @params)
    {
        RelatedStruct related = (RelatedStruct)@params[0];
        // Waits a frame end before loading so the current frame finishes before the scene is
        // cleared.
        yield return new WaitForEndOfFrame();
        if (IsInModeGroup(RenderPlayerModeGroups.Development))
        {
            // Development path: with the default menu values the directory becomes "MOZ/tool/" and
            // the id "3dmenu" is loaded from it.
            directory = related.category + "/";
            StartCoroutine(LoadFromTestServer(related.id));
        }
        else
        {
            string relatedBase = string.Empty;
            // The related base address is taken from dbinit first, then from the service settings;
            // if neither has it, it stays empty.
            if (kJson.JsonContainsKey(kData.dbinit, "settings/relatedImgAddress"))
                relatedBase = kJson.JsonToString(kData.dbinit["settings"]["relatedImgAddress"]);
            else if (kJson.JsonContainsKey(kData.service, "settings/relatedImgAddress"))
                relatedBase = kJson.JsonToString(kData.service["settings"]["relatedImgAddress"]);
            string baseUrl = k.dataSource.GetBaseUrl();
            // A relative address is prefixed with the data source's base URL.
            if (!kUtils.HasProtocol(relatedBase))
                relatedBase = baseUrl + relatedBase;
            // Projects loaded from the development server keep loading related projects from that
            // same server.
            if (urlBase.StartsWith(developmentBundleBaseUrl))
                relatedBase = developmentBundleBaseUrl.TrimEnd('/');
            // Builds a host-style request from the current dbinit state so the related project
            // starts with the same settings.
            JsonData valdatroJson = k.jsonDataConverter.ParseServiceStateIntoMozaBookJson(kData.dbinit, false);
            k.jsonDataConverter.RemoveInitButtonFromValdatroJson(valdatroJson);
            string param = JsonMapper.ToJson(valdatroJson);
            // Splices the bundleUrl key into the serialized object: "{\"a\":1}" becomes
            // "{\"bundleUrl\":\"base/cat/id\",\"a\":1}", since Substring(1, ...) drops only the
            // opening brace.
            param = "{\"bundleUrl\":\"" + relatedBase + "/" + related.category + "/" + related.id + "\"," + param.Substring(1, param.Length - 1);
            Debug.Log(param);
            StartCoroutine(LoadBundleFromValdatroBook(param));
        }
        levelUpdated = false;
    }

    public void OnCameraChanged(object[] @params)
    {
        // Parameters are positional; index 1 must be a kCameraControl for the check below.
        kCameraControl fromCamera = (kCameraControl)@params[0];
        kCameraControl toCamera = (kCameraControl)@params[1];
        CameraChangeMethod changeMethod = (CameraChangeMethod)@params[2];
        FlyingStruct flying = (FlyingStruct)@params[3];
        FadingStruct fading = (FadingStruct)@params[4];
        // The pending message is replayed once and cleared, so later camera changes do not repeat
        // it.
        if (toCamera.name == kConstants.LOADER_CAMERA_OBJECT && pendingMessage != null)
        {
            gameObject.SendMessage(pendingMessage.functionName, pendingMessage.@params, SendMessageOptions.DontRequireReceiver);
            pendingMessage = null;
        }
    }

    public void OnDataLoadError(object[] @params)
    {
        // The error text is the second parameter; failures after the scene has started are
        // ignored.
        string error = (string)@params[1];
        if (!kGlobals.sceneStarted)
        {
            if (!kUtils.StringEmpty(error))
            {
                SetBundleLoadFailedErrorIdFromWWWError(error);
                // Maps the message to an error id first, so the display shows e.g. errorNotFound
                // for a 404.
                BundleLoadFailedDisplay(false, bundleLoadFailedErrorId);
            }
            else
            {
                BundleLoadFailedDisplay(false, "errorUnknown");
            }
        }
    }

    public void OnExternalExecuteMenu3D(object[] @params)
    {
        LoaderObjectManager loaderObjectManager = FindObjectOfType(typeof(LoaderObjectManager)) as LoaderObjectManager;
        if (loaderObjectManager)
        {
            // Same deferral as OnExecuteRelated: fade out, then DoExternalExecuteMenu3D runs from
            // OnCameraChanged.
            loaderObjectManager.DoFadeOut("menu");
            pendingMessage = new GameObjectReSendMessageStruct("DoExternalExecuteMenu3D", @params);
        }
        else
        {
            DoExternalExecuteMenu3D(@params);
        }
    }

    public void DoExternalExecuteMenu3D(object[] @params)
    {
        RelatedStruct menu = new RelatedStruct();
        menu.id = menu3DProjectID;
        menu.category = menu3DMainCategory + "/" + menu3DSubCategory;
        StartCoroutine(DoExecuteRelated(new object[] { menu }));
    }

    /// <summary>
    /// Returns the scene to the player's own objects: restores log handling, destroys the project
    /// instance, unloads every bundle including its loaded assets, then destroys every root object
    /// not listed in keepTheseObjects.
    /// </summary>
    public void ClearRunningScene()
    {
        ErrorLog("ClearRunningScene");
        GiveConsolLogHandlingToPlayer();
        if (bundleGameObject)
        {
            // Deactivated before the immediate destroy so its components are disabled first.
            bundleGameObject.SetActive(false);
            DestroyImmediate(bundleGameObject);
        }
        RenderPlayerBundleWWW[] loadedBundles = FindObjectsOfType<RenderPlayerBundleWWW>();
        foreach (RenderPlayerBundleWWW loadedBundle in loadedBundles)
        {
            // Unload(true) also destroys objects loaded from the bundle, not just the compressed
            // data.
            if (loadedBundle.assetBundle)
                loadedBundle.assetBundle.Unload(true);
            Destroy(loadedBundle);
        }
        bundles = new RenderPlayerBundleWWW[0];
        GameObject[] sceneObjects = FindObjectsOfType<GameObject>();
        foreach (GameObject sceneObject in sceneObjects)
        {
            bool keep = false;
            // Only root objects are checked, since children go with their root; destroyed objects
            // from earlier steps fail the null test and are skipped.
            if (sceneObject && !sceneObject.transform.parent)
            {
                foreach (GameObject keptObject in keepTheseObjects)
                {
                    if (sceneObject == keptObject)
                    {
                        keep = true;
                        break;
                    }
                }
                if (!keep)
                    DestroyImmediate(sceneObject);
            }
        }
        // Also tells externalCommunication that no project runs any more.
        SetBundleRun(false);
        currentLang = string.Empty;
        kGlobals.projectStarted = false;
        if (useGUIServerLoader)
        {
            // With the development loader on, the camera returns and the project filter is emptied
            // for the menu.
            camera.enabled = true;
            projectFilter.SetProjectFilter(string.Empty);
        }
        if (offlineBundleManager)
            offlineBundleManager.DoClearOfflineBundlesOnNextAction();
    }

    public IEnumerator LoadBundleFromValdatroBook(string valdatroBookJson)
    {
        // Parses the host's JSON request, builds the bundle URLs from its bundleUrl, loads the
        // language-text and main bundles in order, and on success hands the parsed request to the
        // service; every failure path ends in an error display.
        string bundleFileUrl = null;
        bool loadSuccess = false;
        RenderPlayerBundleWWW langTextBundle = null;
        RenderPlayerBundleWWW mainBundle = null;
        JsonData json = null;
        bool jsonError = false;
        string bundleUrl = string.Empty;
        string skin = string.Empty;
        string servicePath = string.Empty;

        if (!loadingInProgress)
        {
            // The scene is cleared before the flag is raised, and only when no load is running.
            ClearRunningScene();
            loadingInProgress = true;
            this.SetBundleIsLoading(true);
            lastSession = PlayerPrefs.GetString(kConstants.PLAYERPREFS_LAST_MOZABOOK_SESSION_ID);
            try
            {
                json = JsonMapper.ToObject(kJson.CleanJsonDataString(valdatroBookJson));
                bundleUrl = (string)json["bundleUrl"];
                urlBase = bundleUrl;
                ErrorLog(bundleUrl);
                // Session keys are checked in order, so webSessionID beats bookSessionID, which
                // beats sessionID.
                if (((IDictionary)json).Contains("sessionID"))
                    sessionID = (string)json["sessionID"];
                if (((IDictionary)json).Contains("bookSessionID"))
                    sessionID = (string)json["bookSessionID"];
                if (((IDictionary)json).Contains("webSessionID"))
                {
                    sessionID = (string)json["webSessionID"];
                    // Example: webSessionID "abc", versionNumber 7 and query "q" give
                    // "?PHPSESSID=abc&m3dplayer_version=1.0.7&mozabook_query=q".
                    urlSessionPostFix = "?PHPSESSID=" + sessionID;
                    urlSessionPostFix += "&" + PLAYER_VERSION_ID + "=1.0." + versionNumber;
                }
                if (((IDictionary)json).Contains("mozabook_query"))
                {
                    string query = (string)json["mozabook_query"];
                    if (urlSessionPostFix != string.Empty)
                        urlSessionPostFix += "&mozabook_query=" + query;
                    else
                        urlSessionPostFix = "?mozabook_query=" + query;
                }
                // skin is read only when globals exists and contains it; otherwise
                // Prepare3DLoading falls back to the config files.
                if (((IDictionary)json).Contains("globals") && ((IDictionary)json["globals"]).Contains("skin"))
                    skin = kJson.JsonToString(json["globals"]["skin"]);
                if (((IDictionary)json).Contains("servicePath"))
                    servicePath = kJson.JsonToString(json["servicePath"]);
            }
            catch (Exception e)
            {
                // Any parse error or missing bundleUrl key lands here and is reported as a bad
                // parameter.
                Debug.Log(e);
                jsonError = true;
            }
            if (!jsonError)
            {
                if (!String.IsNullOrEmpty(bundleUrl) && bundleUrl != string.Empty)
                {
                    bundleUrl = bundleUrl.TrimEnd('/');
                    // Local file URLs choose the bundle subdirectory by probing the disk (other URLs
                    // take the standard one), and they always bypass the download cache.
                    if (bundleUrl.Contains(FILE_PREFIX))
                    {
                        if (System.IO.Directory.Exists(bundleUrl.Replace(FILE_PREFIX, string.Empty) + kConstants.BUNDLE_SUB_DIR))
                            bundleDir = kConstants.BUNDLE_SUB_DIR;
                        else
                            bundleDir = string.Empty;
                        ignoreCachedBundleLoading = true;
                    }
                    else
                        bundleDir = kConstants.BUNDLE_SUB_DIR;
                    // The bundle id is the last URL segment: ".../MOZ/tool/3dmenu" gives "3dmenu".
                    string[] projectElem = bundleUrl.Split('/');
                    string bundleID = projectElem[projectElem.Length - 1];
                    Prepare3DLoading(urlBase, skin, bundleID);

                    ErrorLog("Valdatro bundle open: " + bundleUrl + "____________________");
                    if (!IsExternalDataMode())
                    {
                        // Language-text URL: base + bundle subdir + platform dir + language-text
                        // dir + "/" + id + language-text suffix + extension.
                        bundleFileUrl = bundleUrl + bundleDir + platformDir + kConstants.BUNDLE_LANGTEXT_DIR + "/" + bundleID + kConstants.BUNDLE_LANGTEXT + platformExt;
                        langTextBundle = RenderPlayerBundleWWW.GetWWW(bundleID + kConstants.BUNDLE_LANGTEXT, bundleFileUrl);
                        yield return StartCoroutine(langTextBundle.LoadRenderPlayerBundle(false));
                        ErrorLog(langTextBundle.ResultLog());
                    }
                    // In external data mode langTextBundle stays null; the short-circuit keeps it
                    // from being read.
                    if (IsExternalDataMode() || !langTextBundle.loadFailed)
                    {
                        if (!analyticsStarted)
                        {
                            UnityAnalytics.StartSDK(analyticsProjectId);
                            analyticsStarted = true;
                        }
                        bundleFileUrl = bundleUrl + bundleDir + platformDir + kConstants.BUNDLE_MAINBUNDE_DIR + "/" + bundleID + platformExt;
                        mainBundle = RenderPlayerBundleWWW.GetWWW(bundleID, bundleFileUrl);
                        yield return StartCoroutine(mainBundle.LoadRenderPlayerBundle(true));
                        ErrorLog(mainBundle.ResultLog());
                        if (!mainBundle.loadFailed)
                        {
                            // Both k.dbinitData and k.jsonDataConverter must exist; otherwise the
                            // load counts as failed even though the bundle arrived.
                            if (k.dbinitData && k.jsonDataConverter)
                            {
                                if (!kUtils.StringEmpty(servicePath))
                                    k.service.SetServicePath(servicePath);
                                k.jsonDataConverter.printDebugMode = debugJsonConversion;
                                k.mozaBookJsonInspector.SetPrintExecuteRequestResult(debugJsonConversion);
                                // The request JSON is merged with serviceJson and passed on as an
                                // additive dbinit entry.
                                EndSuccessfullBundleLoadProcess(mainBundle.bundleInstance, bundleID, k.jsonDataConverter.ParseValdatroBookJsonIntoService(json, serviceJson.text));
                                loadSuccess = true;
                                UnityAnalytics.CustomEvent("BundleLoaded", new Dictionary<string, object> { { "bundleId", bundleID }, { "playerMode", playerMode.ToString() } });
                            }
                            else
                            {
                                Debug.Log("Nem létezik az egyik: k.dbinitdata, k.jsonDataConverter valami nem lett jól betöltve.");
                                loadSuccess = false;
                            }
                        }
                    }
                    // Without a session the help is shown after every successful load; with a new
                    // session it is stored and shown once per session.
                    if (String.IsNullOrEmpty(sessionID) && startupHelpPrefab && !ignoreStartupHelp && loadSuccess != false)
                    {
                        Instantiate(startupHelpPrefab);
                    }
                    else if (lastSession != sessionID && startupHelpPrefab && !ignoreStartupHelp)
                    {
                        if (loadSuccess)
                        {
                            PlayerPrefs.SetString(kConstants.PLAYERPREFS_LAST_MOZABOOK_SESSION_ID, sessionID);
                            Instantiate(startupHelpPrefab);
                        }
                    }
                    if (!loadSuccess)
                    {
                        // Failure cleanup runs before the error screen, which clears the scene
                        // again.
                        loadingProgress.FailedToLoadCleanup(bundleID, true);
                        BundleLoadFailedDisplay(loadSuccess, bundleLoadFailedErrorId);
                        hasErrorId = true;
                    }
                }
                else
                {
                    Debug.Log("ValdatroBookLoad: Nem volt bundleUrl!");
                }
            }
            else
            {
                Debug.Log("ValdatroBookLoad: Nem megfelelően átadott Json paraméter!");
            }
            // The flags are reset on every path that started a load, success or failure.
            loadingInProgress = false;
            this.SetBundleIsLoading(false);
            if (!loadSuccess && !hasErrorId)
                BundleLoadFailedDisplay(loadSuccess, "errorUnknown");
        }
        else
        {
            Debug.Log("ValdatroBookLoad: Egy betöltés már fut!!!!");
        }
        // This runs after the branch above has already reset loadingInProgress, so it never fires
        // on the already-loading path, which leaves the running load alone.
        if (!loadSuccess && !loadingInProgress && !hasErrorId && k.service)
            BundleLoadFailedDisplay(loadSuccess, "errorUnknown");
    }

    public void SetupDataSourceBundleUrl(string urlBase)
    {
        // Without k.dataSource nothing is configured.
        if (k.dataSource)
        {
            k.dataSource.SetBundlePath(urlBase);
            k.dataSource.SetBundleUrlPostFix(urlSessionPostFix);
            // Data comes from outside the bundle only on the platforms listed in
            // externalDataAccessModes.
            k.dataSource.accessMode = ((IList)externalDataAccessModes).Contains(Application.platform) ? DataAccessMode.External : DataAccessMode.Bundle;
        }
    }

    public void EndSuccessfullBundleLoadProcess(GameObject mainBundle, string bundleID)
    {
        // Development loads have no request JSON, so no additive dbinit entry is added.
        EndSuccessfullBundleLoadProcess(mainBundle, bundleID, null);
    }

    public void EndSuccessfullBundleLoadProcess(GameObject mainBundle, string bundleID, JsonData additiveDbInitJson)
    {
        // Records the project, then appends dbinit overrides in order (inspector overrides,
        // request JSON, menu starter), points the data source at urlBase, and initializes the
        // service with this player receiving its events.
        bundleGameObject = mainBundle;
        this.SetBundleRun(true);
        // previousProjectID must be taken before mainBundleName is overwritten, since
        // AddMenu3DDbinitOverride needs both.
        previousProjectID = mainBundleName;
        mainBundleName = bundleID;
        SetExternalAudioNarrsWaitBundleLoad();
        AddDBInitOverrides();
        if (additiveDbInitJson != null)
            k.dbinitData.additiveDbInitJsons = AppendToArray(k.dbinitData.additiveDbInitJsons, additiveDbInitJson);
        AddMenu3DDbinitOverride(bundleID, previousProjectID);
        SetupDataSourceBundleUrl(urlBase);
        if (k.testMode)
        {
            string versionUrl = urlBase;
            if (versionUrl.Contains("://"))
            {
                versionUrl = versionUrl.Substring(versionUrl.IndexOf("://") + 3).TrimStart('/');
                versionUrl = versionUrl.Split('/')[0];
                versionUrl = urlBase.Substring(0, urlBase.IndexOf("://") + 3) + versionUrl;
            }
            k.testMode.AddVersionNote(this, "RenderPlayer", versionID + " | ExternalDataMode: " + IsExternalDataMode() + " | bundleMainAssetVersion: " + GetBundleMainAssetVersion(bundleID) + " | LoadBundleFrom: " + versionUrl);
        }
        if (k.toolBar && playerMode == RenderPlayerMode.ValdatroBook_Windows)
            k.toolBar.SetExitIconVisible(false);
        if (k.testMode && IsInModeGroup(RenderPlayerModeGroups.Development))
            k.testMode.enabled = true;
        if (k.service)
        {
            k.service.startAction = startAction;
            k.service.quitAction = quitAction;
            k.service.mozaBookCommunicationMode = valdatroBookCommunicationMode;
            // Registers this object to receive service events before the service starts.
            k.events.AddToReceivers(gameObject, MessageSendingMethod.Broadcast, false);
            k.service.Initialize();
        }
        // Inserts the delay entry into the service's initialization queue.
        AddServiceInitDelayDummy();
        StartCoroutine(loadingProgress.FinishServiceDelayedCurrentProgress());
        // Only the menu project needs its icons hidden, and only when k.control exists.
        this.needMenu3DIconHack = mainBundleName == menu3DProjectID && k.control != null;
    }

    public void RunAsValdatroApp(string passedDbInit)
    {
        // The free view canvas is hidden before an iOS web load so it does not cover the project.
        if (valdatroWebFreeViewCanvas != null && playerMode == RenderPlayerMode.ValdatroWeb_Ios)
            valdatroWebFreeViewCanvas.gameObject.SetActive(false);
        StartCoroutine(LoadBundleFromValdatroBook(passedDbInit));
    }

    public void ExecuteValdatroBookRequest(string json)
    {
        // Ignored when no inspector is present.
        if (k.mozaBookJsonInspector)
            k.mozaBookJsonInspector.ExecuteRequestFunction(json);
    }

    public void AddDBInitOverrides()
    {
        // Needs a DbInitData in the scene; without one no override is added.
        if (dbInitOverrides != null && dbInitOverrides.Length > 0)
        {
            DbInitData dbInitDt = FindObjectOfType(typeof(DbInitData)) as DbInitData;
            if (dbInitDt)
            {
                // Each override text is cleaned, parsed and appended in array order.
                for (int i = 0; i < dbInitOverrides.Length; i++)
                    k.dbinitData.additiveDbInitJsons = AppendToArray(k.dbinitData.additiveDbInitJsons, JsonMapper.ToObject(kJson.CleanJsonDataString(dbInitOverrides[i].text)));
            }
        }
    }

    public void AddMenu3DDbinitOverride(string projectID, string previousProjectID)
    {
        // Example: returning to "3dmenu" from "p1" appends {"settings":{"starterId":"p1"}}; a
        // first open or a reload of the menu itself adds nothing.
        if (projectID == menu3DProjectID && previousProjectID != menu3DProjectID && previousProjectID != string.Empty)
            k.dbinitData.additiveDbInitJsons = AppendToArray(k.dbinitData.additiveDbInitJsons, JsonMapper.ToObject("{\"settings\":{\"starterId\":\"" + previousProjectID + "\"}}"));
    }

    public void Load3DFromMenuControl(string mainCategory, string subCategory, string bundleID)
    {
        // Reuses the related-project path with category "main/sub".
        RelatedStruct related = new RelatedStruct();
        related.id = bundleID;
        related.category = mainCategory + "/" + subCategory;
        StartCoroutine(DoExecuteRelated(new object[] { related }));
    }

    public void Prepare3DLoading(string baseUrl, string skin, string projectId)
    {
        // Resets the icon flag so a failed load does not keep it from an earlier menu load.
        needMenu3DIconHack = false;
        if (string.IsNullOrEmpty(skin))
            skin = GetSkinTypeFromConfigFiles();
        // Reads the urlBase field, which both load paths set before calling.
        SetCurrentCategories(urlBase);
        // Any skin containing "Flat" becomes "Flat"; everything else, including null, becomes
        // "Default".
        if (skin != null && skin.Contains("Flat"))
            skin = "Flat";
        else
            skin = "Default";
        loadingProgress.CreateLoader(skin, currentMainCategory, currentSubCategory, projectId);
    }

    public IEnumerator LoadFromTestServer(string bundleID)
    {
        // Development load from the server menu; a request made while another load runs is
        // silently dropped.
        if (!loadingInProgress)
        {
            ClearRunningScene();
            loadingInProgress = true;
            this.SetBundleIsLoading(true);
            // The menu is hidden during the load and restored afterwards only if it was enabled at
            // Start.
            useGUIServerLoader = false;
            if (directory == string.Empty)
            {
                // With no directory the id must carry the full path: "Main/Sub/p1" gives urlBase
                // base + "/Main/Sub/p1" and bundle id "p1".
                urlBase = developmentBundleBaseUrl + "/" + bundleID;
                bundleID = bundleID.Split('/')[2];
            }
            else
            {
                urlBase = developmentBundleBaseUrl + directory + bundleID;
            }
            string bundleFileUrl;
            ErrorLog("RenderPalyerDevelopment Load: " + urlBase + " ______________________");
            bool loadSuccess = false;
            RenderPlayerBundleWWW langTextBundle = null;
            RenderPlayerBundleWWW mainBundle = null;
            Prepare3DLoading(urlBase, null, bundleID);
            bundleFileUrl = urlBase + bundleDir + platformDir + kConstants.BUNDLE_LANGTEXT_DIR + "/" + bundleID + kConstants.BUNDLE_LANGTEXT + platformExt;
            if (!IsExternalDataMode())
            {
                langTextBundle = RenderPlayerBundleWWW.GetWWW(bundleID + kConstants.BUNDLE_LANGTEXT, bundleFileUrl);
                yield return StartCoroutine(langTextBundle.LoadRenderPlayerBundle(false));
                ErrorLog(langTextBundle.ResultLog());
            }
            // Same bundle order as the host path: language text first, main bundle only if that
            // succeeded.
            if (IsExternalDataMode() || !langTextBundle.loadFailed)
            {
                if (!analyticsStarted)
                {
                    UnityAnalytics.StartSDK(analyticsProjectId);
                    analyticsStarted = true;
                }
                bundleFileUrl = urlBase + bundleDir + platformDir + kConstants.BUNDLE_MAINBUNDE_DIR + "/" + bundleID + platformExt;
                mainBundle = RenderPlayerBundleWWW.GetWWW(bundleID, bundleFileUrl);
                yield return StartCoroutine(mainBundle.LoadRenderPlayerBundle(true));
                ErrorLog(mainBundle.ResultLog());
                if (!mainBundle.loadFailed)
                {
                    EndSuccessfullBundleLoadProcess(mainBundle.bundleInstance, bundleID);
                    loadSuccess = true;
                    UnityAnalytics.CustomEvent("BundleLoaded", new Dictionary<string, object> { { "bundleId", bundleID }, { "playerMode", playerMode.ToString() } });
                }
            }
            if (guiServerLoaderEnabled)
            {
                useGUIServerLoader = true;
                // A running project keeps the camera off while the menu is re-enabled behind it.
                if (bundleRun)
                    camera.enabled = false;
            }
            if (!loadSuccess)
            {
                // On failure the scene is cleared and the menu goes back to level 0.
                loadingProgress.FailedToLoadCleanup(bundleID, false);
                ClearRunningScene();
                SetDevelopmentMenuToMain();
            }
            loadingInProgress = false;
            this.SetBundleIsLoading(false);
        }
    }

    public void BundleLoadFailedDisplay(bool loadSuccess, string errorId)
    {
        // Shows only in web or book modes while the development menu is off, unless the failure
        // test is on; the scene is cleared before the error appears.
        if (loadFailedTestOn || (!loadSuccess && !useGUIServerLoader && (IsInModeGroup(RenderPlayerModeGroups.ValdatroWeb) || IsInModeGroup(RenderPlayerModeGroups.ValdatroBook))))
        {
            ClearRunningScene();
            bundleLoadFailedDisplay.ShowError(errorId);
        }
    }

    public void BundleLoadFailedHide()
    {
        bundleLoadFailedDisplay.gameObject.SetActive(false);
    }

    public IEnumerator LoadNarration()
    {
        // Loads the narration bundle for currentLang unless one is already loaded, then lets
        // external audio components load.
        string bundleFileUrl = null;
        bool found = false;
        RenderPlayerBundleWWW narrBundle = null;
        for (int i = 0; i < bundles.Length; i++)
        {
            // A bundle counts as present when its main asset name contains the narration suffix
            // plus the language, e.g. "..._narrs" + "en".
            if (!bundles[i].loadFailed && bundles[i].assetBundle.mainAsset && bundles[i].assetBundle.mainAsset.name.Contains(kConstants.BUNDLE_LANGNARRS + currentLang))
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            bundleFileUrl = urlBase + bundleDir + platformDir + kConstants.BUNDLE_LANGNARRS_DIR + "/" + mainBundleName + kConstants.BUNDLE_LANGNARRS + currentLang + platformExt;
            ErrorLog(bundleFileUrl);
            narrBundle = RenderPlayerBundleWWW.GetWWW(mainBundleName + kConstants.BUNDLE_LANGNARRS + currentLang, bundleFileUrl);
            yield return StartCoroutine(narrBundle.LoadRenderPlayerBundle(false));
            ErrorLog(narrBundle.ResultLog());
            if (!narrBundle.loadFailed)
            {
                // Narration data is registered with the data source, then a short wait gives it
                // time before audio loads.
                k.dataSource.AddInternalData(narrBundle.bundleInstance.GetComponent<InternalData>());
                yield return new WaitForSeconds(0.1f);
            }
        }
        // Runs whether or not a narration bundle was loaded.
        LoadExternalAudioNarrs();
    }

    private void SetExternalAudioNarrsWaitBundleLoad()
    {
        // Marks every audio-type ExternalAudio as waiting, so it holds off until
        // LoadExternalAudioNarrs releases it.
        if (!IsExternalDataMode())
        {
            foreach (ExternalAudio externalAudio in FindObjectsOfType(typeof(ExternalAudio)))
            {
                if (externalAudio && externalAudio.type == ExternalAudioType.Audio)
                {
                    externalAudio.SetWaitBundleLoad(true);
                    externalAudio.SetWasBundleLoad(false);
                }
            }
        }
    }

    private void LoadExternalAudioNarrs()
    {
        foreach (ExternalAudio externalAudio in FindObjectsOfType(typeof(ExternalAudio)))
        {
            if (externalAudio && externalAudio.type == ExternalAudioType.Audio)
            {
                // Waiting is lifted only for the Load call and set again afterwards, with the
                // loaded flag set.
                externalAudio.SetWaitBundleLoad(false);
                externalAudio.Load(true);
                externalAudio.SetWaitBundleLoad(true);
                externalAudio.SetWasBundleLoad(true);
            }
        }
    }

    private void NarrationLoadHandler()
    {
        // Fires once per language change after the scene has started; currentLang is updated first
        // so the next frame does not start another load.
        if (bundleRun && kGlobals.sceneStarted && kGlobals.languageId != currentLang && !IsExternalDataMode())
        {
            SetExternalAudioNarrsWaitBundleLoad();
            currentLang = kGlobals.languageId;
            StartCoroutine(LoadNarration());
        }
    }

    public void Update()
    {
        // Runs every frame: layout, narration, development list, multi-instance check in web
        // modes, and the menu icon step.
        UpdateGUISize();
        NarrationLoadHandler();
        UpdateDevelopmentModeMenuList();
        if (IsInModeGroup(RenderPlayerModeGroups.ValdatroWeb))
            OpenTimeStampChangedHandle();
        if (needMenu3DIconHack)
            TurnOffIkonsInMenu3D();
    }

    /// <summary>
    /// The parameters shadow the fields, so the level and test flag are the ones at call time.
    /// </summary>
    private IEnumerator FinishProjectListUpdate(int menuLevel, bool showTestBundles)
    {
        finishProjectListUpdate = true;
        string[] menuTextList = new string[0];
        // Example: test flag on and directory "Main/" give base + "1" + platform part + dir + main
        // part + "Main" + sub part + "".
        string listUrl = developmentProjectListApiUrlBase + (!showTestBundles ? "0" : "1") + developmentProjectListApiUrlPlatform + platformDir.TrimStart('/');
        string[] catSplit = directory.Split('/');
        // Split always returns at least one element, so the main-category part is always added,
        // with an empty value at level 0.
        if (catSplit.Length > 0)
            listUrl += developmentProjectListApiUrlMain + catSplit[0];
        if (catSplit.Length > 1)
            listUrl += developmentProjectListApiUrlSub + catSplit[1];
        WWW listWWW = new WWW(kConverter.SpecialCharactersToASCII(listUrl));
        yield return listWWW;
        if (String.IsNullOrEmpty(listWWW.error))
        {
            menuTextList = listWWW.text.Split('\n');
            for (int i = 0; i < menuTextList.Length; i++)
            {
                if (menuTextList[i].Length > 0)
                    menuListOrig = AppendToArray(menuListOrig, new LoaderMenuItem(menuTextList[i], menuLevel == 2));
            }
        }
        else
        {
            ErrorLog("FIGYELEM: Nem sikerült betölteni a projektek listáját ezel az Url-el:");
            ErrorLog(developmentProjectListApiUrlBase + directory + platformDir.TrimStart('/') + "/");
        }

        // The list is marked ready and filtered before pictures start, so the menu appears while
        // pictures arrive.
        levelUpdated = true;
        projectFilter.SortProjectList();
        projectFilter.UpdateFilter(false);
        StartCoroutine(LoadBundlePictures());
        finishProjectListUpdate = false;
    }

    private IEnumerator LoadBundlePictures()
    {
        // Pictures are fetched one after another for each entry, and only at project level.
        if (menuLevel == 2)
        {
            foreach (LoaderMenuItem m in menuListOrig)
            {
                WWW picture = new WWW(kConverter.SpecialCharactersToASCII(developmentBundleBaseUrl + directory + m.menuText + kConstants.BUNDLE_SUB_DIR + "/" + m.menuText + ".jpg"));
                yield return picture;
                if (String.IsNullOrEmpty(picture.error))
                {
                    // Failed downloads leave isLoaded false, so OnGUI draws no picture for them.
                    m.picture = picture.texture;
                    m.isLoaded = true;
                }
            }
        }
    }

    public void ThereWasNoExternalOpen()
    {
        // Only acts while no project runs.
        if (IsInModeGroup(RenderPlayerModeGroups.ValdatroWeb) && !bundleRun)
        {
            if (valdatroWebFreeViewCanvas == null && playerMode == RenderPlayerMode.ValdatroWeb_Ios)
            {
                // The canvas is created once, kept across scene clears and initialized with the
                // preferred language.
                valdatroWebFreeViewCanvas = (Instantiate(Resources.Load(valdatroWebFreeViewCanvasResourcePath, typeof(GameObject))) as GameObject).GetComponent<ValdatroWebFreeViewManager>();
                keepTheseObjects = AppendToArray(keepTheseObjects, valdatroWebFreeViewCanvas.gameObject);
                StartCoroutine(valdatroWebFreeViewCanvas.Initialize(GetPreferableLanguage(), valdatroWebOpenUrlLangTemplate));
            }
            else if (playerMode != RenderPlayerMode.ValdatroWeb_Ios)
            {
                // Non-iOS web builds hand the user to the website and quit.
                Application.OpenURL(valdatroWebOpenUrl);
                Application.Quit();
            }
            if (playerMode == RenderPlayerMode.ValdatroWeb_Windows || playerMode == RenderPlayerMode.ValdatroWeb_Mac || playerMode == RenderPlayerMode.ValdatroWeb_Linux)
                Application.Quit();
        }
        if (IsInModeGroup(RenderPlayerModeGroups.ValdatroBook) && !bundleRun)
            BundleLoadFailedDisplay(false, "errorNotFound");
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Stack trace and log type are ignored; only the message is kept.
        if (!String.IsNullOrEmpty(logString))
            logText += logString + "\n";
    }

    private void UpdateGUISize()
    {
        if (screenRes.x != Screen.width || screenRes.y != Screen.height)
        {
            screenRes.Set(Screen.width, Screen.height);
            // Integer division: at 1080 pixels high, rowH is 1080 / 14 = 77 and debugH is 77 * 8 =
            // 616.
            rowH = Screen.height / 14;
            leftW = Screen.width * 0.3f;
            rightW = Screen.width * 0.6f;
            debugH = Screen.height / 14 * 8;
            // Also stores the forced standalone resolution on each size change.
            SetResolutionSettingsBeforClose();
        }
    }

    public void ErrorLog(string error)
    {
        if (debugMessages)
            Debug.Log(error);
    }

    public void SetDevelopmentMenuToMain()
    {
        // Clearing levelUpdated makes the top-level list fetch again.
        levelUpdated = false;
        menuLevel = 0;
        directory = string.Empty;
    }

    public int GetMenuLevel()
    {
        return menuLevel;
    }

    public string GetLocalDriveModePath()
    {
        return localDriveModePath;
    }

    public string GetPlatformExt()
    {
        return platformExt;
    }

    public string GetUrlSessionPostFix()
    {
        return urlSessionPostFix;
    }

    public bool GetOfflineModeOn()
    {
        return offlineModeOn;
    }

    public bool GetIgnoreCachedBundleLoading()
    {
        return ignoreCachedBundleLoading;
    }

    public RenderPlayerOfflineBundleManager GetOfflineBundleManager()
    {
        return offlineBundleManager;
    }

    public string GetCurrent3DMainCategory()
    {
        return currentMainCategory;
    }

    public string GetCurrent3DSubCategory()
    {
        return currentSubCategory;
    }

    public string GetBundleMainAssetVersion(object bundleID)
    {
        // object.Equals lets callers pass any id type; the first match with bundle info wins,
        // otherwise "Unavailable".
        for (int i = 0; i < bundles.Length; i++)
        {
            if (object.Equals(bundles[i].bundleID, bundleID) && bundles[i].bundleInfo != null)
                return bundles[i].bundleInfo.mainAssetVersion;
        }
        return "Unavailable";
    }

    public string GetPreferableLanguage()
    {
        // Returns "en" whatever the environment.
        return "en";
    }

    public void AddBundleWWW(RenderPlayerBundleWWW bundle)
    {
        bundles = AppendToArray(bundles, bundle);
    }

    /// <summary>
    /// Copies into a new array one element longer; callers must assign the result, and each append
    /// costs a full copy.
    /// </summary>
    private static T[] AppendToArray<T>(T[] array, T item)
    {
        T[] result = new T[array.Length + 1];
        array.CopyTo(result, 0);
        result[array.Length] = item;
        return result;
    }

    public void SetProjectScrolPosition(Vector2 scrolPos)
    {
        this.scrolPos = scrolPos;
    }

    public void SetBundleLoadFailedErrorIdFromWWWError(string wwwError)
    {
        SetBundleLoadFailedErrorId(wwwError, string.Empty);
    }

    public void SetBundleLoadFailedErrorId(string errorMessage, string errorId)
    {
        if (string.IsNullOrEmpty(errorId))
        {
            // Checks run in order and a later match wins, so a message containing both 404 and 408
            // gives errorTimeout.
            if (errorMessage.Contains("403"))
                bundleLoadFailedErrorId = "errorForbidden";
            if (errorMessage.Contains("404"))
                bundleLoadFailedErrorId = "errorNotFound";
            if (errorMessage.Contains("408"))
                bundleLoadFailedErrorId = "errorTimeout";
            if (errorMessage.Contains("Could not resolve host") || errorMessage.Contains("Couldn't resolve host"))
                bundleLoadFailedErrorId = "errorHostNotFound";
        }
        else
        {
            // An explicit id always replaces the matched one.
            bundleLoadFailedErrorId = errorId;
        }

        ErrorLog("LoadFailedWWWError: " + errorMessage + " selected errorId: " + bundleLoadFailedErrorId);
    }

    public void SetBundleRun(bool bundleRun)
    {
        this.bundleRun = bundleRun;
        externalCommunication.SetBundleRun(bundleRun);
    }

    public void SetBundleIsLoading(bool bundleIsLoading)
    {
        externalCommunication.SetBundleIsLoading(bundleIsLoading);
    }

    public bool IsInModeGroup(RenderPlayerModeGroups group)
    {
        // True when playerMode is one of the modes listed for the group.
        return ((IList)RenderPlayerModeGroup.GetModes(group)).Contains(playerMode);
    }

    public bool IsExternalDataMode()
    {
        return ((IList)externalDataAccessModes).Contains(Application.platform);
    }

    public void UpdateOpenTimeStamp()
    {
        // DateTime ticks are unique enough to tell two launches apart.
        openTimeStamp = System.DateTime.Now.Ticks.ToString();
        PlayerPrefs.SetString(APP_OPEN_TIMESTAMP, openTimeStamp);
    }

    public void OpenTimeStampChangedHandle()
    {
        // Checks at most once every valdatroWebMultiAppTestInSeconds. Another instance that starts
        // writes a new open timestamp to PlayerPrefs, and this instance then sees the change and
        // quits, so only the newest instance keeps running.
        if (Time.realtimeSinceStartup - valdatroWebMultiAppTestDelta > valdatroWebMultiAppTestInSeconds)
        {
            if (IsOpenTimeStampChanged())
                Application.Quit();
            else
                valdatroWebMultiAppTestDelta = Time.realtimeSinceStartup;
        }
    }

    public bool IsOpenTimeStampChanged()
    {
        // A missing key gives an empty string, which differs from any tick string.
        return PlayerPrefs.GetString(APP_OPEN_TIMESTAMP) != openTimeStamp;
    }

    public bool IsProjectRun()
    {
        return bundleRun;
    }

    public void OnApplicationFocus(bool focused)
    {
        // Without k.audioListener, focus changes are ignored entirely.
        if (k.audioListener)
        {
            if (!focused && lastFocused)
                DeactivateContent();
            else if (focused && !lastFocused)
                ActivateContent();
        }
    }

    public void DeactivateContent()
    {
        lastFocused = false;
        k.audioListener.Mute();
        // Time values are saved only while running, so a second deactivation cannot overwrite them
        // with zero.
        if (Time.timeScale > 0)
        {
            timeScale = Time.timeScale;
            fixedDeltaTime = Time.fixedDeltaTime;
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
        }
        // Camera.allCameras returns only enabled cameras, so exactly those are switched off and
        // later back on.
        allActiveCameras = Camera.allCameras;
        for (int i = 0; i < allActiveCameras.Length; i++)
            allActiveCameras[i].enabled = false;
    }

    public void ActivateContent()
    {
        lastFocused = true;

        // Audio is restored only if it had a volume to restore.
        if (k.audioListener.GetOriginalVolume() > 0)
            k.audioListener.Unmute();

        Time.timeScale = timeScale;
        Time.fixedDeltaTime = fixedDeltaTime;
        for (int i = 0; i < allActiveCameras.Length; i++)
            allActiveCameras[i].enabled = true;
    }

    public void AddServiceInitDelayDummy()
    {
        if (k.service)
        {
            // Rebuilds the queue, placing a delay entry before each dbinit entry and adding the
            // delay to that entry's wait queue: [A, D, B] becomes [A, delay, D, B].
            InitializationProcess[] processData = new InitializationProcess[0];
            for (int i = 0; i < k.service.initializationProcessData.Length; i++)
            {
                if (k.service.initializationProcessData[i].target != k.dbinitData)
                {
                    processData = AppendToArray(processData, k.service.initializationProcessData[i]);
                }
                else
                {
                    serviceDelay = loadingProgress.gameObject.AddComponent<RenderPlayerServiceInitializationDelay>();
                    processData = AppendToArray(processData, new InitializationProcess(serviceDelay, new kAsset[0], new kAsset[0]));
                    processData = AppendToArray(processData, k.service.initializationProcessData[i]);
                    k.service.initializationProcessData[i].waitQueue = AppendToArray(k.service.initializationProcessData[i].waitQueue, serviceDelay);
                }
            }
            k.service.initializationProcessData = processData;
        }
    }

    public void EndServiceInitDelay()
    {
        if (serviceDelay)
        {
            // Lets the queue continue, then removes the delay component.
            serviceDelay.EndInitialization();
            DestroyImmediate(serviceDelay);
            serviceDelay = null;
        }
    }

    public void GiveConsolLogHandlingToPlayer()
    {
        // While a project runs, its log text is first copied into the player's panel, then the
        // player takes the log callback back.
        if (bundleRun && k.log)
            HandleLog(k.log.GetString(false), string.Empty, LogType.Log);
        Application.RegisterLogCallback(HandleLog);
    }

    public IEnumerator MozawebAndroidNoRunningReturnToWebsite(bool focused)
    {
        yield return new WaitForSeconds(1);
        // Only Android web builds that are idle a second after startup take the fallback.
        if (focused && playerMode == RenderPlayerMode.ValdatroWeb_Android && !bundleRun && !loadingInProgress)
            ThereWasNoExternalOpen();
    }

    // sets the currentMainCategory and currentSubCategory fields
    public void SetCurrentCategories(string url)
    {
        string categories = kUtils.GetCategoriesFromPath(url);
        string[] categoriesSplit = categories.Split('/');
        // Only a two-segment result updates the categories; any other count keeps the previous
        // ones.
        if (categoriesSplit.Length == 2)
        {
            currentMainCategory = categoriesSplit[0];
            currentSubCategory = categoriesSplit[1];
        }
    }

    public void SentAppToBackGround()
    {
    }

    public string GetSkinTypeFromConfigFiles()
    {
        // Overrides are searched from last to first, so the last one with a skin wins; serviceJson
        // is the final fallback.
        int i = dbInitOverrides.Length - 1;
        string skinType = null;
        while (i >= 0)
        {
            skinType = ExtractSkinTypeFromJson(dbInitOverrides[i].text);
            if (!String.IsNullOrEmpty(skinType))
                return skinType;
            --i;
        }
        skinType = ExtractSkinTypeFromJson(serviceJson.text);
        return !String.IsNullOrEmpty(skinType) ? skinType : null;
    }

    public string ExtractSkinTypeFromJson(string json)
    {
        string skinKey = "\"skin\"";
        // Plain text scan, not a JSON parse: the first "skin" key anywhere in the text is used.
        int skinKeyIndex = json.IndexOf(skinKey);
        string[] splitted = null;
        if (skinKeyIndex > 0)
        {
            // Example: after the key, ":\"Flat2\"}" splits on quotes into [":", "Flat2", "}"],
            // giving "Flat2".
            splitted = json.Substring(skinKeyIndex + skinKey.Length).Split('"');
            if (splitted.Length > 2 && splitted[1] != String.Empty)
                return splitted[1];
        }
        return null;
    }

    public void SetResolutionSettingsBeforClose()
    {
        // Only the standalone web modes write these PlayerPrefs sizes.
        if (playerMode == RenderPlayerMode.ValdatroWeb_Windows || playerMode == RenderPlayerMode.ValdatroWeb_Mac || playerMode == RenderPlayerMode.ValdatroWeb_Linux)
        {
            if (forceValdatroWebStandAloneOpenResolution)
            {
                PlayerPrefs.SetInt("Screenmanager Resolution Width", valdatroWebStandAloneResWidth);
                PlayerPrefs.SetInt("Screenmanager Resolution Height", valdatroWebStandAloneResHeight);
            }
        }
    }

    public void TurnOffIkonsInMenu3D()
    {
        // Waits until k.control reports its externals set, then hides the icons and clears the
        // flag so it runs once per menu load.
        if (mainBundleName == menu3DProjectID && k.control && k.control.HasExternalsBeenSet())
        {
            ErrorLog("TurnOffIkonsInMenu3D");
            needMenu3DIconHack = false;
            k.control.SetMenu3DVisible(false);
            k.control.SetRelatedVisible(false);
            k.control.SetTextToSpeechVisible(false);
        }
    }

    public void NewAssetBundleLoadRequest(AssetBundleContainer container)
    {
        // Each request runs as its own coroutine on this object.
        StartCoroutine(assetBundleLoader.LoadRenderPlayerBundle(container));
    }

    public void SetupAssetBundleContainer(AssetBundleContainer container)
    {
        if (container.type != AssetBundleType.CustomSetup)
        {
            // Non-custom containers get their id and URL built from urlBase; narration ids, and so
            // their URLs, get the current language. The session postfix is always applied.
            container.bundleId = container.id + AssetBundleTypeSubNames.GetFilePostFix(container.type);
            if (container.type == AssetBundleType.ProjectBundleNarr)
                container.bundleId = container.bundleId + currentLang;
            container.bundleUrl = urlBase + kConstants.BUNDLE_SUB_DIR + platformDir + AssetBundleTypeSubNames.GetSubDir(container.type) + "/" + container.bundleId;
            container.bundleUrl = container.bundleUrl + platformExt;
        }
        // Custom-setup containers keep their own id and URL but still get the session postfix and
        // are marked ready.
        container.urlPostFix = urlSessionPostFix;
        container.setupDone = true;
    }

    #endregion monobehaviour events
}
