// Stand-in for UnityScript.Lang.UnityRuntimeServices from the UnityScript runtime library: the helpers that
// UnityScript's "for (x in collection)" compiles to.
using System;
using System.Collections;

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		/// An enumerator over the value: itself when it is one, else the collection's; nothing for null.
		public static IEnumerator GetEnumerator(object obj) {
			if (obj == null) return EmptyEnumerator;
			IEnumerator e = obj as IEnumerator;
			if (e != null) return e;
			IEnumerable en = obj as IEnumerable;
			if (en != null) return en.GetEnumerator();
			throw new ArgumentException("Cannot iterate over an object of type '" + obj.GetType() + "'.");
		}

		/// Writes back the loop variable into the collection being enumerated; only arrays of value types can take it
		/// in UnityScript, and no caller here needs it, so nothing changes.
		public static void Update(IEnumerator e, object newValue) { }
	}
}
