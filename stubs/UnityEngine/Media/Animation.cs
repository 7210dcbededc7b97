// Stand-in for Unity's legacy Animation: named clips with lengths, time advancing with frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's legacy Animation, no curves are sampled, so playing never moves a Transform;
	/// states only advance time, fade weights, send clip events by SendMessage and halt at their
	/// end. Advance steps each enabled component once a frame and then starts queued entries whose
	/// layer has gone idle.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	/// <summary>
	/// Only Blend; Unity also has Additive, and blendMode is never read here.
	/// </summary>
	public enum AnimationBlendMode { Blend = 0 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	/// <summary>A handle that tests true while it is not null, as Unity's tracked references do.</summary>
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) { return (object)r != null; }
	}

	/// <summary>A message a clip sends to its object when its time passes <see cref="time"/>.</summary>
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public float floatParameter;
		public int intParameter;
		public string stringParameter = "";
		public Object objectReferenceParameter;
	}

	/// <summary>An animation asset: only its name, length and wrap mode matter here.</summary>
	public class AnimationClip : Object
	{
		float clipLength;
		internal List<AnimationEvent> eventList = new List<AnimationEvent>();

		public WrapMode wrapMode;

		/// <summary>Stand-in convenience: a clip of the given length in seconds.</summary>
		public AnimationClip(string name, float length) { this.name = name; clipLength = length; }

		public float length { get { return clipLength; } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation owner;
		internal float fadeTarget, fadeRate;
		internal bool fading, stopWhenFaded;
		internal List<Transform> mixingTransforms = new List<Transform>();

		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode;

		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		/// <summary>
		/// The recursive argument is ignored and the list affects nothing; in Unity, recursive also
		/// mixes the children of mix.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { if (!mixingTransforms.Contains(mix)) mixingTransforms.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixingTransforms.Remove(mix); }

		internal AnimationState CopyFor(Animation newOwner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			s.mixingTransforms = new List<Transform>(mixingTransforms);
			return s;
		}

		internal void Halt() { enabled = false; time = 0f; fading = false; }

		internal void FadeTo(float target, float fadeLength, bool stopAtZero)
		{
			if (fadeLength <= 0f)
			{
				weight = target;
				fading = false;
				if (stopAtZero && target <= 0f) Halt();
				return;
			}
			fadeTarget = target;
			fadeRate = Mathf.Max(Mathf.Abs(target - weight), 0.0001f) / fadeLength;
			fading = true;
			stopWhenFaded = stopAtZero;
		}

		WrapMode EffectiveWrap()
		{
			if (wrapMode != WrapMode.Default) return wrapMode;
			if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
			return WrapMode.Once;
		}

		internal void Step(float dt, GameObject target)
		{
			if (fading)
			{
				weight = Mathf.MoveTowards(weight, fadeTarget, fadeRate * dt);
				if (weight == fadeTarget)
				{
					fading = false;
					if (stopWhenFaded && weight <= 0f) { Halt(); return; }
				}
			}
			float before = time;
			time += dt * speed;
			float len = length;
			WrapMode mode = EffectiveWrap();
			if (clip != null && clip.eventList.Count > 0 && weight > 0f) FireEvents(before, time, len, mode == WrapMode.Loop || mode == WrapMode.PingPong, target);
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return;
			// A hair of tolerance, so a clip ends on the frame its summed frame times reach its length.
			if ((speed >= 0f && time >= len - 1e-5f) || (speed < 0f && time <= 1e-5f)) Halt();
		}

		void FireEvents(float from, float to, float len, bool looping, GameObject target)
		{
			if (to < from) { float t = from; from = to; to = t; }
			List<AnimationEvent> due = new List<AnimationEvent>();
			if (looping && len > 0f)
			{
				int first = Mathf.FloorToInt(from / len), last = Mathf.FloorToInt(to / len);
				for (int k = first; k <= last && k - first < 100; k++)
					foreach (AnimationEvent e in clip.eventList)
					{
						float at = k * len + e.time;
						if ((at > from && at <= to) || (at == 0f && from == 0f && to > 0f)) due.Add(e);
					}
			}
			else
				foreach (AnimationEvent e in clip.eventList)
					if ((e.time > from && e.time <= to) || (e.time == 0f && from == 0f && to > 0f)) due.Add(e);
			foreach (AnimationEvent e in due)
			{
				if (target == null || !target.activeInHierarchy) return;
				// One argument is picked by precedence (string, object, nonzero int, float); Unity
				// instead passes the parameter matching the receiver's signature, or the
				// AnimationEvent itself.
				object arg = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
					: e.objectReferenceParameter != null ? e.objectReferenceParameter
					: e.intParameter != 0 ? (object)e.intParameter : e.floatParameter;
				target.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		/// <summary>The states and play queue, tagged with their owner so a copied component makes its own.</summary>
		sealed class Table
		{
			internal Animation owner;
			internal List<AnimationState> states = new List<AnimationState>();
			internal List<Queued> queue = new List<Queued>();
		}
		sealed class Queued { internal AnimationState state; internal float fade; internal PlayMode mode; }

		static HashSet<Animation> liveLastFrame = new HashSet<Animation>(ReferenceEqualityComparer.Instance);

		Table table;
		/// <summary>
		/// Nothing assigns this field, so Play() without a name returns false and playAutomatically
		/// never starts anything; in Unity the clip property sets the default clip.
		/// </summary>
		AnimationClip defaultClip;

		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> States { get { return Own().states; } }

		Table Own()
		{
			if (table != null && ReferenceEquals(table.owner, this)) return table;
			Table t = new Table { owner = this };
			if (table != null)
			{
				Dictionary<AnimationState, AnimationState> map = new Dictionary<AnimationState, AnimationState>();
				foreach (AnimationState s in table.states) { AnimationState c = s.CopyFor(this); map[s] = c; t.states.Add(c); }
				foreach (Queued q in table.queue)
					if (map.ContainsKey(q.state)) t.queue.Add(new Queued { state = map[q.state], fade = q.fade, mode = q.mode });
			}
			return table = t;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States) if (s.name == name) return s;
				return null;
			}
		}

		public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { owner = this, name = newName }; States.Add(s); }
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		AnimationState Find(string name, string action)
		{
			AnimationState s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be " + action + " because it couldn't be found!");
			return s;
		}

		void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState s in States)
				if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer)) s.Halt();
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return defaultClip != null && Play(defaultClip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation, "played");
			if (s == null) return false;
			StopOthers(s, mode);
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			s.fading = false;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = Find(animation, "faded in");
			if (s == null) return;
			if (fadeLength <= 0f) { Play(animation, mode); return; }
			foreach (AnimationState o in States)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) o.FadeTo(0f, fadeLength, true);
			if (!s.enabled) { s.time = 0f; s.weight = 0f; s.enabled = true; }
			s.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation, "blended");
			if (s == null) return;
			if (!s.enabled) { s.time = 0f; s.weight = 0f; s.enabled = true; }
			s.FadeTo(targetWeight, fadeLength, false);
		}

		/// <summary>
		/// Unity's PlayQueued and CrossFadeQueued return a new queued clone of the state; here the
		/// named state itself is queued and returned.
		/// </summary>
		public AnimationState PlayQueued(string animation) { return Enqueue(animation, 0f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Enqueue(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

		AnimationState Enqueue(string animation, float fade, QueueMode queue, PlayMode mode)
		{
			AnimationState s = Find(animation, "queued");
			if (s == null) return null;
			Queued q = new Queued { state = s, fade = fade, mode = mode };
			if (queue == QueueMode.PlayNow || !Busy(q)) Start(q); else Own().queue.Add(q);
			return s;
		}
		bool Busy(Queued q)
		{
			foreach (AnimationState s in States)
				if (s.enabled && (q.mode == PlayMode.StopAll || s.layer == q.state.layer)) return true;
			return false;
		}
		void Start(Queued q)
		{
			if (q.fade > 0f) CrossFade(q.state.name, q.fade, q.mode);
			else Play(q.state.name, q.mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in States) s.Halt();
			Own().queue.Clear();
		}
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.Halt();
		}
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		void Step(float dt)
		{
			Table t = Own();
			foreach (AnimationState s in t.states.ToArray())
				if (s.enabled) s.Step(dt, gameObject);
			foreach (Queued q in t.queue.ToArray())
				if (t.states.Contains(q.state) && !Busy(q)) { t.queue.Remove(q); Start(q); }
		}

		/// <summary>Called by the loop once a frame: advances the states of each enabled, active Animation.</summary>
		internal static void Advance(float dt)
		{
			HashSet<Animation> live = new HashSet<Animation>(ReferenceEqualityComparer.Instance);
			foreach (Animation a in Object.FindObjectsOfType<Animation>())
			{
				if (!a.enabled) continue;
				live.Add(a);
				// Play the default clip when the component comes alive, unless a script already played something.
				if (!liveLastFrame.Contains(a) && a.playAutomatically && a.defaultClip != null && !a.isPlaying) a.Play();
				a.Step(dt);
			}
			liveLastFrame = live;
		}

		internal static void ResetState() { liveLastFrame = new HashSet<Animation>(ReferenceEqualityComparer.Instance); }
	}
}
