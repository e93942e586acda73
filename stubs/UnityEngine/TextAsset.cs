// Stand-in for UnityEngine.TextAsset: a text file asset (from Resources or an asset bundle) with its bytes and text.
using System.IO;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		byte[] data;

		public TextAsset() { data = new byte[0]; }

		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }

		internal TextAsset(string name, byte[] bytes) {
			this.name = name;
			data = bytes ?? new byte[0];
		}

		/// The file's text as UTF-8 (a byte order mark is dropped).
		public string text {
			get {
				using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
			}
		}

		public override string ToString() { return text; }
	}
}
