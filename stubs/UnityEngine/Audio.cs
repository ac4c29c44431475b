// Stand-in for Unity's audio, plain: AudioClip (name, length), AudioSource (play, stop, pause,
// scheduled play; isPlaying until the clip's length has passed on the DSP clock), AudioMixer
// (exposed float parameters) and AudioMixerGroup, AudioListener.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		double startedAt = -1, pausedAt = -1;
		bool started; // startedAt is below 0 when a source starts part-way into its clip
		float offset;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		double Now { get { return pausedAt >= 0 ? pausedAt : AudioSettings.dspTime; } }
		public float time
		{
			get { if (!started || clip == null || Now < startedAt) return 0; var t = (float)((Now - startedAt) * pitch); return loop && clip.length > 0 ? t % clip.length : System.Math.Min(t, clip.length); }
			set { if (started) startedAt = Now - value / pitch; else offset = value; }
		}
		public bool isPlaying { get { return started && pausedAt < 0 && clip != null && (loop || (AudioSettings.dspTime - startedAt) * pitch < clip.length); } }
		public void Play() { PlayScheduled(AudioSettings.dspTime); }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }
		public void PlayScheduled(double time) { startedAt = time - offset / pitch; started = true; offset = 0; pausedAt = -1; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { started = false; pausedAt = -1; }
		public void Pause() { if (started && pausedAt < 0) pausedAt = AudioSettings.dspTime; }
		public void UnPause() { if (pausedAt >= 0) { startedAt += AudioSettings.dspTime - pausedAt; pausedAt = -1; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}

	namespace Audio
	{
		public class AudioMixer : Object
		{
			readonly Dictionary<string, float> values = new Dictionary<string, float>();
			public bool SetFloat(string name, float value) { values[name] = value; return true; }
			public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
			public AudioMixerGroup[] FindMatchingGroups(string subPath) { return Resources.FindObjectsOfTypeAll<AudioMixerGroup>(); }
		}
		public class AudioMixerGroup : Object
		{
			public AudioMixer audioMixer { get; set; }
		}
	}
}
