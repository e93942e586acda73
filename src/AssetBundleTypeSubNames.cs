/// <summary>
/// The folder and file postfix of each bundle type, from the bundle layout constants.
/// </summary>
public static class AssetBundleTypeSubNames {

	public static string GetSubDir(AssetBundleType type) {
		switch (type) {
			case AssetBundleType.ProjectBundleMain:
				return kConstants.BUNDLE_MAINBUNDE_DIR;
			case AssetBundleType.ProjectBundleNarr:
				return kConstants.BUNDLE_LANGNARRS_DIR;
		}
		return string.Empty;
	}

	public static string GetFilePostFix(AssetBundleType type) {
		switch (type) {
			case AssetBundleType.ProjectBundleNarr:
				return kConstants.BUNDLE_LANGNARRS;
		}
		return string.Empty;
	}
}
