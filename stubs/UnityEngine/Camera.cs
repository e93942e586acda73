// Stand-in for UnityEngine.Camera with CameraClearFlags and RenderingPath. Nothing is rendered:
// the camera keeps its settings and does the real projection math (screen, viewport and world points and rays)
// from its transform, field of view or orthographic size, clip planes and the screen's (or target's) aspect.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Projection math runs through ViewMat and ProjMat in doubles with the Mat helpers and becomes
	/// float only at the end. A matrix set through projectionMatrix replaces the computed one until
	/// ResetProjectionMatrix. One set through worldToCameraMatrix stays for good in this stub,
	/// since it has no ResetWorldToCameraMatrix, unlike Unity.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public int eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		float customAspect = -1f;
		Matrix4x4? customProjection, customWorldToCamera;

		/// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main {
			get {
				foreach (Camera c in Enabled()) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		static List<Camera> Enabled() {
			List<Camera> list = new List<Camera>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) {
				Camera c = o as Camera;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		public static Camera[] allCameras { get { return Enabled().ToArray(); } }

		public RenderingPath actualRenderingPath {
			// UsePlayerSettings always reads as Forward here, while Unity resolves it from the
			// player settings and what the hardware supports.
			get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		/// The part of the screen (or target texture) that the camera draws to, in pixels.
		public Rect pixelRect {
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		/// Width over height: set, or the pixel rect's.
		public float aspect {
			get {
				if (customAspect > 0f) return customAspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { customAspect = value; }
		}

		public void ResetAspect() { customAspect = -1f; }

		/// The matrix from world to camera space (camera space looks down -z, as in OpenGL).
		public Matrix4x4 worldToCameraMatrix {
			get {
				if (customWorldToCamera.HasValue) return customWorldToCamera.Value;
				return Mat.ToMatrix(ViewMat());
			}
			set { customWorldToCamera = value; }
		}

		public Matrix4x4 cameraToWorldMatrix { get { return Mat.ToMatrix(Mat.Invert(Mat.FromMatrix(worldToCameraMatrix))); } }

		public Matrix4x4 projectionMatrix {
			get {
				if (customProjection.HasValue) return customProjection.Value;
				return Mat.ToMatrix(ProjMat());
			}
			set { customProjection = value; }
		}

		public void ResetProjectionMatrix() { customProjection = null; }

		double[] ViewMat() {
			if (customWorldToCamera.HasValue) return Mat.FromMatrix(customWorldToCamera.Value);
			Transform t = transform;
			Vector3 p = t.position;
			Quaternion q = t.rotation;
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			// rows: right, up, -forward; translation: -(row . position)
			return new double[] {
				r.x, r.y, r.z, -(r.x * p.x + r.y * p.y + r.z * p.z),
				u.x, u.y, u.z, -(u.x * p.x + u.y * p.y + u.z * p.z),
				-f.x, -f.y, -f.z, (f.x * p.x + f.y * p.y + f.z * p.z),
				0, 0, 0, 1 };
		}

		double[] ProjMat() {
			if (customProjection.HasValue) return Mat.FromMatrix(customProjection.Value);
			double n = nearClipPlane, f = farClipPlane, a = aspect;
			if (orthographic) {
				double top = orthographicSize, right = orthographicSize * a;
				return new double[] {
					1 / right, 0, 0, 0,
					0, 1 / top, 0, 0,
					0, 0, -2 / (f - n), -(f + n) / (f - n),
					0, 0, 0, 1 };
			}
			double c = 1 / Math.Tan(fieldOfView * Math.PI / 360.0);
			return new double[] {
				c / a, 0, 0, 0,
				0, c, 0, 0,
				0, 0, -(f + n) / (f - n), -2 * f * n / (f - n),
				0, 0, -1, 0 };
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			double[] v = ViewMat();
			double[] eye = Mat.Transform(v, position.x, position.y, position.z, 1);
			double[] clip = Mat.Transform(ProjMat(), eye[0], eye[1], eye[2], eye[3]);
			double w = clip[3] != 0 ? clip[3] : 1e-20;
			return new Vector3((float)((clip[0] / w + 1) / 2), (float)((clip[1] / w + 1) / 2), (float)-eye[2]);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ViewportToScreenPoint(Vector3 position) {
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) {
			Rect p = pixelRect;
			return new Vector3(p.width != 0 ? (position.x - p.x) / p.width : 0f, p.height != 0 ? (position.y - p.y) / p.height : 0f, position.z);
		}

		/// The world points on the near and far planes under a viewport point.
		void NearFar(Vector3 viewport, out Vector3 near, out Vector3 far) {
			double[] inv = Mat.Invert(Mat.Mul(ProjMat(), ViewMat()));
			double x = viewport.x * 2 - 1, y = viewport.y * 2 - 1;
			near = Mat.Point(inv, x, y, -1);
			far = Mat.Point(inv, x, y, 1);
		}

		/// The world point under a viewport point, at a distance (z) in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 near, far;
			NearFar(position, out near, out far);
			double[] v = ViewMat();
			double dn = -Mat.Transform(v, near.x, near.y, near.z, 1)[2];
			double df = -Mat.Transform(v, far.x, far.y, far.z, 1)[2];
			float t = df != dn ? (float)((position.z - dn) / (df - dn)) : 0f;
			return near + (far - near) * t;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		/// The ray from the near plane through a viewport point.
		public Ray ViewportPointToRay(Vector3 position) {
			Vector3 near, far;
			NearFar(position, out near, out far);
			return new Ray(near, (far - near).normalized);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// Renders the camera: nothing is drawn here.
		public void Render() { }
	}

	/// 4x4 matrix arithmetic in doubles (row-major, m[row * 4 + column]) for the projection math.
	internal static class Mat {
		public static double[] FromMatrix(Matrix4x4 m) {
			return new double[] { m.m00, m.m01, m.m02, m.m03, m.m10, m.m11, m.m12, m.m13, m.m20, m.m21, m.m22, m.m23, m.m30, m.m31, m.m32, m.m33 };
		}

		public static Matrix4x4 ToMatrix(double[] a) {
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (float)a[0]; m.m01 = (float)a[1]; m.m02 = (float)a[2]; m.m03 = (float)a[3];
			m.m10 = (float)a[4]; m.m11 = (float)a[5]; m.m12 = (float)a[6]; m.m13 = (float)a[7];
			m.m20 = (float)a[8]; m.m21 = (float)a[9]; m.m22 = (float)a[10]; m.m23 = (float)a[11];
			m.m30 = (float)a[12]; m.m31 = (float)a[13]; m.m32 = (float)a[14]; m.m33 = (float)a[15];
			return m;
		}

		public static double[] Mul(double[] a, double[] b) {
			double[] r = new double[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++) {
					double s = 0;
					for (int k = 0; k < 4; k++) s += a[i * 4 + k] * b[k * 4 + j];
					r[i * 4 + j] = s;
				}
			return r;
		}

		public static double[] Transform(double[] m, double x, double y, double z, double w) {
			return new double[] {
				m[0] * x + m[1] * y + m[2] * z + m[3] * w,
				m[4] * x + m[5] * y + m[6] * z + m[7] * w,
				m[8] * x + m[9] * y + m[10] * z + m[11] * w,
				m[12] * x + m[13] * y + m[14] * z + m[15] * w };
		}

		public static Vector3 Point(double[] m, double x, double y, double z) {
			double[] r = Transform(m, x, y, z, 1);
			double w = r[3] != 0 ? r[3] : 1e-20;
			return new Vector3((float)(r[0] / w), (float)(r[1] / w), (float)(r[2] / w));
		}

		/// The inverse by Gauss-Jordan elimination (zero matrix when singular).
		public static double[] Invert(double[] m) {
			double[] a = (double[])m.Clone();
			double[] inv = new double[16];
			for (int i = 0; i < 4; i++) inv[i * 4 + i] = 1;
			for (int c = 0; c < 4; c++) {
				int pivot = c;
				for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r * 4 + c]) > Math.Abs(a[pivot * 4 + c])) pivot = r;
				if (Math.Abs(a[pivot * 4 + c]) < 1e-12) return new double[16];
				if (pivot != c)
					for (int k = 0; k < 4; k++) {
						double t = a[c * 4 + k]; a[c * 4 + k] = a[pivot * 4 + k]; a[pivot * 4 + k] = t;
						t = inv[c * 4 + k]; inv[c * 4 + k] = inv[pivot * 4 + k]; inv[pivot * 4 + k] = t;
					}
				double d = a[c * 4 + c];
				for (int k = 0; k < 4; k++) { a[c * 4 + k] /= d; inv[c * 4 + k] /= d; }
				for (int r = 0; r < 4; r++) {
					if (r == c) continue;
					double f = a[r * 4 + c];
					if (f == 0) continue;
					for (int k = 0; k < 4; k++) { a[r * 4 + k] -= f * a[c * 4 + k]; inv[r * 4 + k] -= f * inv[c * 4 + k]; }
				}
			}
			return inv;
		}
	}
}
