// Part of the UnityEngine stand-in (no engine counterpart): prefabs and scenes can't be deserialized here, so the
// host registers a builder under each prefab's (or level's) name. Build makes a fresh GameObject tree in the scene
// (levels); asset bundles and Resources get the prefab as an asset (outside the scene, EngineLoop.BuildPrefab)
// that Instantiate copies into the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class PrefabRegistry {
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);

		/// Registers (or replaces) the builder of a prefab; the builder makes a fresh GameObject tree each call.
		public static void Register(string name, Func<GameObject> builder) { builders[name] = builder; }

		/// A fresh tree from the prefab's builder, in the scene; null when no builder has that name.
		public static GameObject Build(string name) {
			Func<GameObject> builder;
			if (name == null || !builders.TryGetValue(name, out builder)) return null;
			return builder();
		}

		/// The prefab as an asset (outside the scene, no lifecycle calls until Instantiate copies it), named as the
		/// engine names a prefab: after the last part of its path.
		internal static GameObject BuildAsset(string name) {
			Func<GameObject> builder;
			if (name == null || !builders.TryGetValue(name, out builder)) return null;
			GameObject go = EngineLoop.BuildPrefab(builder);
			if (go != null) go.name = name.Substring(name.LastIndexOf('/') + 1);
			return go;
		}
	}
}
