/*
 * Static fields that hold the current scene flags, language ids, control-bar button ids, user
 * settings and GUI visibility. Because every member is static, all scripts read and write the same
 * values without a reference to an instance.
 */
using UnityEngine;
using System;

/// <summary>
/// The current settings and scene state shared by the service scripts. All members are static;
/// kControl writes them when a setting changes.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Static/Globals")]
public class kGlobals : MonoBehaviour {

// SCENE STATE
	public static bool sceneStarted;
	/// <summary>
	/// Set apart from sceneStarted, so a scene can count as started while still recording that
	/// errors happened.
	/// </summary>
	public static bool sceneStartedWithErrors;
	public static bool projectStarted;
	public static bool runsWithoutExternalData;
	public static int lastSceneIndex;

// LANGUAGES
	public static string languageId = string.Empty;
	/// <summary>
	/// Ids and other strings start empty, never null, so string checks on them are safe before
	/// anything is assigned.
	/// </summary>
	public static string secondaryLanguageId = string.Empty;
	public static bool languagesVisible;
	public static bool secondaryLanguageVisible;

// CONTROL BAR
	public static string startButtonId = string.Empty;
	public static string currentButtonId = string.Empty;

// SETTINGS
	public static bool anaglyph;
	/// <summary>
	/// Many settings come in pairs: the value itself and a separate Visible flag, which says
	/// whether the control for that setting is shown.
	/// </summary>
	public static bool anaglyphVisible;
	public static bool split;
	public static bool boardGame;
	public static float contrast = 1f;
	/// <summary>
	/// contrastMin and contrastMax give the range of contrast. The default of 1 lies halfway
	/// between 0 and 2.
	/// </summary>
	public static float contrastMin = 0f;
	public static float contrastMax = 2f;
	public static bool contrastVisible;
	public static bool demo;
	public static bool demoVisible;
	public static bool doubleClick;
	public static bool dragDrop;
	public static bool dragDropVisible;
	public static bool exercise;
	public static float fontSize = 1f;
	public static bool fontSizeVisible;
	public static int frameRate = 30;
	public static bool fullScreen;
	public static JoystickHorizontalAlign joystickAlign;
	public static bool joystickAlignVisible;
	public static bool mozabook;
	public static bool music;
	public static bool musicVisible;
	public static string pageId = string.Empty;
	public static bool panning;
	public static bool panningVisible;
	public static PerformanceLevel performanceLevel;
	public static bool performanceVisible;
	public static bool rotating;
	public static bool rotatingVisible;
	public static bool rotationGesture;
	public static Color screenshotLineColor = Color.white;
	public static Color screenshotTextColor = Color.black;
	public static bool screenshotVisible;
	public static string skinId = string.Empty;
	/// <summary>
	/// kHint multiplies a hint's maxWidth by this value. For example, a maxWidth of 200 with a
	/// skinSize of 1.5 caps the hint at 300 pixels.
	/// </summary>
	public static float skinSize = 1f;
	public static bool skinsVisible;
	public static bool textGameVisible;
	public static TextMode textMode;
	public static bool textModesVisible;
	public static bool textToSpeech;
	public static bool textToSpeechVisible;
	public static bool texts;
	public static bool textsVisible;
	public static float volume = 1f;
	public static bool volumeVisible;
	public static string webMenuAddress = string.Empty;
	public static bool webMenuVisible;
	public static bool windowsVisible = true;
	public static bool zoomVisible;

// GUI ITEMS
	public static bool helpVisible;
	public static bool infoVisible;
	public static bool menu3DVisible;
	public static bool menuButtonVisible;
	public static bool popupMenuVisible;
	public static bool relatedVisible;
	public static bool settingsVisible;

	/// <summary>
	/// The constructor does nothing. All state lives in the static fields, so every instance shares
	/// the same values.
	/// </summary>
	public kGlobals() {
	}
}
