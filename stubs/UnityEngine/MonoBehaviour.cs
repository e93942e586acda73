// Stands in for the Unity engine's MonoBehaviour: the base of scripts; coroutines, Invoke, print. The engine calls its
// lifecycle methods (Awake, Start, Update, ...) by name, see EngineLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

		Coroutine StartCoroutine(string methodName, object value, bool hasValue) {
			MethodInfo m = EngineLoop.FindMessageMethod(GetType(), methodName, value, hasValue);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r;
			try {
				r = m.Invoke(this, EngineLoop.MessageArgs(m, value, hasValue));
			} catch (TargetInvocationException ex) {
				EngineLoop.ReportException(ex.InnerException ?? ex);
				return null;
			}
			return EngineLoop.StartCoroutine(this, r as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, methodName, null, null); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { EngineLoop.StopAllCoroutines(this); }

		// ---- invokes ----

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
	}
}
