// Stands in for the Unity engine's UnityEngine.Scripting namespace (PreserveAttribute: keeps code from being stripped).
using System;

namespace UnityEngine.Scripting {
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	public class PreserveAttribute : Attribute {
	}
}
