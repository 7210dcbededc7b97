using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh start of the player: engine state, the game's statics and saved settings.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Restart();
		Application.persistentDataPath = dataFolder;
	}

	/// <summary>Ends the run and starts afresh, as the next start of the game; saved settings stay.</summary>
	protected static void Restart()
	{
		EngineLoop.Reset();
		ResetStatics(typeof(MessageManager).Assembly);
		TNManager.ResetState();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
	}

	static Dictionary<FieldInfo, object> firstValues;

	/// <summary>Puts the game's static fields back to their first values, as at a new start.</summary>
	static void ResetStatics(Assembly assembly)
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) firstValues[f] = Copy(f.GetValue(null));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			object now = first.Key.GetValue(null);
			if (!first.Key.IsInitOnly) first.Key.SetValue(null, Copy(first.Value));
			else if (now is Array array) Array.Copy((Array)first.Value, array, array.Length);
			else if (now is IList list) { list.Clear(); foreach (object item in (IList)first.Value) list.Add(item); }
			else if (now is IDictionary map) { map.Clear(); foreach (DictionaryEntry e in (IDictionary)first.Value) map.Add(e.Key, e.Value); }
		}
	}

	/// <summary>A fresh copy of a collection or array; any other value as it is.</summary>
	static object Copy(object value)
	{
		if (value is Array array) return array.Clone();
		if (value is IList list && value.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list) copy.Add(item);
			return copy;
		}
		if (value is IDictionary map && value.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
			foreach (DictionaryEntry e in map) copy.Add(e.Key, e.Value);
			return copy;
		}
		return value;
	}

	/// <summary>Builds an object as a scene holds it: components added and set up before it wakes.</summary>
	protected static GameObject Build(string name, Action<GameObject> setup = null, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		setup?.Invoke(go);
		go.SetActive(true);
		return go;
	}

	protected static void Frames(int count) { EngineLoop.Step(count); }
}
