// Test helpers: a fresh engine world for each test, with the program's static state as it was at start; the host page's
// calls recorded; the sample project's service scene started as the host builds it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {

	public static class World {

		private static List<KeyValuePair<FieldInfo, object>> statics;

		public static string Server { get { return Host.HostOptions.FindServer(); } }

		public static string Sample { get { return Path.Combine(Server, "projects", "sample"); } }

		/// <summary>Clears the engine's world and puts every static field of the program back to its start value.</summary>
		public static Host.HostOptions Fresh(string mode = null, bool edit = false) {
			if (statics == null) {
				statics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type t in typeof(kService).Assembly.GetTypes()) {
					if (t.ContainsGenericParameters) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				}
			} else {
				foreach (var s in statics) s.Key.SetValue(null, Copy(s.Value));
			}
			EngineLoop.Reset();
			EngineLoop.throwExceptions = true;
			string data = Path.Combine(Path.GetTempPath(), "renderplayer-tests", Guid.NewGuid().ToString("N"));
			var options = Host.HostOptions.Parse(new[] { "--data", data });
			options.mode = mode;
			options.edit = edit;
			Host.Scenes.Setup(options);
			return options;
		}

		/// <summary>Arrays and collections come back as new copies of their start contents, so no test sees another's items.</summary>
		private static object Copy(object value) {
			if (value is Array array) return array.Clone();
			if ((value is System.Collections.IDictionary || value is System.Collections.IList) && value.GetType().GetConstructor(Type.EmptyTypes) != null) {
				object copy = Activator.CreateInstance(value.GetType());
				if (value is System.Collections.IDictionary d) foreach (System.Collections.DictionaryEntry e in d) ((System.Collections.IDictionary)copy).Add(e.Key, e.Value);
				else foreach (object item in (System.Collections.IList)value) ((System.Collections.IList)copy).Add(item);
				return copy;
			}
			return value;
		}

		/// <summary>Records the names of the host page's calls from now on.</summary>
		public static List<string> Calls() {
			var calls = new List<string>();
			var page = Application.externalCallReceiver;
			Application.externalCallReceiver = (name, args) => { calls.Add(name); page(name, args); };
			return calls;
		}

		/// <summary>Records the host page's calls as the host prints them: "OnReady()", "OnOpen3DMessage(sample)".</summary>
		public static List<string> Record() {
			var calls = new List<string>();
			var page = Application.externalCallReceiver;
			Application.externalCallReceiver = (name, args) => {
				calls.Add(name + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
				page(name, args);
			};
			return calls;
		}

		/// <summary>Starts the service scene on a project folder and runs it until the host page hears OnReady and the
		/// loader camera has faded back; before adds to the scene first, as a project's scene holds more. Returns the calls' names.</summary>
		public static List<string> Start(string project, Action<GameObject> before = null) {
			var calls = Calls();
			var service = Host.Scenes.BuildService(project);
			if (before != null) before(service.gameObject);
			Until(() => calls.Contains("OnReady"));
			Until(() => k.cameraManager.GetCurrentTransition() == null && k.cameraManager.GetCurrentCamera().name != kConstants.LOADER_CAMERA_OBJECT);
			return calls;
		}

		/// <summary>The sample project (or another of the server's projects) started alone in a fresh world, as the host's --service
		/// runs it, and settled.</summary>
		public static kService Ready(Action<GameObject> before = null, string project = "sample") {
			Fresh();
			Start(Path.Combine(Server, "projects", project), before);
			Frames(5);
			return k.service;
		}

		/// <summary>A project's scene opened in the editor (--edit) in a fresh world, by its folder under the server's projects
		/// ("abc", "MOZ/tool/3dmenu"), and one frame run.</summary>
		public static void Edit(string project) {
			Fresh(edit: true);
			Host.Scenes.BuildService(Path.Combine(Server, "projects", project));
			Frames(1);
		}

		/// <summary>Adds a camera object under MAIN_CAMERA, looking at the scene's target, to the end of the manager's list.</summary>
		public static T AddCamera<T>(GameObject root, string name, Vector3 position) where T : kCameraControl {
			GameObject cams = root.transform.Find(kConstants.MAIN_CAMERA).gameObject;
			GameObject go = new GameObject(name);
			go.transform.parent = cams.transform;
			go.transform.position = position;
			go.AddComponent<Camera>();
			go.AddComponent<GUILayer>();
			T camera = go.AddComponent<T>();
			camera.target = root.transform.Find("Target");
			var manager = cams.GetComponent<kCameraManager>();
			var list = new List<kCameraControl>(manager.cameras) { camera };
			manager.cameras = list.ToArray();
			return camera;
		}

		public static void Frames(int n) { Host.Program.Frames(n); }

		/// <summary>Runs frames until the condition holds; fails after the given number.</summary>
		public static void Until(Func<bool> condition, int max = 600) {
			for (int i = 0; i < max; i++) {
				if (condition()) return;
				EngineLoop.RunFrame();
			}
			Assert.True(condition(), "condition not reached in " + max + " frames");
		}

		/// <summary>The texts drawn in the last frame.</summary>
		public static string Screen() { return Host.Program.Screen(); }

		public static void Click(string text) { Host.Program.Run("click " + text); }
	}
}
