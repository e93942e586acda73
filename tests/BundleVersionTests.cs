using Xunit;

namespace Tests {

	/// <summary>A bundle's version file, as RenderPlayer reads it before a cached load (launcher J6).</summary>
	public class BundleVersionTests {

		[Fact]
		public void VersionFilesParseInBothFormsAndABrokenOneGivesNull() {
			var plain = RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData("12\r\n3456\r\n");
			Assert.Equal(12, plain.version);
			Assert.Equal(3456u, plain.crc);
			Assert.False(plain.IsJson());

			var json = RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData(
				"{\"version\":3,\"crc\":77,\"timeStamp\":\"2026-01-01T00:00:00\",\"mainAssetVersion\":\"1.0\",\"unityEditorVersion\":\"5.0\"}");
			Assert.Equal(3, json.version);
			Assert.Equal(77u, json.crc);
			Assert.True(json.IsJson());

			Assert.Null(RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData("twelve"));
		}

		[Fact]
		public void ANewerJsonFileWithAnOlderVersionNumberIsBad() {
			var cached = new RenderPlayerBundleVersionData(5, 1, new System.DateTime(2025, 1, 1));
			var loaded = RenderPlayerBundleVersionData.ParseRenderPlayerBundleVersionData(
				"{\"version\":4,\"crc\":1,\"timeStamp\":\"2026-01-01T00:00:00\",\"mainAssetVersion\":\"1.0\",\"unityEditorVersion\":\"5.0\"}");
			Assert.True(RenderPlayerBundleVersionData.IsBadBundleVersion(cached, loaded));
			Assert.False(RenderPlayerBundleVersionData.IsBadBundleVersion(cached, new RenderPlayerBundleVersionData(4, 1)));
		}
	}
}
