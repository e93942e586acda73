using UnityEngine;
using System.IO;

/// <summary>
/// The development menu's list refresh (the rest of RenderPlayer is in RenderPlayer.cs).
/// </summary>
public partial class RenderPlayer
{
    // Whether the list last started was made in offline mode; a list made before the connectivity
    // probe switched to offline mode is made again.
    private bool menuListOfflineMode;

    /// <summary>
    /// Makes the list again when it is stale: online from the list API for the current menu level;
    /// offline from the bundles kept in the cache, and locally from the project folders under the
    /// local drive path, both as one flat level of "main/sub/id" paths that load on a click.
    /// </summary>
    private void UpdateDevelopmentModeMenuList()
    {
        if (levelUpdated && !finishProjectListUpdate && menuListOfflineMode != offlineModeOn)
            levelUpdated = false;
        if (useGUIServerLoader && !levelUpdated && !finishProjectListUpdate)
        {
            menuListOfflineMode = offlineModeOn;
            menuListOrig = new LoaderMenuItem[0];
            if (!offlineModeOn && !localDriveModeOn)
            {
                StartCoroutine(FinishProjectListUpdate(menuLevel, showTestBundles));
                return;
            }
            menuLevel = 2;
            directory = string.Empty;
            if (offlineModeOn)
            {
                foreach (RenderPlayerOfflineBundleStruct offlineBundle in offlineBundleManager.offlineList)
                {
                    if (offlineBundle.mainBundle)
                        menuListOrig = AppendToArray(menuListOrig, new LoaderMenuItem(offlineBundle.mainCategory + "/" + offlineBundle.subCategory + "/" + offlineBundle.bundleID, true));
                }
            }
            else if (Directory.Exists(localDriveModePath))
            {
                string[] mainDirs = Directory.GetDirectories(localDriveModePath);
                System.Array.Sort(mainDirs);
                foreach (string mainDir in mainDirs)
                {
                    string[] subDirs = Directory.GetDirectories(mainDir);
                    System.Array.Sort(subDirs);
                    foreach (string subDir in subDirs)
                    {
                        string[] projectDirs = Directory.GetDirectories(subDir);
                        System.Array.Sort(projectDirs);
                        foreach (string projectDir in projectDirs)
                        {
                            if (Directory.Exists(projectDir + kConstants.BUNDLE_SUB_DIR))
                                menuListOrig = AppendToArray(menuListOrig, new LoaderMenuItem(Path.GetFileName(mainDir) + "/" + Path.GetFileName(subDir) + "/" + Path.GetFileName(projectDir), true));
                        }
                    }
                }
            }
            levelUpdated = true;
            projectFilter.SortProjectList();
            projectFilter.UpdateFilter(false);
        }
    }
}
