// Stands in for the Unity engine's player loop: the scene's objects, the lifecycle calls (found by name through
// reflection, whatever their visibility), coroutines, the GUI pass, the destroy queue and level loading.
//
// RunFrame(): Time advances 1/30 s * timeScale; pending Awake/OnEnable; Start; FixedUpdate (once, fixedDeltaTime = the
// frame step); OnMouse* messages (a ray through Input.mousePosition of Camera.main against the colliders, and the GUIElement
// under it); Update;
// coroutines;
// LateUpdate; GUI pass (each pending input Event, then one Repaint, each after a Layout; OnGUIs ordered by GUI.depth); WaitForEndOfFrame coroutines; destroy queue;
// level loads; per-frame input reset. Outside play mode (Application.isPlaying false) only [ExecuteInEditMode] scripts run.
// Awake/OnEnable run at once when a component is added to (or its object becomes) active inside a frame; outside a
// frame (the host building a scene, or tests) and between BeginLoad()/EndLoad() they wait for the next flush, so that
// the builder can set fields first, as a scene file would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		public static int frameCount;

		/// <summary>When true, exceptions thrown by script methods propagate instead of being logged (for tests).</summary>
		public static bool throwExceptions;

		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();

		static List<Component> pending = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
		static List<LevelLoad> levelLoads = new List<LevelLoad>();
		static bool inFrame;
		static bool inEndOfFramePass;
		static int loadDepth;
		internal static int assetDepth;

		class DestroyEntry { public Object obj; public float time; }
		class LevelLoad { public string name; }

		const float Epsilon = 1e-5f;

		// ---- the frame ----

		public static void RunFrame() {
			inFrame = true;
			try {
				frameCount++;
				Time.Advance();
				FlushPending();
				StartPass();
				if (Time.timeScale > 0f) CallPass("FixedUpdate");
				if (Time.timeScale > 0f) Physics.Simulate(Time.fixedDeltaTime);
				MousePass();
				CallPass("Update");
				CoroutinePass(false);
				CallPass("LateUpdate");
				GuiPass();
				CoroutinePass(true);
				DestroyPass();
				LevelPass();
			} finally {
				Input.EndFrame();
				inFrame = false;
			}
		}

		/// <summary>Clears the whole world: objects (no callbacks), time, input, PlayerPrefs and Resources caches, GUI record, queues.</summary>
		public static void Reset() {
			foreach (GameObject go in gameObjects) go.m_Destroyed = true;
			foreach (Component c in components) c.m_Destroyed = true;
			foreach (ScriptableObject so in scriptableObjects) so.m_Destroyed = true;
			gameObjects.Clear(); components.Clear(); scriptableObjects.Clear();
			pending.Clear(); coroutines.Clear(); destroyQueue.Clear(); levelLoads.Clear();
			inFrame = false; inEndOfFramePass = false; loadDepth = 0; assetDepth = 0;
			mouseOver = null; mouseDownOn = null; elementOver = null; elementDownOn = null;
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ResetCache();
			Resources.ResetCache();
			Application.Reset();
			Random.Reset();
			GUI.drawn.Clear();
			Event.ClearPending();
			guiDepths.Clear();
			GUIUtility.ResetAll();
			Event.current = null;
		}

		/// <summary>Awake/OnEnable of what is added until the matching EndLoad wait, so that a builder can set fields first.</summary>
		public static void BeginLoad() { loadDepth++; }

		public static void EndLoad() {
			if (loadDepth > 0) loadDepth--;
			if (loadDepth == 0 && inFrame) FlushPending();
		}

		/// <summary>Builds a prefab: the objects made inside are assets (outside the scene, no lifecycle calls) until Instantiate copies them.</summary>
		public static GameObject BuildPrefab(Func<GameObject> builder) {
			assetDepth++;
			try { return builder(); } finally { assetDepth--; }
		}

		static bool Deferring { get { return !inFrame || loadDepth > 0; } }

		static void FlushPending() {
			while (pending.Count > 0) {
				Component[] list = pending.ToArray();
				pending.Clear();
				foreach (Component c in list) {
					c.m_AwakePending = false;
					if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Activate(c);
				}
			}
		}

		/// <summary>Outside play mode only [ExecuteInEditMode] scripts run, as in the editor.</summary>
		static bool Runs(Component c) {
			return Application.isPlaying || c.GetType().IsDefined(typeof(ExecuteInEditMode), true);
		}

		static void StartPass() {
			foreach (Component c in components.ToArray()) {
				if (!Runs(c) || c.m_Destroyed || !c.m_Awoken || c.m_Started || !IsEnabled(c) || !c.m_GameObject.activeInHierarchy) continue;
				c.m_Started = true;
				CallIfExists(c, "Start");
			}
		}

		static void CallPass(string method) {
			foreach (Component c in components.ToArray()) {
				if (!Runs(c) || c.m_Destroyed || !c.m_Started || !IsEnabled(c) || !c.m_GameObject.activeInHierarchy) continue;
				CallIfExists(c, method);
			}
		}

		static GameObject mouseOver, mouseDownOn, elementOver, elementDownOn;

		/// <summary>OnMouseDown/Up/UpAsButton/Drag/Enter/Over/Exit, as the engine sends them, to the collider under the mouse and,
		/// on their own, to the GUIElement under it (through a camera's GUILayer).</summary>
		static void MousePass() {
			if (!Application.isPlaying) return;
			Camera cam = Camera.main;
			GameObject hit = null, element = null;
			RaycastHit info;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, cam.farClipPlane, cam.cullingMask & cam.eventMask) && info.collider != null)
				hit = info.collider.gameObject;
			foreach (Camera c in Camera.allCameras) {
				GUILayer layer = c.GetComponent<GUILayer>();
				GUIElement guiElement = element == null && layer != null && layer.enabled ? layer.HitTest(Input.mousePosition) : null;
				if (guiElement != null) element = guiElement.gameObject;
			}
			MouseEvents(ref mouseOver, ref mouseDownOn, hit);
			MouseEvents(ref elementOver, ref elementDownOn, element);
		}

		static void MouseEvents(ref GameObject mouseOver, ref GameObject mouseDownOn, GameObject hit) {
			if (Input.GetMouseButtonDown(0)) {
				mouseDownOn = hit;
				if (hit != null) SendMessage(hit, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
			} else if (Input.GetMouseButtonUp(0)) {
				if (mouseDownOn != null) {
					if (hit == mouseDownOn) SendMessage(mouseDownOn, "OnMouseUpAsButton", null, false, SendMessageOptions.DontRequireReceiver);
					SendMessage(mouseDownOn, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
					mouseDownOn = null;
				}
			} else if (mouseDownOn != null && Input.GetMouseButton(0)) {
				SendMessage(mouseDownOn, "OnMouseDrag", null, false, SendMessageOptions.DontRequireReceiver);
			}
			if (hit != mouseOver) {
				if (mouseOver != null) SendMessage(mouseOver, "OnMouseExit", null, false, SendMessageOptions.DontRequireReceiver);
				if (hit != null) SendMessage(hit, "OnMouseEnter", null, false, SendMessageOptions.DontRequireReceiver);
			}
			if (hit != null) SendMessage(hit, "OnMouseOver", null, false, SendMessageOptions.DontRequireReceiver);
			mouseOver = hit;
		}

		/// <summary>Each input event, then a Repaint, each after a Layout event, as the engine sends them.</summary>
		static void GuiPass() {
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			foreach (Event e in Event.TakePending()) { GuiEvent(Event.Layout(mouse)); GuiEvent(e); }
			GuiEvent(Event.Layout(mouse));
			GuiEvent(Event.Repaint(mouse));
		}

		/// Each behaviour's GUI.depth as its last OnGUI left it (0 until then).
		static readonly Dictionary<Component, int> guiDepths = new Dictionary<Component, int>();

		/// OnGUI of each behaviour by its GUI.depth, as the engine orders them: the Repaint back to front (highest depth
		/// first, so the front-most is drawn last), input events front to back (lowest depth first, so the front-most
		/// can use the event before those behind it see it).
		static void GuiEvent(Event e) {
			Event.current = e;
			if (e.type == EventType.Repaint) GUI.drawn.Clear();
			List<Component> list = new List<Component>();
			foreach (Component c in components.ToArray()) {
				if (!(c is Behaviour) || !Runs(c) || c.m_Destroyed || !c.m_Started || !IsEnabled(c) || !c.m_GameObject.activeInHierarchy) continue;
				if (Methods(c.GetType(), "OnGUI").Length == 0) continue;
				list.Add(c);
			}
			int d;
			Func<Component, int> depthOf = c => guiDepths.TryGetValue(c, out d) ? d : 0;
			IEnumerable<Component> ordered = e.type == EventType.Repaint ? list.OrderByDescending(depthOf) : list.OrderBy(depthOf);
			foreach (Component c in ordered.ToArray()) {
				if (c.m_Destroyed || !IsEnabled(c) || !c.m_GameObject.activeInHierarchy) continue;
				GUIUtility.BeginGUI();
				GUI.depth = depthOf(c);
				GUILayoutUtility.s_Owner = c.GetInstanceID();
				CallIfExists(c, "OnGUI");
				guiDepths[c] = GUI.depth;
			}
		}

		static bool IsEnabled(Component c) {
			Behaviour b = c as Behaviour;
			return b == null || b.m_Enabled;
		}

		// ---- objects and lifecycle ----

		internal static void GameObjectCreated(GameObject go) {
			if (assetDepth > 0) { go.m_IsAsset = true; return; }
			gameObjects.Add(go);
			components.Add(go.m_Transform);
		}

		internal static Component AddComponent(GameObject go, Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.m_IsAsset) return c;
			components.Add(c);
			if (go.activeInHierarchy) {
				if (Deferring) AddPending(c);
				else Activate(c);
			}
			return c;
		}

		/// <summary>Registers a copied tree (see ObjectCloner) as scene objects and wakes it.</summary>
		internal static void RegisterTree(GameObject root) {
			RegisterTreeObjects(root);
			if (root.activeInHierarchy) ActivateTree(root);
		}

		static void RegisterTreeObjects(GameObject go) {
			go.m_IsAsset = false;
			gameObjects.Add(go);
			components.AddRange(go.m_Components);
			foreach (Transform child in go.m_Transform.m_Children) RegisterTreeObjects(child.m_GameObject);
		}

		internal static void ScriptableObjectCreated(ScriptableObject so) {
			scriptableObjects.Add(so);
			CallIfExists(so, "Awake");
			CallIfExists(so, "OnEnable");
		}

		static void AddPending(Component c) {
			if (c.m_AwakePending) return;
			c.m_AwakePending = true;
			pending.Add(c);
		}

		/// <summary>Awake (once) and OnEnable (when enabled) of a component on an active object.</summary>
		static void Activate(Component c) {
			if (!Runs(c)) return;
			if (!c.m_Awoken) {
				c.m_Awoken = true;
				CallIfExists(c, "Awake");
			}
			if (!c.m_Destroyed && IsEnabled(c) && !c.m_EnableCalled && c.m_GameObject.activeInHierarchy) {
				c.m_EnableCalled = true;
				CallIfExists(c, "OnEnable");
			}
		}

		internal static void SetActive(GameObject go, bool value) {
			if (go.m_ActiveSelf == value) return;
			bool before = go.activeInHierarchy;
			go.m_ActiveSelf = value;
			bool after = go.activeInHierarchy;
			if (before != after) HierarchyActiveChanged(go, after);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool nowActive) {
			if (go.m_IsAsset || go.m_Destroyed) return;
			if (nowActive) ActivateTree(go);
			else DeactivateTree(go);
		}

		static void ActivateTree(GameObject go) {
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_Destroyed || !go.activeInHierarchy) continue;
				if (Deferring) AddPending(c);
				else Activate(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
		}

		static void DeactivateTree(GameObject go) {
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_EnableCalled) {
					c.m_EnableCalled = false;
					CallIfExists(c, "OnDisable");
				}
				if (c is MonoBehaviour) StopAllCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
		}

		internal static void EnabledChanged(Behaviour b) {
			GameObject go = b.m_GameObject;
			if (b.m_Destroyed || go == null || go.m_IsAsset || !go.activeInHierarchy) return;
			if (b.m_Enabled) {
				if (!b.m_Awoken) {
					if (Deferring) AddPending(b);
					else Activate(b);
				} else if (!b.m_EnableCalled) {
					b.m_EnableCalled = true;
					CallIfExists(b, "OnEnable");
				}
			} else if (b.m_EnableCalled) {
				b.m_EnableCalled = false;
				CallIfExists(b, "OnDisable");
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t) {
			if (Object.IsNull(obj)) return;
			destroyQueue.Add(new DestroyEntry { obj = obj, time = Time.time + t });
		}

		static void DestroyPass() {
			foreach (DestroyEntry e in destroyQueue.ToArray()) {
				if (Time.time + Epsilon < e.time) continue;
				destroyQueue.Remove(e);
				DestroyNow(e.obj);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (Object.IsNull(obj)) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Destroying the transform component of " + obj.name + " is not allowed.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else {
				if (obj is ScriptableObject) {
					CallIfExists(obj, "OnDisable");
					CallIfExists(obj, "OnDestroy");
					scriptableObjects.Remove((ScriptableObject)obj);
				}
				obj.m_Destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go) {
			DestroyCallbacks(go);
			if (go.m_Destroyed) return;
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(go.m_Transform);
			MarkDestroyed(go);
			gameObjects.RemoveAll(g => g.m_Destroyed);
			components.RemoveAll(c => c.m_Destroyed);
		}

		static void DestroyCallbacks(GameObject go) {
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed) DestroyCallbacks(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyCallbacks(child.m_GameObject);
		}

		static void DestroyCallbacks(Component c) {
			if (c.m_EnableCalled) {
				c.m_EnableCalled = false;
				CallIfExists(c, "OnDisable");
			}
			if (c.m_Awoken) CallIfExists(c, "OnDestroy");
		}

		static void MarkDestroyed(GameObject go) {
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
		}

		static void DestroyComponent(Component c) {
			DestroyCallbacks(c);
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
			components.Remove(c);
		}

		// ---- levels ----

		internal static void QueueLevelLoad(string name) {
			levelLoads.Add(new LevelLoad { name = name });
			if (!inFrame) LevelPass();
		}

		static void LevelPass() {
			while (levelLoads.Count > 0) {
				LevelLoad load = levelLoads[0];
				levelLoads.RemoveAt(0);
				GameObject root;
				BeginLoad();
				try {
					root = PrefabRegistry.Build(load.name);
				} finally {
					EndLoad();
				}
				if (root == null)
					Debug.LogError("Level '" + load.name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			}
		}

		// ---- search ----

		internal static List<Object> FindObjectsOfType(Type type) {
			List<Object> r = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in gameObjects) if (!go.m_Destroyed && go.activeInHierarchy) r.Add(go);
			if (type.IsAssignableFrom(typeof(Component)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
				foreach (Component c in components) if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) r.Add(c);
			if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
				foreach (ScriptableObject so in scriptableObjects) if (!so.m_Destroyed && type.IsInstanceOfType(so)) r.Add(so);
			return r;
		}

		// ---- calling script methods by name ----

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>Instance methods with the name, most derived first, whatever their visibility.</summary>
		static MethodInfo[] Methods(Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return byName[name] = list.ToArray();
		}

		static bool Accepts(ParameterInfo p, object value) {
			Type t = p.ParameterType;
			if (value == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(value);
		}

		/// <summary>The method a message with (or without) the value calls: one that takes the value, else one with no parameters,
		/// else one with one parameter (it gets null / the value converted).</summary>
		internal static MethodInfo FindMessageMethod(Type type, string name, object value, bool hasValue) {
			MethodInfo[] ms = Methods(type, name);
			if (ms.Length == 0) return null;
			if (hasValue) foreach (MethodInfo m in ms) { ParameterInfo[] ps = m.GetParameters(); if (ps.Length == 1 && Accepts(ps[0], value)) return m; }
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			return ms[0];
		}

		internal static object[] MessageArgs(MethodInfo m, object value, bool hasValue) {
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type t = ps[0].ParameterType;
			if (value == null) return new object[] { t.IsValueType ? Activator.CreateInstance(t) : null };
			if (t.IsEnum && value is string) return new object[] { Enum.Parse(t, (string)value, true) };
			// a lone value for a params array comes as its one item, as C# passes it
			if (!t.IsInstanceOfType(value) && t.IsArray && ps[0].IsDefined(typeof(ParamArrayAttribute), false) && t.GetElementType().IsInstanceOfType(value)) {
				Array items = Array.CreateInstance(t.GetElementType(), 1);
				items.SetValue(value, 0);
				return new object[] { items };
			}
			if (!t.IsInstanceOfType(value) && value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) {
				try { value = Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture); } catch (Exception) { }
			}
			return new object[] { value };
		}

		internal static void ReportException(Exception ex) {
			if (throwExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
			Debug.LogException(ex);
		}

		/// <summary>Calls the method (a coroutine when it returns an IEnumerator on a MonoBehaviour); exceptions are logged.</summary>
		static object Call(Object target, MethodInfo m, object[] args) {
			object r = null;
			try {
				r = m.Invoke(target, args);
			} catch (TargetInvocationException ex) {
				ReportException(ex.InnerException ?? ex);
				return null;
			} catch (ArgumentException ex) {
				Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + ex.Message);
				return null;
			}
			IEnumerator routine = r as IEnumerator;
			if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine, m.Name);
			return r;
		}

		/// <summary>Calls the named method with the arguments if the object has one that takes as many (or none).</summary>
		internal static bool CallIfExists(Object target, string name, params object[] args) {
			MethodInfo[] ms = Methods(target.GetType(), name);
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == args.Length) { Call(target, m, args.Length == 0 ? null : args); return true; }
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0) { Call(target, m, null); return true; }
			return false;
		}

		/// <summary>Calls the named method on every component of every active object (OnApplicationQuit), the newest first:
		/// a scene loaded into another hears it before the one that loaded it (and may clear it in its own call).</summary>
		internal static void CallOnAll(string name, params object[] args) {
			Component[] list = components.ToArray();
			for (int i = list.Length - 1; i >= 0; i--)
				if (!list[i].m_Destroyed && list[i].m_GameObject.activeInHierarchy) CallIfExists(list[i], name, args);
		}

		// ---- messages ----

		static bool SendTo(GameObject go, string methodName, object value, bool hasValue) {
			bool found = false;
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_Destroyed) continue;
				MethodInfo m = FindMessageMethod(c.GetType(), methodName, value, hasValue);
				if (m == null) continue;
				found = true;
				Call(c, m, MessageArgs(m, value, hasValue));
			}
			return found;
		}

		static void NoReceiver(string methodName, GameObject go) {
			Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.m_Name + ")");
		}

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options) {
			if (go.m_Destroyed) return;
			if (!SendTo(go, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName, go);
		}

		internal static void BroadcastMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options) {
			if (go.m_Destroyed) return;
			if (!Broadcast(go, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName, go);
		}

		static bool Broadcast(GameObject go, string methodName, object value, bool hasValue) {
			bool found = SendTo(go, methodName, value, hasValue);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (!child.m_Destroyed && child.m_GameObject.m_ActiveSelf) found |= Broadcast(child.m_GameObject, methodName, value, hasValue);
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: the routine is null!");
				return null;
			}
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			StepOnly(co);
			if (!co.done) return;
			// a coroutine that waited for this one goes on at once
			foreach (Coroutine parent in coroutines.ToArray())
				if (!parent.done && ReferenceEquals(parent.waitCoroutine, co) && !parent.owner.m_Destroyed) Step(parent);
		}

		static void StepOnly(Coroutine co) {
			while (!co.done) {
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception ex) {
					co.done = true;
					ReportException(ex);
					return;
				}
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				co.resumeFrame = frameCount + 1;
				co.resumeTime = 0f;
				co.endOfFrame = false;
				co.waitCoroutine = null;
				co.waitDone = null;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine) { co.waitCoroutine = (Coroutine)y; co.resumeFrame = 0; }
				else if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.resumeFrame = inEndOfFramePass ? frameCount + 1 : frameCount; }
				else if (y != null && IsDoneProperty(y.GetType()) != null) { co.waitDone = y; co.resumeFrame = 0; }
				return;
			}
		}

		static Dictionary<Type, PropertyInfo> isDoneCache = new Dictionary<Type, PropertyInfo>();

		static PropertyInfo IsDoneProperty(Type t) {
			PropertyInfo p;
			if (!isDoneCache.TryGetValue(t, out p)) {
				p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType != typeof(bool)) p = null;
				isDoneCache[t] = p;
			}
			return p;
		}

		static void CoroutinePass(bool endOfFrame) {
			inEndOfFramePass = endOfFrame;
			try {
				foreach (Coroutine co in coroutines.ToArray()) {
					if (co.done) continue;
					if (co.owner.m_Destroyed) { co.done = true; continue; }
					if (co.endOfFrame != endOfFrame || frameCount < co.resumeFrame) continue;
					if (co.resumeTime > 0f && Time.time + Epsilon < co.resumeTime) continue;
					if (co.waitCoroutine != null && !co.waitCoroutine.done) continue;
					if (co.waitDone != null && !(bool)IsDoneProperty(co.waitDone.GetType()).GetValue(co.waitDone, null)) continue;
					Step(co);
				}
				coroutines.RemoveAll(c => c.done);
			} finally {
				inEndOfFramePass = false;
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner) {
			foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
		}
	}
}
