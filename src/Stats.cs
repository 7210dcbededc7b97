/*
 * Keeps the player's Steam stats. Lives on GameManager's Steam object, which is only switched on
 * in the Steam version; GameManager calls Init right after. The statics do nothing (and throw
 * nothing) until Steam is running and the current stats have been read. Counts change locally at
 * once and go up to Steam on each level load, on quit, or when UploadStats is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class Stats : MonoBehaviour {
	
	public static Stats Instance;
	public static bool HasInitialised = false;
	public static ManagedSteam.IStats SteamsStats;
	
	// Stats measured in metres or damage are floats on Steam; every other stat is an int
	public static readonly string[] FloatStats = new string[] {
		Statistics.STAT_GP_SP_DamageCost,
		Statistics.STAT_GP_Zoccer_MetresRan,
		Statistics.STAT_GP_Zoccer_BallMetres,
		Statistics.STAT_GP_HighestArrow,
		Statistics.STAT_GP_Total_ArrowDistance
	};
	
	public Dictionary<string, int> statInts = new Dictionary<string, int>();
	public Dictionary<string, float> statFloats = new Dictionary<string, float>();
	
	private bool statsChanged = false;
	
	void Awake () {
		Instance = this;
	}
	
	void OnDestroy () {
		if (Instance == this) {
			Instance = null;
			HasInitialised = false;
		}
	}
	
	public void Init () {
		HasInitialised = false;
		
		if (!Steamworks.Init()) {
			return;
		}
		
		SteamsStats = Steamworks.SteamInterface.Stats;
		if (!SteamsStats.RequestCurrentStats()) {
			Debug.LogWarning("Could not read the Steam stats");
			return;
		}
		
		ReadStats();
		HasInitialised = true;
	}
	
	// Fills the local cache with every stat that Statistics lists
	void ReadStats () {
		statInts.Clear();
		statFloats.Clear();
		
		FieldInfo[] fields = typeof(Statistics).GetFields(BindingFlags.Public | BindingFlags.Static);
		for (int i = 0; i < fields.Length; i++) {
			string key = (string)fields[i].GetValue(null);
			if (System.Array.IndexOf(FloatStats, key) >= 0) {
				float floatValue;
				SteamsStats.GetStat(key, out floatValue);
				statFloats[key] = floatValue;
			} else {
				int intValue;
				SteamsStats.GetStat(key, out intValue);
				statInts[key] = intValue;
			}
		}
	}
	
	public void UploadStats () {
		if (!HasInitialised)
			return;
		
		SteamsStats.StoreStats();
		statsChanged = false;
	}
	
	void OnLevelWasLoaded () {
		if (statsChanged)
			UploadStats();
	}
	
	void OnApplicationQuit () {
		if (statsChanged)
			UploadStats();
	}
	
	static bool Ready () {
		return Instance != null && HasInitialised && SteamsStats != null;
	}
	
	public static void SetStat (string key, int value) {
		if (!Ready())
			return;
		
		Instance.statInts[key] = value;
		SteamsStats.SetStat(key, value);
		Instance.statsChanged = true;
	}
	
	public static void SetStat (string key, float value) {
		if (!Ready())
			return;
		
		Instance.statFloats[key] = value;
		SteamsStats.SetStat(key, value);
		Instance.statsChanged = true;
	}
	
	// Keys that Statistics does not list are counted as well
	public static void IncrementStat (string key, int amount) {
		if (!Ready())
			return;
		
		int value = 0;
		Instance.statInts.TryGetValue(key, out value);
		SetStat(key, value + amount);
	}
	
	public static void IncrementStat (string key, float amount) {
		if (!Ready())
			return;
		
		float value = 0f;
		Instance.statFloats.TryGetValue(key, out value);
		SetStat(key, value + amount);
	}
	
	public static void ResetStats () {
		if (!Ready())
			return;
		
		SteamsStats.ResetAllStats(false);
		Instance.ReadStats();
		Instance.statsChanged = false;
	}
	
	// Resets the stats along with the achievements
	public static void ResetAchievements () {
		if (!Ready())
			return;
		
		SteamsStats.ResetAllStats(true);
		Instance.ReadStats();
		Instance.statsChanged = false;
	}
}
