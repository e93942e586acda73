// Stand-in for UnityScript.Lang.Array from the UnityScript runtime library (UnityScript.Lang.dll): the dynamic,
// growable array of UnityScript (JavaScript-like members: length, Join).
using System;
using System.Collections;

namespace UnityScript.Lang {
	public class Array : CollectionBase {
		public Array() { }
		public Array(IEnumerable items) { AddRange(items); }

		public static implicit operator Array(System.Array items) { return new Array((IEnumerable)items); }

		public int length {
			get { return Count; }
			set {
				while (Count > value) InnerList.RemoveAt(Count - 1);
				while (Count < value) InnerList.Add(null);
			}
		}

		public object this[int index] {
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		void AddRange(IEnumerable items) {
			if (items == null) return;
			foreach (object o in items) InnerList.Add(o);
		}

		public string Join(string separator) {
			string[] parts = new string[Count];
			for (int i = 0; i < Count; i++) parts[i] = InnerList[i] == null ? "" : InnerList[i].ToString();
			return string.Join(separator, parts);
		}

		public override string ToString() { return Join(","); }
	}
}
