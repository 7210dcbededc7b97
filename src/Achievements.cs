/*
 * Holds achievement keys and reads or unlocks them through Steam stats. It does nothing unless
 * GameManager.Steam is set, a Stats instance exists, Stats has initialised and the Steam interface
 * is present.
 */
using UnityEngine;

public class Achievements
{
	//Archery only
	public const string ACH_ShootArrow = "ACH_ShootArrow";
	public const string ACH_HitATarget = "ACH_HitATarget";
	public const string ACH_WinBerserker = "ACH_WinBerserker";
	public const string ACH_WinWTell = "ACH_WinWTell";
	public const string ACH_WinEgg = "ACH_WinEgg";
	public const string ACH_Hangman2Guys = "ACH_Hangman2Guys";
	public const string ACH_Bullseye = "ACH_Bullseye";
	public const string ACH_ArrowDistance = "ACH_ArrowDistance";
	
	//All game modes
	public const string ACH_Kill50DM = "ACH_Kill50DM";
	public const string ACH_HordeWave10 = "ACH_HordeWave10";

	//Steam only
	public const string ACH_Zoccer10Goals = "ACH_Zoccer10Goals";
	public const string ACH_Zoccer10Kills = "ACH_Zoccer10Kills";
	public const string ACH_Zoccer50Zombies = "ACH_Zoccer50Zombies";

	//Easter Eggs
	public const string ACH_DestroyFlag = "ACH_DestroyFlag";
	public const string ACH_FlipTable = "ACH_FlipTable";
	public const string ACH_ArrowKnee = "ACH_ArrowKnee";

	//Last Steam updateContent
	public const string ACH_Impossible = "ACH_Impossible";

	/// <summary>
	/// Returns false when any precondition fails or the query reports failure; only a successful
	/// query returns the result's sender field.
	/// </summary>
	public static bool GetAchievement(string achievement)
	{
		if(!GameManager.Steam)
			return false;
		
		if(Stats.Instance == null)
			return false;
		
		if(!Stats.HasInitialised)
			return false;
		
		if(Steamworks.SteamInterface != null)
		{
			ManagedSteam.StatsGetAchievementResult r = Stats.SteamsStats.GetAchievement(achievement);
			if(r.result == true)
				return r.sender;
		}

		return false;
	}

	/// <summary>
	/// Unlocks the achievement and then uploads the stats at once, so every call triggers an
	/// upload, even for an achievement already held.
	/// </summary>
	public static void SetAchievement(string achievement)
	{
		if(!GameManager.Steam)
			return;
		
		if(Stats.Instance == null)
			return;
		
		if(!Stats.HasInitialised)
			return;
		
		if(Steamworks.SteamInterface != null)
		{
			Stats.SteamsStats.SetAchievement(achievement);
			Stats.Instance.UploadStats();
		}
	}
}
