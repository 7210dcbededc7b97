// Stand-in for Unity's player loop, and the small API its host uses: step frames, register level
// builders, reset all state. Messages are found by name on any component, public or not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> levelBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static string pendingLevel;
		static bool pendingAdditive;
		static AsyncOperation pendingOperation;
		static float fixedAccumulator;

		/// <summary>Seconds of game time each frame lasts.</summary>
		public static float FrameStep = 0.02f;
		/// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Exceptions thrown by the game's messages, logged as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>When true (tests), the first exception of a frame is thrown again at the end of Step.</summary>
		public static bool RethrowExceptions = true;

		class Invocation { public MonoBehaviour target; public string method; public float time; public float repeat; }

		public static void RegisterLevel(string name, Action builder) { levelBuilders[name] = builder; }

		public static void Step() { Step(1); }
		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				int errors = Exceptions.Count;
				Frame();
				// Unity would log the error and go on, but here, while RethrowExceptions is set,
				// the first exception a frame's messages reported ends Step as the inner
				// exception. The frame itself still runs to its end before the throw, and later
				// frames of the same Step call are skipped.
				if (RethrowExceptions && Exceptions.Count > errors)
					throw new Exception("Exception in a game message: " + Exceptions[errors].Message, Exceptions[errors]);
			}
		}

		static void Frame()
		{
			Input.BeginFrame();
			Time.frameCount++;
			// Every frame lasts exactly FrameStep seconds of game and real time, whereas Unity
			// advances by the real time that passed. For example, the default 0.02 at timeScale
			// 0.5 adds 0.01 to time and 0.02 to realtimeSinceStartup.
			Time.unscaledDeltaTime = FrameStep;
			Time.realtimeSinceStartup += FrameStep;
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null); }

			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate", null);
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update", null);
			RunInvokes();
			ResumeCoroutines(false);
			Animation.Advance(Time.deltaTime);
			Animator.Advance(Time.deltaTime);
			AudioSource.Advance(Time.deltaTime);
			NavMeshAgent.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
			GUI.BeginPass();
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI", null);
			GUI.EndPass();
			ResumeCoroutines(true);

			foreach (KeyValuePair<Object, float> d in delayedDestroys.ToList())
				if (d.Value <= Time.time) { delayedDestroys.Remove(d); Object.Destroy(d.Key); }
			foreach (Object o in destroyQueue.ToList()) { destroyQueue.Remove(o); if (!o.destroyed) o.DestroyNow(); }
			if (pendingLevel != null) LoadPendingLevel();
		}

		internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToList())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour m && !m.destroyed) list.Add(m);
			return list;
		}

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Unregister(GameObject g) { objects.Remove(g); }
		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
		internal static void DestroyLater(Object o, float time) { delayedDestroys.Add(new KeyValuePair<Object, float>(o, time)); }

		// ---- lifecycle ----
		internal static void Awaken(Component c)
		{
			if (c is Behaviour b && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
			}
		}
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is Behaviour b) || c.destroyed) continue;
				if (!b.awoken) Awaken(b);
				else if (b.enabled) Enable(b);
			}
		}
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c is Behaviour b && b.awoken && b.enabled) Disable(b);
				StopAll(c);
			}
		}
		internal static void Enable(Component c) { Call(c, "OnEnable", null); }
		internal static void Disable(Component c) { Call(c, "OnDisable", null); }

		// ---- messages ----
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls a message on a component; returns whether it had one.</summary>
		public static bool Call(Component c, string name, object arg, bool hasArg = false)
		{
			MethodInfo[] methods = Methods(c.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? hasArg : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods[0];
			object result;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? Default(m.GetParameters()[0].ParameterType) };
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); return true; }
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, name);
			return true;
		}
		internal static object Invoke(MonoBehaviour c, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = Methods(c.GetType(), name);
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? methods.FirstOrDefault();
			if (m == null) { Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName ?? NameOf(routine) };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static string NameOf(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int open = n.IndexOf('<'), close = n.IndexOf('>');
			return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
		}
		static void Advance(Coroutine co)
		{
			co.waitingOn = null;
			while (co.stack.Count > 0)
			{
				if (co.stopped || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; break; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.stopped = true; break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				co.waitingOn = y ?? co;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime - 1e-5f;
			if (w is Coroutine other && other != co) return other.done || other.stopped;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			// Any other yielded value resumes at the next frame's coroutine pass after Update.
			// Unity resumes a WaitForFixedUpdate after the physics step instead.
			return true;
		}
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.stopped || !co.owner) { coroutines.Remove(co); continue; }
				if (co.waitingOn != null && Ready(co, endOfFrame)) Advance(co);
			}
		}
		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToList()) { co.stopped = true; coroutines.Remove(co); }
		}
		internal static void StopAll(Component owner)
		{
			foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) { co.stopped = true; coroutines.Remove(co); }
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToList())
			{
				if (!i.target) { invokes.Remove(i); continue; }
				if (i.time > Time.time + 1e-5f || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
				if (i.target.gameObject.activeInHierarchy) Invoke(i.target, i.method, null, false);
			}
		}

		// ---- levels ----
		internal static AsyncOperation QueueLevel(string name, bool additive)
		{
			pendingLevel = name;
			pendingAdditive = additive;
			return pendingOperation = new AsyncOperation();
		}
		static void LoadPendingLevel()
		{
			string name = pendingLevel;
			bool additive = pendingAdditive;
			AsyncOperation op = pendingOperation;
			pendingLevel = null;
			if (!additive)
			{
				foreach (GameObject g in objects.ToList())
					if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) g.DestroyNow();
				Application.loadedLevelName = name;
				Application.loadedLevel = LevelIndex(name);
				Time.timeSinceLevelLoad = 0f;
			}
			Debug.Log("Loading level " + name + (additive ? " (additive)" : ""));
			// A name with no registered builder still clears the scene, when not additive, and
			// loads as an empty level. Unity refuses to load a level that is not in the build
			// settings.
			if (levelBuilders.TryGetValue(name, out Action build)) build();
			op.isDone = true;
			if (!additive)
				foreach (MonoBehaviour b in Behaviours()) Call(b, "OnLevelWasLoaded", Application.loadedLevel, true);
		}
		static int LevelIndex(string name)
		{
			int i = levelBuilders.Keys.ToList().IndexOf(name);
			// A level's number is its place in the order the builders were registered, and a name
			// with no builder gets the builder count. For example, with three builders an unknown
			// name gets 3. Unity numbers levels by their build-settings order.
			return i >= 0 ? i : levelBuilders.Count;
		}
		internal static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit", null);
			QuitRequested = true;
		}

		// ---- copying fields for Instantiate ----
		internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		/// <summary>Gives a new component's serialized fields the values Unity's serializer gives them: empty arrays, lists and strings.</summary>
		internal static void InitSerialized(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && ft.Assembly != typeof(object).Assembly) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}
		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (map.TryGetValue(value, out object done)) return done;
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (!type.IsValueType && type.IsSerializable && type.Assembly != typeof(object).Assembly)
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		/// <summary>Ends every object and clears all engine state, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); delayedDestroys.Clear(); destroyQueue.Clear();
			levelBuilders.Clear(); Exceptions.Clear();
			pendingLevel = null; fixedAccumulator = 0f; QuitRequested = false; FrameStep = 0.02f;
			Time.ResetState(); Input.ResetState(); Application.ResetState(); PlayerPrefs.ResetState(); Screen.ResetState(); LayerMask.ResetState();
			Physics.ResetState(); NavMeshAgent.ResetState(); Animation.ResetState(); AudioSource.ResetState();
			Shader.ResetState(); RenderTexture.ResetState(); GUI.ResetState(); Gizmos.ResetState(); QualitySettings.ResetState(); RenderSettings.ResetState();
			Debug.Lines.Clear(); Random.seed = 0;
		}
	}
}
