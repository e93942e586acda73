// Test helper: a fresh engine world for each test, with the program's static state as it was at start.
using System;
using System.Collections.Generic;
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

		/// <summary>Clears the engine's world and puts every static field of the program back to its start value.</summary>
		public static Host.HostOptions Fresh(string mode = null) {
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
