using Xunit;

namespace Tests {

	/// <summary>A bundle's version file, as RenderPlayer reads it before a cached load (both forms and
	/// the "bad" check: LauncherTests).</summary>
	public class BundleVersionTests {

		[Fact]
		public void ABrokenVersionFileGivesNull() {
			Assert.Null(RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData("twelve"));
		}
	}
}
