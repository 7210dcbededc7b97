// Stand-in for Unity's particle systems (Shuriken and the legacy emitter): play state and settings kept, no particles simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		enum State { Auto, Playing, Paused, Stopped }

		State state;
		int emitted;

		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 5f;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float startDelay;
		public float startRotation;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;
		public float time;

		/// <summary>Playing after Play, or from the start when playOnAwake is set, until Stop or Pause.</summary>
		public bool isPlaying { get { return state == State.Playing || (state == State.Auto && playOnAwake); } }
		public bool isPaused { get { return state == State.Paused; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		/// <summary>Particles given by Emit since the last Clear; nothing else is simulated.</summary>
		public int particleCount { get { return emitted; } }

		ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.state = State.Playing; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.state = State.Stopped; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.state = State.Paused; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { p.emitted = 0; p.time = 0f; } }
		public void Emit(int count) { emitted = Mathf.Min(maxParticles, emitted + Mathf.Max(0, count)); }
		public void Simulate(float t) { time += t; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren)) if (p.isPlaying || p.emitted > 0) return true;
			return false;
		}
	}

	/// <summary>The legacy emitter: its emit switch and one-off emissions are kept.</summary>
	public class ParticleEmitter : Component
	{
		bool isEnabled = true;
		int emitted;

		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public bool useWorldSpace = true;
		public Vector3 worldVelocity, localVelocity, rndVelocity;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public int particleCount { get { return emitted; } }

		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count) { emitted += Mathf.Max(0, count); }
		public void ClearParticles() { emitted = 0; }
	}
}
