// Stands in for the Unity engine's UnityEngine.Events namespace, which the files import (UnityAction: the engine's
// plain callback type).
namespace UnityEngine.Events {
	public delegate void UnityAction();
}
