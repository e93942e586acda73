/*
 * Holds per-mode player settings together with two screen behaviours: a quit screen and a startup
 * help overlay. RenderPlayerSetupStruct is a serialized record of runtime and build settings, and
 * RenderPlayerSetupManager keeps the selected mode, an array of those records, a scene list and
 * references to the player objects. QuitScreenCleaner hides and destroys the other root objects,
 * shows its own camera and children, then quits after a button press or a timeout. StartupHelp
 * moves itself onto a layer the original camera renders, registers for broadcast events, and after
 * OnToolBarShow repositions its help textures every frame until input or its timer asks for a
 * fade-out; destroy restores the text and window visibility it saved.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RenderPlayerSetupStruct
{
    public string				    setupName						=	string.Empty;
    public RenderPlayerMode			renderPlayerMode			 	=	RenderPlayerMode.Unset;
    public string					productName						=	"???";
    public string					bundleIdentifier				=	"com.quanovex.???";

    [Space(10)]
    public bool						useGUIServerLoader			 	=	false;

    public bool						ignoreStartupHelp				=	false;
    public bool						debugMessages					=	false;

    public ServiceStartAction		startAction             		= 	ServiceStartAction.Wait;
    public ServiceQuitAction	 	quitAction				    	= 	ServiceQuitAction.ExternalApplicationQuitEvent;
    public MozaBookCommunicationMode telriLiaCommunicationMode		=	MozaBookCommunicationMode.InternalService;

	public RuntimePlatform[]    	externalDataAccessModes		    =	new RuntimePlatform[0];
	public bool						useBundleCaching				=	true;
	public int						bundleCacheSizeInMB		    	=	150;

	public TextAsset[]				dbInitOverrides			    	=	new TextAsset[0];

    [Space(10)]
	public string					bundleServerUrlBase			    =	"???";
    [Space(10)]
    public bool                     forceSingleInstance             =   false;
    public bool                     runInBackground                 =   false;
    public RenderPlayerCustomSetupOptions[] customSetupOptions      =   new RenderPlayerCustomSetupOptions[]{
                                                                            RenderPlayerCustomSetupOptions.OnlyFlatSkinResources
                                                                        };

    // BUILDING OPTIONS ---------------------------------------------------
    [Space(10)]
    public string                   buildIconFolder                 =   @"Assets/RENDERPLAYER/images/Icon";
    /// <summary>
    /// Icon names are kept next to buildIconFolder, which holds their folder path.
    /// </summary>
    public string[]                 buildIconNames                  =   new string[0];
    public RuntimePlatform          buildTargetGroupSelector;
    public string                   editorBuildTarget	            =   string.Empty;
    public string                   editorBuildOption			    =	string.Empty;
    public string					buildFolderPrefix				=	string.Empty;								
    public string					buildFolderPostfix			    =	string.Empty;								
    public string					buildFile						=	string.Empty;
    //---------------------------------------------------------------------
}

[System.Serializable]
public class RenderPlayerSetupManager : MonoBehaviour
{
	// Variables to setup first ----------------------------------------------

	public RenderPlayerMode						setupMode							=	RenderPlayerMode.Unset;

	public RenderPlayerSetupStruct[]			setupModeSettings					=	new RenderPlayerSetupStruct[0];

    public string[]                             scenesInBuild                       =   new string[0]; // for building 


    [Tooltip("Fontos hogy External/Scripts ne legyen törölve release esetén!!")]
    public string[]                             validateExternalNotEmpty            =   new string[]{
                                                                                            @"Assets/External/Scripts/TemplateEventManager/TemplateEventManager.js"
                                                                                        };

    // references ------------------------------------------------------------
    public RenderPlayer                         player                              =   null;
    public RenderPlayerExternalCommunication    valdatroCommunication                   =   null;
	//-------------------------------------------------------------------------


    // optional ----------------------------------------------------------------
    [Space(10)]
    public bool                                 testBuild                           =   false; // for building 
    //-------------------------------------------------------------------------
}

[System.Serializable]
public class QuitScreenCleaner : MonoBehaviour
{
	// Variables to setup first ----------------------------------------------
    private bool    countdown           =   false;

    // references ------------------------------------------------------------
    public string   androidRateappPath  =   string.Empty;
    public string   androidMoreappsPath =   string.Empty;
    public string   iosRateappPath      =   string.Empty;
    public string   iosMoreappsPath     =   string.Empty;
    public string   visitusPath         =   string.Empty;
    /// <summary>
    /// Seconds before the quit screen acts by itself. The value is decreased in place and never
    /// reset.
    /// </summary>
    public float    timeout             =   5.0f;
    //-------------------------------------------------------------------------

	public virtual void DoQuitScreen ()
	{
        // Each object whose transform has no parent is a scene root; every such root is switched
        // off and remembered for destruction.
        Transform[]  allAvailObject         =   (Transform[])FindObjectsOfType(typeof(Transform));
        GameObject[] dontTouchableObjects   =   new GameObject[0];

        for (int i = 0; i < allAvailObject.Length; ++i)
        {
            if (!allAvailObject[i].parent)
            {
                // The Boo runtime helper returns a new array one element longer, so the list grows
                // by one per root found.
                dontTouchableObjects    =   (GameObject[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(GameObject), dontTouchableObjects, new GameObject[] { allAvailObject[i].gameObject });
                allAvailObject[i].gameObject.SetActive(false);
            }
        }

        // This object may have been switched off as a root in the loop above, so it is turned back
        // on together with its camera and direct children.
        this.gameObject.SetActive(true);
        this.camera.enabled = true;

        foreach (Transform childTransItem in this.transform)
        {
            childTransItem.gameObject.SetActive(true);
        }

        for (int i = 0; i < dontTouchableObjects.Length; ++i)
        {
            // Every root except this object is destroyed after a 0.1 second delay.
            if(dontTouchableObjects[i].gameObject != this.gameObject)
                Destroy(dontTouchableObjects[i], 0.1f);
        }

        countdown  =	true;
	}

	public virtual void Update ()
	{
        if (countdown)
        {
            this.timeout    -=  Time.deltaTime;

            // The timeout passes the action name timeOut, which matches no case, so the app simply
            // quits.
            if (this.timeout <= 0.0f)
            {
                this.countdown  =   false;
                this.DoQuitScreenAction(@"timeOut");
            }
        }
	}

	public virtual void OnGuiTextureEvent (object[] _params)
	{
		// Only three-element payloads are handled: the event kind comes first and the sending
		// object second; the third element is not read.
		if (_params.Length == 3)
		{
			GuiTextureEvent _textureEvent               =   (GuiTextureEvent)_params[0];
			GameObject		_sender 	                =	_params[1] as GameObject;

            switch (_textureEvent)
            {
            case GuiTextureEvent.OnMouseUpAsButton:
            {
                if (_sender)
                {
                    // The button's object name selects the action, so buttons must be named
                    // rate_app, see_more or visit_us; any other name only quits.
                    this.DoQuitScreenAction(_sender.name);
                }
            } break;
            }
		}
	}

    public virtual void DoQuitScreenAction(string action)
    {
        switch (action)
        {
        case @"rate_app":
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                Application.OpenURL(this.iosRateappPath);
            // The segment starting with com. is taken as the package id: for a path ending in
            // /data/com.example.app/files, androidRateappPath plus com.example.app is opened.
            string[] splittedPersPath   =   Application.persistentDataPath.Split('/');
            for (int i = 0; i < splittedPersPath.Length; ++i)
            {
                if (splittedPersPath[i].StartsWith(@"com."))
                    Application.OpenURL(this.androidRateappPath + splittedPersPath[i]);
            }
        } break;
        case @"see_more":
        {
            Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? this.iosMoreappsPath : this.androidMoreappsPath);
        } break;
        case @"visit_us":
        {
            Application.OpenURL(this.visitusPath);
        } break;
        }

        // Every action, including unknown ones and the timeout, ends by quitting.
        Application.Quit();
    }
}

[System.Serializable]
public class StartupHelp : MonoBehaviour {

    [NonSerialized]
    public static string	version		=	@"1.1.12";

	public GameObject       centerHelp			=   null;
    public GameObject       centerHelpVertical  =   null;

	public GameObject       changeView			=   null;
	public GameObject		quickMenu			=   null;
	public GameObject		quit				=   null;

	/// <summary>
	/// Seconds the help stays up; OnToolBarShow copies this into timeAtShow.
	/// </summary>
	public float 			maxTime				=   2.5f;
	/// <summary>
	/// fadeOut and destroy are one-shot requests that Update clears once it has handled them.
	/// </summary>
	public bool			    fadeOut				=   false;
	public bool			    destroy				=   false;
	public float 			timeAtShow			=   0.0f;

	private StartupHelpGuiTexturePositioner		centerHelpScript			= 	null;
    private StartupHelpGuiTexturePositioner     centerHelpVerticalScript    =   null;

	private StartupHelpGuiTexturePositioner		changeViewScript			= 	null;
	private StartupHelpGuiTexturePositioner		quickMenuScript				= 	null;
	private StartupHelpGuiTexturePositioner		quitScript					= 	null;

    /// <summary>
    /// toolBarShown turns on per-frame positioning; textsVisible and textStateSaved record, just
    /// once, whether texts were on when the help appeared, so they can be restored.
    /// </summary>
    private bool        toolBarShown    =   false;
    private bool        textsVisible    =   false;
    private bool        textStateSaved  =   false;

    
    public virtual void Awake ()
    {
        // The lowest set bit of the culling mask picks the layer: for mask 12 (binary 1100), bits
        // 0 and 1 are clear and bit 2 is set, so layer 2 is used. A mask of 0 leaves the layer
        // unchanged.
        kCameraControl cameraControl = k.service.GetOriginalCamera();
        if (cameraControl)
        {
            int cullingMask = cameraControl.camera.cullingMask;

            //Find active bit
            for (int i = 0; i <= 31; ++i)
            {
                if ((cullingMask >> i) % 2 != 0)
                {
                    this.gameObject.layer       =   i;
                    break;
                }
            }

            Component[] childElements  =   this.gameObject.GetComponentsInChildren(typeof(Transform));
            // Starts at 1 because the first element is this object's own transform, which already
            // has the layer.
            for (int i = 1; i < childElements.Length; ++i)
                childElements[i].gameObject.layer  =   this.gameObject.layer;
        }

        // Registration happens only in play mode.
        if (Application.isPlaying && k.events)
            k.events.AddToReceivers(this.gameObject, MessageSendingMethod.Broadcast, false);

        // All five referenced objects must be assigned and carry a
        // StartupHelpGuiTexturePositioner; Update uses these scripts without null checks.
        centerHelpScript				=	centerHelp.GetComponent<StartupHelpGuiTexturePositioner>();
        centerHelpVerticalScript        =   centerHelpVertical.GetComponent<StartupHelpGuiTexturePositioner>();

        changeViewScript				=	changeView.GetComponent<StartupHelpGuiTexturePositioner>();
        quickMenuScript					=	quickMenu.GetComponent<StartupHelpGuiTexturePositioner>();
        quitScript						=	quit.GetComponent<StartupHelpGuiTexturePositioner>();
    }

    public virtual void Update ()
    {

        if (this.fadeOut)
        {
            this.fadeOut    =   false;
            if(this.animation)
                this.animation.Play();
        }

        if (this.destroy)
        {
            // Texts are turned back on only if they were visible when the help first appeared;
            // windows are always made visible again.
            if (this.textsVisible)
                k.control.SetTexts(true, SenderType.Anything);

            kGlobals.windowsVisible    =   true;

            this.destroy    =   false;
            Destroy(this.gameObject);
        }

		if (this.toolBarShown)
		{
            // The timer only counts down while it is positive, so it stops just at or below zero.
            this.timeAtShow -= (this.timeAtShow <= 0.0f ? 0.0f : Time.deltaTime);

			// Any touch, any of the three fire buttons or the end of the timer requests the
			// fade-out.
			if (Input.touchCount > 0 || Input.GetButton(@"Fire1") || Input.GetButton(@"Fire2") || Input.GetButton(@"Fire3") || this.timeAtShow <= 0.0f)
				this.fadeOut    =   true;

            // SAVE OTHER WINDOWS IN STATE AT BEGINNING -------------------------
            if (!this.textStateSaved)
            {
                // The current text state is saved once, then texts and windows are hidden while
                // the help is shown.
                this.textStateSaved = true;

                this.textsVisible   =   kGlobals.textsVisible;
                if (this.textsVisible)
                    k.control.SetTexts(false, SenderType.Anything);

                kGlobals.windowsVisible = false;
            }
            //---------------------------------------------------
			float topBar            =   (Screen.height - kScreen.rect.bottom + 5) * 1.0f / (Screen.height * 1.0f);
			this.changeViewScript.positionN.y	=	topBar;
			this.changeViewScript.UpdateGuiTexture();

            this.quickMenuScript.positionN.x       = k.menuButtonBar.GetRightTextureRect().x * 1.0f / (Screen.width * 1.0f);
            // The menu bar rect's y counts from the top, so it is flipped into a bottom-up
            // fraction.
            this.quickMenuScript.positionN.y       = (Screen.height - k.menuButtonBar.GetRightTextureRect().y) * 1.0f / (Screen.height * 1.0f);

            this.quickMenuScript.UpdateGuiTexture();
			
			this.changeView.guiTexture.enabled		=	true;
			this.quickMenu.guiTexture.enabled		=	true;

            //Ez azért kell, hogy a quit ne üsse bele a hideToolBar gombba
			this.quitScript.positionN.x 				=	k.toolBar.GetRect().height * 1.0f / (Screen.width * 1.0f);
			// The quit icon is placed just below the rect's top edge and then lowered by its own
			// height: with height 800, top 40 and icon height 80, 1 - 0.05 - 0.1 = 0.85.
			this.quitScript.positionN.y 				=	1.0f - kScreen.rect.top * 1.0f / (Screen.height * 1.0f);
			this.quitScript.positionN.y 				=	quitScript.positionN.y - this.quitScript.guiTexture.pixelInset.height  * 1.0f / (Screen.height * 1.0f);
			this.quit.guiTexture.enabled 			=	true;

            // Utolsó kép méretének beállítása ----------------------------
            if (Screen.width >= Screen.height)
            {
                // A landscape or square screen shows the horizontal help image; a portrait screen
                // shows the vertical one.
                this.centerHelpScript.guiTexture.enabled            =   true;
                this.centerHelpVerticalScript.guiTexture.enabled    =   false;
            }
            else
            {
                this.centerHelpScript.guiTexture.enabled            =   false;
                this.centerHelpVerticalScript.guiTexture.enabled    =   true;
            }
            //---------------------------------------------------------------

            // Kép pozíció számítása normára
            // Mindkét kép felső érintőpontja  az elemek közé kerüljön, lebegve felettük legyen
			float activeBandHeight                      =   kScreen.rect.height - this.quitScript.guiTexture.pixelInset.height - this.changeViewScript.guiTexture.pixelInset.height;
			// The band between the quit and change-view icons, as a fraction of the screen, less
			// 0.05 margin: with rect height 700 and icons of 80 and 60, 560 / 800 - 0.05 = 0.65.
			float maxLandscapeN                         =   activeBandHeight * 1.0f / (Screen.height * 1.0f) - 0.05f;

			// Each help image hangs below the quit icon by half of the band left free: with an
			// image height of 300, (700 - 80 - 60 - 300) / 1600 = 0.1625, so y = 0.85 - 0.1625.
			this.centerHelpScript.positionN.y			=	this.quitScript.positionN.y - ((kScreen.rect.height - this.quitScript.guiTexture.pixelInset.height - this.changeViewScript.guiTexture.pixelInset.height - this.centerHelpScript.guiTexture.pixelInset.height) * 1.0f / (Screen.height * 2.0f));
			this.centerHelpVerticalScript.positionN.y	=	this.quitScript.positionN.y - ((kScreen.rect.height - this.quitScript.guiTexture.pixelInset.height - this.changeViewScript.guiTexture.pixelInset.height - this.centerHelpVerticalScript.guiTexture.pixelInset.height) * 1.0f / (Screen.height * 2.0f));

			this.centerHelpScript.maxLandscapeN.y       =	maxLandscapeN;
			// The landscape-derived limit is also written to the vertical image's portrait field.
			this.centerHelpVerticalScript.maxPortainN.y =	maxLandscapeN;

			this.centerHelpScript.UpdateGuiTexture();
			this.centerHelpVerticalScript.UpdateGuiTexture();
		}
    }

    public virtual void OnToolBarShow ()
    {
		// Restarts the display timer and turns on the per-frame layout in Update.
		this.timeAtShow		            =	this.maxTime;
		this.toolBarShown	            =	true;
    }
}
