// Stand-in for UnityEngine's legacy animation: Animation, AnimationState, AnimationClip and their
// enums. Clips keep their length and settings; the states' time advances every frame
// (Time.deltaTime times speed) and follows the wrap mode. Curves on script fields are applied (the engine
// animates a script's serialized fields; a bool is true where its curve is not 0), and so are curves on a
// Transform's localPosition.x/y/z.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
		readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

		/// Keeps the curve (the clip's length stays as set).
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			string key = relativePath + "/" + (type != null ? type.Name : "") + "/" + propertyName;
			if (curve == null) { curves.Remove(key); return; }
			curves[key] = curve;
			if (type != null && (typeof(MonoBehaviour).IsAssignableFrom(type) || type == typeof(Transform))) fieldCurves[key] = new KeyValuePair<string, Type>(relativePath, type);
		}

		readonly Dictionary<string, KeyValuePair<string, Type>> fieldCurves = new Dictionary<string, KeyValuePair<string, Type>>();

		/// Sets the script fields and local positions that the clip's curves animate, on the object and the children the paths name.
		internal void ApplyFieldCurves(GameObject root, float time) {
			foreach (KeyValuePair<string, KeyValuePair<string, Type>> f in fieldCurves) {
				Transform t = string.IsNullOrEmpty(f.Value.Key) ? root.transform : root.transform.Find(f.Value.Key);
				if (t != null && f.Value.Value == typeof(Transform)) {
					Vector3 p = t.localPosition;
					p["xyz".IndexOf(f.Key[f.Key.Length - 1])] = curves[f.Key].Evaluate(time);
					t.localPosition = p;
					continue;
				}
				Component c = t != null ? t.GetComponent(f.Value.Value) : null;
				System.Reflection.FieldInfo field = c != null ? f.Value.Value.GetField(f.Key.Substring(f.Key.LastIndexOf('/') + 1)) : null;
				if (field == null) continue;
				float v = curves[f.Key].Evaluate(time);
				field.SetValue(c, field.FieldType == typeof(bool) ? (object)(v != 0f) : field.FieldType == typeof(int) ? (object)(int)v : v);
			}
		}
	}

	[Serializable] // so that Instantiate gives the copy its own states
	public class AnimationState {
		internal Animation owner;
		internal bool playing;
		int direction = 1;

		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public bool enabled;
		public int layer;

		public float length { get { return clip != null ? clip.length : 0f; } }

		internal WrapMode EffectiveWrapMode {
			get {
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		internal void Begin() {
			enabled = true;
			playing = true;
			direction = 1;
		}

		internal void Halt() {
			enabled = false;
			playing = false;
			time = 0f;
			direction = 1;
		}

		/// Moves the time on by dt and applies the wrap mode; false when a play-once state has reached its end.
		internal bool Advance(float dt) {
			if (!enabled) return false;
			float len = length;
			time += dt * speed * direction;
			if (len <= 0f) {
				if (EffectiveWrapMode == WrapMode.Loop || EffectiveWrapMode == WrapMode.PingPong || EffectiveWrapMode == WrapMode.ClampForever) return true;
				Halt();
				return false;
			}
			switch (EffectiveWrapMode) {
				case WrapMode.Loop:
					time %= len;
					if (time < 0f) time += len;
					return true;
				case WrapMode.PingPong:
					while (time > len || time < 0f) {
						if (time > len) { time = 2f * len - time; direction = -direction; }
						else { time = -time; direction = -direction; }
					}
					return true;
				case WrapMode.ClampForever:
					time = Math.Max(0f, Math.Min(len, time));
					return true;
				default:
					if ((speed >= 0f && time >= len) || (speed < 0f && time <= 0f)) {
						Halt();
						return false;
					}
					return true;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<string> queue = new List<string>();
		AnimationClip _clip;

		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;

		/// The default clip; it also becomes one of the states.
		public AnimationClip clip {
			get { return _clip; }
			set {
				_clip = value;
				if (value != null && GetState(value.name) == null) AddClip(value, value.name);
			}
		}

		/// The animation clips as set in the inspector: each becomes a state.
		public AnimationClip[] clips {
			set { if (value != null) foreach (AnimationClip c in value) if (c != null) AddClip(c, c.name); }
		}

		AnimationState GetState(string name) {
			if (name == null) return null;
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public void AddClip(AnimationClip clip, string newName) {
			if (clip == null) return;
			AnimationState s = GetState(newName);
			if (s == null) {
				s = new AnimationState();
				s.name = newName;
				s.owner = this;
				states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in states) if (s.playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) {
			AnimationState s = GetState(name);
			return s != null && s.playing;
		}

		public bool Play() { return _clip != null && Play(_clip.name, PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// Plays the named state from its start, stopping the others (of its layer, or all).
		public bool Play(string animation, PlayMode mode) {
			AnimationState s = GetState(animation);
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Halt();
			if (!s.playing) s.time = s.speed < 0f ? s.length : 0f;
			s.Begin();
			return true;
		}

		/// Plays the state after the others finish (or now, when none plays).
		public AnimationState PlayQueued(string animation) {
			AnimationState s = GetState(animation);
			if (s == null) return null;
			if (!isPlaying) Play(animation, PlayMode.StopSameLayer);
			else this.queue.Add(animation);
			return s;
		}

		public void Stop() {
			queue.Clear();
			foreach (AnimationState s in states) s.Halt();
		}

		/// Applies the current state of the animation to the objects: nothing is animated here.
		public void Sample() { }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		void Start() {
			if (playAutomatically && _clip != null) Play();
		}

		void Update() {
			float dt = Time.deltaTime;
			bool finished = false;
			foreach (AnimationState s in states.ToArray()) {
				if (!s.playing) continue;
				float end = s.length;
				if (!s.Advance(dt)) finished = true;
				if (s.clip != null) s.clip.ApplyFieldCurves(gameObject, s.playing ? s.time : end);
			}
			if (finished && queue.Count > 0 && !isPlaying) {
				string next = queue[0];
				queue.RemoveAt(0);
				Play(next);
			}
		}
	}
}
