/*
 * Holds the fixed message texts of the service as public static string fields in groups for data,
 * external files, related data, old components and cameras, so callers share one text instead of
 * writing literals. The fields are neither const nor readonly, so any script can assign a new text
 * at run time and every later read sees it. Nothing here checks or restores them.
 */
using UnityEngine;
using System;

/// <summary>
/// Texts of the log lines written by the service scripts. All members are static.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Static/Log Messages")]
public class kLogMessages : MonoBehaviour {

// DATA
	public static string LOG_DATA_LOAD_SUCCESS = "Data loaded.";
	/// <summary>
	/// Each of the four loaded data sets (service, service language, dbinit, dbinit language) has
	/// three texts in the same order: could not be loaded, format error, missing key.
	/// </summary>
	public static string ERR_DATA_LOADERROR_SERVICE = "Service data could not be loaded.";
	public static string ERR_DATA_FORMATERROR_SERVICE = "Service data format error.";
	public static string ERR_DATA_MISSINGKEY_SERVICE = "Missing key in the service data.";
	public static string ERR_DATA_LOADERROR_SERVICE_LANG = "Service language data could not be loaded.";
	public static string ERR_DATA_FORMATERROR_SERVICE_LANG = "Service language data format error.";
	public static string ERR_DATA_MISSINGKEY_SERVICE_LANG = "Missing key in the service language data.";
	public static string ERR_DATA_LOADERROR_DBINIT = "Dbinit data could not be loaded.";
	public static string ERR_DATA_FORMATERROR_DBINIT = "Dbinit data format error.";
	public static string ERR_DATA_MISSINGKEY_DBINIT = "Missing key in the dbinit data.";
	public static string ERR_DATA_LOADERROR_DBINIT_LANG = "Dbinit language data could not be loaded.";
	public static string ERR_DATA_FORMATERROR_DBINIT_LANG = "Dbinit language data format error.";
	public static string ERR_DATA_MISSINGKEY_DBINIT_LANG = "Missing key in the dbinit language data.";
	/// <summary>
	/// The data XML and config pairs differ from the sets above: their format error is an ERR_ text
	/// while their load failure is a WRN_ text, and neither has a missing-key text.
	/// </summary>
	public static string ERR_DATA_FORMATERROR_DATA_XML = "Data XML format error.";
	public static string WRN_DATA_LOADERROR_DATA_XML = "Data XML could not be loaded.";
	public static string ERR_DATA_FORMATERROR_CONFIG = "Config XML format error.";
	public static string WRN_DATA_LOADERROR_CONFIG = "Config XML could not be loaded.";
	/// <summary>
	/// This text itself says the default flag is used, so it reports a fallback rather than a stop.
	/// </summary>
	public static string WRN_FLAG_LARGE_LOADERROR = "Large flag could not be loaded, the default flag is used.";
	public static string WRN_RUNS_WITHOUT_EXTERNAL_DATA = "Runs without external data.";

// EXTERNAL FILES
	public static string ERR_EXTERNAL_FILEID_EXISTS = "An external file with this id is already loaded.";
	/// <summary>
	/// Paired with the id text above: that one covers an id that is already loaded, this one a
	/// failed load.
	/// </summary>
	public static string ERR_EXTERNAL_LOADERROR = "External file could not be loaded.";

// RELATED
	public static string ERR_RELATED_DOWNLOAD_ERROR = "Related data could not be downloaded.";
	public static string ERR_RELATED_FORMAT_ERROR = "Related data format error.";

// OLD COMPONENTS
	public static string WRN_OLD_TEXTS_FOUND = "Old text components found in the scene (Text3D, Line).";
	/// <summary>
	/// The component names in parentheses are part of the strings, so renaming those types does not
	/// change what is logged.
	/// </summary>
	public static string WRN_OLD_PLAYERS_FOUND = "Old player components found in the scene (AnimationPlayer, SoundPlayer).";
	public static string WRN_OLD_CAMERAS_FOUND = "Old camera components found in the scene (CameraControl, ClickWalkArrow).";

// CAMERAS
	public static string ERR_CAM_NOTARGET = "The camera has no target.";
	public static string ERR_CAM_FPS_NOCONTROLLER = "The first person camera has no CharacterController.";
	/// <summary>
	/// The zoom texts come in three groups of three (distance, field of view, orthographic size),
	/// each with a minimum, a maximum and a max-above-min text.
	/// </summary>
	public static string WRN_ZOOM_MINIMUM_DISTANCE = "Zoom minimum distance is out of range.";
	public static string WRN_ZOOM_MAXIMUM_DISTANCE = "Zoom maximum distance is out of range.";
	public static string WRN_ZOOM_MAX_GREATER_THAN_MIN = "Zoom maximum distance must be greater than the minimum.";
	public static string WRN_ZOOM_FOV_MINIMUM_DISTANCE = "Zoom minimum field of view is out of range.";
	public static string WRN_ZOOM_FOV_MAXIMUM_DISTANCE = "Zoom maximum field of view is out of range.";
	public static string WRN_ZOOM_FOV_MAX_GREATER_THAN_MIN = "Zoom maximum field of view must be greater than the minimum.";
	public static string WRN_ZOOM_ORTHO_MINIMUM_DISTANCE = "Zoom minimum orthographic size is out of range.";
	public static string WRN_ZOOM_ORTHO_MAXIMUM_DISTANCE = "Zoom maximum orthographic size is out of range.";
	public static string WRN_ZOOM_ORTHO_MAX_GREATER_THAN_MIN = "Zoom maximum orthographic size must be greater than the minimum.";

	/// <summary>
	/// The constructor does nothing; the static texts are set by their field initializers before
	/// the type is first used.
	/// </summary>
	public kLogMessages() {
	}
}
