// Stand-in for Unity's particle systems (Shuriken and the legacy emitter): play state and settings kept, no particles simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		enum State { Auto, Playing, Paused, Stopped }

		State state;

		public bool enableEmission = true;

		ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.state = State.Playing; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.state = State.Stopped; }
	}

	/// <summary>The legacy emitter: its emit switch is kept.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
