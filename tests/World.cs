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
						if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
				}
			} else {
				foreach (var s in statics) s.Key.SetValue(null, s.Value);
			}
			EngineLoop.Reset();
			EngineLoop.throwExceptions = true;
			string data = Path.Combine(Path.GetTempPath(), "renderplayer-tests", Guid.NewGuid().ToString("N"));
			var options = Host.HostOptions.Parse(new[] { "--data", data });
			options.mode = mode;
			Host.Scenes.Setup(options);
			return options;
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
