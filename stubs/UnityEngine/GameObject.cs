// Stands in for the Unity engine's GameObject: a named node with a Transform and components, active state, tag, layer,
// Find by name or path, AddComponent / GetComponent(s)[InChildren], and the messages (SendMessage, BroadcastMessage)
// found by name through reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;

		/// <summary>
		/// Here the tag is a plain field that keeps any string. Unity instead throws when a tag is
		/// set that the project does not define.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.GameObjectCreated(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		// ---- active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value) { EngineLoop.SetActive(this, value); }

		// ---- search ----

		/// <summary>The first active GameObject with the name; "a/b" (or "/a/b" from a root) follows a path of children.</summary>
		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in EngineLoop.gameObjects)
					if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in EngineLoop.gameObjects) {
				if (go.m_Destroyed || go.m_Name != first || (rooted && go.m_Transform.m_Parent != null)) continue;
				Transform t = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		// ---- components ----

		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) {
			List<Component> r = new List<Component>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			return Typed(r, type);
		}

		/// As the engine gives them: an array of the asked component type (so a cast to Transform[] works).
		static Component[] Typed(List<Component> r, Type type) {
			if (!typeof(Component).IsAssignableFrom(type)) return r.ToArray();
			Array a = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++) a.SetValue(r[i], i);
			return (Component[])a;
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type) {
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> r = new List<Component>();
			CollectInChildren(this, type, includeInactive, r);
			return Typed(r, type);
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> r) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			foreach (Transform child in go.m_Transform.m_Children) CollectInChildren(child.m_GameObject, type, includeInactive, r);
		}

		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }

		internal static T[] Cast<T>(Component[] all) {
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)(object)all[i];
			return r;
		}

		// ---- the engine's component shortcuts (Unity 4) ----

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// ---- messages ----

		public void SendMessage(string methodName) { EngineLoop.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { EngineLoop.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineLoop.SendMessage(this, methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { EngineLoop.SendMessage(this, methodName, null, false, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { EngineLoop.BroadcastMessage(this, methodName, parameter, true, options); }
	}
}
