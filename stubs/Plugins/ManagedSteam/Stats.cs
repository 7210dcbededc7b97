// Stand-in for the ManagedSteam plug-in's user stats and achievements: values kept in memory; StoreStats keeps the uploaded copy.
using System.Collections.Generic;

namespace ManagedSteam
{
	/// <summary>result: whether the query succeeded; sender: whether the achievement is unlocked.</summary>
	public struct StatsGetAchievementResult
	{
		public bool result;
		public bool sender;
	}

	public interface IStats
	{
		bool RequestCurrentStats();
		bool GetStat(string name, out int data);
		bool GetStat(string name, out float data);
		bool SetStat(string name, int data);
		bool SetStat(string name, float data);
		StatsGetAchievementResult GetAchievement(string name);
		bool SetAchievement(string name);
		bool StoreStats();
		bool ResetAllStats(bool achievementsToo);
	}

	public class SteamStats : IStats
	{
		/// <summary>The values as the game sees them now.</summary>
		public Dictionary<string, int> Ints = new Dictionary<string, int>();
		public Dictionary<string, float> Floats = new Dictionary<string, float>();
		public HashSet<string> Achievements = new HashSet<string>();
		/// <summary>The values last uploaded by StoreStats (Steam's copy).</summary>
		public Dictionary<string, int> StoredInts = new Dictionary<string, int>();
		public Dictionary<string, float> StoredFloats = new Dictionary<string, float>();
		public HashSet<string> StoredAchievements = new HashSet<string>();
		public int StoreCount;

		/// <summary>
		/// Steam fetches the stats asynchronously and reports them through a callback; this stub
		/// copies the uploaded values back into the current ones at once.
		/// </summary>
		public bool RequestCurrentStats()
		{
			Ints = new Dictionary<string, int>(StoredInts);
			Floats = new Dictionary<string, float>(StoredFloats);
			Achievements = new HashSet<string>(StoredAchievements);
			return true;
		}

		/// <summary>
		/// Steam returns false for a stat name it does not know; here any non-null name succeeds,
		/// and an unset stat reads as 0.
		/// </summary>
		public bool GetStat(string name, out int data)
		{
			Ints.TryGetValue(name, out data);
			return name != null;
		}

		public bool GetStat(string name, out float data)
		{
			Floats.TryGetValue(name, out data);
			return name != null;
		}

		public bool SetStat(string name, int data)
		{
			if (name == null) return false;
			Ints[name] = data;
			return true;
		}

		public bool SetStat(string name, float data)
		{
			if (name == null) return false;
			Floats[name] = data;
			return true;
		}

		public StatsGetAchievementResult GetAchievement(string name)
		{
			return new StatsGetAchievementResult { result = name != null, sender = name != null && Achievements.Contains(name) };
		}

		public bool SetAchievement(string name)
		{
			if (name == null) return false;
			Achievements.Add(name);
			return true;
		}

		public bool StoreStats()
		{
			StoredInts = new Dictionary<string, int>(Ints);
			StoredFloats = new Dictionary<string, float>(Floats);
			StoredAchievements = new HashSet<string>(Achievements);
			StoreCount++;
			return true;
		}

		public bool ResetAllStats(bool achievementsToo)
		{
			Ints.Clear(); Floats.Clear(); StoredInts.Clear(); StoredFloats.Clear();
			if (achievementsToo) { Achievements.Clear(); StoredAchievements.Clear(); }
			return true;
		}
	}
}
