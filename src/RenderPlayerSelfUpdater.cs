/*
 * Checks a remote JSON version file, downloads an update archive and unpacks it into the data
 * folder, then restarts or quits the player. InitSelfUpdateWithBaseUrl is the entry point: it does
 * nothing when a disable.selfupdate file sits beside the data folder or the base URL is empty,
 * unpacks a local test archive at once if present, and otherwise starts the CheckForUpdates
 * coroutine. That coroutine fills the static versionObject, which every ReadVersionFileValue call
 * reads, and chains into DownloadUpdate. In ValdatroBook mode unpacking is deferred to
 * OnApplicationQuit; the static flags updateInProgress and decompressionCompleted coordinate that
 * quit handler with extraction.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using Ionic.Zip;
using LitJson;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class RenderPlayerSelfUpdater : MonoBehaviour
{
    private string VERSION_FILE_SUBPATH = "/elnono3D/service_ng/install/update/version.txt";
    private string UPDATE_FILE_NAME = "/update.zip";
    private string TEST_UPDATE_FILE_NAME = "/test_update.zip";

    private string baseURL = string.Empty;
    private bool hasNewVersion;

    [NonSerialized]
    public static bool updateInProgress;
    [NonSerialized]
    public static bool decompressionCompleted;
    [NonSerialized]
    public static JsonData versionObject;


    public virtual void InitSelfUpdateWithBaseUrl(string recievedBaseUrl)
    {
        baseURL = recievedBaseUrl;
        Debug.Log(@"Frissítési művelet megkezdése. Ez a baseUrl: " + baseURL);

        if (IsUpdateEnabled() && !String.IsNullOrEmpty(baseURL))
        {
            Debug.Log(@"A frissítés engedélyezve van." + baseURL + VERSION_FILE_SUBPATH);

            if (File.Exists(Application.dataPath + TEST_UPDATE_FILE_NAME))
                DecompressUpdate(Application.dataPath + TEST_UPDATE_FILE_NAME);
            else
                StartCoroutine(CheckForUpdates());
        }
        else
            Debug.Log(@"A frissítés tiltva van (disable.selfupdate)" + baseURL + VERSION_FILE_SUBPATH);
    }

    public virtual bool IsUpdateEnabled()
    {
        return !File.Exists(Application.dataPath + @"/../disable.selfupdate");
    }

    public virtual IEnumerator CheckForUpdates()
    {
        WWW www = new WWW(baseURL + VERSION_FILE_SUBPATH);
        Debug.Log(@"Verziófájl keresése: " + baseURL + VERSION_FILE_SUBPATH);
        yield return www;

        if (String.IsNullOrEmpty(www.error))
        {
            // versionObject must be filled here before any ReadVersionFileValue call, including
            // those made later by DownloadUpdate.
            versionObject = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(www.text));
            
            // An update is taken only when the latest version is above the current one and the
            // current one is at least the minimum: with latest 12 and minimum 10, current 11
            // updates while current 9 does not.
            if(kJson.JsonToInt(ReadVersionFileValue(@"latest_version")) > RenderPlayer.renderPlayer.versionNumber &&
                RenderPlayer.renderPlayer.versionNumber >= kJson.JsonToInt(ReadVersionFileValue(@"minimum_version"))){

                Debug.Log(@"Új frissítés érhető el(v" + kJson.JsonToInt(ReadVersionFileValue(@"latest_version")) + @")");
                // Setting hasNewVersion lets OnApplicationQuit unpack the archive later in
                // ValdatroBook mode.
                hasNewVersion = true;
                StartCoroutine(DownloadUpdate());
            }
            else
                Debug.Log(@"A jelenlegi verzió a legfrissebb");
        }
        else
            Debug.Log(www.error);
       
    }

    public virtual IEnumerator DownloadUpdate()
    {
        // A version-specific key such as update_url_11 is tried first, with the plain update_url
        // as fallback; either value is a path relative to baseURL.
        String updateURL = kJson.JsonToString(ReadVersionFileValue(@"update_url_" + RenderPlayer.renderPlayer.versionNumber));
        if (String.IsNullOrEmpty(updateURL))
            updateURL = kJson.JsonToString(ReadVersionFileValue(@"update_url"));

        updateURL = baseURL + updateURL;

        WWW www = new WWW(updateURL);
        yield return www;
        Debug.Log(@"Frissítés letöltése innen: " + updateURL);

        if (String.IsNullOrEmpty(www.error))
        {
            if (File.Exists(Application.dataPath + UPDATE_FILE_NAME))
                File.Delete(Application.dataPath + UPDATE_FILE_NAME);

            File.WriteAllBytes(Application.dataPath + UPDATE_FILE_NAME, www.bytes);
            Debug.Log(@"Frissítés letöltve ide: " + Application.dataPath + UPDATE_FILE_NAME);

            // In ValdatroBook mode the archive is only stored here and is unpacked by
            // OnApplicationQuit.
            if (!IsRunningInTelrilia())
                DecompressUpdate(Application.dataPath + UPDATE_FILE_NAME);
        }
        else
            Debug.Log(www.error);
    }

    public virtual bool IsRunningInTelrilia()
    {
        // Only the part of the mode name before the first underscore is compared.
        string[] splittedPlayerMode = RenderPlayer.renderPlayer.playerMode.ToString().Split('_');

        return kUtils.StringsEqual(splittedPlayerMode[0], @"ValdatroBook");
    }

    public virtual void DecompressUpdate(string updateFile)
    {
        // Raised before extraction so that OnApplicationQuit cancels any quit while files are
        // being overwritten.
        updateInProgress = true;
        Debug.Log(@"Frissítés kicsomagolása, fájlok felülírása.");

        using (ZipFile zip = ZipFile.Read(updateFile))
        {
            zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
            // An entry whose path leaves the data folder is not extracted.
            foreach (ZipEntry entry in zip)
                if (Path.GetFullPath(Path.Combine(Application.dataPath, entry.FileName)).StartsWith(Path.GetFullPath(Application.dataPath + "/")))
                    entry.Extract(Application.dataPath, zip.ExtractExistingFile);
        }

        if (IsRunningInTelrilia())
        {
            // decompressionCompleted stops OnApplicationQuit from unpacking again, and
            // updateInProgress is cleared first so that this Quit is not cancelled.
            decompressionCompleted = true;
            updateInProgress = false;
            Application.Quit();
        }
        else
            RestartViewer();
    }

    public virtual void RestartViewer()
    {
        Debug.Log(@"Frissítés kész: Új Viewer instance indítása paraméter átadással.");

        Process newViewer = new Process();
        String executableName = Process.GetCurrentProcess().ProcessName;

        // The executable sits in the data folder's parent; stripping then appending .exe gives
        // exactly one suffix whether or not the process name carries it.
        newViewer.StartInfo.FileName = Application.dataPath + @"/../" + executableName.Replace(".exe", string.Empty) + @".exe";

        string[] commandLineArgs = Environment.GetCommandLineArgs();
        string commandLine = String.Empty;

        // Index 0, the program path, is skipped; each remaining argument is quoted with inner
        // quotes escaped, so arguments a b and x"y become "a b" "x\"y".
        for(int i=0; i<commandLineArgs.Length; i++)
            if(i > 0) commandLine += (commandLine.Length > 0 ? " " : String.Empty) + "\"" + commandLineArgs[i].Replace("\"", "\\\"") + "\"";
        
        newViewer.StartInfo.Arguments = commandLine;

        newViewer.Start();
        
        // Cleared before Quit, or OnApplicationQuit would cancel it.
        updateInProgress = false;
        Application.Quit();
    }

    public virtual void OnApplicationQuit()
    {
        // The deferred ValdatroBook unpack runs at most once, since DecompressUpdate sets
        // decompressionCompleted.
        if (updateInProgress)
            Application.CancelQuit();
        else if (IsRunningInTelrilia() && !decompressionCompleted && hasNewVersion)
            DecompressUpdate(Application.dataPath + UPDATE_FILE_NAME);
    }

    public virtual JsonData ReadVersionFileValue(string key)
    {
        // The mode name needs at least one underscore; without one, index 1 below throws
        // IndexOutOfRangeException.
        string[] splittedPlayerMode = RenderPlayer.renderPlayer.playerMode.ToString().Split('_');

        return ReadVersionFileValue(splittedPlayerMode[0], splittedPlayerMode[1], key);
    }

    public virtual JsonData ReadVersionFileValue(string mode, string platform, string key)
    {
        // The lookup path is mode/platform/key, for example A/B/latest_version; null is returned
        // when that path is absent.
        return !kJson.JsonContainsKey(versionObject, mode + @"/" + platform + @"/" + key) ? null : kJson.JsonGetData(versionObject, mode + @"/" + platform + @"/" + key);
    }
}
