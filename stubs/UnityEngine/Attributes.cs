// Stands in for the Unity engine's script attributes (inspector and editor hints; they change nothing at run time).
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute {
	}

	public sealed class RangeAttribute : PropertyAttribute {
		/// <summary>
		/// This stub drops the limits, whereas Unity keeps them in the attribute's public min and
		/// max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute {
		public SpaceAttribute() { }
		public SpaceAttribute(float height) { }
	}

	public class TooltipAttribute : PropertyAttribute {
		public TooltipAttribute(string tooltip) { }
	}
}
