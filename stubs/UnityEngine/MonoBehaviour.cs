// Stands in for the Unity engine's MonoBehaviour: the base of scripts; coroutines, print. The engine calls its
// lifecycle methods (Awake, Start, Update, ...) by name, see EngineLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = EngineLoop.FindMessageMethod(GetType(), methodName, null, false);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r;
			try {
				r = m.Invoke(this, EngineLoop.MessageArgs(m, null, false));
			} catch (TargetInvocationException ex) {
				EngineLoop.ReportException(ex.InnerException ?? ex);
				return null;
			}
			return EngineLoop.StartCoroutine(this, r as IEnumerator, methodName);
		}

		public void StopAllCoroutines() { EngineLoop.StopAllCoroutines(this); }
	}
}
