/*
 * Draws an in-game test overlay and handles debug keys. Update runs only after the scene has
 * started. Number keys switch or match cameras, keypad plus and minus step through them, Tab shows
 * the button panel, V starts video mode, and dragging with Fire1 scrolls the console. OnGUI draws
 * the version, camera and FPS lines, the version notes, the button panel and the console. It also
 * stores the console rectangle and the scroll flags that the next Update reads. OnLogChanged
 * builds the console text that OnGUI shows and copies, and OnBeforeCameraChange tracks the camera
 * index that the Next and Prev buttons use.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/TestMode")]
public class kTestMode : kModifiedInput
{
	/********************************************************************************/
	// Variable members
	/********************************************************************************/

	// Underscored variables
	private KeyCode[]					CAMERA_KEYS = new KeyCode[] {
		KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
		KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
		KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4,
		KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9 };
	private GUISkin 					_skin;
	private Texture2D 					_crosshair;
	private string						_logString = string.Empty;
	private string						_debugString = string.Empty;
	/// <summary>
	/// Recomputed on each OnGUI pass while the console is shown; IsPositionOverScroll hit-tests the
	/// mouse against it in Update.
	/// </summary>
	private Rect						_consoleRect = kConstants.NULLRECT;
	private Rect						_scrollRect = kConstants.NULLRECT;
	private Rect						_labelRect = kConstants.NULLRECT;
	private Vector2 					_scrollPosition = Vector2.zero;
	/// <summary>
	/// Set when the wrapped log is taller than the visible scroll area.
	/// </summary>
	private bool						_scrollable = false;
	/// <summary>
	/// False when the last input event seen by OnGUI was already consumed by another control, which
	/// stops drag scrolling in Update.
	/// </summary>
	private bool						_canScroll = false;
	/// <summary>
	/// Chooses Match instead of Switch for the Reset, Next and Prev buttons.
	/// </summary>
	private bool						_cameraFlying = false;
	/// <summary>
	/// Stays -1 until OnBeforeCameraChange first runs; Next and Prev step from this value rather
	/// than from mgr.cameraIndex.
	/// </summary>
	private int							_cameraIndex = -1;
	private TestModeVersionNote[]		_versionNotes = new TestModeVersionNote[0];
	/// <summary>
	/// Prefix label; the service version is appended to it once, guarded by _hasServiceLoaded.
	/// </summary>
	private string						_serviceVersion = "Service version: ";
	private string						_browser = string.Empty;
	private bool						_hasServiceLoaded = false;
	/// <summary>
	/// Momentary toggle: OnGUI resets it in the same pass it is seen set, so it acts as a button.
	/// </summary>
	private bool						_clearCache = false;
	private bool						_copyConsole = false;
	
	
	// Public variables
	public bool			silentMode = false;
	public bool			showButtons = false;
	public bool			showConsole = false;
	public bool			showCrosshair = false;
	public bool			stackTraceInLog = false;	
	
	/********************************************************************************/
	// Methods
	/********************************************************************************/
	public override void Awake()
	{
		_skin 		= Resources.Load(kConstants.SKIN_TESTMODE, typeof(GUISkin)) as GUISkin;
		_crosshair	= Resources.Load(kConstants.TESTMODE_CROSSHAIR_TEXTURE, typeof(Texture2D)) as Texture2D;
	}
	
	public override void Update ()
	{
		if (kGlobals.sceneStarted || kGlobals.sceneStartedWithErrors)
		{
			// Paired with StoreNewAxes at the end of this block; the axis read for console
			// scrolling sits between them.
			StoreOldAxes();
			
			// Runs once: the service version is appended only on the first frame the service data
			// is initialized.
			if (!_hasServiceLoaded && k.serviceData.IsInitialized())
			{
				if (kJson.JsonContainsKey(kData.service, "version"))
					_serviceVersion += kJson.JsonToString(kData.service["version"]);
					
				_hasServiceLoaded = true;
			}
			
			var mgr = k.cameraManager;
			if (mgr)
			{
				// Change cameras
				for (int i = 0; i < CAMERA_KEYS.Length; i++)
				{
					// Both rows map to digits 0 to 9 through i % 10; for example Keypad3 (i = 13)
					// gives 3, the same as Alpha3. Holding Shift calls Match, otherwise Switch.
					if (Input.GetKeyDown(CAMERA_KEYS[i]))
					{
						if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
							mgr.Match(i % 10);
						else
							mgr.Switch(i % 10);
					}
				}
				
				// The bounds checks keep stepping within 0 to cameras.Length - 1.
				if (Input.GetKeyDown(KeyCode.KeypadPlus) && mgr.cameraIndex < mgr.cameras.Length - 1)
					mgr.Switch(mgr.cameraIndex + 1);
				else if (Input.GetKeyDown(KeyCode.KeypadMinus) && mgr.cameraIndex > 0)
					mgr.Switch(mgr.cameraIndex - 1);
			
			}
			
			// Tab is ignored in silent mode, but V below is not.
			if (!silentMode && Input.GetKeyDown(KeyCode.Tab))
				showButtons = !showButtons;
				
			if (Input.GetKeyDown(KeyCode.V))
				StartCoroutine(VideoMode());
			
			if (!silentMode)
			{
				float _axisY = 0;
				
				// Scrolls only while Fire1 is held, the log overflows the console, the last GUI
				// event was unused and the pointer lies inside the console rectangle.
				if (Input.GetButton("Fire1") && _scrollable && _canScroll && IsPositionOverScroll(Input.mousePosition))
				{
					_axisY = GetInputAxisY();
					_scrollPosition.y += _axisY;
				}
			}
			
			StoreNewAxes();
		}
	}

	/// <summary>
	/// Sets silent mode and hides the control bar and tool bar. It re-clicks the current control
	/// button and re-switches to the current camera by name. If an animation player exists, it
	/// rewinds and pauses it, then plays it after two seconds.
	/// </summary>
	public virtual IEnumerator VideoMode() {
		silentMode = true;
		k.controlBar.HideImmediate();
		k.toolBar.HideImmediate();
		var btn = k.controlButtons.GetCurrentButton();
		k.events.DoControlButtonClick(btn, btn);
		
		k.cameraManager.Switch(k.cameraManager.GetCurrentCamera().name);
		
		var animator = FindObjectOfType(typeof(kAnimationPlayer)) as kAnimationPlayer;
		if (animator) {
			animator.uptime = 0.0001f;
			animator.Rewind();
			animator.Pause();
			yield return new WaitForSeconds(2);
			animator.Play();
		}
	}
	
	public virtual void SetBrowser(string _browser)
	{
		this._browser = _browser;
	}
	
	public virtual void SetDebugString(string s)
	{
		_debugString = s;
	}
	
	/// <summary>
	/// Updates the note whose owner matches by object.Equals; otherwise grows the array by one and
	/// appends a new note.
	/// </summary>
	public virtual void AddVersionNote(object _owner, string _name, string _version)
	{
		var i = 0;
		var found = false;
		
		for (i = 0; i < _versionNotes.Length; i++)
		{
			if (object.Equals(_owner, _versionNotes[i].owner))
			{
				found = true;
				_versionNotes[i].name = _name;
				_versionNotes[i].version = _version;
				break;
			}
		}
		
		if (!found)
		{
			Array.Resize(ref _versionNotes, _versionNotes.Length + 1);
			_versionNotes[_versionNotes.Length - 1] = new TestModeVersionNote(_owner, _name, _version);
		}
	}
	
	private bool IsPositionOverScroll(Vector2 _position)
	{
		// Input.mousePosition counts Y from the bottom of the screen while GUI rects count from
		// the top, so the point goes through kUtils.ReverseY before the test.
		return _consoleRect.Contains(kUtils.ReverseY(_position));
	}
	
	public override void OnGUI ()
	{
		if (!silentMode)
		{
			if (_skin)
				GUI.skin = _skin;
		
			int _left = kScreen.rect.left + 20;
			int _top = kScreen.rect.top;
			
			GUI.Label(new Rect(_left, _top + 10, kScreen.rect.right - 20, 25), kService.versionString);
			
			if (!kUtils.StringEmpty(_browser))
			{
				// A browser line pushes every later row down by 20 pixels.
				_top += 20;
				GUI.Label(new Rect(_left, _top + 10, kScreen.rect.right - 20, 25), "Browser: " + _browser);
			}
			
			GUI.Label(new Rect(_left, _top + 30, kScreen.rect.right - 20, 25), _serviceVersion);
			
			string _unityVersion = string.Empty;
			
			if (k.control.editorVersion != string.Empty)
				_unityVersion += "Editor version: " + k.control.editorVersion + " ";
				
			_unityVersion += "Player version: " + Application.unityVersion;
			GUI.Label(new Rect(_left, _top + 50, kScreen.rect.right - 20, 25), _unityVersion);
			
			// Moves the camera row and everything below it 20 pixels under the Unity version row.
			_top += 20;
			
			var cameraString = string.Empty;
			var currentCamera = kService.cameraManager.GetCurrentCamera();
			if (currentCamera)
				cameraString = "[" + kService.cameraManager.GetCurrentCameraIndex() + "]  " +
				currentCamera.name + "  (" + currentCamera.GetClassName() + ")  ";
				
			var currentButton = kService.controlButtons.GetCurrentButton();
			if (currentButton != null)
				cameraString += "-  " + currentButton.id;
				
			if (k.service.InitializingInProgress())
				cameraString += " [" + k.service.GetInitState() + "]";
				
			if (k.service.GetInitState() == InitState.Data)
				cameraString += " {" + k.dataSource.GetLoadingState() + "}";
			
			GUI.Label(new Rect(_left, _top + 50, kScreen.rect.right - 20, 25), cameraString);
			
			if (kService.fps.HasFPS())
			{
				GUI.Label(new Rect(_left, _top + 70, 200, 25), kConstants.FPS_CURRENT + ": " + kService.fps.GetFPSText());
				GUI.Label(new Rect(_left, _top + 90, 200, 25), kConstants.FPS_AVERAGE + ": " + kService.fps.GetAverageFPSText());
			}
			
			GUI.Label(new Rect(_left, _top + 100, kScreen.rect.right - 20, 220), _debugString);
			
			// Notes
			int _bottom = kScreen.rect.bottom - 30;
			// Notes stack upward from 30 pixels above the bottom, 20 pixels apart; three notes sit
			// at bottom - 30, - 50 and - 70.
			for (int i = 0; i < _versionNotes.Length; i++)
			{
				GUI.Label(new Rect(_left, _bottom, kScreen.rect.right - 20, 220), _versionNotes[i].name + ": " + _versionNotes[i].version);
				_bottom -= 20;
			}
			
			
			if (showButtons)
			{
				var mgr = kService.cameraManager;
				
				if (GUI.Button(new Rect(kScreen.rect.right - 100, _top + 10, 90, 35),
				kConstants.TESTMODE_BUTTON_CAMERA_RESET))
				{
					// Reset re-targets mgr.cameraIndex, while Next and Prev below step from
					// _cameraIndex.
					if (_cameraFlying)
						mgr.Match(mgr.cameraIndex);
					else
						mgr.Switch(mgr.cameraIndex);
				}
					
				if (GUI.Button(new Rect(kScreen.rect.right - 200, _top + 10, 90, 35),
				kConstants.TESTMODE_BUTTON_CAMERA_NEXT))
				{
					if (_cameraFlying)
						mgr.Match(_cameraIndex + 1);
					else
						mgr.Switch(_cameraIndex + 1);
				}
					
				if (GUI.Button(new Rect(kScreen.rect.right - 300, _top + 10, 90, 35),
				kConstants.TESTMODE_BUTTON_CAMERA_PREV))
				{
					if (_cameraFlying)
						mgr.Match(_cameraIndex - 1);
					else
						mgr.Switch(_cameraIndex - 1);
				}
				
				if (GUI.Button(new Rect(kScreen.rect.right - 400, _top + 10, 90, 35), kConstants.TESTMODE_BUTTON_EXIT))
					k.service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton);

				// Each toggle's result is written back every pass, so the panel state persists
				// through these fields.
				_cameraFlying = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 60, 280, 30),
				_cameraFlying, kConstants.TESTMODE_TOOGLE_CAMERA_FLYING);
				showConsole = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 90, 280, 30),
				showConsole, kConstants.TESTMODE_TOGGLE_CONSOLE);

				kService.events.logEvents = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 120, 160, 30),
				kService.events.logEvents, kConstants.TESTMODE_TOOGLE_LOG_EVENTS);
				
				if (GUI.Button(new Rect(kScreen.rect.right - 40, _top + 118, 30, 20), kConstants.TESTMODE_BUTTON_CONSOLE_CLEAR))
				{
					kService.log.Clear();
					_logString = string.Empty;
				}

				showCrosshair = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 150, 280, 30),
				showCrosshair, kConstants.TESTMODE_TOGGLE_CROSSHAIR);
				
				_clearCache = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 180, 280, 30),
				_clearCache, kConstants.TESTMODE_TOGGLE_CLEARCACHE);
				
				if (_clearCache)
				{
					_clearCache = false;
					
					// The leading slash makes GameObject.Find match only a root-level object.
					var _player = GameObject.Find("/" + kConstants.RENDERPLAYER_UNIQUE_NAME);
					
					if (_player)
						_player.BroadcastMessage(kConstants.RENDERPLAYER_CLEAR_CACHE, null, SendMessageOptions.DontRequireReceiver);
				}
				
				_copyConsole = GUI.Toggle(new Rect(kScreen.rect.right - 300, _top + 210, 280, 30),
				_copyConsole, kConstants.TESTMODE_TOGGLE_COPYCONSOLE);
				
				if (_copyConsole)
				{
					_copyConsole = false;
					kUtils.CopyTextToClipboard(_logString);
				}

				if (showConsole)
				{
					int _consoleWidth = kScreen.rect.right - 40;
					// Height of the log when wrapped to the console width, capped at half the
					// screen. For example, with a 768-pixel screen the cap is 384, so 500 pixels
					// of text give a 384-pixel console that can scroll.
					var _contextHeight = (int)GUI.skin.label.CalcHeight(new GUIContent(_logString), _consoleWidth);
					
					var _maxConsoleHeight = Mathf.FloorToInt(kScreen.rect.height * 0.5f);
					var _consoleHeight = (_contextHeight <= _maxConsoleHeight) ? _contextHeight : _maxConsoleHeight;
					
					// Anchored 20 pixels above the screen bottom, so the box grows upward as the
					// log grows.
					_consoleRect = new Rect(kScreen.rect.left + 20, kScreen.rect.bottom - _consoleHeight - 20,
					kScreen.rect.right - 40, _consoleHeight);
				
					// Both rects are relative to the group, inset 5 pixels.
					_scrollRect = new Rect(5, 5, _consoleRect.width - 10, _consoleRect.height - 10);
					_labelRect = new Rect(5, 5, _consoleRect.width - 10, _contextHeight - 10);

					GUI.BeginGroup(_consoleRect, string.Empty, GUI.skin.box);
					// No scrollbars are drawn, so the view moves only through drag scrolling in
					// Update and the jump to the bottom in OnLogChanged.
					_scrollPosition = GUI.BeginScrollView(_scrollRect, _scrollPosition, _labelRect, GUIStyle.none, GUIStyle.none);
					
					var _wordWrap = GUI.skin.box.wordWrap;
					
					GUI.skin.box.wordWrap = true;
					
					GUI.Label(_labelRect, _logString);
					
					GUI.skin.box.wordWrap = _wordWrap;
					
					GUI.EndScrollView();
					GUI.EndGroup();
					
					if (_labelRect.height > _scrollRect.height)
					{
						_scrollable = true;
						
						// Layout and Repaint events never show consumption, so only input events
						// update _canScroll. Their type becomes Used when an earlier control took
						// them.
						if (Event.current.type != EventType.Layout
						&& Event.current.type != EventType.Repaint)
						{
							_canScroll = Event.current.type != EventType.Used;
						}
					}
					else
					{
						_scrollable = false;
						_canScroll = false;
					}
				}
			}
		}
		
		if (showCrosshair && _crosshair)
		{
			// Drawn even in silent mode and centred on the screen; a 32-pixel texture on a
			// 1920x1080 screen lands at 944, 524.
			var _rect = new Rect((Screen.width / 2) - (_crosshair.width / 2),
			(Screen.height / 2) - (_crosshair.height / 2), _crosshair.width, _crosshair.height);
			GUI.DrawTexture(_rect, _crosshair);
		}
	}
	
	public virtual void OnLogChanged(object[] @params)
	{
		// Each entry is numbered with the current line count. The message is taken from
		// @params[0], and the stack trace from @params[1] when stackTraceInLog is set.
		_logString += kUtils.GetLineCount(_logString) + ": " + @params[0];
		
		if (stackTraceInLog)
			_logString += "\n" + @params[1];
		
		_logString += "\n";
		
		// Scroll console to bottom
		_scrollPosition.y = Mathf.Infinity;
	}
	
	public virtual void OnBeforeCameraChange(object[] @params)
	{
		// The changing-to camera is read from @params[1]; a value that is not a kCameraControl is
		// passed on as null.
		_cameraIndex = kService.cameraManager.GetCameraIndex(@params[1] as kCameraControl);
	}
}
