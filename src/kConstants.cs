/*
 * Holds the names, resource paths, file names, ids and small numeric limits that other scripts
 * read by field. Every field is public static and not readonly, so any script can reassign one and
 * every later reader sees the new value. The class keeps no per-instance state. Values are plain
 * text or numbers, so editing one changes what it matches for every reader at once.
 */
using UnityEngine;
using System;

/// <summary>
/// Names, paths, ids and limits shared by the service scripts. All members are static; the
/// service directories can be changed at run time by kService.SetServicePath.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Static/Constants")]
public class kConstants : MonoBehaviour {

// SCENE HIERARCHY
	public static string MAIN_CAMERA = "MAIN_CAMERA";
	/// <summary>
	/// Each MAIN_ value equals its own field name; editing a value here renames no scene object, it
	/// only changes the text that readers look for.
	/// </summary>
	public static string MAIN_DATA = "MAIN_DATA";
	public static string MAIN_DEPRECATED = "MAIN_DEPRECATED";
	public static string MAIN_GUI = "MAIN_GUI";
	public static string MAIN_LOG = "MAIN_LOG";
	public static string MAIN_OBJECTS = "MAIN_OBJECTS";
	public static string MAIN_STATIC = "MAIN_STATIC";
	public static string MAIN_SYSTEM = "MAIN_SYSTEM";
	public static string MAIN_UTILS = "MAIN_UTILS";

	public static string LOADER_CAMERA_OBJECT = "LOADER_CAMERA";
	public static string LOADER_OBJECT = "LOADER";
	/// <summary>
	/// LOADER_PREFAB is a slash-separated path with no extension, the form Resources.Load expects
	/// for an asset under a Resources folder, unlike the plain object names around it.
	/// </summary>
	public static string LOADER_PREFAB = "Prefabs/Loader";
	public static string TEMPORARY_TARGET_OBJECT = "TEMPORARY_TARGET";
	public static string QUIT_SCREEN_OBJECT = "QUIT_SCREEN";
	public static string QUIT_SCREEN_DOQUITSCREEN = "DoQuitScreen";
	public static string RENDERPLAYER_UNIQUE_NAME = "RENDERPLAYER_MANAGER";
	public static string RENDERPLAYER_CLEAR_CACHE = "ClearOfflineBundles";

// DIRECTORIES AND FILES (relative to the data source base URL or the project folder)
	public static string DIRECTORY_SERVICE = "service";
	/// <summary>
	/// The three service directory fields start with the same value but are separate fields, so
	/// changing one at run time leaves the other two as they were.
	/// </summary>
	public static string DIRECTORY_SERVICE_RELATIVE = "service";
	public static string DIRECTORY_SERVICE_MODIFIED = "service";
	/// <summary>
	/// Directory values carry no leading or trailing slash, and DIRECTORY_SERVICE_FLAGS_LARGE holds
	/// two levels in one value, so a separator has to be added when one is joined to a base path.
	/// </summary>
	public static string DIRECTORY_SERVICE_JS = "js";
	public static string DIRECTORY_SERVICE_LANGUAGES = "languages";
	public static string DIRECTORY_SERVICE_FLAGS_LARGE = "flags/large";
	public static string DIRECTORY_EXTERNAL_LANGUAGES = "languages";
	public static string DIRECTORY_EXTERNAL_DATA = "data";
	public static string DIRECTORY_EXTERNAL_AUDIO = "audio";
	public static string DIRECTORY_EXTERNAL_MUSIC = "music";

	/// <summary>
	/// File names carry their extensions, and the JSON and .lang files come in pairs with a shared
	/// base name: service.json with service.lang, dbinit.json with dbinit.lang.
	/// </summary>
	public static string FILENAME_SERVICE = "service.json";
	public static string FILENAME_SERVICE_LANG = "service.lang";
	public static string FILENAME_DBINIT = "dbinit.json";
	public static string FILENAME_DBINIT_LANG = "dbinit.lang";
	public static string FILENAME_DATA_XML = "data.xml";
	public static string FILENAME_CONFIG_XML = "config.xml";
	public static string FILENAME_CATEGORY_DB = "categories.json";

	/// <summary>
	/// EXTENSION_AUDIO_DESKTOP and EXTENSION_FLAG hold no dot, while BUNDLE_EXT_STANDALONE below
	/// includes its dot, so the two kinds need different joining.
	/// </summary>
	public static string EXTENSION_AUDIO_DESKTOP = "wav";
	public static string EXTENSION_FLAG = "png";
	public static string FLAG_PREFIX = "flag_";
	/// <summary>
	/// FLAG_DEFAULT_LARGE is a whole slash path with no extension, not a prefix to be completed
	/// like FLAG_PREFIX.
	/// </summary>
	public static string FLAG_DEFAULT_LARGE = "Flags/flag_default";

	/// <summary>
	/// Each bundle directory value begins with a slash, so it appends straight onto a base path:
	/// base + BUNDLE_SUB_DIR + BUNDLE_DIRECTORY_STANDALONE gives base/bundles/standalone.
	/// BUNDLE_LANGTEXT and BUNDLE_LANGNARRS begin with an underscore instead and are parts of
	/// names, not directories.
	/// </summary>
	public static string BUNDLE_SUB_DIR = "/bundles";
	public static string BUNDLE_DIRECTORY_STANDALONE = "/standalone";
	public static string BUNDLE_EXT_STANDALONE = ".unity3d";
	public static string BUNDLE_MAINBUNDE_DIR = "/main";
	public static string BUNDLE_LANGTEXT_DIR = "/langtext";
	public static string BUNDLE_LANGTEXT = "_langtext";
	public static string BUNDLE_LANGNARRS_DIR = "/langnarrs";
	public static string BUNDLE_LANGNARRS = "_langnarr_";

// CONFIG (narration phase manager XML)
	public static string CONFIG_NARRATION_PHASE_MANAGER_LANGUAGE_ID_ATTRIBUTE = "id";
	public static string CONFIG_NARRATION_PHASE_MANAGER_NARRATION_LENGTH_ATTRIBUTE = "length";
	public static string CONFIG_NARRATION_PHASE_MANAGER_FROM_ATTRIBUTE = "from";
	public static string CONFIG_NARRATION_PHASE_MANAGER_SKIP_ATTRIBUTE = "skip";
	public static string CONFIG_NARRATION_PHASE_MANAGER_TYPE_ATTRIBUTE = "type";
	/// <summary>
	/// The type values are capitalised while the attribute names above are lower case; a
	/// case-sensitive comparison treats "begin" and "Begin" as different.
	/// </summary>
	public static string CONFIG_NARRATION_PHASE_MANAGER_TYPE_STRETCH = "Stretch";
	public static string CONFIG_NARRATION_PHASE_MANAGER_TYPE_BEGIN = "Begin";
	public static string CONFIG_NARRATION_PHASE_MANAGER_TYPE_END = "End";

// LANGUAGES
	public static string LANGUAGE_SR = "sr";
	/// <summary>
	/// Language codes are plain strings, so "sr" and "sr_LA" are distinct values and an exact
	/// comparison with LANGUAGE_SR does not match sr_LA.
	/// </summary>
	public static string LANGUAGE_SR_LA = "sr_LA";
	public static string LANGUAGE_JA = "ja";
	public static string LANGUAGE_KO = "ko";
	public static string LANGUAGE_ZH = "zh";

	/// <summary>
	/// A value saved under one of these keys is found again only by the same text, so changing a
	/// key leaves earlier saved values unread.
	/// </summary>
	public static string PLAYERPREFS_USER_SELECTED_LANG = "UserSelectedLanguage";
	public static string PLAYERPREFS_LAST_MOZABOOK_SESSION_ID = "LastMozaBookSessionId";

// AUDIO
	public static string DUMMY_AUDIO_CLIP_NAME = "DUMMY_AUDIO_CLIP";

// GUI
	public static int GUI_DEPTH_WATERMARK = 5;
	/// <summary>
	/// When assigned to Unity's GUI.depth, lower numbers draw on top, so the toolbar at 1 would
	/// cover the watermark at 5.
	/// </summary>
	public static int GUI_DEPTH_CONTRASTBAR = 4;
	public static int GUI_DEPTH_PAGE = 3;
	public static int GUI_DEPTH_CONTROLBAR = 2;
	public static int GUI_DEPTH_TOOLBAR = 1;

	/// <summary>
	/// NULLRECT is a zero-size Rect at the origin; Rect is a struct, so a reader gets a copy, but
	/// the static field itself can still be reassigned.
	/// </summary>
	public static Rect NULLRECT = new Rect(0, 0, 0, 0);
	/// <summary>
	/// STRING_TRIPLE_DOTS is three separate full stops, three characters long, not a single
	/// ellipsis character.
	/// </summary>
	public static string STRING_TRIPLE_DOTS = "...";
	public static string ENABLED = "Enabled";
	public static string DISABLED = "Disabled";

	/// <summary>
	/// Skin paths are slash paths with no extension, in the same form as LOADER_PREFAB.
	/// </summary>
	public static string SKIN_GUI_MISC = "GUI/Misc";
	public static string SKIN_GUI_SETTINGS = "GUI/Settings";
	public static string SKIN_GUI_TOOL_BUTTON_ICONS = "GUI/Tool Button Icons";
	public static string SKIN_TESTMODE = "GUI/TestMode";

	public static float PAGE_SCROLLBAR_SIZE = 16f;
	public static string PAGE_STYLE_LIGHT = "Page Light";
	public static string PAGE_STYLE_DARK = "Page Dark";
	public static int PLAYER_MINIMUM_WIDTH = 300;
	public static int PLAYER_MINIMUM_HEIGHT = 60;

	public static string TITLE_TEXT_SEPARATOR = "-";

// TOOL BUTTONS
	public static string TB_TYPE_BUTTON = "button";
	/// <summary>
	/// TB_TYPE_SLIDER and SETTING_TYPE_SLIDER hold the same text "slider" but are separate fields,
	/// so changing one leaves the other.
	/// </summary>
	public static string TB_TYPE_SLIDER = "slider";
	/// <summary>
	/// TB_IMAGE_PREFIX contains a space, and any name built from it keeps that space.
	/// </summary>
	public static string TB_IMAGE_PREFIX = "Tool Button";
	public static string TB_IMAGE_POSTFIX_RTL = "RTL";
	/// <summary>
	/// Several tool button ids, such as help, info and settings, hold the same text as popup menu
	/// and page ids below, each in its own field.
	/// </summary>
	public static string TB_ID_DRAGDROP = "dragDrop";
	public static string TB_ID_HELP = "help";
	public static string TB_ID_INFO = "info";
	public static string TB_ID_MENU3D = "menu3D";
	public static string TB_ID_MUSIC = "music";
	public static string TB_ID_PANNING = "panning";
	public static string TB_ID_RELATED = "related";
	public static string TB_ID_ROTATING = "rotating";
	public static string TB_ID_SCREENSHOT = "screenshot";
	public static string TB_ID_SETTINGS = "settings";
	public static string TB_ID_TEXTS = "texts";
	public static string TB_ID_VOLUME = "volume";
	public static string TB_ID_WEBMENU = "webMenu";

// POPUP MENU AND SUBMENU
	public static string PMI_ID_HELP = "help";
	public static string PMI_ID_INFO = "info";
	public static string PMI_ID_LANGUAGES = "languages";
	public static string PMI_ID_MENU3D = "menu3D";
	public static string PMI_ID_PANNING = "panning";
	public static string PMI_ID_RELATED = "related";
	public static string PMI_ID_ROTATING = "rotating";
	public static string PMI_ID_SETTINGS = "settings";
	public static string PMI_ID_TEXTGAME = "textGame";
	public static string PMI_ID_TEXTMODE = "textMode";
	public static string PMI_ID_TEXTS = "texts";
	public static string PMI_ID_TEXTTOSPEECH = "textToSpeech";
	public static string PMI_ID_VOLUME = "volume";
	public static string SMI_ID_TEXTMODECOMMON = "textModeCommon";
	public static string SMI_ID_TEXTMODEEXTRA = "textModeExtra";
	/// <summary>
	/// SMI_PREFIX_LANGUAGES and SETTING_PREFIX_LANGUAGES both hold "language_"; with a language id
	/// such as LANGUAGE_JA appended, either gives "language_ja".
	/// </summary>
	public static string SMI_PREFIX_LANGUAGES = "language_";
	public static string SMI_PREFIX_TEXTS = "texts_";

// PAGES
	public static string PAGE_ID_HELP = "help";
	public static string PAGE_ID_INFO = "info";
	public static string PAGE_ID_RELATED = "related";
	public static string PAGE_ID_SETTINGS = "settings";

// SETTINGS
	public static string SETTING_TYPE_TOGGLE = "toggle";
	public static string SETTING_TYPE_SLIDER = "slider";
	public static string SETTING_TOGGLE_IMAGE_PREFIX = "Setting Toggle";
	public static string SETTING_TOGGLE_IMAGE_NARRATED = "Narrated";
	public static string SETTING_GROUP_ID_ANAGLYPH = "anaglyph";
	public static string SETTING_GROUP_ID_CONTRAST = "contrast";
	public static string SETTING_GROUP_ID_DEMO = "demo";
	public static string SETTING_GROUP_ID_FONTSIZE = "fontSize";
	public static string SETTING_GROUP_ID_JOYSTICK = "joystick";
	public static string SETTING_GROUP_ID_LANGUAGES = "languages";
	public static string SETTING_GROUP_ID_PERFORMANCE = "performance";
	public static string SETTING_GROUP_ID_SKINS = "skins";
	public static string SETTING_GROUP_ID_SKINSIZE = "skinSize";
	public static string SETTING_ID_ANAGLYPH = "anaglyph";
	public static string SETTING_ID_SPLIT = "split";
	public static string SETTING_ID_NO_STEREOSCOPY = "noStereoscopy";
	public static string SETTING_ID_CONTRAST = "contrast";
	public static string SETTING_ID_DEMO = "demo";
	public static string SETTING_ID_JOYSTICK_LEFT = "joystickLeft";
	public static string SETTING_ID_JOYSTICK_CENTER = "joystickCenter";
	public static string SETTING_ID_JOYSTICK_RIGHT = "joystickRight";
	public static string SETTING_ID_PERFORMANCE_LOW = "performanceLow";
	public static string SETTING_ID_PERFORMANCE_MEDIUM = "performanceMedium";
	public static string SETTING_ID_PERFORMANCE_HIGH = "performanceHigh";
	public static string SETTING_PREFIX_FONTSIZE = "fontSize_";
	public static string SETTING_PREFIX_LANGUAGES = "language_";
	public static string SETTING_PREFIX_SKINS = "skin_";
	public static string SETTING_PREFIX_SKINSIZE = "skinSize_";

// WINDOW DIALOGS (keys under language.service.windows)
	public static string WDIALOG_QUITWINDOW = "quitDialog";
	/// <summary>
	/// Dialog key values often differ from their field names, for example WDIALOG_QUITWINDOW holds
	/// "quitDialog", so a key is best traced by its value.
	/// </summary>
	public static string WDIALOG_NAVIGATE_TO_Menu3D_WINDOW = "navigateToMenu3DDialog";
	public static string WDIALOG_LOAD_FAILED_WINDOW = "loadFailedDialog";
	public static string WDIALOG_TITLEMSG = "title";
	public static string WDIALOG_DIALOGMSG = "message";
	public static string WDIALOG_YESBUTTON = "yes";
	public static string WDIALOG_NOBUTTON = "no";
	public static string WDIALOG_CANCELBUTTON = "cancel";

// QUIZ
	public static string[] QUIZ_ABC_LETTERS = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
	/// <summary>
	/// The letter array above holds ten entries, A to J, so indexes 0 to 9 map to a letter and
	/// index 10 or higher falls outside it; being a shared static array, its elements can also be
	/// changed by any reader.
	/// </summary>
	public static string QUIZ_BUTTON_TEXTURE_PREFIX = "Quiz Button";
	public static string QUIZ_BUTTON_TEXTURE_CORRECT = "Correct";
	public static string QUIZ_BUTTON_TEXTURE_WRONG = "Wrong";
	public static string QUIZ_BUTTON_TEXTURE_NEXT = "Next";
	public static string QUIZ_BUTTON_TEXTURE_WAITING = "Waiting";
	public static string QUIZ_BUTTON_TEXTURE_RESTART = "Restart";

// EXERCISES AND SCREENSHOTS
	public static int BOARD_GAME_REQUIRED_HINT_NUMBER = 3;
	public static int EXERCISE_INFOPAGE_BOLD_CHARACTER_LIMIT = 30;
	/// <summary>
	/// The threshold 0.5 sits halfway across Unity's 0 to 1 alpha range.
	/// </summary>
	public static float TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD = 0.5f;

// CAMERAS
	public static float CAMERA_FPS_Y_MODIFIER = 1f;
	/// <summary>
	/// CAMERA_VR_FOV is in degrees, the unit of Unity's Camera.fieldOfView.
	/// </summary>
	public static float CAMERA_VR_FOV = 90f;
	/// <summary>
	/// Shader.Find can locate shaders named under "Hidden/", but the editor leaves them out of the
	/// material shader menu.
	/// </summary>
	public static string SHADER_CLEARALPHA = "Hidden/ClearAlpha";

// TEST MODE
	public static string FPS_CURRENT = "FPS";
	public static string FPS_AVERAGE = "Average FPS";
	public static string TESTMODE_CROSSHAIR_TEXTURE = "GUI/Crosshair";
	/// <summary>
	/// The test mode values are display labels with capitals and spaces; "Next" here is the same
	/// text as QUIZ_BUTTON_TEXTURE_NEXT but lives in a separate field.
	/// </summary>
	public static string TESTMODE_BUTTON_CAMERA_RESET = "Reset";
	public static string TESTMODE_BUTTON_CAMERA_NEXT = "Next";
	public static string TESTMODE_BUTTON_CAMERA_PREV = "Prev";
	public static string TESTMODE_BUTTON_EXIT = "Exit";
	public static string TESTMODE_BUTTON_CONSOLE_CLEAR = "Clear";
	public static string TESTMODE_TOOGLE_CAMERA_FLYING = "Camera flying";
	public static string TESTMODE_TOGGLE_CONSOLE = "Console";
	public static string TESTMODE_TOOGLE_LOG_EVENTS = "Log events";
	public static string TESTMODE_TOGGLE_CROSSHAIR = "Crosshair";
	public static string TESTMODE_TOGGLE_CLEARCACHE = "Clear cache";
	public static string TESTMODE_TOGGLE_COPYCONSOLE = "Copy console";

	/// <summary>
	/// The constructor is empty, and Unity creates MonoBehaviour instances itself, so adding this
	/// component only gives access to the static fields shared with every other reader.
	/// </summary>
	public kConstants() {
	}
}
