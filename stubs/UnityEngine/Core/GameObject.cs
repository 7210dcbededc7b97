// Stand-in for Unity's GameObject: components, active state, tags, layers, messages and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool selfActive = true;
		Transform ownTransform;

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and reports an error for
		/// any other value, leaving the layer unchanged.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			EngineLoop.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// An undefined tag simply gives false in this stub, while Unity reports an error for a tag
		/// that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			List<GameObject> subtree = Subtree(true).Where(g => g.activeInHierarchy).ToList();
			selfActive = value;
			if (was == activeInHierarchy) return;
			if (value) foreach (GameObject g in Subtree(true).Where(g => g.activeInHierarchy).ToList()) EngineLoop.Activate(g);
			else foreach (GameObject g in subtree) EngineLoop.Deactivate(g);
		}
		internal void ActivationChanged(bool was)
		{
			foreach (GameObject g in Subtree(true).Where(g => g.selfActive).ToList())
				if (was) EngineLoop.Deactivate(g); else if (g.activeInHierarchy) EngineLoop.Activate(g);
		}

		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in ownTransform.children.ToArray())
				foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			EngineLoop.InitSerialized(c);
			Attach(c);
			if (activeInHierarchy) EngineLoop.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(new[] { this }, methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = ownTransform; t != null; t = t.parent) chain.Add(t.gameObject);
			Deliver(chain, methodName, value, options);
		}

		static void Deliver(IList<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && EngineLoop.Call(c, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver && targets.Count > 0)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in EngineLoop.AllObjects())
					if (root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return EngineLoop.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in ownTransform.children.ToArray()) child.gameObject.DestroyNow();
			if (activeInHierarchy) EngineLoop.Deactivate(this);
			foreach (Component c in components.ToArray())
				if (!(c is Transform)) { EngineLoop.Call(c, "OnDestroy", null); EngineLoop.StopAll(c); c.destroyed = true; }
			ownTransform.SetParent(null);
			ownTransform.destroyed = true;
			destroyed = true;
			EngineLoop.Unregister(this);
		}

		internal GameObject Clone(Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(map, null);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) EngineLoop.CopyFields(c, (Component)pair.Value, map);
			copy.name = name + "(Clone)";
			copy.transform.localPosition = position ?? transform.localPosition;
			copy.transform.localRotation = rotation ?? transform.localRotation;
			if (copy.activeInHierarchy) foreach (GameObject g in copy.Subtree(false).ToList()) EngineLoop.Activate(g);
			return copy;
		}

		GameObject CopyTree(Dictionary<object, object> map, Transform parent)
		{
			GameObject g = new GameObject(name);
			g.selfActive = selfActive;
			g.layer = layer;
			g.tag = tag;
			map[this] = g;
			map[ownTransform] = g.ownTransform;
			g.ownTransform.CopyPose(ownTransform);
			if (parent != null) g.ownTransform.SetParentQuiet(parent);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in ownTransform.children)
				child.gameObject.CopyTree(map, g.ownTransform);
			return g;
		}
	}
}
