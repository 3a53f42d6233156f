// Stand-in for Unity's engine (UnityEngine): AudioSource, AudioClip, AudioListener — plain: nothing is heard;
// an AudioSource keeps its settings and is "playing" from Play until Stop (a non-looping clip never ends by itself).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public float length;
		public int samples;
		public int channels = 1;
		public int frequency = 44100;
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public float time;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public bool ignoreListenerPause;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
