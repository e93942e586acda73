// Stand-in for UnityEngine's audio: AudioClip, AudioSource, AudioListener and their enums. No sound is played:
// a clip keeps its length; a source counts as playing for the clip's length in game time.
using System;

namespace UnityEngine {
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

	public class AudioClip : Object {
		int _samples, _frequency;

		public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			if (channels <= 0) throw new ArgumentException("Number of channels passed to AudioClip.Create must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency passed to AudioClip.Create must be greater than 0");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._frequency = frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour {
		AudioClip _clip;
		bool playing, paused;
		float startTime, pausedAt;
		// the position (seconds) set while stopped: the next Play starts there
		float seek;

		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		public AudioClip clip {
			get { return _clip; }
			set {
				if (!ReferenceEquals(_clip, value)) {
					playing = false;
					seek = 0f;
				}
				_clip = value;
			}
		}

		float Length { get { return _clip != null ? _clip.length : 0f; } }

		/// Seconds of the clip played so far, measured in game time.
		float Elapsed { get { return Math.Max(0f, paused ? pausedAt : Time.time - startTime) * Math.Abs(pitch); } }

		/// True from Play until the clip's length has passed (forever when looping), false after Stop.
		public bool isPlaying {
			get {
				if (!playing || paused || _clip == null) return false;
				if (!loop && Elapsed >= Length) playing = false;
				return playing;
			}
		}

		/// The playback position in seconds.
		public float time {
			get {
				if (!playing || _clip == null) return seek;
				float e = Elapsed, len = Length;
				if (len <= 0f) return 0f;
				if (loop) return e % len;
				return e >= len ? 0f : e;
			}
			set {
				float t = Math.Max(0f, value);
				float p = Math.Abs(pitch) > 0f ? Math.Abs(pitch) : 1f;
				if (!playing) seek = t;
				else if (paused) pausedAt = t / p;
				else startTime = Time.time - t / p;
			}
		}

		void OnEnable() {
			if (playOnAwake && _clip != null) Play();
		}

		void OnDisable() { Stop(); }

		public void Play() {
			if (_clip == null) return;
			playing = true;
			paused = false;
			float p = Math.Abs(pitch) > 0f ? Math.Abs(pitch) : 1f;
			startTime = Time.time - seek / p;
			seek = 0f;
		}

		public void Stop() {
			playing = false;
			paused = false;
			seek = 0f;
		}

		public void Pause() {
			if (!playing || paused) return;
			pausedAt = Time.time - startTime;
			paused = true;
		}
	}

	public class AudioListener : Behaviour {
		/// The master volume.
		public static float volume = 1f;
	}
}
