/*
 * Central settings controller: it reads configuration from the service JSON and the dbinit JSON,
 * stores each value in the static kGlobals, and pushes it to subsystems (audio listener, cameras,
 * text manager, skin manager, anaglyph renderer) and to UI widgets (settings page, popup menu,
 * submenu, tool buttons). Most setters come as a pair, one taking a SenderType and one passing
 * Anything. In those that check it, any sender but Value applies the real effect, while Value or
 * Anything refreshes the widgets and writes the value back into dbinit. SetupFromService skips
 * every key dbinit also holds, so dbinit wins whatever the call order. The On* handlers unpack an
 * object[] of event arguments, ignore ids listed in the override arrays, and route to the setters
 * with the sender matching the widget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Ionic.Zip;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Main/Control")]
public class kControl : kAsset {
    /// <summary>
    /// Switches for automatic follow-ups. startButton gates SetupStartButton, changeInfo and
    /// changeTitle let button clicks and language changes update the info page and title, and
    /// changeControlButtonState and changeControlIconState let clicks flip button and icon states.
    /// </summary>
    public AutomatedStruct automated;
    /// <summary>
    /// Ids of tool buttons whose events this component ignores. Every tool button handler checks
    /// this through IsToolButtonOverridden, although the drag-drop and music handlers flip the
    /// button state before they check.
    /// </summary>
    public string[] overrideToolButtons;
    /// <summary>
    /// Ids of popup menu items whose click and change events the OnPopupMenuItem* handlers skip.
    /// </summary>
    public string[] overridePopupMenuItems;
    /// <summary>
    /// Ids of submenu entries that the OnSubmenuItem* handlers skip.
    /// </summary>
    public string[] overrideSubmenuItems;
    /// <summary>
    /// Ids of settings-page entries that the OnSetting* handlers skip.
    /// </summary>
    public string[] overrideSettings;
    /// <summary>
    /// When false, SetupFromService returns without reading anything and serviceHasBeenSet stays
    /// false, so HasExternalsBeenSet then never returns true.
    /// </summary>
    public bool setupFromService;
    /// <summary>
    /// When false, SetupFromDbinit reads no keys, but it still marks dbinitHasBeenSet.
    /// </summary>
    public bool setupFromDbinit;
    public bool optimizeMeshData;
    
    [HideInInspector]
    public string editorVersion;
    
    /// <summary>
    /// These two flags are raised at the end of SetupFromDbinit and SetupFromService and read
    /// together by HasExternalsBeenSet.
    /// </summary>
    private bool dbinitHasBeenSet;
    private bool serviceHasBeenSet;
    /// <summary>
    /// Quiz windows found when Awake runs. HasEnoughItemForBoardGame and OnControlIconClick read
    /// them; both test each entry against null before use.
    /// </summary>
    private WindowQuiz[] windowQuiz;
    /// <summary>
    /// One flag per ExerciseLockType, mapped in SetExerciseVisible(bool, ExerciseLockType): index 0
    /// is Text, 1 is Info, 2 is Quiz. A raised flag means that source wants the exercise icon
    /// shown, and while any flag is raised a request to hide the icon is ignored.
    /// </summary>
    private bool[] exerciseLocks;
    /// <summary>
    /// The volume last reported by Update. It starts at -1, so any non-negative volume counts as
    /// new the first time.
    /// </summary>
    private float lastVolume;
    /// <summary>
    /// Raised by every SetVolume call. Update clears it only after it has sent a message.
    /// </summary>
    private bool sendMessageOnVolumeChanged;
    
    public kControl() {
        this.automated = new AutomatedStruct();
        this.overrideToolButtons = new string[0];
        this.overridePopupMenuItems = new string[0];
        this.overrideSubmenuItems = new string[0];
        this.overrideSettings = new string[0];
        this.setupFromService = true;
        this.setupFromDbinit = true;
        this.optimizeMeshData = true;
        this.editorVersion = "4.5.5";
        this.windowQuiz = new WindowQuiz[0];
        // Three slots, one for each ExerciseLockType case handled in SetExerciseVisible.
        this.exerciseLocks = new bool[3];
        this.lastVolume = -1f;
    }
    
    public virtual void Awake() {
        // Collects the active WindowQuiz objects once, when Awake runs. Quiz windows created later
        // are not added to this array.
        this.windowQuiz = (WindowQuiz[]) UnityEngine.Object.FindObjectsOfType(typeof(WindowQuiz));
    }
    
    public virtual void Update() {
        // Reports the volume only when the scene has started, a SetVolume call has raised the
        // flag, the value differs from the last one sent, and no mouse button or touch is down.
        // While a slider is held nothing is sent, and the value at release goes out once. If the
        // flag is up but the volume equals lastVolume, the flag stays raised until a different
        // value arrives.
        if (kGlobals.sceneStarted && this.sendMessageOnVolumeChanged && kGlobals.volume != this.lastVolume && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2) && Input.touches.Length == 0) {
            // The volume is scaled by ten and put into the JSON as a quoted number, so 0.5 is sent
            // as "5".
            k.events.DoSendJsonMsgToMozaBook("{\"OnVolumeChanged\":{\"volume\":\"" + (kGlobals.volume * 10f) + "\"}}");
            this.lastVolume = kGlobals.volume;
            this.sendMessageOnVolumeChanged = false;
        }
    }
    
    /// <summary>
    /// True only after both SetupFromDbinit and SetupFromService have finished. Either order of the
    /// two calls gives the same result.
    /// </summary>
    public virtual bool HasExternalsBeenSet() {
        bool result;
        result = this.dbinitHasBeenSet;
        if (result) {
            result = this.serviceHasBeenSet;
        }
        return result;
    }
    
    /// <summary>
    /// Linear search through the array. An id listed there makes the matching On* handler return
    /// without acting; the three methods below do the same for popup items, submenu entries and
    /// settings.
    /// </summary>
    public virtual bool IsToolButtonOverridden(string id) {
        return ((IList)this.overrideToolButtons).Contains(id);
    }
    
    public virtual bool IsPopupMenuItemOverridden(string id) {
        return ((IList)this.overridePopupMenuItems).Contains(id);
    }
    
    public virtual bool IsSubmenuItemOverridden(string id) {
        return ((IList)this.overrideSubmenuItems).Contains(id);
    }
    
    public virtual bool IsSettingOverridden(string id) {
        return ((IList)this.overrideSettings).Contains(id);
    }
    
    /// <summary>
    /// Restores the control button stored under settings/startButton in dbinit, which
    /// OnControlButtonClick writes on every non-toggle click. Nothing happens when
    /// automated.startButton is off, when the key is absent, or when no button has that id.
    /// </summary>
    public virtual void SetupStartButton() {
        if (this.automated.startButton && kJson.JsonContainsKey(kData.dbinit, "settings/startButton")) {
            string buttonId = kJson.JsonToString(kData.dbinit["settings"]["startButton"]);
            ControlButtonStruct controlButtonStruct;
            controlButtonStruct = kService.controlButtons.GetButton(buttonId);
            if (controlButtonStruct != null) {
                // Both the start id and the current id are set, so SetupFromGlobals later selects
                // the same button.
                kGlobals.startButtonId = buttonId;
                kGlobals.currentButtonId = buttonId;
                // The start button becomes the fallback only when no fallback is set yet; an
                // existing fallback is kept.
                if (k.controlButtons.fallbackControlButton == string.Empty) {
                    k.controlButtons.fallbackControlButton = buttonId;
                }
                kService.controlButtons.SetCurrentButton(controlButtonStruct);
                // Toggle buttons never change the info page. An info with no text leaves the page
                // showing its previous content.
                if (this.automated.changeInfo && !controlButtonStruct.toggle) {
                    InfoStruct infoStruct;
                    infoStruct = kService.infos.GetInfo(controlButtonStruct.infoId);
                    if (infoStruct != null && infoStruct.HasText()) {
                        kService.infoPage.SetInfo(infoStruct);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Applies the service-level defaults. Each key is applied only when dbinit lacks the same key,
    /// so dbinit overrides the service for every key except one noted below. Each key has its own
    /// try block, so a missing section or a bad value skips only that key.
    /// </summary>
    public virtual void SetupFromService() {
        if (this.setupFromService) {
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/boardGame") && !kJson.JsonContainsKey(kData.dbinit, "settings/boardGame")) {
                    this.SetBoardGame(kJson.JsonToBoolean(kData.service["settings"]["boardGame"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/demo") && !kJson.JsonContainsKey(kData.dbinit, "settings/demo")) {
                    this.SetDemo(kJson.JsonToBoolean(kData.service["settings"]["demo"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/doubleClick") && !kJson.JsonContainsKey(kData.dbinit, "settings/doubleClick")) {
                    this.SetDoubleClick(kJson.JsonToBoolean(kData.service["settings"]["doubleClick"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/dragDrop") && !kJson.JsonContainsKey(kData.dbinit, "settings/dragDrop")) {
                    this.SetDragDropVisible(kJson.JsonToBoolean(kData.service["settings"]["dragDrop"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/exercise") && !kJson.JsonContainsKey(kData.dbinit, "settings/exercise")) {
                    this.SetExercise(kJson.JsonToBoolean(kData.service["settings"]["exercise"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/fontSize") && !kJson.JsonContainsKey(kData.dbinit, "settings/fontSize")) {
                    // JsonToInt returns an int, which widens to the float parameter of
                    // SetFontSize.
                    this.SetFontSize(kJson.JsonToInt(kData.service["settings"]["fontSize"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/frameRate") && !kJson.JsonContainsKey(kData.dbinit, "settings/frameRate")) {
                    // The service frame rate goes straight to Application.targetFrameRate through
                    // SetFrameRate.
                    this.SetFrameRate(kJson.JsonToInt(kData.service["settings"]["frameRate"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/fullScreen") && !kJson.JsonContainsKey(kData.dbinit, "settings/fullScreen")) {
                    this.SetFullScreen(kJson.JsonToBoolean(kData.service["settings"]["fullScreen"]));
                }
            } catch (Exception) {
            }
            try {
                // An empty align string is skipped. Any other string is converted to the enum by
                // the joystick service before it is applied.
                if (kJson.JsonContainsKey(kData.service, "settings/joystickAlign") && !kJson.JsonContainsKey(kData.dbinit, "settings/joystickAlign")) {
                    string str;
                    str = kJson.JsonToString(kData.service["settings"]["joystickAlign"]);
                    if (!kUtils.StringEmpty(str)) {
                        JoystickHorizontalAlign joystickHorizontalAlign;
                        joystickHorizontalAlign = kService.virtualJoystick.HorizontalAlignStringToEnum(str);
                        this.SetJoystickAlign(joystickHorizontalAlign);
                    }
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/volume") && !kJson.JsonContainsKey(kData.dbinit, "settings/volume")) {
                    // SetVolume raises the flag that makes Update send a volume message once the
                    // scene has started.
                    this.SetVolume(kJson.JsonToFloat(kData.service["settings"]["volume"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/skin") && !kJson.JsonContainsKey(kData.dbinit, "settings/skin")) {
                    this.SetSkin(kJson.JsonToString(kData.service["settings"]["skin"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/skinSize") && !kJson.JsonContainsKey(kData.dbinit, "settings/skinSize")) {
                    this.SetSkinSize(kJson.JsonToFloat(kData.service["settings"]["skinSize"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/popupUptime") && !kJson.JsonContainsKey(kData.dbinit, "settings/popupUptime")) {
                    this.SetPopupMenuUptime(kJson.JsonToFloat(kData.service["settings"]["popupUptime"]));
                }
            } catch (Exception) {
            }
            try {
                // Unlike the other keys in this method, this one is read from dbinit, not from the
                // service, and no dbinit check guards it.
                if (kJson.JsonContainsKey(kData.dbinit, "settings/mozabook")) {
                    this.SetMozabook(kJson.JsonToBoolean(kData.dbinit["settings"]["mozabook"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "settings/music") && !kJson.JsonContainsKey(kData.dbinit, "settings/music")) {
                    this.SetMusic(kJson.JsonToBoolean(kData.service["settings"]["music"]));
                }
            } catch (Exception) {
            }
            // Hides the skin size group when the current skin's entry in the service lists exactly
            // one size. With zero sizes, or with several, the group is left as it is.
            try {
                string skinBaseId;
                skinBaseId = k.skinManager.GetCurrentSkinBaseId();
                if (kJson.JsonContainsKey(kData.service, "skins/" + skinBaseId) && kJson.JsonContainsKey(kData.service, "skins/" + skinBaseId + "/skinSizes")) {
                    JsonData jsonData;
                    jsonData = kData.service["skins"][skinBaseId]["skinSizes"];
                    if (jsonData.Count == 1) {
                        this.SetSkinSizeVisible(false);
                    }
                }
            } catch (Exception) {
            }
            try {
                // The controls/ keys from here on set whether each control is visible. Dbinit
                // overrides them in the same way as the settings/ keys.
                if (kJson.JsonContainsKey(kData.service, "controls/demo") && !kJson.JsonContainsKey(kData.dbinit, "controls/demo")) {
                    this.SetDemoVisible(kJson.JsonToBoolean(kData.service["controls"]["demo"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/help") && !kJson.JsonContainsKey(kData.dbinit, "controls/help")) {
                    this.SetHelpVisible(kJson.JsonToBoolean(kData.service["controls"]["help"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/languages") && !kJson.JsonContainsKey(kData.dbinit, "controls/languages")) {
                    this.SetLanguagesVisible(kJson.JsonToBoolean(kData.service["controls"]["languages"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/menu3D") && !kJson.JsonContainsKey(kData.dbinit, "controls/menu3D")) {
                    this.SetMenu3DVisible(kJson.JsonToBoolean(kData.service["controls"]["menu3D"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/menuButton") && !kJson.JsonContainsKey(kData.dbinit, "controls/menuButton")) {
                    this.SetMenuButtonVisible(kJson.JsonToBoolean(kData.service["controls"]["menuButton"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/related") && !kJson.JsonContainsKey(kData.dbinit, "controls/related")) {
                    this.SetRelatedVisible(kJson.JsonToBoolean(kData.service["controls"]["related"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/screenshot") && !kJson.JsonContainsKey(kData.dbinit, "controls/screenshot")) {
                    this.SetScreenshotVisible(kJson.JsonToBoolean(kData.service["controls"]["screenshot"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/secondaryLanguage") && !kJson.JsonContainsKey(kData.dbinit, "controls/secondaryLanguage")) {
                    this.SetSecondaryLanguageVisible(kJson.JsonToBoolean(kData.service["controls"]["secondaryLanguage"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/skins") && !kJson.JsonContainsKey(kData.dbinit, "controls/skins")) {
                    this.SetSkinsVisible(kJson.JsonToBoolean(kData.service["controls"]["skins"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.service, "controls/volume") && !kJson.JsonContainsKey(kData.dbinit, "controls/volume")) {
                    this.SetVolumeVisible(kJson.JsonToBoolean(kData.service["controls"]["volume"]));
                }
            } catch (Exception) {
            }
            try {
                // Both the button and the feature also require HasLanguageTTS for the current
                // language. A true JSON value therefore still yields false for a language whose
                // tts entry is false.
                if (kJson.JsonContainsKey(kData.service, "controls/textToSpeech") && !kJson.JsonContainsKey(kData.dbinit, "controls/textToSpeech")) {
                    this.SetTextToSpeechVisible(kJson.JsonToBoolean(kData.service["controls"]["textToSpeech"]) && this.HasLanguageTTS(kData.language.id));
                }
                if (kJson.JsonContainsKey(kData.service, "settings/textToSpeech") && !kJson.JsonContainsKey(kData.dbinit, "settings/textToSpeech")) {
                    this.SetTextToSpeech(kJson.JsonToBoolean(kData.service["settings"]["textToSpeech"]) && this.HasLanguageTTS(kData.language.id));
                }
            } catch (Exception) {
            }
            // Raised only when setupFromService is true, even if every key above failed.
            serviceHasBeenSet = true;
        }
    }
    
    /// <summary>
    /// Applies the dbinit JSON. Most blocks pair a controls/ key, which sets a control's
    /// visibility, with a settings/ key, which sets its value. Each block has its own try, so an
    /// exception skips the rest of that block only.
    /// </summary>
    public virtual void SetupFromDbinit() {
        if (this.setupFromDbinit) {
            try {
                // Anaglyph visibility and the anaglyph value are applied in the same try block; a
                // failure in the first skips the second.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/anaglyph")) {
                    this.SetAnaglyphVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["anaglyph"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/anaglyph")) {
                    this.SetAnaglyph(kJson.JsonToBoolean(kData.dbinit["settings"]["anaglyph"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/boardGame")) {
                    this.SetBoardGame(kJson.JsonToBoolean(kData.dbinit["settings"]["boardGame"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/contrast")) {
                    this.SetContrastVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["contrast"]));
                }
                // Contrast is applied only when the value, the minimum and the maximum are all
                // present.
                if (kJson.JsonContainsKey(kData.dbinit, "settings/contrast") && kJson.JsonContainsKey(kData.dbinit, "settings/contrastMin") && kJson.JsonContainsKey(kData.dbinit, "settings/contrastMax")) {
                    this.SetContrast(kJson.JsonToFloat(kData.dbinit["settings"]["contrast"]), kJson.JsonToFloat(kData.dbinit["settings"]["contrastMin"]), kJson.JsonToFloat(kData.dbinit["settings"]["contrastMax"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/demo")) {
                    this.SetDemo(kJson.JsonToBoolean(kData.dbinit["settings"]["demo"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/doubleClick")) {
                    this.SetDoubleClick(kJson.JsonToBoolean(kData.dbinit["settings"]["doubleClick"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/dragDrop")) {
                    this.SetDragDropVisible(kJson.JsonToBoolean(kData.dbinit["settings"]["dragDrop"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/exercise")) {
                    this.SetExercise(kJson.JsonToBoolean(kData.dbinit["settings"]["exercise"]));
                }
            } catch (Exception) {
            }
            try {
                // Font size visibility also decides whether the texts popup item gets a submenu;
                // see SetFontSizeVisible.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/fontSize")) {
                    this.SetFontSizeVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["fontSize"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/fontSize")) {
                    this.SetFontSize(kJson.JsonToInt(kData.dbinit["settings"]["fontSize"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/frameRate")) {
                    this.SetFrameRate(kJson.JsonToInt(kData.dbinit["settings"]["frameRate"]));
                }
            } catch (Exception) {
            }
            try {
                // Full screen is always applied. Without a dbinit key the current
                // kGlobals.fullScreen is applied again, which also shows or hides the bars.
                if (kJson.JsonContainsKey(kData.dbinit, "settings/fullScreen")) {
                    this.SetFullScreen(kJson.JsonToBoolean(kData.dbinit["settings"]["fullScreen"]));
                } else {
                    this.SetFullScreen(kGlobals.fullScreen);
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/demo")) {
                    this.SetDemoVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["demo"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/info")) {
                    this.SetInfoVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["info"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/help")) {
                    this.SetHelpVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["help"]));
                }
            } catch (Exception) {
            }
            try {
                // The joystick group appears only when the virtual joystick is attached, whatever
                // this key says.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/joystickAlign")) {
                    this.SetJoystickAlignVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["joystickAlign"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/joystickAlign")) {
                    string str;
                    str = kJson.JsonToString(kData.dbinit["settings"]["joystickAlign"]);
                    if (!kUtils.StringEmpty(str)) {
                        JoystickHorizontalAlign joystickHorizontalAlign;
                        joystickHorizontalAlign = kService.virtualJoystick.HorizontalAlignStringToEnum(str);
                        this.SetJoystickAlign(joystickHorizontalAlign);
                    }
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/languages")) {
                    this.SetLanguagesVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["languages"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/menu3D")) {
                    this.SetMenu3DVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["menu3D"]));
                }
            } catch (Exception) {
            }
            try {
                // The web menu button's visibility and its address come from separate keys. The
                // address is only stored in kGlobals.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/webMenu")) {
                    this.SetWebMenuVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["webMenu"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/webMenuAddress")) {
                    this.SetWebMenuAddress(kJson.JsonToString(kData.dbinit["settings"]["webMenuAddress"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/menuButton")) {
                    this.SetMenuButtonVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["menuButton"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/mozabook")) {
                    this.SetMozabook(kJson.JsonToBoolean(kData.dbinit["settings"]["mozabook"]));
                }
            } catch (Exception) {
            }
            try {
                // The related page opens only if related content is enabled: by dbinit's
                // controls/related when that key exists, otherwise by the service's. Any other
                // page id goes to SetPage, which ignores ids the page manager does not know.
                if (kJson.JsonContainsKey(kData.dbinit, "settings/page")) {
                    string str;
                    str = kJson.JsonToString(kData.dbinit["settings"]["page"]);
                    if (str == kConstants.PAGE_ID_RELATED) {
                        if (kJson.JsonContainsKey(kData.dbinit, "controls/related")) {
                            if (kJson.JsonToBoolean(kData.dbinit["controls"]["related"])) {
                                this.SetPage(str, true);
                            }
                        } else if (kJson.JsonContainsKey(kData.service, "controls/related") && kJson.JsonToBoolean(kData.service["controls"]["related"])) {
                            this.SetPage(str, true);
                        }
                    } else {
                        this.SetPage(str, true);
                    }
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/skin")) {
                    this.SetSkin(kJson.JsonToString(kData.dbinit["settings"]["skin"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/skinSize")) {
                    this.SetSkinSize(kJson.JsonToFloat(kData.dbinit["settings"]["skinSize"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/popupUptime")) {
                    this.SetPopupMenuUptime(kJson.JsonToFloat(kData.dbinit["settings"]["popupUptime"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/music")) {
                    this.SetMusic(kJson.JsonToBoolean(kData.dbinit["settings"]["music"]));
                }
            } catch (Exception) {
            }
            try {
                // Panning visibility is applied before the panning value. SetPanningVisible
                // combines the flag with the kGlobals.panning value stored at that moment.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/panning")) {
                    this.SetPanningVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["panning"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/panning")) {
                    this.SetPanning(kJson.JsonToBoolean(kData.dbinit["settings"]["panning"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/performance")) {
                    this.SetPerformanceVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["performance"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/popupMenu")) {
                    this.SetPopupMenuVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["popupMenu"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/related")) {
                    this.SetRelatedVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["related"]));
                }
            } catch (Exception) {
            }
            try {
                // The rotating visibility, rotating value and rotation gesture share one try
                // block, so a bad visibility value skips the other two.
                if (kJson.JsonContainsKey(kData.dbinit, "controls/rotating")) {
                    this.SetRotatingVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["rotating"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/rotating")) {
                    this.SetRotating(kJson.JsonToBoolean(kData.dbinit["settings"]["rotating"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/rotationGesture")) {
                    this.SetRotationGesture(kJson.JsonToBoolean(kData.dbinit["settings"]["rotationGesture"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/screenshot")) {
                    this.SetScreenshotVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["screenshot"]));
                }
            } catch (Exception) {
            }
            try {
                // The secondary language falls back to kData.defaultLanguage when the key is
                // missing, the language is unavailable, or reading fails. Some secondary language
                // is therefore always set.
                if (kJson.JsonContainsKey(kData.dbinit, "settings/secondaryLanguage")) {
                    string str;
                    str = kJson.JsonToString(kData.dbinit["settings"]["secondaryLanguage"]);
                    if (kService.data.IsLanguageAvailable(str)) {
                        this.SetSecondaryLanguage(str);
                    } else {
                        this.SetSecondaryLanguage(kData.defaultLanguage);
                    }
                } else {
                    this.SetSecondaryLanguage(kData.defaultLanguage);
                }
            } catch (Exception) {
                this.SetSecondaryLanguage(kData.defaultLanguage);
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/secondaryLanguage")) {
                    this.SetSecondaryLanguageVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["secondaryLanguage"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/settings")) {
                    this.SetSettingsVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["settings"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/skins")) {
                    this.SetSkinsVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["skins"]));
                }
            } catch (Exception) {
            }
            // All text settings share one try, so an exception in an early key skips the later
            // ones. For example, a bad textToSpeech value leaves texts and textMode unapplied.
            // Texts are set before textMode, and SetTextMode turns texts on anyway when Game mode
            // is chosen.
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/textToSpeech")) {
                    this.SetTextToSpeechVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["textToSpeech"]) && this.HasLanguageTTS(kData.language.id));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/textToSpeech")) {
                    this.SetTextToSpeech(kJson.JsonToBoolean(kData.dbinit["settings"]["textToSpeech"]) && this.HasLanguageTTS(kData.language.id));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "controls/textModes")) {
                    this.SetTextModesVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["textModes"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "controls/textGame")) {
                    this.SetTextGameVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["textGame"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "controls/texts")) {
                    this.SetTextsVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["texts"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/texts")) {
                    this.SetTexts(kJson.JsonToBoolean(kData.dbinit["settings"]["texts"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/textMode")) {
                    string str;
                    str = kJson.JsonToString(kData.dbinit["settings"]["textMode"]);
                    this.SetTextMode(kService.textManager.TextModeStringToEnum(str));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/volume")) {
                    this.SetVolumeVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["volume"]));
                }
                if (kJson.JsonContainsKey(kData.dbinit, "settings/volume")) {
                    this.SetVolume(kJson.JsonToFloat(kData.dbinit["settings"]["volume"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "controls/zoom")) {
                    this.SetZoomVisible(kJson.JsonToBoolean(kData.dbinit["controls"]["zoom"]));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/screenshotTextColor")) {
                    // Colours are stored as hex strings and converted with kConverter.HexToColor.
                    // If conversion fails, that colour is skipped.
                    this.SetScreenshotTextColor(kConverter.HexToColor(kJson.JsonToString(kData.dbinit["settings"]["screenshotTextColor"])));
                }
            } catch (Exception) {
            }
            try {
                if (kJson.JsonContainsKey(kData.dbinit, "settings/screenshotLineColor")) {
                    this.SetScreenshotLineColor(kConverter.HexToColor(kJson.JsonToString(kData.dbinit["settings"]["screenshotLineColor"])));
                }
            } catch (Exception) {
            }
        }
        // Raised even when setupFromDbinit is false, unlike serviceHasBeenSet.
        dbinitHasBeenSet = true;
    }
    
    /// <summary>
    /// Syncs the widgets with state already held by the data service, the skin manager and the
    /// performance service. SenderType.Value refreshes the UI and dbinit without applying the
    /// language, skin or level again. The primary language comes first because SetLanguage clears
    /// every right-hand submenu icon, and SetSecondaryLanguage then marks its own.
    /// </summary>
    public virtual void SetupMisc() {
        this.SetLanguage(kService.data.languageId, SenderType.Value);
        this.SetSecondaryLanguage(kService.data.secondaryLanguageId, SenderType.Value);
        this.SetSkin(kSkinManager.skinId, SenderType.Value);
        this.SetPerformanceLevel(kService.performance.level, SenderType.Value);
    }
    
    /// <summary>
    /// Replays every value held in kGlobals through the setters with SenderType.Anything, which
    /// applies each effect again and refreshes the widgets.
    /// </summary>
    public virtual void SetupFromGlobals() {
        ControlButtonStruct controlButtonStruct;
        // The current button is restored only if its id still names an existing button.
        controlButtonStruct = kService.controlButtons.GetButton(kGlobals.currentButtonId);
        if (controlButtonStruct != null) {
            kService.controlButtons.SetCurrentButton(controlButtonStruct);
        }
        this.SetLanguage(kGlobals.languageId);
        // The secondary language follows the primary for the same icon reason as in SetupMisc.
        this.SetSecondaryLanguage(kGlobals.secondaryLanguageId);
        this.SetFontSize(kGlobals.fontSize);
        this.SetDragDrop(kGlobals.dragDrop);
        this.SetVolume(kGlobals.volume);
        this.SetJoystickAlign(kGlobals.joystickAlign);
        this.SetPage(kGlobals.pageId, true);
        this.SetAnaglyphVisible(kGlobals.anaglyphVisible);
        this.SetAnaglyph(kGlobals.anaglyph);
        this.SetContrastVisible(kGlobals.contrastVisible);
        this.SetContrast(kGlobals.contrast, kGlobals.contrastMin, kGlobals.contrastMax);
        this.SetZoomVisible(kGlobals.zoomVisible);
        this.SetMenuButtonVisible(kGlobals.menuButtonVisible);
        this.SetPopupMenuVisible(kGlobals.popupMenuVisible);
        this.SetDoubleClick(kGlobals.doubleClick);
        this.SetPanningVisible(kGlobals.panningVisible);
        this.SetPanning(kGlobals.panning);
        this.SetRotatingVisible(kGlobals.rotatingVisible);
        this.SetRotating(kGlobals.rotating);
        this.SetRotationGesture(kGlobals.rotationGesture);
        this.SetTextModesVisible(kGlobals.textModesVisible);
        this.SetTextGameVisible(kGlobals.textGameVisible);
        this.SetTextsVisible(kGlobals.textsVisible);
        this.SetTexts(kGlobals.texts);
        this.SetTextMode(kGlobals.textMode);
        this.SetTextToSpeech(kGlobals.textToSpeech);
        this.SetTextToSpeechVisible(kGlobals.textToSpeechVisible);
        this.SetSkin(kGlobals.skinId);
        this.SetPerformanceLevel(kGlobals.performanceLevel);
        this.SetFontSizeVisible(kGlobals.fontSizeVisible);
        this.SetInfoVisible(kGlobals.infoVisible);
        this.SetHelpVisible(kGlobals.helpVisible);
        this.SetRelatedVisible(kGlobals.relatedVisible);
        this.SetMenu3DVisible(kGlobals.menu3DVisible);
        this.SetLanguagesVisible(kGlobals.languagesVisible);
        this.SetSettingsVisible(kGlobals.settingsVisible);
        this.SetPerformanceVisible(kGlobals.performanceVisible);
        this.SetSkinsVisible(kGlobals.skinsVisible);
        this.SetJoystickAlignVisible(kGlobals.joystickAlignVisible);
        this.SetVolumeVisible(kGlobals.volumeVisible);
        this.SetScreenshotTextColor(kGlobals.screenshotTextColor);
        this.SetScreenshotLineColor(kGlobals.screenshotLineColor);
    }
    
    public virtual void DelayedSetup() {
    }
    
    public virtual void SetAnaglyphVisible(bool anaglyphVisible, SenderType senderType) {
        kGlobals.anaglyphVisible = anaglyphVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_ANAGLYPH, anaglyphVisible);
    }
    
    public virtual void SetAnaglyphVisible(bool anaglyphVisible) {
        this.SetAnaglyphVisible(anaglyphVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Anaglyph and split share one renderer, k.anaglyph, and its activated flag. A non-Value
    /// sender creates the render textures and material at screen size when switching on, then sets
    /// activated and calls DoCheck. A Value or Anything sender ticks the setting and writes it to
    /// dbinit. When enabling, it also unticks split and no-stereoscopy and stores split as false,
    /// so the two modes stay exclusive in the UI and in dbinit.
    /// </summary>
    public virtual void SetAnaglyph(bool anaglyph, SenderType senderType) {
        kGlobals.anaglyph = anaglyph;
        if (senderType != SenderType.Value) {
            if (anaglyph) {
                k.anaglyph.CreateRenderTextures();
                k.anaglyph.CreateMaterial();
                k.anaglyph.ResizeTextures(Screen.width, Screen.height);
            }
            k.anaglyph.activated = anaglyph;
            k.anaglyph.DoCheck();
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_ANAGLYPH, anaglyph);
            k.events.DoUpdateDbinitData("settings", "anaglyph", anaglyph);
            if (anaglyph) {
                k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_NO_STEREOSCOPY, false);
                k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_SPLIT, false);
                k.events.DoUpdateDbinitData("settings", "split", false);
            }
        }
    }
    
    public virtual void SetAnaglyph(bool anaglyph) {
        this.SetAnaglyph(anaglyph, SenderType.Anything);
    }
    
    /// <summary>
    /// Mirror of SetAnaglyph for the split mode, using the same renderer. Enabling split unticks
    /// anaglyph and no-stereoscopy and stores anaglyph as false.
    /// </summary>
    public virtual void SetSplit(bool split, SenderType senderType) {
        kGlobals.split = split;
        if (senderType != SenderType.Value) {
            if (split) {
                k.anaglyph.CreateRenderTextures();
                k.anaglyph.CreateMaterial();
                k.anaglyph.ResizeTextures(Screen.width, Screen.height);
            }
            k.anaglyph.activated = split;
            k.anaglyph.DoCheck();
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_SPLIT, split);
            k.events.DoUpdateDbinitData("settings", "split", split);
            if (split) {
                k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_NO_STEREOSCOPY, false);
                k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_ANAGLYPH, false);
                k.events.DoUpdateDbinitData("settings", "anaglyph", false);
            }
        }
    }
    
    public virtual void SetSplit(bool split) {
        this.SetSplit(split, SenderType.Anything);
    }
    
    /// <summary>
    /// Switches both modes off with the Setting sender, which only deactivates the renderer and
    /// writes neither value to dbinit. It then ticks the no-stereoscopy option directly, because
    /// the Setting sender skips the UI sync in both setters.
    /// </summary>
    public virtual void SetNoStereoscopy() {
        this.SetAnaglyph(false, SenderType.Setting);
        this.SetSplit(false, SenderType.Setting);
        k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_ANAGLYPH, kConstants.SETTING_ID_NO_STEREOSCOPY, true);
    }
    
    public virtual void SetContrastVisible(bool contrastVisible, SenderType senderType) {
        kGlobals.contrastVisible = contrastVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_CONTRAST, contrastVisible);
    }
    
    public virtual void SetContrastVisible(bool contrastVisible) {
        this.SetContrastVisible(contrastVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// kGlobals always receives all three values. The contrast component gets them only from
    /// non-Value senders, and the slider and dbinit only from Value or Anything. A slider drag
    /// arrives with SenderType.Setting from OnSettingContrastChange, so it changes the image
    /// without rewriting the slider or dbinit.
    /// </summary>
    public virtual void SetContrast(float contrast, float contrastMin, float contrastMax, SenderType senderType) {
        kGlobals.contrast = contrast;
        kGlobals.contrastMin = contrastMin;
        kGlobals.contrastMax = contrastMax;
        if (senderType != SenderType.Value) {
            k.contrast.contrast = contrast;
            k.contrast.minimum = contrastMin;
            k.contrast.maximum = contrastMax;
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            k.settingsPage.SetSettingSliderValue(kConstants.SETTING_GROUP_ID_CONTRAST, kConstants.SETTING_ID_CONTRAST, contrast, contrastMin, contrastMax);
            k.events.DoUpdateDbinitData("settings", "contrast", contrast);
            k.events.DoUpdateDbinitData("settings", "contrastMin", contrastMin);
            k.events.DoUpdateDbinitData("settings", "contrastMax", contrastMax);
        }
    }
    
    public virtual void SetContrast(float contrast, float contrastMin, float contrastMax) {
        this.SetContrast(contrast, contrastMin, contrastMax, SenderType.Anything);
    }
    
    public virtual void SetDemoVisible(bool demoVisible, SenderType senderType) {
        kGlobals.demoVisible = demoVisible;
        k.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_DEMO, demoVisible);
    }
    
    public virtual void SetDemoVisible(bool demoVisible) {
        this.SetDemoVisible(demoVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Acts only for the Setting and Anything senders. A Value sender leaves the global, the demo
    /// event and the setting untouched.
    /// </summary>
    public virtual void SetDemo(bool demo, SenderType senderType) {
        if (senderType == SenderType.Setting || senderType == SenderType.Anything) {
            kGlobals.demo = demo;
            k.events.DoSetDemo(demo);
            k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_DEMO, kConstants.SETTING_ID_DEMO, demo);
        }
    }
    
    public virtual void SetDemo(bool demo) {
        this.SetDemo(demo, SenderType.Anything);
    }
    
    /// <summary>
    /// The sender is ignored. OnDoubleClicked reads kGlobals.doubleClick.
    /// </summary>
    public virtual void SetDoubleClick(bool doubleClick, SenderType senderType) {
        kGlobals.doubleClick = doubleClick;
        kService.events.DoUpdateDbinitData("settings", "doubleClick", doubleClick);
    }
    
    public virtual void SetDoubleClick(bool doubleClick) {
        this.SetDoubleClick(doubleClick, SenderType.Anything);
    }
    
    /// <summary>
    /// The drag-drop tool button follows the flag only when drag-drop is allowed
    /// (kGlobals.dragDropVisible) and a drag-drop component exists. Otherwise only the flag and
    /// dbinit change.
    /// </summary>
    public virtual void SetDragDrop(bool dragDrop, SenderType senderType) {
        kGlobals.dragDrop = dragDrop;
        if (kGlobals.dragDropVisible && k.dragDrop.Exists()) {
            k.toolButtons.SetVisible(kConstants.TB_ID_DRAGDROP, dragDrop);
        }
        k.events.DoUpdateDbinitData("settings", "dragDrop", dragDrop);
    }
    
    public virtual void SetDragDrop(bool dragDrop) {
        this.SetDragDrop(dragDrop, SenderType.Anything);
    }
    
    /// <summary>
    /// Only stores whether drag-drop is allowed. SetDragDrop and OnCameraChanged read it.
    /// </summary>
    public virtual void SetDragDropVisible(bool dragDropVisible, SenderType senderType) {
        kGlobals.dragDropVisible = dragDropVisible;
    }
    
    public virtual void SetDragDropVisible(bool dragDropVisible) {
        this.SetDragDropVisible(dragDropVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Stored for SetBoardGameVisible, which changes the give-task icon only while this is true.
    /// </summary>
    public virtual void SetBoardGame(bool boardGame, SenderType senderType) {
        kGlobals.boardGame = boardGame;
    }
    
    public virtual void SetBoardGame(bool boardGame) {
        this.SetBoardGame(boardGame, SenderType.Anything);
    }
    
    public virtual void SetExercise(bool exercise, SenderType senderType) {
        kGlobals.exercise = exercise;
    }
    
    public virtual void SetExercise(bool exercise) {
        this.SetExercise(exercise, SenderType.Anything);
    }
    
    public virtual void SetMozabook(bool mozabook, SenderType senderType) {
        kGlobals.mozabook = mozabook;
    }
    
    public virtual void SetMozabook(bool mozabook) {
        this.SetMozabook(mozabook, SenderType.Anything);
    }
    
    /// <summary>
    /// Besides showing or hiding the settings group, this decides whether the texts popup item
    /// offers a submenu. OnPopupMenuItemTextsClick opens that submenu when its submenu icon is
    /// clicked.
    /// </summary>
    public virtual void SetFontSizeVisible(bool fontSizeVisible, SenderType senderType) {
        kGlobals.fontSizeVisible = fontSizeVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_FONTSIZE, fontSizeVisible);
        PopupMenuItemStruct popupMenuItemStruct;
        popupMenuItemStruct = kService.popupMenu.GetItem(kConstants.PMI_ID_TEXTS);
        if (popupMenuItemStruct != null) {
            popupMenuItemStruct.hasSubmenu = fontSizeVisible;
        }
    }
    
    public virtual void SetFontSizeVisible(bool fontSizeVisible) {
        this.SetFontSizeVisible(fontSizeVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// The text manager gets the relative size from non-Value senders. Value or Anything selects
    /// exactly one entry in the texts submenu and one on the settings page, with both ids built as
    /// a prefix plus the size. A size of 2, for example, selects the entries whose ids end in "2",
    /// so a size without a matching id leaves nothing selected.
    /// </summary>
    public virtual void SetFontSize(float fontSize, SenderType senderType) {
        kGlobals.fontSize = fontSize;
        if (senderType != SenderType.Value) {
            kService.textManager.SetRelativeFontSize(fontSize);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            string submenuItemId;
            submenuItemId = kConstants.SMI_PREFIX_TEXTS + fontSize;
            kService.submenu.ResetItemStates(kConstants.PMI_ID_TEXTS);
            kService.submenu.SetItemState(kConstants.PMI_ID_TEXTS, submenuItemId, true);
            string settingId;
            settingId = kConstants.SETTING_PREFIX_FONTSIZE + fontSize;
            kService.settingsPage.ResetSettingStates(kConstants.SETTING_GROUP_ID_FONTSIZE);
            kService.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_FONTSIZE, settingId, true);
            kService.events.DoUpdateDbinitData("settings", "fontSize", fontSize);
        }
    }
    
    public virtual void SetFontSize(float fontSize) {
        this.SetFontSize(fontSize, SenderType.Anything);
    }
    
    public virtual void SetFrameRate(int frameRate) {
        this.SetFrameRate(frameRate, SenderType.Anything);
    }
    
    /// <summary>
    /// Applied directly to Application.targetFrameRate and written to dbinit whatever the sender.
    /// </summary>
    public virtual void SetFrameRate(int frameRate, SenderType senderType) {
        kGlobals.frameRate = frameRate;
        Application.targetFrameRate = frameRate;
        kService.events.DoUpdateDbinitData("settings", "frameRate", frameRate);
    }
    
    /// <summary>
    /// Full screen hides the control bar and the tool bar. Leaving it starts their Show coroutines
    /// on this component and shows the menu button bar only when kGlobals.menuButtonVisible is set.
    /// </summary>
    public virtual void SetFullScreen(bool fullScreen, SenderType senderType) {
        kGlobals.fullScreen = fullScreen;
        if (fullScreen) {
            k.controlBar.Hide();
            k.toolBar.Hide();
        } else {
            StartCoroutine(k.controlBar.Show());
            StartCoroutine(k.toolBar.Show());
            if (kGlobals.menuButtonVisible) k.menuButtonBar.Show();
        }
        kService.events.DoUpdateDbinitData("settings", "fullScreen", fullScreen);
    }
    
    public virtual void SetFullScreen(bool fullScreen) {
        this.SetFullScreen(fullScreen, SenderType.Anything);
    }
    
    /// <summary>
    /// Help visibility drives both the tool button and the popup menu item.
    /// </summary>
    public virtual void SetHelpVisible(bool helpVisible, SenderType senderType) {
        kGlobals.helpVisible = helpVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_HELP, helpVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_HELP, helpVisible);
    }
    
    public virtual void SetHelpVisible(bool helpVisible) {
        this.SetHelpVisible(helpVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Visibility is forced to false when the info page has no info, and kGlobals stores the forced
    /// value, not the requested one.
    /// </summary>
    public virtual void SetInfoVisible(bool infoVisible, SenderType senderType) {
        infoVisible = infoVisible && kService.infoPage.HasInfo();
        kGlobals.infoVisible = infoVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_INFO, infoVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_INFO, infoVisible);
    }
    
    public virtual void SetInfoVisible(bool infoVisible) {
        this.SetInfoVisible(infoVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// kGlobals keeps the requested value, but the group is shown only while the virtual joystick
    /// is attached.
    /// </summary>
    public virtual void SetJoystickAlignVisible(bool joystickAlignVisible, SenderType senderType) {
        kGlobals.joystickAlignVisible = joystickAlignVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_JOYSTICK, joystickAlignVisible && kService.virtualJoystick.IsAttached());
    }
    
    public virtual void SetJoystickAlignVisible(bool joystickAlignVisible) {
        this.SetJoystickAlignVisible(joystickAlignVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders move the joystick. Value or Anything selects the matching option and
    /// stores the alignment as a string in dbinit. An enum value other than Left, Center or Right
    /// leaves settingId empty; the group is still reset and that empty id is passed on.
    /// </summary>
    public virtual void SetJoystickAlign(JoystickHorizontalAlign joystickAlign, SenderType senderType) {
        kGlobals.joystickAlign = joystickAlign;
        if (senderType != SenderType.Value) {
            kService.virtualJoystick.SetHorizontalAlign(joystickAlign);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            string settingId;
            settingId = string.Empty;
            switch (joystickAlign) {
            case JoystickHorizontalAlign.Left:
                settingId = kConstants.SETTING_ID_JOYSTICK_LEFT;
                break;
            case JoystickHorizontalAlign.Center:
                settingId = kConstants.SETTING_ID_JOYSTICK_CENTER;
                break;
            case JoystickHorizontalAlign.Right:
                settingId = kConstants.SETTING_ID_JOYSTICK_RIGHT;
                break;
            }
            kService.settingsPage.ResetSettingStates(kConstants.SETTING_GROUP_ID_JOYSTICK);
            kService.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_JOYSTICK, settingId, true);
            kService.events.DoUpdateDbinitData("settings", "joystickAlign", kService.virtualJoystick.HorizontalAlignEnumToString(joystickAlign));
        }
    }
    
    public virtual void SetJoystickAlign(JoystickHorizontalAlign joystickAlign) {
        this.SetJoystickAlign(joystickAlign, SenderType.Anything);
    }
    
    public virtual void SetLanguagesVisible(bool languagesVisible, SenderType senderType) {
        kGlobals.languagesVisible = languagesVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_LANGUAGES, languagesVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_LANGUAGES, languagesVisible);
    }
    
    public virtual void SetLanguagesVisible(bool languagesVisible) {
        this.SetLanguagesVisible(languagesVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders switch the data language and remember the choice in PlayerPrefs. Value or
    /// Anything resets all state and icon marks in the languages submenu and marks the chosen
    /// language with both icons, which clears any secondary-language mark until
    /// SetSecondaryLanguage runs again. updateDbInit controls only the final dbinit write.
    /// </summary>
    public virtual void SetLanguage(string id, SenderType senderType, bool updateDbInit) {
        kGlobals.languageId = id;
        if (senderType != SenderType.Value) {
            k.data.SetLanguage(id);
            PlayerPrefs.SetString(kConstants.PLAYERPREFS_USER_SELECTED_LANG, id);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            PopupMenuItemStruct popupMenuItemStruct;
            popupMenuItemStruct = k.popupMenu.GetItem(kConstants.PMI_ID_LANGUAGES);
            if (popupMenuItemStruct != null) {
                k.submenu.ResetItemStates(popupMenuItemStruct.id);
                k.submenu.ResetIconLeftStates(popupMenuItemStruct.id);
                k.submenu.ResetIconRightStates(popupMenuItemStruct.id);
                SubmenuItemStruct submenuItemStruct;
                submenuItemStruct = k.submenu.GetItem(popupMenuItemStruct.id, kConstants.SMI_PREFIX_LANGUAGES + id);
                if (submenuItemStruct != null) {
                    submenuItemStruct.SetState(true);
                    submenuItemStruct.SetIconLeftState(true);
                    submenuItemStruct.SetIconRightState(true);
                }
            }
            string settingId;
            settingId = kConstants.SETTING_PREFIX_LANGUAGES + id;
            k.settingsPage.ResetSettingStates(kConstants.SETTING_GROUP_ID_LANGUAGES);
            k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_LANGUAGES, settingId, true);
            if (updateDbInit) {
                k.events.DoUpdateDbinitData("settings", "language", id);
            }
        }
    }
    
    public virtual void SetLanguage(string id, SenderType senderType) {
        this.SetLanguage(id, senderType, true);
    }
    
    public virtual void SetLanguage(string id) {
        this.SetLanguage(id, SenderType.Anything);
    }
    
    public virtual void SetWebMenuAddress(string webMenuAddress, SenderType senderType) {
        kGlobals.webMenuAddress = webMenuAddress;
    }
    
    public virtual void SetWebMenuAddress(string webMenuAddress) {
        this.SetWebMenuAddress(webMenuAddress, SenderType.Anything);
    }
    
    public virtual void SetWebMenuVisible(bool webMenuVisible, SenderType senderType) {
        kGlobals.webMenuVisible = webMenuVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_WEBMENU, webMenuVisible);
    }
    
    public virtual void SetWebMenuVisible(bool webMenuVisible) {
        this.SetWebMenuVisible(webMenuVisible, SenderType.Anything);
    }
    
    public virtual void SetMenu3DVisible(bool menu3DVisible, SenderType senderType) {
        kGlobals.menu3DVisible = menu3DVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_MENU3D, menu3DVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_MENU3D, menu3DVisible);
    }
    
    public virtual void SetMenu3DVisible(bool menu3DVisible) {
        this.SetMenu3DVisible(menu3DVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Shows or hides the menu button bar directly. SetFullScreen also checks
    /// kGlobals.menuButtonVisible before showing the bar again.
    /// </summary>
    public virtual void SetMenuButtonVisible(bool menuButtonVisible, SenderType senderType) {
        kGlobals.menuButtonVisible = menuButtonVisible;
        if (menuButtonVisible) {
            k.menuButtonBar.Show();
        } else {
            k.menuButtonBar.Hide();
        }
    }
    
    public virtual void SetMenuButtonVisible(bool menuButtonVisible) {
        this.SetMenuButtonVisible(menuButtonVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders mute or unmute the audio listener. Value or Anything reflects the result:
    /// muting puts both sliders at 0, unticks the volume items, and stores volume 0 in kGlobals and
    /// dbinit. Unmuting restores the listener's original volume in the same places. With a
    /// ToolButton or PopupMenuItem sender, kGlobals.volume is left unchanged.
    /// </summary>
    public virtual void SetMute(bool isMute, SenderType senderType) {
        if (senderType != SenderType.Value) {
            if (isMute) {
                kService.audioListener.Mute();
            } else {
                kService.audioListener.Unmute();
            }
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            float volume;
            volume = kService.audioListener.GetOriginalVolume();
            if (isMute) {
                kService.popupMenu.SetItemState(kConstants.PMI_ID_VOLUME, false);
                kService.popupMenu.SetItemSliderValue(kConstants.PMI_ID_VOLUME, 0f);
                kService.toolButtons.SetState(kConstants.TB_ID_VOLUME, false);
                kService.toolButtons.SetSliderValue(kConstants.TB_ID_VOLUME, 0f);
                kGlobals.volume = 0f;
                kService.events.DoUpdateDbinitData("settings", "volume", 0);
            } else {
                kService.popupMenu.SetItemState(kConstants.PMI_ID_VOLUME, true);
                kService.popupMenu.SetItemSliderValue(kConstants.PMI_ID_VOLUME, volume);
                kService.toolButtons.SetState(kConstants.TB_ID_VOLUME, true);
                kService.toolButtons.SetSliderValue(kConstants.TB_ID_VOLUME, volume);
                kGlobals.volume = volume;
                kService.events.DoUpdateDbinitData("settings", "volume", volume);
            }
        }
    }
    
    public virtual void SetMute(bool isMute) {
        this.SetMute(isMute, SenderType.Anything);
    }
    
    /// <summary>
    /// Does nothing for an id the page manager does not know. kGlobals.pageId holds the page only
    /// while it is shown, otherwise it is empty. Help, Info and Settings are shown directly,
    /// Related only when the related page has entries, and hiding closes whichever page is current,
    /// whatever id is passed.
    /// </summary>
    public virtual void SetPage(string pageId, bool show, SenderType senderType) {
        if (kService.pageManager.PageExists(pageId)) {
            kGlobals.pageId = ((!show) ? string.Empty : pageId);
            if (senderType != SenderType.Value) {
                if (show) {
                    if (pageId == kConstants.PAGE_ID_HELP) {
                        kService.pageManager.ShowPage(pageId);
                    } else if (pageId == kConstants.PAGE_ID_INFO) {
                        kService.pageManager.ShowPage(pageId);
                    } else if (pageId == kConstants.PAGE_ID_RELATED) {
                        if (k.relatedPage.HasRelated()) {
                            kService.pageManager.ShowPage(pageId);
                        }
                    } else if (pageId == kConstants.PAGE_ID_SETTINGS) {
                        kService.pageManager.ShowPage(pageId);
                    }
                } else {
                    kService.pageManager.HidePage();
                }
            }
            // Only the page passed in follows show. The other three popup items are always
            // cleared, but the other tool buttons are cleared only when a page is opened. Dbinit
            // receives an empty page id when hiding.
            if (senderType == SenderType.Value || senderType == SenderType.Anything) {
                if (pageId == kConstants.PAGE_ID_HELP) {
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_HELP, show);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_INFO, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_RELATED, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_SETTINGS, false);
                    kService.toolButtons.SetState(kConstants.PMI_ID_HELP, show);
                    if (show) {
                        kService.toolButtons.SetState(kConstants.TB_ID_INFO, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_RELATED, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_SETTINGS, false);
                    }
                } else if (pageId == kConstants.PAGE_ID_INFO) {
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_HELP, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_INFO, show);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_RELATED, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_SETTINGS, false);
                    kService.toolButtons.SetState(kConstants.TB_ID_INFO, show);
                    if (show) {
                        kService.toolButtons.SetState(kConstants.PMI_ID_HELP, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_RELATED, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_SETTINGS, false);
                    }
                } else if (pageId == kConstants.PAGE_ID_RELATED) {
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_HELP, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_INFO, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_RELATED, show);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_SETTINGS, false);
                    kService.toolButtons.SetState(kConstants.TB_ID_RELATED, show);
                    if (show) {
                        kService.toolButtons.SetState(kConstants.PMI_ID_HELP, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_INFO, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_SETTINGS, false);
                    }
                } else if (pageId == kConstants.PAGE_ID_SETTINGS) {
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_HELP, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_INFO, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_RELATED, false);
                    kService.popupMenu.SetItemState(kConstants.PMI_ID_SETTINGS, show);
                    kService.toolButtons.SetState(kConstants.TB_ID_SETTINGS, show);
                    if (show) {
                        kService.toolButtons.SetState(kConstants.PMI_ID_HELP, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_INFO, false);
                        kService.toolButtons.SetState(kConstants.TB_ID_RELATED, false);
                    }
                }
                kService.events.DoUpdateDbinitData("settings", "page", (!show) ? string.Empty : pageId);
            }
        }
    }
    
    public virtual void SetPage(string pageId, bool show) {
        this.SetPage(pageId, show, SenderType.Anything);
    }
    
    /// <summary>
    /// Hiding the control also turns off panning on orbit cameras through SetPanning(panning,
    /// false), while kGlobals.panning keeps its value, so showing the control again restores the
    /// previous choice. The GetType comparison matches kCameraOrbit exactly, not its subclasses.
    /// </summary>
    public virtual void SetPanningVisible(bool panningVisible, SenderType senderType) {
        kGlobals.panningVisible = panningVisible;
        bool panning;
        panning = panningVisible && kGlobals.panning;
        foreach (kCameraControl t in kService.cameraManager.cameras) {
            if (t.GetType() == typeof(kCameraOrbit)) {
                ((kCameraOrbit) t).SetPanning(panning, false);
            }
        }
        kService.toolButtons.SetVisible(kConstants.TB_ID_PANNING, panningVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_PANNING, panningVisible);
    }
    
    public virtual void SetPanningVisible(bool panningVisible) {
        this.SetPanningVisible(panningVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Sets the flag directly on each orbit camera. Unlike SetPanningVisible, it does not check
    /// whether the control is visible.
    /// </summary>
    public virtual void SetPanning(bool panning, SenderType senderType) {
        kGlobals.panning = panning;
        foreach (kCameraControl t in kService.cameraManager.cameras) {
            if (t.GetType() == typeof(kCameraOrbit)) {
                ((kCameraOrbit) t).panning = panning;
            }
        }
        kService.toolButtons.SetState(kConstants.TB_ID_PANNING, panning);
        kService.popupMenu.SetItemState(kConstants.PMI_ID_PANNING, panning);
        kService.events.DoUpdateDbinitData("settings", "panning", panning);
    }
    
    public virtual void SetPanning(bool panning) {
        this.SetPanning(panning, SenderType.Anything);
    }
    
    /// <summary>
    /// The flag is passed to MuteMusic as is, and the music tool button is ticked to match. What
    /// true means for the audio listener is decided by MuteMusic.
    /// </summary>
    public virtual void SetMusic(bool music, SenderType senderType) {
        kGlobals.music = music;
        k.audioListener.MuteMusic(music);
        kService.toolButtons.SetState(kConstants.TB_ID_MUSIC, music);
        kService.events.DoUpdateDbinitData("settings", "music", music);
    }
    
    public virtual void SetMusic(bool music) {
        this.SetMusic(music, SenderType.Anything);
    }
    
    /// <summary>
    /// Unlike most visibility setters, this one writes to the controls section of dbinit.
    /// </summary>
    public virtual void SetMusicVisible(bool musicVisible, SenderType senderType) {
        kGlobals.musicVisible = musicVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_MUSIC, musicVisible);
        kService.events.DoUpdateDbinitData("controls", "music", musicVisible);
    }
    
    public virtual void SetMusicVisible(bool musicVisible) {
        this.SetMusicVisible(musicVisible, SenderType.Anything);
    }
    
    public virtual void SetPerformanceVisible(bool performanceVisible, SenderType senderType) {
        kGlobals.performanceVisible = performanceVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_PERFORMANCE, performanceVisible);
    }
    
    public virtual void SetPerformanceVisible(bool performanceVisible) {
        this.SetPerformanceVisible(performanceVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders change the performance service's level. Value or Anything selects the
    /// matching radio entry; a level outside Low, Medium and High leaves the id empty. The level is
    /// not written to dbinit here.
    /// </summary>
    public virtual void SetPerformanceLevel(PerformanceLevel performanceLevel, SenderType senderType) {
        kGlobals.performanceLevel = performanceLevel;
        if (senderType != SenderType.Value) {
            kService.performance.level = performanceLevel;
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            string settingId;
            settingId = string.Empty;
            switch (performanceLevel) {
            case PerformanceLevel.Low:
                settingId = kConstants.SETTING_ID_PERFORMANCE_LOW;
                break;
            case PerformanceLevel.Medium:
                settingId = kConstants.SETTING_ID_PERFORMANCE_MEDIUM;
                break;
            case PerformanceLevel.High:
                settingId = kConstants.SETTING_ID_PERFORMANCE_HIGH;
                break;
            }
            kService.settingsPage.ResetSettingStates(kConstants.SETTING_GROUP_ID_PERFORMANCE);
            kService.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_PERFORMANCE, settingId, true);
        }
    }
    
    public virtual void SetPerformanceLevel(PerformanceLevel performanceLevel) {
        this.SetPerformanceLevel(performanceLevel, SenderType.Anything);
    }
    
    /// <summary>
    /// Stored only on the popup menu, not in kGlobals, so SetupFromGlobals does not restore it.
    /// </summary>
    public virtual void SetPopupMenuUptime(float popupMenuUptime, SenderType senderType) {
        kService.popupMenu.uptime = popupMenuUptime;
    }
    
    public virtual void SetPopupMenuUptime(float popupMenuUptime) {
        this.SetPopupMenuUptime(popupMenuUptime, SenderType.Anything);
    }
    
    /// <summary>
    /// Turns the popup menu on or off as a whole, not just one item.
    /// </summary>
    public virtual void SetPopupMenuVisible(bool popupMenuVisible, SenderType senderType) {
        kGlobals.popupMenuVisible = popupMenuVisible;
        kService.popupMenu.popupMenuEnabled = popupMenuVisible;
    }
    
    public virtual void SetPopupMenuVisible(bool popupMenuVisible) {
        this.SetPopupMenuVisible(popupMenuVisible, SenderType.Anything);
    }
    
    public virtual void SetRelatedVisible(bool relatedVisible, SenderType senderType) {
        kGlobals.relatedVisible = relatedVisible;
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_RELATED, relatedVisible);
        kService.toolButtons.SetVisible(kConstants.TB_ID_RELATED, relatedVisible);
    }
    
    public virtual void SetRelatedVisible(bool relatedVisible) {
        this.SetRelatedVisible(relatedVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Like SetPanningVisible, this applies visibility AND the stored rotating value to orbit and
    /// surface cameras. Freeview cameras are not affected here, although SetRotating sets them.
    /// </summary>
    public virtual void SetRotatingVisible(bool rotatingVisible, SenderType senderType) {
        kGlobals.rotatingVisible = rotatingVisible;
        bool rotating;
        rotating = rotatingVisible && kGlobals.rotating;
        foreach (kCameraControl t in kService.cameraManager.cameras) {
            if (t.GetType() == typeof(kCameraOrbit)) {
                ((kCameraOrbit) t).SetRotating(rotating, false);
            } else if (t.GetType() == typeof(kCameraSurface)) {
                ((kCameraSurface) t).SetRotating(rotating, false);
            }
        }
        kService.toolButtons.SetVisible(kConstants.TB_ID_ROTATING, rotatingVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_ROTATING, rotatingVisible);
    }
    
    public virtual void SetRotatingVisible(bool rotatingVisible) {
        this.SetRotatingVisible(rotatingVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Sets the flag on orbit, surface and freeview cameras, matched by exact type, and ticks both
    /// widgets whatever the sender.
    /// </summary>
    public virtual void SetRotating(bool rotating, SenderType senderType) {
        kGlobals.rotating = rotating;
        foreach (kCameraControl t in kService.cameraManager.cameras) {
            if (t.GetType() == typeof(kCameraOrbit)) {
                ((kCameraOrbit) t).rotating = rotating;
            } else if (t.GetType() == typeof(kCameraSurface)) {
                ((kCameraSurface) t).rotating = rotating;
            } else if (t.GetType() == typeof(kCameraFreeview)) {
                ((kCameraFreeview) t).rotating = rotating;
            }
        }
        kService.toolButtons.SetState(kConstants.TB_ID_ROTATING, rotating);
        kService.popupMenu.SetItemState(kConstants.PMI_ID_ROTATING, rotating);
        kService.events.DoUpdateDbinitData("settings", "rotating", rotating);
    }
    
    public virtual void SetRotating(bool rotating) {
        this.SetRotating(rotating, SenderType.Anything);
    }
    
    /// <summary>
    /// The gesture flag is set on the same three camera types as SetRotating.
    /// </summary>
    public virtual void SetRotationGesture(bool rotationGesture, SenderType senderType) {
        kGlobals.rotationGesture = rotationGesture;
        foreach (kCameraControl t in kService.cameraManager.cameras) {
            if (t.GetType() == typeof(kCameraOrbit)) {
                ((kCameraOrbit) t).rotationGesture = rotationGesture;
            } else if (t.GetType() == typeof(kCameraSurface)) {
                ((kCameraSurface) t).rotationGesture = rotationGesture;
            } else if (t.GetType() == typeof(kCameraFreeview)) {
                ((kCameraFreeview) t).rotationGesture = rotationGesture;
            }
        }
        kService.events.DoUpdateDbinitData("settings", "rotationGesture", rotationGesture);
    }
    
    public virtual void SetRotationGesture(bool rotationGesture) {
        this.SetRotationGesture(rotationGesture, SenderType.Anything);
    }
    
    /// <summary>
    /// Writes to the controls section of dbinit, as SetMusicVisible does.
    /// </summary>
    public virtual void SetScreenshotVisible(bool screenshotVisible, SenderType senderType) {
        kGlobals.screenshotVisible = screenshotVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_SCREENSHOT, screenshotVisible);
        kService.events.DoUpdateDbinitData("controls", "screenshot", screenshotVisible);
    }
    
    public virtual void SetScreenshotVisible(bool screenshotVisible) {
        this.SetScreenshotVisible(screenshotVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Stored as a hex string through kConverter.ColorToHex, the format SetupFromDbinit reads back
    /// with HexToColor.
    /// </summary>
    public virtual void SetScreenshotLineColor(Color color, SenderType senderType) {
        kGlobals.screenshotLineColor = color;
        kService.textManager.screenshotLineColor = color;
        kService.events.DoUpdateDbinitData("settings", "screenshotLineColor", kConverter.ColorToHex(color));
    }
    
    public virtual void SetScreenshotLineColor(Color color) {
        this.SetScreenshotLineColor(color, SenderType.Anything);
    }
    
    public virtual void SetScreenshotTextColor(Color color, SenderType senderType) {
        kGlobals.screenshotTextColor = color;
        kService.textManager.screenshotTextColor = color;
        kService.events.DoUpdateDbinitData("settings", "screenshotTextColor", kConverter.ColorToHex(color));
    }
    
    public virtual void SetScreenshotTextColor(Color color) {
        this.SetScreenshotTextColor(color, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders switch the data service's secondary language. Value or Anything resets
    /// only the right-hand icons of the languages submenu and sets the chosen language's right
    /// icon. Dbinit is updated only when both the languages popup item and a submenu entry for the
    /// id exist.
    /// </summary>
    public virtual void SetSecondaryLanguage(string id, SenderType senderType) {
        kGlobals.secondaryLanguageId = id;
        if (senderType != SenderType.Value) {
            kService.data.SetSecondaryLanguage(id);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            PopupMenuItemStruct popupMenuItemStruct;
            popupMenuItemStruct = kService.popupMenu.GetItem(kConstants.PMI_ID_LANGUAGES);
            if (popupMenuItemStruct != null) {
                SubmenuItemStruct submenuItemStruct;
                submenuItemStruct = kService.submenu.GetItem(popupMenuItemStruct.id, kConstants.SMI_PREFIX_LANGUAGES + id);
                if (popupMenuItemStruct != null && submenuItemStruct != null) {
                    kService.submenu.ResetIconRightStates(popupMenuItemStruct.id);
                    submenuItemStruct.SetIconRightState(true);
                    kService.events.DoUpdateDbinitData("settings", "secondaryLanguage", id);
                }
            }
        }
    }
    
    public virtual void SetSecondaryLanguage(string id) {
        this.SetSecondaryLanguage(id, SenderType.Anything);
    }
    
    /// <summary>
    /// Only stores the flag and asks the popup menu to rebuild its language entries.
    /// </summary>
    public virtual void SetSecondaryLanguageVisible(bool secondaryLanguageVisible, SenderType senderType) {
        kGlobals.secondaryLanguageVisible = secondaryLanguageVisible;
        k.popupMenu.ResetLanguages();
    }
    
    public virtual void SetSecondaryLanguageVisible(bool secondaryLanguageVisible) {
        this.SetSecondaryLanguageVisible(secondaryLanguageVisible, SenderType.Anything);
    }
    
    public virtual void SetSettingsVisible(bool settingsVisible, SenderType senderType) {
        kGlobals.settingsVisible = settingsVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_SETTINGS, settingsVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_SETTINGS, settingsVisible);
    }
    
    public virtual void SetSettingsVisible(bool settingsVisible) {
        this.SetSettingsVisible(settingsVisible, SenderType.Anything);
    }
    
    public virtual void SetSkinsVisible(bool skinsVisible, SenderType senderType) {
        kGlobals.skinsVisible = skinsVisible;
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_SKINS, skinsVisible);
    }
    
    public virtual void SetSkinsVisible(bool skinsVisible) {
        this.SetSkinsVisible(skinsVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Not kept in kGlobals. SetupFromService and OnSkinChanged set this group from the number of
    /// available sizes.
    /// </summary>
    public virtual void SetSkinSizeVisible(bool skinSizeVisible, SenderType senderType) {
        kService.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_SKINSIZE, skinSizeVisible);
    }
    
    public virtual void SetSkinSizeVisible(bool skinSizeVisible) {
        this.SetSkinSizeVisible(skinSizeVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Resizes through the skin manager and stores the size in dbinit. kGlobals does not hold it.
    /// </summary>
    public virtual void SetSkinSize(float size, SenderType senderType) {
        k.skinManager.ResizeSkin(size);
        k.events.DoUpdateDbinitData("settings", "skinSize", size);
    }
    
    public virtual void SetSkinSize(float size) {
        this.SetSkinSize(size, SenderType.Anything);
    }
    
    /// <summary>
    /// Non-Value senders load the skin and store its id. Value or Anything ticks the settings entry
    /// built from the skin's base id, so all ids with the same base id share one entry.
    /// </summary>
    public virtual void SetSkin(string id, SenderType senderType) {
        kGlobals.skinId = id;
        if (senderType != SenderType.Value) {
            k.skinManager.SetSkin(id);
            k.events.DoUpdateDbinitData("settings", "skin", id);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            string settingId;
            settingId = kConstants.SETTING_PREFIX_SKINS + k.skinManager.GetSkinBaseId(id);
            k.settingsPage.ResetSettingStates(kConstants.SETTING_GROUP_ID_SKINS);
            k.settingsPage.SetSettingState(kConstants.SETTING_GROUP_ID_SKINS, settingId, true);
            k.events.DoUpdateDbinitData("settings", "skin", id);
        }
    }
    
    public virtual void SetSkin(string id) {
        this.SetSkin(id, SenderType.Anything);
    }
    
    /// <summary>
    /// Turns the speaker's GameObject on or off and ticks the popup item. Senders are not
    /// distinguished.
    /// </summary>
    public virtual void SetTextToSpeech(bool textToSpeech, SenderType senderType) {
        kGlobals.textToSpeech = textToSpeech;
        k.textToSpeech.GetSpeaker().gameObject.SetActive(textToSpeech);
        k.popupMenu.SetItemState(kConstants.PMI_ID_TEXTTOSPEECH, textToSpeech);
    }
    
    public virtual void SetTextToSpeech(bool textToSpeech) {
        this.SetTextToSpeech(textToSpeech, SenderType.Anything);
    }
    
    public virtual void SetTextToSpeechVisible(bool textToSpeechVisible, SenderType senderType) {
        kGlobals.textToSpeechVisible = textToSpeechVisible;
        k.popupMenu.SetItemVisible(kConstants.PMI_ID_TEXTTOSPEECH, textToSpeechVisible);
    }
    
    public virtual void SetTextToSpeechVisible(bool textToSpeechVisible) {
        this.SetTextToSpeechVisible(textToSpeechVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// kGlobals.textsVisible is set first because SetTextModesVisible and SetTextGameVisible AND
    /// their input with it. The exercise icon is requested under the Text lock only when texts are
    /// on, visible and have an exercise.
    /// </summary>
    public virtual void SetTextsVisible(bool textsVisible, SenderType senderType) {
        kGlobals.textsVisible = textsVisible;
        k.toolButtons.SetVisible(kConstants.TB_ID_TEXTS, textsVisible);
        k.popupMenu.SetItemVisible(kConstants.PMI_ID_TEXTS, textsVisible);
        this.SetTextModesVisible(textsVisible);
        this.SetTextGameVisible(textsVisible);
        this.SetExerciseVisible(kGlobals.texts && textsVisible && k.textManager.HasExerciseForTexts(), ExerciseLockType.Text);
    }
    
    public virtual void SetTextsVisible(bool textsVisible) {
        this.SetTextsVisible(textsVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Decides whether a board game can be offered. It counts the distinct hint texts of the 2D
    /// texts and compares that count with BOARD_GAME_REQUIRED_HINT_NUMBER; failing that, any quiz
    /// window with board game items is enough.
    /// </summary>
    public virtual bool HasEnoughItemForBoardGame() {
        int i;
        int j;
        string[] hints;
        hints = new string[0];
        foreach (kText2D t in k.textManager.text2Ds) {
            if (t.HasHint()) {
                // The Boo runtime helper returns a new array with the text appended, so each hint
                // copies the array.
                hints = (string[]) Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string), hints, new string[] { t.text });
            }
        }
        // Walks from the end and removes an entry when an earlier equal one exists. Texts A, B, A,
        // C: C has no earlier match; the A at index 2 matches index 0 and is removed, giving A, B,
        // C; B does not match A. The result is three distinct hints. Entries shifted by a removal
        // are ones already checked.
        for (i = hints.Length - 1; i > 0; i--) {
            for (j = i - 1; j >= 0; j--) {
                if (kUtils.StringsEqual(hints[i], hints[j])) {
                    hints = kUtils.RemoveItemFromArrayAtIndex(hints, i);
                    break;
                }
            }
        }
        if (hints.Length >= kConstants.BOARD_GAME_REQUIRED_HINT_NUMBER) {
            return true;
        }
        // Null entries and windows without board game items are skipped. The first window with
        // items returns true.
        for (i = 0; i < this.windowQuiz.Length; i++) {
            if (this.windowQuiz[i] != null && this.windowQuiz[i].GetBoardGameQuizItems().Length > 0) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Acts only when there are enough items and the board game is enabled. The first give-task
    /// icon then takes the requested visibility and the icon rects are recomputed. Otherwise
    /// nothing changes, and an icon shown earlier stays shown.
    /// </summary>
    public virtual void SetBoardGameVisible(bool boardGamesVisible) {
        if (this.HasEnoughItemForBoardGame() && kGlobals.boardGame) {
            for (int i = 0; i < kControlIcons.icons.Length; i++) {
                if (kControlIcons.icons[i].style == ControlIconStyle.GiveTask) {
                    kControlIcons.icons[i].SetVisible(boardGamesVisible);
                    break;
                }
            }
            k.controlIcons.UpdateRects();
        }
    }
    
    /// <summary>
    /// Show requests always go through; a hide request is ignored while any lock is raised.
    /// Example: with the Text lock raised, SetExerciseVisible(false, Info) lowers the Info lock but
    /// leaves the icon shown; a later SetExerciseVisible(false, Text) lowers the last lock and
    /// hides it.
    /// </summary>
    public virtual void SetExerciseVisible(bool exerciseVisible) {
        bool anyLockHeld;
        anyLockHeld = false;
        foreach (bool exerciseLock in exerciseLocks) {
            if (exerciseLock) {
                anyLockHeld = true;
            }
        }
        if (!anyLockHeld || exerciseVisible) {
            for (int i = 0; i < kControlIcons.icons.Length; i++) {
                if (kControlIcons.icons[i].style == ControlIconStyle.AddTask) {
                    kControlIcons.icons[i].SetVisible(exerciseVisible);
                    // The board game icon follows only when an add-task icon exists, and
                    // SetBoardGameVisible applies its own checks first.
                    this.SetBoardGameVisible(exerciseVisible);
                    break;
                }
            }
            k.controlIcons.UpdateRects();
        }
    }
    
    /// <summary>
    /// The lock for this source is set to the requested visibility, so a show request raises it and
    /// a hide request lowers it before the shared check runs.
    /// </summary>
    public virtual void SetExerciseVisible(bool exerciseVisible, ExerciseLockType lockType) {
        switch (lockType) {
        case ExerciseLockType.Text:
            this.exerciseLocks[0] = exerciseVisible;
            break;
        case ExerciseLockType.Info:
            this.exerciseLocks[1] = exerciseVisible;
            break;
        case ExerciseLockType.Quiz:
            this.exerciseLocks[2] = exerciseVisible;
            break;
        }
        this.SetExerciseVisible(exerciseVisible);
    }
    
    /// <summary>
    /// Text modes can be shown only while texts are visible, and kGlobals stores the combined
    /// value.
    /// </summary>
    public virtual void SetTextModesVisible(bool textModesVisible, SenderType senderType) {
        textModesVisible = textModesVisible && kGlobals.textsVisible;
        kGlobals.textModesVisible = textModesVisible;
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_TEXTMODE, textModesVisible);
    }
    
    public virtual void SetTextModesVisible(bool textModesVisible) {
        this.SetTextModesVisible(textModesVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// The text game item is shown only when the game can be played, was requested, and texts are
    /// visible. With texts hidden the result is always false.
    /// </summary>
    public virtual void SetTextGameVisible(bool textGameVisible, SenderType senderType) {
        textGameVisible = kService.textGame.CanPlay() && textGameVisible && kGlobals.textsVisible;
        kGlobals.textGameVisible = textGameVisible;
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_TEXTGAME, textGameVisible);
    }
    
    public virtual void SetTextGameVisible(bool textGameVisible) {
        this.SetTextGameVisible(textGameVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Turning texts on activates texts, lines and objects. Turning them off stops a running text
    /// game, clears the selection, deactivates all three, and sets the mode back to Common. Both
    /// widgets follow whatever the sender.
    /// </summary>
    public virtual void SetTexts(bool texts, SenderType senderType) {
        kGlobals.texts = texts;
        if (texts) {
            k.textManager.ActivateTexts();
            k.textManager.ActivateLines();
            k.textManager.ActivateObjects();
        } else {
            if (k.textGame.isPlaying) {
                k.textGame.Stop(false);
            }
            k.textManager.ClearSelected();
            k.textManager.DeactivateTexts();
            k.textManager.DeactivateLines();
            k.textManager.DeactivateObjects();
            this.SetTextMode(TextMode.Common);
        }
        k.popupMenu.SetItemState(kConstants.PMI_ID_TEXTS, texts);
        k.toolButtons.SetState(kConstants.TB_ID_TEXTS, texts);
        // The exercise icon is requested under the Text lock, so hiding it here is ignored while
        // the Info or Quiz lock is raised.
        this.SetExerciseVisible(texts && kGlobals.textsVisible && k.textManager.HasExerciseForTexts(), ExerciseLockType.Text);
        k.events.DoUpdateDbinitData("settings", "texts", texts);
    }
    
    public virtual void SetTexts(bool texts) {
        this.SetTexts(texts, SenderType.Anything);
    }
    
    /// <summary>
    /// Entering Game mode with texts off first turns texts on. Non-Value senders apply the mode in
    /// the text manager, and Value or Anything refresh the popup.
    /// </summary>
    public virtual void SetTextMode(TextMode textMode, SenderType senderType) {
        kGlobals.textMode = textMode;
        if (senderType != SenderType.Value) {
            if (textMode == TextMode.Game && !kGlobals.texts) {
                this.SetTexts(true);
            }
            kService.textManager.SetTextMode(textMode);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            this.UpdatePopupMenuTextMode(textMode);
        }
    }
    
    /// <summary>
    /// Resets the text-mode submenu, then ticks the entry matching the mode and copies that entry's
    /// icon pair onto the text-mode popup item. Common uses the common entry's left icons,
    /// ExtraVisible the extra entry's right icons, and ExtraHidden its left icons. Game clears the
    /// icons and ticks only the text game item. If either submenu entry is missing, only the reset
    /// happens.
    /// </summary>
    public virtual void UpdatePopupMenuTextMode(TextMode textMode) {
        PopupMenuItemStruct textModeItem;
        PopupMenuItemStruct textGameItem;
        SubmenuItemStruct commonModeItem;
        SubmenuItemStruct extraModeItem;
        textModeItem = kService.popupMenu.GetItem(kConstants.PMI_ID_TEXTMODE);
        textGameItem = kService.popupMenu.GetItem(kConstants.PMI_ID_TEXTGAME);
        commonModeItem = kService.submenu.GetItem(kConstants.PMI_ID_TEXTMODE, kConstants.SMI_ID_TEXTMODECOMMON);
        extraModeItem = kService.submenu.GetItem(kConstants.PMI_ID_TEXTMODE, kConstants.SMI_ID_TEXTMODEEXTRA);
        kService.submenu.ResetItemStates(kConstants.PMI_ID_TEXTMODE);
        kService.submenu.ResetIconLeftStates(kConstants.PMI_ID_TEXTMODE);
        kService.submenu.ResetIconRightStates(kConstants.PMI_ID_TEXTMODE);
        if (commonModeItem != null && extraModeItem != null) {
            switch (textMode) {
            case TextMode.Common:
                commonModeItem.SetState(true);
                textModeItem.SetIcon(commonModeItem.iconLeftEnabled, true);
                textModeItem.SetIcon(commonModeItem.iconLeftDisabled, false);
                // The text-mode popup item stays unticked in every mode; only its icon shows which
                // mode is active.
                textModeItem.SetState(false);
                textGameItem.SetState(false);
                break;
            case TextMode.ExtraVisible:
                extraModeItem.SetIconLeftState(false);
                extraModeItem.SetIconRightState(true);
                extraModeItem.SetState(true);
                textModeItem.SetIcon(extraModeItem.iconRightEnabled, true);
                textModeItem.SetIcon(extraModeItem.iconRightDisabled, false);
                textModeItem.SetState(false);
                textGameItem.SetState(false);
                break;
            case TextMode.ExtraHidden:
                extraModeItem.SetIconLeftState(true);
                extraModeItem.SetIconRightState(false);
                extraModeItem.SetState(true);
                textModeItem.SetIcon(extraModeItem.iconLeftEnabled, true);
                textModeItem.SetIcon(extraModeItem.iconLeftDisabled, false);
                textModeItem.SetState(false);
                textGameItem.SetState(false);
                break;
            case TextMode.Game:
                textModeItem.SetIcon((Texture2D) null, true);
                textModeItem.SetIcon((Texture2D) null, false);
                textModeItem.SetState(false);
                textGameItem.SetState(true);
                break;
            }
        }
    }
    
    public virtual void SetTextMode(TextMode textMode) {
        this.SetTextMode(textMode, SenderType.Anything);
    }
    
    public virtual void SetVolumeVisible(bool volumeVisible, SenderType senderType) {
        kGlobals.volumeVisible = volumeVisible;
        kService.toolButtons.SetVisible(kConstants.TB_ID_VOLUME, volumeVisible);
        kService.popupMenu.SetItemVisible(kConstants.PMI_ID_VOLUME, volumeVisible);
    }
    
    public virtual void SetVolumeVisible(bool volumeVisible) {
        this.SetVolumeVisible(volumeVisible, SenderType.Anything);
    }
    
    /// <summary>
    /// Raises the flag that makes Update send the volume once the scene has started. Widgets show
    /// the volume as on only when it is above 0, so volume 0 also unticks them.
    /// </summary>
    public virtual void SetVolume(float volume, SenderType senderType) {
        this.sendMessageOnVolumeChanged = true;
        kGlobals.volume = volume;
        if (senderType != SenderType.Value) {
            kService.audioListener.SetVolume(volume);
        }
        if (senderType == SenderType.Value || senderType == SenderType.Anything) {
            kService.popupMenu.SetItemSliderValue(kConstants.PMI_ID_VOLUME, volume);
            kService.popupMenu.SetItemState(kConstants.PMI_ID_VOLUME, (volume > 0f));
            kService.toolButtons.SetSliderValue(kConstants.TB_ID_VOLUME, volume);
            kService.toolButtons.SetState(kConstants.TB_ID_VOLUME, (volume > 0f));
            kService.events.DoUpdateDbinitData("settings", "volume", volume);
        }
    }
    
    public virtual void SetVolume(float volume) {
        this.SetVolume(volume, SenderType.Anything);
    }
    
    /// <summary>
    /// Only stored in kGlobals.
    /// </summary>
    public virtual void SetZoomVisible(bool zoomVisible, SenderType senderType) {
        kGlobals.zoomVisible = zoomVisible;
    }
    
    public virtual void SetZoomVisible(bool zoomVisible) {
        this.SetZoomVisible(zoomVisible, SenderType.Anything);
    }
    
    ///////////////////////////////////////////// Events /////////////////////////////////////////////
    public virtual void OnLanguageChanged(object[] @params) {
        // Refreshes the texts and layout of each UI part that is already initialized, so parts not
        // yet built are skipped.
        if (k.controlBar.initialized) {
            k.controlBar.HideThumbnail();
            k.controlBar.Change();
        }
        if (k.toolBar.initialized) {
            k.toolBar.Change();
        }
        if (k.popupMenu.initialized) {
            k.popupMenu.UpdateTexts();
            k.popupMenu.UpdateRects();
            k.submenu.UpdateRects();
        }
        if (k.infoPage.initialized) {
            k.infoPage.UpdateTexts();
        }
        if (k.skinManager.initialized) {
            k.skinManager.UpdateTexts();
        }
        if (k.settingsPage.initialized) {
            k.settingsPage.UpdateTexts();
            k.settingsPage.UpdateRects();
            k.settingsPage.ResetScrollPosition();
        }
        if (k.helpPage.initialized) {
            k.helpPage.UpdateTexts();
            k.helpPage.ResetScrollPosition();
        }
        if (k.relatedPage.initialized) {
            k.relatedPage.UpdateRelated();
        }
        if (k.textGameWindow.initialized) {
            k.textGameWindow.UpdateTexts();
            k.textGameWindow.UpdateHeight();
        }
        // The tool bar title is sent out in a title-changed event; any exception while reading or
        // sending it is ignored.
        if (this.automated.changeTitle) {
            try {
                k.events.DoTitleChanged(k.toolBar.GetTitleRawText());
            } catch (Exception) {
            }
        }
        // Info visibility follows whether the new language has info. Without info, the info page
        // is hidden immediately and the button is removed.
        if (this.automated.changeInfo) {
            if (!kService.infoPage.HasInfo()) {
                k.infoPage.HideImmediate();
                this.SetInfoVisible(false);
            } else {
                this.SetInfoVisible(true);
            }
        }
        // Dbinit's controls/textToSpeech decides when present, otherwise the service value; either
        // way the language must support speech. Example: no dbinit key, service true, language tts
        // false gives a hidden button and speech off. This handler can turn speech off but never
        // turns it on.
        bool newAvailableValue;
        bool availablePerAppData;
        bool availablePerLanguageAppData;
        availablePerAppData = false;
        availablePerLanguageAppData = false;
        if (kJson.JsonContainsKey(kData.service, "controls/textToSpeech") && !kJson.JsonContainsKey(kData.dbinit, "controls/textToSpeech")) {
            availablePerLanguageAppData = kJson.JsonToBoolean(kData.service["controls"]["textToSpeech"]);
        }
        if (kJson.JsonContainsKey(kData.dbinit, "controls/textToSpeech")) {
            availablePerAppData = kJson.JsonToBoolean(kData.dbinit["controls"]["textToSpeech"]);
        }
        newAvailableValue = this.HasLanguageTTS(kData.language.id) && (availablePerAppData || availablePerLanguageAppData);
        this.SetTextToSpeechVisible(newAvailableValue);
        if (!newAvailableValue) {
            this.SetTextToSpeech(false);
        }
    }
    
    /// <summary>
    /// Defaults to true, so a null service, a service without supportedLanguages, or a language
    /// missing from that list all count as supported. Each entry whose key equals langId sets the
    /// result from its tts value. If reading tts throws, that entry is skipped and the earlier
    /// result kept.
    /// </summary>
    public virtual bool HasLanguageTTS(string langId) {
        bool result;
        result = true;
        if (kData.service != null && kJson.JsonContainsKey(kData.service, "supportedLanguages")) {
            IEnumerator enumerator;
            enumerator = ((IEnumerable) kData.service["supportedLanguages"]).GetEnumerator();
            while (enumerator.MoveNext()) {
                KeyValuePair<string, JsonData> pair;
                pair = (KeyValuePair<string, JsonData>) enumerator.Current;
                try {
                    string key;
                    key = pair.Key;
                    JsonData value;
                    value = pair.Value;
                    if (kUtils.StringsEqual(langId, key)) {
                        result = kJson.JsonToBoolean(value["tts"]);
                    }
                } catch (Exception) {
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// When neither stereo mode is on, the renderer is switched off and the no-stereoscopy option
    /// is ticked.
    /// </summary>
    public virtual void OnReady(object[] @params) {
        if (!kGlobals.anaglyph && !kGlobals.split) {
            this.SetNoStereoscopy();
        }
    }
    
    /// <summary>
    /// Hides the control bar, tool bar and settings page once they are initialized. OnSkinChanged
    /// shows them again.
    /// </summary>
    public virtual void OnSkinReady(object[] @params) {
        if (k.controlBar.initialized) {
            k.controlBar.HideThumbnail();
            k.controlBar.Hide();
        }
        if (k.toolBar.initialized) {
            k.toolBar.Hide();
        }
        if (k.settingsPage.initialized) {
            k.settingsPage.Hide();
        }
    }
    
    /// <summary>
    /// Rebuilds the skin size options for the new skin. Every entry is hidden, then those whose id
    /// is the prefix plus an available size are shown. With sizes 1 and 2, both entries appear and
    /// the group stays visible; a single size hides the group.
    /// </summary>
    public virtual void OnSkinChanged(object[] @params) {
        if (k.settingsPage.GetGroup(kConstants.SETTING_GROUP_ID_SKINSIZE) != null) {
            for (int i = 0; i < k.settingsPage.GetGroup(kConstants.SETTING_GROUP_ID_SKINSIZE).settings.Length; i++) {
                k.settingsPage.GetGroup(kConstants.SETTING_GROUP_ID_SKINSIZE).settings[i].visible = false;
            }
            int[] skinSizes;
            skinSizes = k.skinManager.GetAvailableSkinSizes();
            for (int j = 0; j < skinSizes.Length; j++) {
                k.settingsPage.SetSettingVisible(kConstants.SETTING_GROUP_ID_SKINSIZE, kConstants.SETTING_PREFIX_SKINSIZE + skinSizes[j], true);
            }
            k.settingsPage.SetGroupVisible(kConstants.SETTING_GROUP_ID_SKINSIZE, skinSizes.Length != 1);
        }
        // The bars come back only when not in full screen, matching SetFullScreen.
        if (k.controlBar.initialized && !kGlobals.fullScreen) {
            StartCoroutine(k.controlBar.Show());
        }
        if (k.toolBar.initialized && !kGlobals.fullScreen) {
            StartCoroutine(k.toolBar.Show());
        }
        // Once the scene has started, a skin change reopens the settings page and marks it as the
        // current page.
        if (k.settingsPage.initialized && kGlobals.sceneStarted) {
            StartCoroutine(kService.settingsPage.Show());
            this.SetPage(kConstants.PAGE_ID_SETTINGS, true);
        }
    }
    
    /// <summary>
    /// Double-click toggles texts only when external data is present, double-click is enabled,
    /// texts are visible, and the text manager is in neither Extra mode.
    /// </summary>
    public virtual void OnDoubleClicked(object[] @params) {
        if (!kGlobals.runsWithoutExternalData && kGlobals.doubleClick && kGlobals.textsVisible && k.textManager.textMode != TextMode.ExtraVisible && k.textManager.textMode != TextMode.ExtraHidden) {
            this.SetTexts(!kGlobals.texts);
        }
    }
    
    /// <summary>
    /// The arguments are from camera, to camera, change method, flying data and fading data; the
    /// last two may be null. Nothing happens before the scene starts or without external data.
    /// </summary>
    public virtual void OnBeforeCameraChange(object[] @params) {
        if (!kGlobals.runsWithoutExternalData && kGlobals.sceneStarted) {
            kCameraControl fromCamera;
            kCameraControl toCamera;
            CameraChangeMethod changeMethod;
            FlyingStruct flyStructure;
            FadingStruct fadeStructure;
            bool keepTexts;
            bool noFade;
            fromCamera = (kCameraControl) @params[0];
            toCamera = (kCameraControl) @params[1];
            changeMethod = (CameraChangeMethod) @params[2];
            flyStructure = (@params[3] == null) ? null : (FlyingStruct) @params[3];
            fadeStructure = (@params[4] == null) ? null : (FadingStruct) @params[4];
            // In Game mode, a Match change to a camera at the same position plays the next item,
            // and any other non-Switch change stops the game. A Switch with a real fade only hides
            // the game window.
            if (fromCamera != toCamera) {
                if (kService.textManager.textMode == TextMode.Game) {
                    if (changeMethod != CameraChangeMethod.Switch) {
                        if (changeMethod == CameraChangeMethod.Match && fromCamera.transform.position == toCamera.transform.position) {
                            kService.textGame.PlayNext();
                        } else {
                            kService.textGame.Stop(false);
                        }
                    } else if (fadeStructure != null && fadeStructure.method != FadingMethod.None) {
                        kService.textGameWindow.Hide();
                    }
                }
                // Texts are kept only for a Switch with a CameraView fade. Every other change
                // clears the selection and deactivates texts, lines and objects, telling
                // DeactivateTexts whether there is no fade.
                keepTexts = changeMethod == CameraChangeMethod.Switch && fadeStructure != null && fadeStructure.method == FadingMethod.CameraView;
                noFade = (fadeStructure == null || fadeStructure.method == FadingMethod.None);
                if (!keepTexts) {
                    kService.textManager.ClearSelected();
                    kService.textManager.DeactivateTexts(noFade);
                    kService.textManager.DeactivateLines();
                    kService.textManager.DeactivateObjects();
                }
            }
            // The drag-drop icon is hidden for Match changes and for any real fade while drag-drop
            // is on. OnDragDropAvailableOnCamera sets it again.
            if (kGlobals.dragDrop && kService.dragDrop.Exists()) {
                if (changeMethod == CameraChangeMethod.Match || (fadeStructure != null && fadeStructure.method != FadingMethod.None)) {
                    kService.dragDrop.SetIconVisible(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Uses the same argument layout as OnBeforeCameraChange. Texts and the text game are handled
    /// only after the scene has started; drag-drop is refreshed whenever external data is present.
    /// </summary>
    public virtual void OnCameraChanged(object[] @params) {
        if (!kGlobals.runsWithoutExternalData) {
            kCameraControl fromCamera;
            kCameraControl toCamera;
            fromCamera = (kCameraControl) @params[0];
            toCamera = (kCameraControl) @params[1];
            if (kGlobals.sceneStarted) {
                CameraChangeMethod changeMethod;
                FlyingStruct flyStructure;
                FadingStruct fadeStructure;
                bool noFade;
                changeMethod = (CameraChangeMethod) @params[2];
                flyStructure = (@params[3] == null) ? null : (FlyingStruct) @params[3];
                fadeStructure = (@params[4] == null) ? null : (FadingStruct) @params[4];
                noFade = false;
                // noFade is true for SolidColor and Texture fades. Texts are then left off here
                // and brought back by OnCameraFadingIn.
                if (fadeStructure != null && (fadeStructure.method == FadingMethod.SolidColor || fadeStructure.method == FadingMethod.Texture)) {
                    noFade = true;
                }
                if (!noFade && kGlobals.texts) {
                    kService.textManager.ActivateTexts();
                    kService.textManager.ActivateLines();
                    kService.textManager.ActivateObjects();
                }
                // In Game mode the game continues when it can play and its item is visible.
                // Otherwise it is stopped and the mode falls back to Common.
                if (kService.textManager.textMode == TextMode.Game) {
                    if (kService.textGame.CanPlay() && kGlobals.textGameVisible) {
                        kService.textGame.Play();
                    } else {
                        if (kService.textGame.isPlaying) {
                            kService.textGame.Stop(false);
                        }
                        this.SetTextMode(TextMode.Common);
                    }
                }
            }
            // The drag-drop permission is read again on each camera change, service first and
            // dbinit second, so a dbinit value wins.
            if (kJson.JsonContainsKey(kData.service, "settings/dragDrop") && !kJson.JsonContainsKey(kData.dbinit, "settings/dragDrop")) {
                this.SetDragDropVisible(kJson.JsonToBoolean(kData.service["settings"]["dragDrop"]));
            }
            if (kJson.JsonContainsKey(kData.dbinit, "settings/dragDrop")) {
                this.SetDragDropVisible(kJson.JsonToBoolean(kData.dbinit["settings"]["dragDrop"]));
            }
            // The Unity object test on toCamera fails for a null or destroyed camera, which skips
            // the availability query.
            if (!kGlobals.runsWithoutExternalData && kGlobals.dragDropVisible && kService.dragDrop.Exists() && toCamera) {
                kService.dragDrop.GetDragDropAvailableOnCamera(toCamera);
            }
            // The text game item is checked again for the new camera, since SetTextGameVisible
            // depends on whether the game can play there.
            this.SetTextGameVisible(kGlobals.textsVisible);
        }
    }
    
    /// <summary>
    /// Its arguments are from camera, to camera and fading data, one slot fewer than the camera
    /// change events. For SolidColor and Texture fades, texts are cleared while the screen is
    /// covered and the game window is hidden in Game mode.
    /// </summary>
    public virtual void OnCameraFadedOut(object[] @params) {
        if (!kGlobals.runsWithoutExternalData && kGlobals.sceneStarted) {
            kCameraControl fromCamera;
            kCameraControl toCamera;
            FadingStruct fadeStructure;
            fromCamera = (kCameraControl) @params[0];
            toCamera = (kCameraControl) @params[1];
            fadeStructure = (@params[2] == null) ? null : (FadingStruct) @params[2];
            if (fadeStructure != null && (fadeStructure.method == FadingMethod.SolidColor || fadeStructure.method == FadingMethod.Texture)) {
                kService.textManager.ClearSelected();
                kService.textManager.DeactivateTexts(true);
                kService.textManager.DeactivateLines();
                kService.textManager.DeactivateObjects();
                if (kService.textManager.textMode == TextMode.Game) {
                    kService.textGameWindow.Hide();
                }
            }
        }
    }
    
    /// <summary>
    /// Texts are brought back for the target camera whenever they are on and service setup is not
    /// running, even without external data. In Game mode, a game that cannot play on the new camera
    /// is stopped and the mode returns to Common.
    /// </summary>
    public virtual void OnCameraFadingIn(object[] @params) {
        kCameraControl fromCamera;
        kCameraControl toCamera;
        FadingStruct fadeStructure;
        fromCamera = (kCameraControl) @params[0];
        toCamera = (kCameraControl) @params[1];
        fadeStructure = (@params[2] == null) ? null : (FadingStruct) @params[2];
        if (kGlobals.texts && !k.service.InitializingInProgress()) {
            kService.textManager.ActivateTexts(toCamera, true);
            kService.textManager.ActivateLines(toCamera);
            kService.textManager.ActivateObjects(toCamera);
        }
        if (!kGlobals.runsWithoutExternalData && kGlobals.sceneStarted && kService.textManager.textMode == TextMode.Game) {
            if (!kService.textGame.CanPlay() || !kGlobals.textGameVisible) {
                if (kService.textGame.isPlaying) {
                    kService.textGame.Stop(false);
                }
                this.SetTextMode(TextMode.Common);
            }
        }
    }
    
    /// <summary>
    /// params[0] is a bool saying whether drag-drop is available on the new camera.
    /// </summary>
    public virtual void OnDragDropAvailableOnCamera(object[] @params) {
        bool available;
        available = (bool) @params[0];
        kService.dragDrop.SetIconVisible(available);
    }
    
    /// <summary>
    /// The watermark is hidden while the control bar is shown and shown again when the bar hides.
    /// </summary>
    public virtual void OnControlBarShow(object[] @params) {
        kService.watermark.Hide();
    }
    
    public virtual void OnControlBarHide(object[] @params) {
        kService.watermark.Show();
    }
    
    /// <summary>
    /// params[0] is a bool saying whether related content exists; it drives the related button and
    /// menu item.
    /// </summary>
    public virtual void OnRelatedUpdated(object[] @params) {
        bool available;
        available = (bool) @params[0];
        this.SetRelatedVisible(available);
    }
    
    /// <summary>
    /// params[0] is the clicked ControlButtonStruct. Toggle buttons only flip their own state. A
    /// non-toggle button becomes current when it is not already on, resets the title, updates the
    /// info page, and is stored as the start button in dbinit.
    /// </summary>
    public virtual void OnControlButtonClick(object[] @params) {
        ControlButtonStruct button;
        InfoStruct infoStructure;
        if (!kGlobals.runsWithoutExternalData) {
            button = (ControlButtonStruct) @params[0];
            if (button != null) {
                if (this.automated.changeControlButtonState) {
                    if (button.toggle) {
                        button.SetState(!button.state);
                    } else if (!button.toggle && !button.state) {
                        kService.controlButtons.SetCurrentButton(button);
                    }
                }
                if (this.automated.changeTitle && !button.toggle) {
                    kService.toolBar.SetTitleText(kService.toolBar.GetDefaultTitleText(false), kService.toolBar.GetDefaultTitleText(true));
                }
                // An info with text is shown and its button enabled. Without one, the info page is
                // closed if it is the current page, and the button is removed.
                if (this.automated.changeInfo && !button.toggle) {
                    infoStructure = kService.infos.GetInfo(button.infoId);
                    if (infoStructure != null && infoStructure.HasText()) {
                        kService.infoPage.SetInfo(infoStructure);
                        this.SetInfoVisible(true);
                    } else {
                        if (kService.pageManager.GetCurrentPage() == kService.infoPage) {
                            kService.infoPage.Hide();
                        }
                        this.SetInfoVisible(false);
                    }
                }
                // SetupStartButton reads this value back on the next start.
                if (!button.toggle) {
                    kService.events.DoUpdateDbinitData("settings", "startButton", button.id);
                }
            }
        }
    }
    
    /// <summary>
    /// params[0] is the clicked ControlIconStruct. The branches check its style in order: VR,
    /// AddTask, GiveTask, then any other icon.
    /// </summary>
    public virtual void OnControlIconClick(object[] @params) {
        ControlIconStruct button;
        string selectedText;
        bool hasQuiz;
        if (!kGlobals.runsWithoutExternalData) {
            button = (ControlIconStruct) @params[0];
            hasQuiz = false;
            // True when any visible quiz window has at least one answer.
            for (int i = 0; i < windowQuiz.Length; i++) {
                if (windowQuiz[i] && windowQuiz[i].GetVisible() && windowQuiz[i].GetAnswersCount() > 0) {
                    hasQuiz = true;
                }
            }
            // The VR icon sets anaglyph to the opposite of the icon's state with the Setting
            // sender, so only the renderer changes and dbinit is not written.
            if (button.style == ControlIconStyle.VR) {
                this.SetAnaglyph(!button.state, SenderType.Setting);
            }
            else if (button.style == ControlIconStyle.AddTask) {
                // Screenshot colours are chosen by priority: open info page with selected text
                // containing a bold tag, then a visible quiz, then a non-empty hint, then plain
                // text.
                selectedText = k.infoPage.GetSelectedText();
                if (k.infoPage.GetState() == PageState.Opened && !kUtils.StringEmpty(selectedText) && selectedText.IndexOf("<b>") > -1) {
                    k.textManager.SetScreenshotColors(ImageDropType.Info);
                } else if (hasQuiz) {
                    k.textManager.SetScreenshotColors(ImageDropType.Quiz);
                } else if (k.textHint.GetHint() != null && !kUtils.StringEmpty(k.textHint.GetHint().rawText)) {
                    k.textManager.SetScreenshotColors(ImageDropType.Hint);
                } else {
                    k.textManager.SetScreenshotColors(ImageDropType.Text);
                }
            } else if (button.style == ControlIconStyle.GiveTask) {
                k.imageDrop.SendBoardGameDatas();
            } else if (button != null && this.automated.changeControlIconState) {
                button.state = !button.state;
            }
        }
    }
    
    /// <summary>
    /// params[1] is the slider value. The ToolButton sender sets the listener volume and raises the
    /// message flag without rewriting the widgets.
    /// </summary>
    public virtual void OnToolButtonVolumeChange(object[] @params) {
        ToolButtonStruct button;
        float value;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            value = (float) @params[1];
            this.SetVolume(value, SenderType.ToolButton);
        }
    }
    
    /// <summary>
    /// Mutes or unmutes according to the button's state at the time of the event; the ToolButton
    /// sender skips the widget and kGlobals update.
    /// </summary>
    public virtual void OnToolButtonVolumeClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetMute(button.state, SenderType.ToolButton);
        }
    }
    
    /// <summary>
    /// Rotating is toggled from kGlobals, not from the button state.
    /// </summary>
    public virtual void OnToolButtonRotatingClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetRotating(!kGlobals.rotating, SenderType.ToolButton);
        }
    }
    
    public virtual void OnToolButtonPanningClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetPanning(!kGlobals.panning, SenderType.ToolButton);
        }
    }
    
    public virtual void OnToolButtonTextsClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetTexts(!kGlobals.texts, SenderType.ToolButton);
        }
    }
    
    /// <summary>
    /// A click on a ticked button closes the page, and a click on an unticked one opens it. The
    /// help, related and settings handlers below work the same way.
    /// </summary>
    public virtual void OnToolButtonInfoClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetPage(kConstants.PAGE_ID_INFO, !button.state, SenderType.ToolButton);
        }
    }
    
    public virtual void OnToolButtonHelpClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetPage(kConstants.PAGE_ID_HELP, !button.state, SenderType.ToolButton);
        }
    }
    
    public virtual void OnToolButtonRelatedClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetPage(kConstants.PAGE_ID_RELATED, !button.state, SenderType.ToolButton);
        }
    }
    
    public virtual void OnToolButtonMenu3DClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            k.windowDialogManager.ShowNavigateToMenu3DDialog();
        }
    }
    
    public virtual void OnToolButtonWebMenuClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            kService.events.DoExecuteWebMenu();
        }
    }
    
    public virtual void OnToolButtonSettingsClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            this.SetPage(kConstants.PAGE_ID_SETTINGS, !button.state, SenderType.ToolButton);
        }
    }
    
    /// <summary>
    /// The button state flips before the override check, so an overridden button still toggles
    /// visually. Enabling drag-drop turns texts off.
    /// </summary>
    public virtual void OnToolButtonDragDropClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null) {
            button.state = !button.state;
        }
        if (button != null && !this.IsToolButtonOverridden(button.id) && kService.dragDrop.Exists()) {
            kService.dragDrop.SetDragDropEnabled(button.state);
            if (button.state) {
                if (kGlobals.texts) {
                    this.SetTexts(false);
                }
            }
        }
    }
    
    public virtual void OnToolButtonScreenshotClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            k.textManager.SetScreenshotColors(ImageDropType.Screenshot);
        }
    }
    
    /// <summary>
    /// The state flips before the override check, and MuteMusic is called directly, so
    /// kGlobals.music and dbinit keep their old values.
    /// </summary>
    public virtual void OnToolButtonMusicClick(object[] @params) {
        ToolButtonStruct button;
        button = (ToolButtonStruct) @params[0];
        if (button != null) {
            button.state = !button.state;
        }
        if (button != null && !this.IsToolButtonOverridden(button.id)) {
            k.audioListener.MuteMusic(button.state);
        }
    }
    
    /// <summary>
    /// params[1] is the slider value. It is applied with the PopupMenuItem sender, so only the
    /// audio changes.
    /// </summary>
    public virtual void OnPopupMenuItemVolumeChange(object[] @params) {
        PopupMenuItemStruct item;
        float value;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            value = (float) @params[1];
            this.SetVolume(value, SenderType.PopupMenuItem);
        }
    }
    
    /// <summary>
    /// Only a click on the item's icon region toggles mute; other regions are ignored here.
    /// </summary>
    public virtual void OnPopupMenuItemVolumeClick(object[] @params) {
        PopupMenuItemStruct item;
        PopupMenuItemRegion region;
        item = (PopupMenuItemStruct) @params[0];
        region = (PopupMenuItemRegion) @params[1];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id) && region == PopupMenuItemRegion.Icon) {
            this.SetMute(item.state, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemPanningClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetPanning(!kGlobals.panning, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemRotatingClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetRotating(!kGlobals.rotating, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemTextToSpeechClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetTextToSpeech(!kGlobals.textToSpeech, SenderType.PopupMenuItem);
        }
    }
    
    /// <summary>
    /// The submenu icon region opens the submenu. Any other region closes it and toggles texts.
    /// </summary>
    public virtual void OnPopupMenuItemTextsClick(object[] @params) {
        PopupMenuItemStruct item;
        PopupMenuItemRegion region;
        item = (PopupMenuItemStruct) @params[0];
        region = (PopupMenuItemRegion) @params[1];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            if (region == PopupMenuItemRegion.SubmenuIcon) {
                kService.submenu.Show(item);
            } else {
                kService.submenu.Hide();
                this.SetTexts(!kGlobals.texts, SenderType.PopupMenuItem);
            }
        }
    }
    
    public virtual void OnPopupMenuItemTextModeClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            kService.submenu.Show(item);
        }
    }
    
    /// <summary>
    /// An unticked game item switches to Game mode, which also turns texts on; a ticked one returns
    /// to Common.
    /// </summary>
    public virtual void OnPopupMenuItemTextGameClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            if (!item.state) {
                this.SetTextMode(TextMode.Game, SenderType.PopupMenuItem);
            } else {
                this.SetTextMode(TextMode.Common, SenderType.PopupMenuItem);
            }
        }
    }
    
    public virtual void OnPopupMenuItemInfoClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetPage(kConstants.PAGE_ID_INFO, !item.state, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemHelpClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetPage(kConstants.PAGE_ID_HELP, !item.state, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemRelatedClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetPage(kConstants.PAGE_ID_RELATED, !item.state, SenderType.PopupMenuItem);
        }
    }
    
    public virtual void OnPopupMenuItemMenu3DClick(object[] @params) {
        k.windowDialogManager.ShowNavigateToMenu3DDialog();
    }
    
    /// <summary>
    /// Opens the languages submenu. The language itself is picked in OnSubmenuItemClick.
    /// </summary>
    public virtual void OnPopupMenuItemLanguagesClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            kService.submenu.Show(item);
        }
    }
    
    public virtual void OnPopupMenuItemSettingsClick(object[] @params) {
        PopupMenuItemStruct item;
        item = (PopupMenuItemStruct) @params[0];
        if (item != null && !this.IsPopupMenuItemOverridden(item.id)) {
            this.SetPage(kConstants.PAGE_ID_SETTINGS, !item.state, SenderType.PopupMenuItem);
        }
    }
    
    /// <summary>
    /// params[1] is the submenu item and params[2] the clicked region. Ids containing the texts
    /// prefix carry a float font size in item.data. Ids containing the languages prefix carry a
    /// LanguageStruct: the right icon picks the secondary language, the label, left icon or icon
    /// pick the primary.
    /// </summary>
    public virtual void OnSubmenuItemClick(object[] @params) {
        SubmenuItemStruct item;
        SubmenuItemRegion region;
        item = (SubmenuItemStruct) @params[1];
        region = (SubmenuItemRegion) @params[2];
        if (item != null && !this.IsSubmenuItemOverridden(item.id)) {
            if (kUtils.StringContains(item.id, kConstants.SMI_PREFIX_TEXTS, true)) {
                float size;
                size = (float) item.data;
                this.SetFontSize(size, SenderType.SubmenuItem);
            } else if (kUtils.StringContains(item.id, kConstants.SMI_PREFIX_LANGUAGES, true)) {
                string langId;
                langId = ((LanguageStruct) item.data).id;
                switch (region) {
                case SubmenuItemRegion.Label:
                case SubmenuItemRegion.IconLeft:
                case SubmenuItemRegion.Icon:
                    this.SetLanguage(langId, SenderType.SubmenuItem);
                    break;
                case SubmenuItemRegion.IconRight:
                    this.SetSecondaryLanguage(langId, SenderType.SubmenuItem);
                    break;
                }
            }
        }
    }
    
    public virtual void OnSubmenuItemTextModeCommonClick(object[] @params) {
        SubmenuItemStruct item;
        item = (SubmenuItemStruct) @params[1];
        if (item != null && !this.IsSubmenuItemOverridden(item.id)) {
            this.SetTextMode(TextMode.Common, SenderType.SubmenuItem);
        }
    }
    
    /// <summary>
    /// The left icon selects ExtraHidden and the right icon ExtraVisible. A click elsewhere selects
    /// ExtraVisible only when the entry is not yet ticked, so clicking an active entry keeps its
    /// current mode.
    /// </summary>
    public virtual void OnSubmenuItemTextModeExtraClick(object[] @params) {
        SubmenuItemStruct item;
        SubmenuItemRegion region;
        item = (SubmenuItemStruct) @params[1];
        region = (SubmenuItemRegion) @params[2];
        if (item != null && !this.IsSubmenuItemOverridden(item.id)) {
            if (region == SubmenuItemRegion.IconLeft) {
                this.SetTextMode(TextMode.ExtraHidden, SenderType.SubmenuItem);
            } else if (region == SubmenuItemRegion.IconRight) {
                this.SetTextMode(TextMode.ExtraVisible, SenderType.SubmenuItem);
            } else if (!item.state) {
                this.SetTextMode(TextMode.ExtraVisible, SenderType.SubmenuItem);
            }
        }
    }
    
    /// <summary>
    /// params[1] is the clicked setting, routed by the prefix its id contains. A skin changes only
    /// when its base id differs from the current one. A skin size goes through the one-argument
    /// overload, so dbinit is written.
    /// </summary>
    public virtual void OnSettingClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            if (kUtils.StringContains(item.id, kConstants.SETTING_PREFIX_FONTSIZE, true)) {
                this.SetFontSize((float) item.data, SenderType.Setting);
            } else if (kUtils.StringContains(item.id, kConstants.SETTING_PREFIX_LANGUAGES, true)) {
                string langId;
                langId = ((LanguageStruct) item.data).id;
                this.SetLanguage(langId, SenderType.Setting);
            } else if (kUtils.StringContains(item.id, kConstants.SETTING_PREFIX_SKINS, true)) {
                string skinBaseId;
                skinBaseId = (string) item.data;
                if (k.skinManager.GetCurrentSkinBaseId() != skinBaseId) {
                    this.SetSkin(skinBaseId, SenderType.Setting);
                }
            } else if (kUtils.StringContains(item.id, kConstants.SETTING_PREFIX_SKINSIZE, true)) {
                this.SetSkinSize((float) item.data);
            }
        }
    }
    
    /// <summary>
    /// kGlobals.split is cleared first, because SetAnaglyph with the Setting sender touches only
    /// the renderer and leaves split alone.
    /// </summary>
    public virtual void OnSettingAnaglyphClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            kGlobals.split = false;
            this.SetAnaglyph(true, SenderType.Setting);
        }
    }
    
    /// <summary>
    /// kGlobals.anaglyph is cleared first for the same reason, before split is enabled.
    /// </summary>
    public virtual void OnSettingSplitClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            kGlobals.anaglyph = false;
            this.SetSplit(true, SenderType.Setting);
        }
    }
    
    /// <summary>
    /// Both globals are cleared here, because SetNoStereoscopy's Setting sender does not write
    /// them.
    /// </summary>
    public virtual void OnSettingNoStereoscopyClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            kGlobals.anaglyph = false;
            kGlobals.split = false;
            this.SetNoStereoscopy();
        }
    }
    
    public virtual void OnSettingDemoClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetDemo(!kGlobals.demo, SenderType.Setting);
        }
    }
    
    /// <summary>
    /// The slider's value, minimum and maximum come from the setting item itself.
    /// </summary>
    public virtual void OnSettingContrastChange(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetContrast(item.sliderValue, item.sliderMin, item.sliderMax, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingPerformanceLowClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetPerformanceLevel(PerformanceLevel.Low, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingPerformanceMediumClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetPerformanceLevel(PerformanceLevel.Medium, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingPerformanceHighClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetPerformanceLevel(PerformanceLevel.High, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingJoystickLeftClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetJoystickAlign(JoystickHorizontalAlign.Left, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingJoystickCenterClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetJoystickAlign(JoystickHorizontalAlign.Center, SenderType.Setting);
        }
    }
    
    public virtual void OnSettingJoystickRightClick(object[] @params) {
        SettingStruct item;
        item = (SettingStruct) @params[1];
        if (item != null && !this.IsSettingOverridden(item.id)) {
            this.SetJoystickAlign(JoystickHorizontalAlign.Right, SenderType.Setting);
        }
    }
    
    public override void Main() {
    }
}
