// Stand-in for Boo.Lang.Runtime.RuntimeServices from the Boo runtime library (Boo.Lang.dll): the dynamic helpers
// that UnityScript-compiled code calls for array growth, casts and truthiness.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// Concatenates the arrays into a new array of the element type (null arrays count as empty).
		public static Array AddArrays(Type elementType, params Array[] arrays) {
			int length = 0;
			foreach (Array a in arrays) if (a != null) length += a.Length;
			Array result = Array.CreateInstance(elementType, length);
			int at = 0;
			foreach (Array a in arrays) {
				if (a == null) continue;
				Array.Copy(a, 0, result, at, a.Length);
				at += a.Length;
			}
			return result;
		}

		/// Converts a value to the type: itself when it already is one, numeric conversion, or a user-defined conversion.
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType.IsEnum && IsNumeric(value)) return Enum.ToObject(toType, value);
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal) || toType == typeof(string)))
				return Convert.ChangeType(value, toType, System.Globalization.CultureInfo.InvariantCulture);
			MethodInfo conversion = FindConversion(toType, value.GetType(), toType) ?? FindConversion(value.GetType(), value.GetType(), toType);
			if (conversion != null) return conversion.Invoke(null, new object[] { value });
			throw new InvalidCastException("Cannot cast from '" + value.GetType() + "' to '" + toType + "'.");
		}

		static MethodInfo FindConversion(Type on, Type from, Type to) {
			foreach (MethodInfo m in on.GetMethods(BindingFlags.Public | BindingFlags.Static)) {
				if (m.Name != "op_Implicit" && m.Name != "op_Explicit") continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType)) return m;
			}
			return null;
		}

		static bool IsNumeric(object o) {
			if (o == null) return false;
			switch (Type.GetTypeCode(o.GetType())) {
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32:
				case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double:
				case TypeCode.Decimal: case TypeCode.Char:
					return !(o is Enum);
			}
			return false;
		}

		/// UnityScript truthiness: null, false, zero, the empty string and a destroyed engine object are false.
		public static bool ToBool(object value) {
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length > 0;
			if (value is UnityEngine.Object) return (UnityEngine.Object)value != null;
			if (IsNumeric(value)) return Convert.ToDouble(value) != 0;
			return true;
		}

		public static bool UnboxBoolean(object value) {
			return value is bool ? (bool)value : Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static float UnboxSingle(object value) {
			return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
