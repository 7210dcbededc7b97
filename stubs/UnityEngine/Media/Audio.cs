// Stand-in for Unity's audio: clips with lengths, sources that play for their clip's length, and the listener's volume.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Clips hold only a sample count and rate, and a source's Step just moves its time on; nothing
	/// reads mute, priority or the listener's volume.
	/// </summary>
	public sealed class AudioClip : Object
	{
		int sampleCount;
		int sampleRate = 44100;
		int channelCount = 1;

		public AudioClip() { }
		/// <summary>Stand-in convenience: a silent clip of the given length in seconds.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			sampleCount = Mathf.RoundToInt(Mathf.Max(0f, length) * sampleRate);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, sampleCount = Mathf.Max(0, lengthSamples), channelCount = Mathf.Max(1, channels), sampleRate = Mathf.Max(1, frequency) };
		}

		public float length { get { return (float)sampleCount / sampleRate; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		/// <summary>
		/// Nothing reads pause, so sources keep advancing while it is set; in Unity it pauses every
		/// source not set to ignore listener pause.
		/// </summary>
		public static bool pause;

		internal static void ResetState() { volume = 1f; pause = false; }
	}

	public class AudioSource : Behaviour
	{
		static HashSet<AudioSource> liveLastFrame = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

		float sourceVolume = 1f;
		bool playing, paused;
		float playTime, delay;
		List<float> oneShots = new List<float>();

		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;

		public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return (playing && !paused) || oneShots.Count > 0; } }
		public float time
		{
			get { return playTime; }
			set { playTime = Mathf.Clamp(value, 0f, clip != null ? clip.length : 0f); }
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		public void Play()
		{
			if (!CanPlay() || clip == null) return;
			if (playing && !paused) playTime = 0f;
			playing = true;
			paused = false;
			delay = 0f;
		}
		public void Stop()
		{
			playing = paused = false;
			playTime = delay = 0f;
			oneShots.Clear();
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		void Step(float dt)
		{
			// Negative pitch still plays forward here; Unity plays a clip backward at negative
			// pitch.
			float rate = Mathf.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--)
			{
				oneShots[i] -= dt * rate;
				if (oneShots[i] <= 1e-5f) oneShots.RemoveAt(i);
			}
			if (!playing || paused) return;
			if (clip == null) { playing = false; playTime = 0f; return; }
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
				dt = -delay;
				delay = 0f;
			}
			playTime += dt * rate;
			float len = clip.length;
			if (playTime < len - 1e-5f) return;
			if (loop && len > 0f) { playTime = Mathf.Repeat(playTime, len); if (len - playTime < 1e-5f) playTime = 0f; }
			else { playing = false; playTime = 0f; }
		}

		/// <summary>
		/// Called by the loop once a frame: playing sources move on by dt times their pitch. A source that
		/// comes alive with playOnAwake starts its clip; one that is disabled or deactivated stops.
		/// </summary>
		internal static void Advance(float dt)
		{
			HashSet<AudioSource> live = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);
			foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>())
			{
				if (!s.enabled) { if (s.playing || s.oneShots.Count > 0) s.Stop(); continue; }
				live.Add(s);
				if (!liveLastFrame.Contains(s) && s.playOnAwake && s.clip != null && !s.isPlaying) s.Play();
				s.Step(dt);
			}
			foreach (AudioSource s in liveLastFrame)
				if (!live.Contains(s) && s && (s.playing || s.oneShots.Count > 0)) s.Stop();
			liveLastFrame = live;
		}

		internal static void ResetState()
		{
			liveLastFrame = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);
			AudioListener.ResetState();
		}
	}
}
