// Stand-in for TNet's TNObject: gives its object an id and calls its RFCs here, or records them as sent to the remote players.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using TNet;
using UnityEngine;

public class TNObject : MonoBehaviour
{
	static readonly Dictionary<uint, TNObject> objects = new Dictionary<uint, TNObject>();
	static readonly Dictionary<Type, KeyValuePair<int, MethodInfo>[]> rfcCache = new Dictionary<Type, KeyValuePair<int, MethodInfo>[]>();
	static uint lastID;

	[SerializeField] int id;

	public uint uid { get { return (uint)id; } }

	public static TNObject Find(uint uid)
	{
		TNObject obj;
		return objects.TryGetValue(uid, out obj) && obj != null ? obj : null;
	}

	void Awake() { Register(); }

	void OnDestroy()
	{
		TNObject obj;
		if (objects.TryGetValue(uid, out obj) && ReferenceEquals(obj, this)) objects.Remove(uid);
	}

	/// <summary>Gives this object an id of its own (keeping a set one that no other live object holds).</summary>
	internal void Register()
	{
		TNObject other;
		if (id != 0 && (!objects.TryGetValue(uid, out other) || other == null || ReferenceEquals(other, this)))
		{
			objects[uid] = this;
			return;
		}
		do { ++lastID; } while (Find(lastID) != null);
		id = (int)lastID;
		objects[uid] = this;
	}

	public void Send(byte rfcID, Target target, params object[] objs)
	{
		bool hostHere = target == Target.Host && TNManager.isHosting;
		// Calls meant for other players are only passed to TNManager.Record in this stub; TNet
		// sends them over its network connection.
		if (TNManager.isConnected && !hostHere)
			TNManager.Record(target == Target.Host ? TNManager.GetPlayer(TNManager.hostID) : null, target, this, rfcID, objs);
		if (target == Target.All || target == Target.AllSaved || target == Target.Broadcast || hostHere)
			Execute(rfcID, objs);
	}

	public void Send(byte rfcID, Player target, params object[] objs)
	{
		if (target == null) return;
		if (target.id == TNManager.playerID) Execute(rfcID, objs);
		else TNManager.Record(target, Target.Others, this, rfcID, objs);
	}

	/// <summary>
	/// Takes the same path as Send in this stub, with no separate channel, whereas TNet sends these
	/// calls over UDP where it can.
	/// </summary>
	public void SendQuickly(byte rfcID, Target target, params object[] objs) { Send(rfcID, target, objs); }

	/// <summary>Calls every RFC with this id on this object's scripts, with the arguments as MethodInfo.Invoke takes them.</summary>
	internal void Execute(byte rfcID, object[] args)
	{
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			foreach (KeyValuePair<int, MethodInfo> rfc in RFCs(mb.GetType()))
			{
				if (rfc.Key != rfcID) continue;
				found = true;
				try { rfc.Value.Invoke(mb, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				catch (Exception e) when (e is ArgumentException || e is TargetParameterCountException)
				{
					Debug.LogError("[TNet] Failed to call RFC " + rfc.Value.Name + " (" + rfcID + ") on " + name + ": " + e.Message);
				}
			}
		}
		if (!found) Debug.LogError("[TNet] RFC " + rfcID + " not found on " + name);
	}

	static KeyValuePair<int, MethodInfo>[] RFCs(Type type)
	{
		KeyValuePair<int, MethodInfo>[] found;
		if (rfcCache.TryGetValue(type, out found)) return found;
		var list = new System.Collections.Generic.List<KeyValuePair<int, MethodInfo>>();
		var seen = new System.Collections.Generic.List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (seen.Contains(m.GetBaseDefinition())) continue;
				seen.Add(m.GetBaseDefinition());
				foreach (RFCAttribute a in m.GetCustomAttributes(typeof(RFCAttribute), true))
					list.Add(new KeyValuePair<int, MethodInfo>(a.id, m));
			}
		}
		return rfcCache[type] = list.ToArray();
	}

	internal static void ResetState()
	{
		objects.Clear();
		lastID = 0;
	}
}
