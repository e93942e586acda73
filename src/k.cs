/*
 * Holds one static reference per service component, so other scripts reach a service as
 * k.cameraManager, k.events and so on instead of searching the scene for it. Each field is null
 * until it is assigned, so callers that can run earlier test it first, as kAnaglyph and
 * kAnimationPlayer do. kAudioListener.Mute calls k.control with no test, so it relies on that
 * field already being set.
 */
using UnityEngine;
using System;

/// <summary>
/// Quick references to the service components, filled by kService.CreateQuickReferences so that any
/// script can reach them as k.xxx.
/// </summary>
public static class k {

	public static kAnaglyph anaglyph;
	public static kAnimations animations;
	public static kAudioListener audioListener;
	/// <summary>
	/// kAnaglyph and kAudioListener test this before use; its GetCurrentCamera gives the camera
	/// that the anaglyph eyes attach to and that the audio listener follows.
	/// </summary>
	public static kCameraManager cameraManager;
	public static kConstants constants;
	public static kContrast contrast;
	public static kContrastBar contrastBar;
	/// <summary>
	/// kAudioListener.Mute and Unmute call SetMute on this without a null check.
	/// </summary>
	public static kControl control;
	public static kControlBar controlBar;
	public static kControlButtons controlButtons;
	public static kControlIcons controlIcons;
	public static kConverter converter;
	public static kData data;
	public static kDataSource dataSource;
	public static ServiceData serviceData;
	public static DbInitData dbinitData;
	public static XMLData xmlData;
	/// <summary>
	/// kAudioListener.HasNarration reads config.narrationPhaseManager from this; a null
	/// narrationPhaseManager makes that method return false.
	/// </summary>
	public static ConfigData configData;
	public static LanguageData languageData;
	public static kDragDrop dragDrop;
	/// <summary>
	/// kAnimationPlayer registers with it in Start, and kAnaglyph raises DoSetAnaglyph through it;
	/// both skip the call while it is null.
	/// </summary>
	public static kEvents events;
	public static kExecuteInEditMode executeInEditMode;
	public static kExternal external;
	public static kFps fps;
	public static kFpsClickArrow fpsClickArrow;
	public static kGlobals globals;
	public static kGUIManager guiManager;
	public static kHacks hacks;
	public static kHelpPage helpPage;
	public static kHTML html;
	public static kImageDrop imageDrop;
	public static kInfos infos;
	public static kInfoPage infoPage;
	public static kInput input;
	public static kJson json;
	public static JsonDataConverter jsonDataConverter;
	public static kLoader loader;
	public static kLog log;
	public static kLogMessages logMessages;
	public static kLogProjectData logProjectData;
	public static kLogUsers logUsers;
	public static kMenuButton menuButton;
	public static kMenuButtonBar menuButtonBar;
	public static MozaBookJsonInspector mozaBookJsonInspector;
	public static kObjects objects;
	public static kPageManager pageManager;
	public static kPerformance performance;
	public static kPlatform platform;
	public static kPopupMenu popupMenu;
	public static kRelatedPage relatedPage;
	public static kRender render;
	public static kScenes scenes;
	public static kScreen screen;
	/// <summary>
	/// self and service are two separate fields of the same type kService.
	/// </summary>
	public static kService self;
	public static kSettingsPage settingsPage;
	public static kService service;
	public static kSiteLock siteLock;
	public static kSkinManager skinManager;
	public static kSounds sounds;
	public static kSubmenu submenu;
	public static kTemporary temporary;
	public static kTestMode testMode;
	public static kTextToSpeech textToSpeech;
	public static kTextGame textGame;
	public static kTextGameWindow textGameWindow;
	public static kTextHint textHint;
	public static kTextManager textManager;
	public static kThumbnail thumbnail;
	public static kToolBar toolBar;
	public static kToolButtons toolButtons;
	public static kUtils utils;
	public static kVersionInfo versionInfo;
	public static kVirtualJoystick virtualJoystick;
	public static kWatermark watermark;
	public static kWindowDialogManager windowDialogManager;
	public static kWindowManager windowManager;
	public static kXML xml;
	public static kZoom zoom;
	public static kZoomBar zoomBar;
}
