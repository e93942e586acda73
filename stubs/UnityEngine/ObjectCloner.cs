// Stands in for the Unity engine's copying in Object.Instantiate: a GameObject tree is copied with its components and
// their fields (public and private; [NonSerialized] fields and delegates keep the new object's own values); references
// to objects inside the copied tree point at the copies; arrays, lists, dictionaries and [Serializable] class
// instances (such as GUIStyle) are copied too. The copy is woken (Awake/OnEnable) after its fields are set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine {
	/// <summary>
	/// Copies a lone object, or the whole GameObject tree behind it, mapping each source object to
	/// its copy by reference so that references inside the tree lead to the copies.
	/// </summary>
	internal static class ObjectCloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class RefComparer : IEqualityComparer<object> {
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Instantiate(Object original) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component) source = ((Component)original).m_GameObject;
			if ((object)source == null) {
				Object copy = original.ShallowCopy();
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.m_Name = original.m_Name + "(Clone)";
				if (copy is ScriptableObject) EngineLoop.ScriptableObjectCreated((ScriptableObject)copy);
				return copy;
			}
			bool asset = EngineLoop.assetDepth > 0;
			GameObject root;
			EngineLoop.assetDepth++;
			try {
				root = CopyTree(source, map);
			} finally {
				EngineLoop.assetDepth--;
			}
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			root.m_Name = source.m_Name + "(Clone)";
			if (!asset) EngineLoop.RegisterTree(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<object, object> map) {
			GameObject g = new GameObject(s.m_Name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.hideFlags = s.hideFlags;
			g.m_ActiveSelf = s.m_ActiveSelf;
			map[s] = g;
			map[s.m_Transform] = g.m_Transform;
			g.m_Transform.m_LocalPosition = s.m_Transform.m_LocalPosition;
			g.m_Transform.m_LocalRotation = s.m_Transform.m_LocalRotation;
			g.m_Transform.m_LocalScale = s.m_Transform.m_LocalScale;
			foreach (Component c in s.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				n.hideFlags = c.hideFlags;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)n).m_Enabled = b.m_Enabled;
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in s.m_Transform.m_Children) {
				if (child.m_Destroyed) continue;
				GameObject cg = CopyTree(child.m_GameObject, map);
				cg.m_Transform.m_Parent = g.m_Transform;
				g.m_Transform.m_Children.Add(cg.m_Transform);
			}
			return g;
		}

		static bool IsEngineBase(Type t) {
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		/// <summary>Copies the fields declared below the engine's base classes.</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				CopyDeclaredFields(t, src, dst, map);
		}

		static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in t.GetFields(Fields)) {
				// Unlike Unity, which copies only public and [SerializeField] fields, this copies
				// every instance field not marked [NonSerialized], private ones included.
				if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object done;
			Object uo = v as Object;
			if ((object)uo != null) return map.TryGetValue(uo, out done) ? done : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate || v is Type) return v;
			if (t.IsValueType) {
				if (!IsOwnType(t)) return v;
				for (Type bt = t; bt != null && bt != typeof(ValueType); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Fields)) if (!f.IsNotSerialized) f.SetValue(v, CopyValue(f.GetValue(v), map));
				return v;
			}
			if (map.TryGetValue(v, out done)) return done;
			Array a = v as Array;
			if (a != null) {
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType) {
				Type def = t.GetGenericTypeDefinition();
				if (def == typeof(List<>)) {
					IList n = (IList)Activator.CreateInstance(t);
					map[v] = n;
					foreach (object item in (IList)v) n.Add(CopyValue(item, map));
					return n;
				}
				// Unity doesn't serialize dictionaries, so its clone keeps its own initial
				// dictionary; here the clone gets a copy of the entries.
				if (def == typeof(Dictionary<,>)) {
					IDictionary n = (IDictionary)Activator.CreateInstance(t);
					map[v] = n;
					foreach (DictionaryEntry e in (IDictionary)v) n[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
					return n;
				}
				// These get a new collection that holds the same items, not their mapped copies;
				// Unity leaves such fields at the clone's own values.
				if (def == typeof(HashSet<>) || def == typeof(Queue<>)) {
					object n = Activator.CreateInstance(t, v);
					map[v] = n;
					return n;
				}
			}
			if (t.IsClass && !IsFrameworkType(t) && t.IsDefined(typeof(SerializableAttribute), false)) {
				object n;
				try { n = Activator.CreateInstance(t, true); } catch (Exception) { n = FormatterServices.GetUninitializedObject(t); }
				map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) CopyDeclaredFields(bt, v, n, map);
				return n;
			}
			return v;
		}

		static bool IsFrameworkType(Type t) {
			string ns = t.Namespace ?? "";
			return ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.");
		}

		/// <summary>A type of the program (not of the framework or the engine stand-in).</summary>
		static bool IsOwnType(Type t) {
			string ns = t.Namespace ?? "";
			return !(IsFrameworkType(t) || ns == "UnityEngine" || ns.StartsWith("UnityEngine."));
		}
	}
}
