// Stands in for the Unity engine's Coroutine: a running IEnumerator (with the enumerators it yielded) owned by a MonoBehaviour.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		// what the coroutine waits for
		internal int resumeFrame;
		internal float resumeTime;
		internal bool endOfFrame;
		internal Coroutine waitCoroutine;
		internal object waitDone;

		internal Coroutine() { }
	}
}
