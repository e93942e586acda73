// Stands in for the Unity engine's Object: name, hideFlags, Destroy (at the end of the frame), DestroyImmediate,
// Instantiate (a deep copy, see ObjectCloner), FindObjectOfType(s), and the engine's rule that a
// destroyed object equals null (==, != and the bool conversion).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextInstanceID;
		internal int m_InstanceID = ++nextInstanceID;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public HideFlags hideFlags;

		public string name {
			get {
				Component c = this as Component;
				return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
			}
			set {
				Component c = this as Component;
				if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		public int GetInstanceID() { return m_InstanceID; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		internal Object ShallowCopy() {
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = ++nextInstanceID;
			o.m_Destroyed = false;
			return o;
		}

		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		// ---- destruction ----

		/// <summary>Destroys the object at the end of the frame (after t seconds of game time).</summary>
		public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }
		public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		// ---- copies ----

		public static Object Instantiate(Object original) { return ObjectCloner.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)ObjectCloner.Instantiate(original); }

		// ---- search ----

		/// <summary>Live objects of the type: GameObjects and components on active objects, ScriptableObjects; in creation order.</summary>
		// The array's element type is the requested type, as in the engine, so callers may cast it.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = EngineLoop.FindObjectsOfType(type);
			Object[] r = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < r.Length; i++) r[i] = found[i];
			return r;
		}

		public static Object FindObjectOfType(Type type) {
			List<Object> found = EngineLoop.FindObjectsOfType(type);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<Object> found = EngineLoop.FindObjectsOfType(typeof(T));
			T[] r = new T[found.Count];
			for (int i = 0; i < r.Length; i++) r[i] = (T)found[i];
			return r;
		}
	}
}
