// Stand-in for UnityScript.Lang.Array from the UnityScript runtime library (UnityScript.Lang.dll): the dynamic,
// growable array of UnityScript (JavaScript-like members: length, Push, Pop, Shift, Unshift, Join, ...).
using System;
using System.Collections;

namespace UnityScript.Lang {
	public class Array : CollectionBase {
		public Array() { }
		public Array(int capacity) { InnerList.Capacity = capacity; }
		public Array(params object[] items) { AddRange(items); }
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

		public int Add(object value) { return InnerList.Add(value); }
		public int Add(object value, params object[] more) { InnerList.Add(value); AddRange(more); return Count; }
		public int Push(object value) { InnerList.Add(value); return Count; }
		public int Push(object value, params object[] more) { InnerList.Add(value); AddRange(more); return Count; }
		public object Pop() {
			if (Count == 0) return null;
			object o = InnerList[Count - 1];
			InnerList.RemoveAt(Count - 1);
			return o;
		}
		public object Shift() {
			if (Count == 0) return null;
			object o = InnerList[0];
			InnerList.RemoveAt(0);
			return o;
		}
		public int Unshift(params object[] items) { InnerList.InsertRange(0, items); return Count; }
		public void Remove(object value) { InnerList.Remove(value); }
		public void AddRange(Array other) { AddRange((IEnumerable)other); }

		public Array Concat(ICollection items, params object[] more) {
			Array result = new Array((IEnumerable)InnerList);
			result.AddRange(items);
			foreach (object o in more) { if (o is ICollection) result.AddRange((IEnumerable)o); else result.InnerList.Add(o); }
			return result;
		}

		public string Join(string separator) {
			string[] parts = new string[Count];
			for (int i = 0; i < Count; i++) parts[i] = InnerList[i] == null ? "" : InnerList[i].ToString();
			return string.Join(separator, parts);
		}

		public Array Reverse() { InnerList.Reverse(); return this; }
		public Array Sort() { InnerList.Sort(); return this; }
		public Array Sort(Comparison<object> comparison) {
			object[] items = InnerList.ToArray();
			System.Array.Sort(items, comparison);
			InnerList.Clear();
			InnerList.AddRange(items);
			return this;
		}

		public Array Slice(int start) { return Slice(start, Count); }
		public Array Slice(int start, int end) {
			if (start < 0) start += Count;
			if (end < 0) end += Count;
			Array result = new Array();
			for (int i = Math.Max(0, start); i < Math.Min(Count, end); i++) result.InnerList.Add(InnerList[i]);
			return result;
		}

		public System.Array ToBuiltin(Type elementType) {
			System.Array result = System.Array.CreateInstance(elementType, Count);
			for (int i = 0; i < Count; i++) result.SetValue(InnerList[i], i);
			return result;
		}

		public override string ToString() { return Join(","); }
	}
}
