using System;
using System.Collections;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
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

/// <summary>A test that starts the Player's own start scene and Menu (StartScene), with the web-services stand-in on a
/// free port and http_proxy pointed at it, and clicks through that Menu as a player does.</summary>
public abstract class PlayerTest : GameTest, IDisposable
{
	protected readonly WebServer web = WebServer.Start(0);
	readonly string ownProxy = Environment.GetEnvironmentVariable("http_proxy");

	protected PlayerTest()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + web.Port);
	}

	public new void Dispose()
	{
		web.Stop();
		Environment.SetEnvironmentVariable("http_proxy", ownProxy);
		base.Dispose();
	}

	/// <summary>Builds the Player's start scene and runs frames until its SceneLoader has loaded the Menu.</summary>
	protected static Menu StartGame(bool steam = true)
	{
		StartScene.Build(steam);
		Frames(2);
		return Menu.MenuInstance;
	}

	/// <summary>The requests the web services received that hold this part, in order.</summary>
	protected string[] Received(string part)
	{
		lock (web.Requests) return web.Requests.Where(r => r.Contains(part)).ToArray();
	}

	/// <summary>Steps frames at their real pace until done, for at most the given seconds (web requests run on their own).</summary>
	protected static bool Until(Func<bool> done, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Frames(1);
			Thread.Sleep(2);
		}
		return true;
	}

	/// <summary>The player clicks a button on screen (found by its path), and a frame passes.</summary>
	protected static void Click(string path) { Click(GameObject.Find(path)); }

	protected static void Click(GameObject button)
	{
		Assert.True(button.activeInHierarchy, button.name + " is not on screen");
		button.SendMessage("OnClick");
		Frames(1);
	}
}
