// Stands in for the Unity engine's ScriptableObject: a data object outside the scene (CreateInstance calls its Awake and OnEnable).
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineLoop.ScriptableObjectCreated(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
