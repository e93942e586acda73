// Stand-in for UnityEngine's rendering types: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh,
// Material, Shader, GL, Gizmos, Graphics, QualitySettings, RenderSettings and their enums. Nothing is drawn:
// they keep their values; a renderer's bounds come from its mesh and transform.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public class Renderer : Component {
		public bool enabled = true;
		Material[] shared = new Material[0];
		bool instanced;

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
				instanced = false;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])shared.Clone(); }
			set {
				shared = value != null ? (Material[])value.Clone() : new Material[0];
				instanced = false;
			}
		}

		/// The renderer's own materials: the first use replaces the shared ones with copies, as the engine does.
		void Instance() {
			if (instanced) return;
			for (int i = 0; i < shared.Length; i++) {
				if (shared[i] == null) continue;
				Material copy = new Material(shared[i]);
				copy.name = shared[i].name + " (Instance)";
				shared[i] = copy;
			}
			instanced = true;
		}

		public Material material {
			get {
				Instance();
				return shared.Length > 0 ? shared[0] : null;
			}
			set { sharedMaterial = value; instanced = true; }
		}

		public Material[] materials {
			get {
				Instance();
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; instanced = true; }
		}

		/// The mesh the renderer draws (MeshFilter's, or a skinned mesh).
		internal virtual Mesh DrawnMesh {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null ? f.sharedMesh : null;
			}
		}

		/// The world-space box around the drawn mesh (a unit box around the object when it has none).
		public Bounds bounds {
			get {
				Mesh m = DrawnMesh;
				if (m != null) {
					Bounds b = m.bounds;
					return Collider.WorldBox(transform, b.center, b.size);
				}
				return Collider.WorldBox(transform, Vector3.zero, Vector3.one);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;

		internal override Mesh DrawnMesh { get { return sharedMesh; } }
	}

	public class MeshFilter : Component {
		Mesh _shared, _instance;

		public Mesh sharedMesh {
			get { return _shared; }
			set { _shared = value; _instance = null; }
		}

		/// The filter's own mesh: the first use replaces the shared mesh with a copy, as the engine does.
		public Mesh mesh {
			get {
				if (_instance == null && _shared != null) {
					Mesh copy = new Mesh();
					copy.CopyFrom(_shared);
					copy.name = _shared.name + " Instance";
					_shared = _instance = copy;
				} else if (_shared == null) {
					_shared = _instance = new Mesh();
				}
				return _instance;
			}
			set { _shared = _instance = value; }
		}
	}

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector4[] _tangents = new Vector4[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];
		public Bounds bounds;
		public int subMeshCount = 1;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

		/// Setting the vertices also recalculates the bounds, as in the engine.
		public Vector3[] vertices {
			get { return Copy(_vertices); }
			set { _vertices = Copy(value); RecalculateBounds(); }
		}

		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }

		public void RecalculateBounds() {
			if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) {
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		internal void CopyFrom(Mesh m) {
			_vertices = Copy(m._vertices);
			_normals = Copy(m._normals);
			_tangents = Copy(m._tangents);
			_uv = Copy(m._uv);
			_uv2 = Copy(m._uv2);
			_colors = Copy(m._colors);
			_triangles = Copy(m._triangles);
			bounds = m.bounds;
			subMeshCount = m.subMeshCount;
		}
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		/// The shader of that name (one object per name).
		public static Shader Find(string name) {
			if (name == null) return null;
			Shader s;
			if (!byName.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				byName[name] = s;
			}
			return s;
		}

		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globals[propertyName] = mat; }
	}

	/// A material: a shader and a dictionary of named properties.
	public class Material : Object {
		public Shader shader;
		public int renderQueue = -1;
		public string[] shaderKeywords = new string[0];
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

		/// A material of the shader, its colour white (the shaders' default).
		public Material(Shader shader) {
			this.shader = shader;
			if (shader != null) name = shader.name;
			colors["_Color"] = new Color(1f, 1f, 1f, 1f);
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
			renderQueue = source.renderQueue;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
		}

		/// A material from shader source text: the shader is named by the text's `Shader "name"`.
		public Material(string contents) {
			string shaderName = contents ?? "";
			int q = shaderName.IndexOf('"');
			if (q >= 0) {
				int e = shaderName.IndexOf('"', q + 1);
				if (e > q) shaderName = shaderName.Substring(q + 1, e - q - 1);
			}
			shader = Shader.Find(shaderName);
			name = shaderName;
			colors["_Color"] = new Color(1f, 1f, 1f, 1f);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public int passCount { get { return 1; } }

		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public Color GetColor(string propertyName) {
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return c;
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return new Color(v.x, v.y, v.z, v.w);
			return new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; vectors.Remove(propertyName); }

		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		/// Activates a pass for drawing with GL: nothing is drawn, so the pass is always there.
		public bool SetPass(int pass) { return pass >= 0 && pass < passCount; }

		public void CopyPropertiesFromMaterial(Material mat) {
			floats = new Dictionary<string, float>(mat.floats);
			colors = new Dictionary<string, Color>(mat.colors);
			vectors = new Dictionary<string, Vector4>(mat.vectors);
			textures = new Dictionary<string, Texture>(mat.textures);
			offsets = new Dictionary<string, Vector2>(mat.offsets);
			scales = new Dictionary<string, Vector2>(mat.scales);
			matrices = new Dictionary<string, Matrix4x4>(mat.matrices);
		}
	}

	/// Immediate-mode drawing: nothing is drawn here.
	public static class GL {
		public const int QUADS = 7;
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	/// Editor scene-view drawing: nothing is drawn here.
	public static class Gizmos {
		public static Color color = UnityEngine.Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	/// Drawing and copying between textures on the graphics card: nothing is drawn here.
	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
	}

	/// The quality levels and their settings: values kept.
	public static class QualitySettings {
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 5;

		public static int antiAliasing;
		public static float shadowDistance = 150f;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) {
			level = Math.Max(0, Math.Min(names.Length - 1, index));
		}
	}

	/// The scene's render settings: values kept.
	public static class RenderSettings {
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}
}
