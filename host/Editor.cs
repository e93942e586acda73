// The engine's editor: its edit mode (--edit), in which the scene is opened and only [ExecuteInEditMode] scripts run, and
// its inspector (`set`), which shows a component's field or sets it, as an editor tool's one-shot flags are ticked.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host {

	public static class Editor {

		/// <summary>The editor opens the scene: Application.isPlaying is false; its project's folder is the data folder (the working
		/// folder, where tools write their relative paths) and its Assets folder (Application.dataPath) holds HtmlData/data.</summary>
		public static void Open(HostOptions o) {
			Application.isPlaying = false;
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "HtmlData", "data"));
			Directory.SetCurrentDirectory(o.dataDir);
		}

		/// <summary>`set OBJECT COMPONENT FIELD [VALUE]`: the object by GameObject.Find path, the component by type name, the field by a
		/// dotted path (`editor.update`, `gameData.0.update`); without a value it prints the field. A set writes the component back as the
		/// inspector does, through the serializer (which keeps no null serializable class), and the next frame runs.</summary>
		public static void Set(string rest) {
			string[] words = rest.Split(new[] { ' ' }, 4);
			GameObject go = GameObject.Find(words[0]);
			if (go == null) { Console.WriteLine("! no object " + words[0]); return; }
			Component component = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == words[1]);
			if (component == null) { Console.WriteLine("! no component " + words[1] + " on " + words[0]); return; }
			string[] path = words[2].Split('.');
			if (words.Length < 4) {
				object value = component;
				foreach (string name in path) value = value is IList list ? list[int.Parse(name)] : Field(value, name).GetValue(value);
				Console.WriteLine(words[2] + " = " + Show(value, 4));
				return;
			}
			Serialize(component, 7);
			Put(component, path, 0, words[3]);
			Program.Frames(1);
		}

		static object Put(object target, string[] path, int i, string value) {
			bool last = i == path.Length - 1;
			if (target is Array array) {
				int n = int.Parse(path[i]);
				array.SetValue(last ? Value(value, array.GetType().GetElementType()) : Put(array.GetValue(n), path, i + 1, value), n);
				return target;
			}
			FieldInfo f = Field(target, path[i]);
			f.SetValue(target, last ? Value(value, f.FieldType) : Put(f.GetValue(target), path, i + 1, value));
			return target;
		}

		static FieldInfo Field(object target, string name) {
			FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null) throw new ArgumentException("no field " + name + " in " + target.GetType().Name);
			return f;
		}

		static object Value(string text, Type type) {
			return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The serializer's part: a serialized field or array slot of a serializable class of the project's that is null gets a
		/// new instance, down to the serializer's depth.</summary>
		static void Serialize(object o, int depth) {
			if (o == null || depth == 0) return;
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.IsNotSerialized) continue;
				Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!t.IsClass || !t.IsSerializable || t.Assembly != typeof(ChemGame).Assembly || typeof(UnityEngine.Object).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
				if (!f.FieldType.IsArray) {
					if (f.GetValue(o) == null) f.SetValue(o, Activator.CreateInstance(t));
					Serialize(f.GetValue(o), depth - 1);
					continue;
				}
				var slots = (Array)f.GetValue(o);
				for (int i = 0; slots != null && i < slots.Length; i++) {
					if (slots.GetValue(i) == null) slots.SetValue(Activator.CreateInstance(t), i);
					Serialize(slots.GetValue(i), depth - 1);
				}
			}
		}

		/// <summary>A value as the inspector shows it: an object by its name, a list's items, a serializable class's fields.</summary>
		static string Show(object v, int depth) {
			if (v is UnityEngine.Object o) return o ? o.name : "None";
			if (v == null) return "null";
			if (v is string || v.GetType().IsValueType) return Convert.ToString(v, CultureInfo.InvariantCulture);
			if (depth == 0) return "...";
			if (v is IEnumerable items) return "[" + string.Join(", ", items.Cast<object>().Select(x => Show(x, depth - 1))) + "]";
			return "{" + string.Join(", ", v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + ": " + Show(f.GetValue(v), depth - 1))) + "}";
		}
	}
}
