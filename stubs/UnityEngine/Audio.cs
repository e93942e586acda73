// Stand-in for UnityEngine's audio: AudioClip, AudioSource, AudioListener and their enums. No sound is played:
// a clip keeps its length and sample data; a source counts as playing for the clip's length in game time.
using System;

namespace UnityEngine {
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

	public class AudioClip : Object {
		int _samples, _channels, _frequency;
		float[] data;
		public bool isReadyToPlay = true;

		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);

		public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }
		public int samples { get { return _samples; } }
		public int channels { get { return _channels; } }
		public int frequency { get { return _frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return Create(name, lengthSamples, channels, frequency, _3D, stream, null, null);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream, PCMReaderCallback pcmreadercallback) {
			return Create(name, lengthSamples, channels, frequency, _3D, stream, pcmreadercallback, null);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback) {
			if (channels <= 0) throw new ArgumentException("Number of channels passed to AudioClip.Create must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency passed to AudioClip.Create must be greater than 0");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._channels = channels;
			clip._frequency = frequency;
			if (pcmreadercallback != null && lengthSamples > 0) {
				float[] d = new float[lengthSamples * channels];
				pcmreadercallback(d);
				clip.data = d;
			}
			return clip;
		}

		float[] Data {
			get {
				if (data == null) data = new float[Math.Max(0, _samples * _channels)];
				return data;
			}
		}

		/// Copies the sample data from the offset (in samples) into the array.
		public bool GetData(float[] target, int offsetSamples) {
			float[] d = Data;
			int start = offsetSamples * _channels;
			for (int i = 0; i < target.Length; i++) target[i] = start + i < d.Length ? d[start + i] : 0f;
			return true;
		}

		public bool SetData(float[] source, int offsetSamples) {
			float[] d = Data;
			int start = offsetSamples * _channels;
			for (int i = 0; i < source.Length && start + i < d.Length; i++) d[start + i] = source[i];
			return true;
		}
	}

	public class AudioSource : Behaviour {
		AudioClip _clip;
		bool playing, paused;
		float startTime, pausedAt;
		// the position (seconds) set while stopped: the next Play starts there
		float seek;

		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float spatialBlend;
		public float panLevel = 1f;
		public float pan;
		public float dopplerLevel = 1f;
		public float spread;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;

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

		public int timeSamples {
			get { return _clip != null ? (int)(time * _clip.frequency) : 0; }
			set { if (_clip != null) time = (float)value / _clip.frequency; }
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

		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

		public void PlayDelayed(float delay) {
			Play();
			startTime = Time.time + delay;
		}

		public void PlayScheduled(double time) { Play(); }

		/// Plays a clip once on top of this source: it doesn't change the source's clip or state.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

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

		public void UnPause() {
			if (!paused) return;
			startTime = Time.time - pausedAt;
			paused = false;
		}
	}

	public class AudioListener : Behaviour {
		/// The master volume.
		public static float volume = 1f;
		public static bool pause;
		public AudioVelocityUpdateMode velocityUpdateMode;
	}
}
