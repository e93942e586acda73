// Stand-in for UnityEngine's rendering types: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh,
// Material, Shader, GL, Gizmos, Graphics, QualitySettings, RenderSettings, Light and their enums. Nothing is drawn:
// they keep their values; a renderer's bounds come from its mesh and transform.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public class Renderer : Component {
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
		public bool useLightProbes;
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

		/// Seen by a camera: with nothing rendered, an enabled renderer on an active object counts as visible.
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
		public Bounds localBounds;

		internal override Mesh DrawnMesh { get { return sharedMesh; } }

		public void BakeMesh(Mesh mesh) {
			if (mesh != null && sharedMesh != null) mesh.CopyFrom(sharedMesh);
		}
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

		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(_tangents); } set { _tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }

		public Color32[] colors32 {
			get {
				Color32[] r = new Color32[_colors.Length];
				for (int i = 0; i < r.Length; i++) r[i] = _colors[i];
				return r;
			}
			set {
				_colors = new Color[value != null ? value.Length : 0];
				for (int i = 0; i < _colors.Length; i++) _colors[i] = value[i];
			}
		}

		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public int[] GetIndices(int submesh) { return triangles; }

		public int vertexCount { get { return _vertices.Length; } }

		public void RecalculateBounds() {
			if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) {
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// Vertex normals as the normalized sum of the normals of the triangles that share each vertex.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}

		public void Optimize() { }
		public void MarkDynamic() { }

		public void Clear() { Clear(true); }

		public void Clear(bool keepVertexLayout) {
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_tangents = new Vector4[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_colors = new Color[0];
			_triangles = new int[0];
			bounds = new Bounds(Vector3.zero, Vector3.zero);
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
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public int maximumLOD = -1;
		public static int globalMaximumLOD = -1;
		public int renderQueue = 2000;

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

		public bool isSupported { get { return true; } }

		public static int PropertyToID(string name) {
			int id;
			if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
			return id;
		}

		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globals[propertyName] = mat; }
		public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }
		public static void SetGlobalInt(string propertyName, int value) { globals[propertyName] = (float)value; }
		public static void SetGlobalColor(string propertyName, Color color) { globals[propertyName] = color; }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { globals[propertyName] = vec; }
		public static void SetGlobalTexture(string propertyName, Texture tex) { globals[propertyName] = tex; }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
		public static void WarmupAllShaders() { }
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
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public int passCount { get { return 1; } }

		public bool HasProperty(string propertyName) {
			return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || vectors.ContainsKey(propertyName)
				|| textures.ContainsKey(propertyName) || matrices.ContainsKey(propertyName);
		}

		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }

		public Color GetColor(string propertyName) {
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return c;
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return new Color(v.x, v.y, v.z, v.w);
			return new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; vectors.Remove(propertyName); }

		public Vector4 GetVector(string propertyName) {
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return v;
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return new Vector4(c.r, c.g, c.b, c.a);
			return Vector4.zero;
		}

		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; colors.Remove(propertyName); }

		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		public Matrix4x4 GetMatrix(string propertyName) { Matrix4x4 m; return matrices.TryGetValue(propertyName, out m) ? m : new Matrix4x4(); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }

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

		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	/// Immediate-mode drawing: nothing is drawn here.
	public static class GL {
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;

		public static bool wireframe;
		public static Matrix4x4 modelview = Matrix4x4.identity;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void TexCoord(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void TexCoord3(float x, float y, float z) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void LoadIdentity() { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void Viewport(Rect pixelRect) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
		public static void InvalidateState() { }
		public static void IssuePluginEvent(int eventID) { }
	}

	/// Editor scene-view drawing: nothing is drawn here.
	public static class Gizmos {
		public static Color color = UnityEngine.Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture, Material mat) { }
	}

	/// Drawing and copying between textures on the graphics card: nothing is drawn here.
	public static class Graphics {
		public static RenderTexture activeColorBuffer { get { return RenderTexture.active; } }

		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
	}

	/// The quality levels and their settings: values kept.
	public static class QualitySettings {
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 5;

		public static int antiAliasing;
		public static float shadowDistance = 150f;
		public static int shadowCascades = 4;
		public static ShadowProjection shadowProjection = ShadowProjection.StableFit;
		public static int pixelLightCount = 4;
		public static int vSyncCount = 1;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		public static float lodBias = 2f;
		public static int maximumLODLevel;
		public static int particleRaycastBudget = 4096;
		public static bool softVegetation = true;
		public static int maxQueuedFrames = 2;
		public static bool realtimeReflectionProbes = true;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = Math.Max(0, Math.Min(names.Length - 1, index));
		}

		public static void IncreaseLevel() { IncreaseLevel(false); }
		public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level + 1); }
		public static void DecreaseLevel() { DecreaseLevel(false); }
		public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level - 1); }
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
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
		public static float flareFadeSpeed = 3f;
		public static float ambientIntensity = 1f;
	}

	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
		public Texture cookie;
		public LightRenderMode renderMode;
		public int cullingMask = -1;
	}
}
