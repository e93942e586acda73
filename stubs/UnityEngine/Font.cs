// Stands in for the Unity engine's Font (a named font asset with a size; no glyphs here).
using System;

namespace UnityEngine {
	public class Font : Object {
		public int fontSize;

		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
