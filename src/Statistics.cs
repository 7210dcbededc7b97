/*
 * Defines stat names as string constants, each value being the constant's name without its STAT_
 * prefix. The keys fall into families: per-level plays, wins, losses and restarts; multiplayer
 * matches, wins and losses per mode; target hit counters; platform and device starts; and
 * single-player, multiplayer and Zoccer gameplay totals.
 */
using UnityEngine;

/// <summary>
/// The Level, LevelWon, LevelLost and LevelRestart families repeat the same eight level names in
/// the same order, so a new level has to be added to all four to keep them parallel.
/// </summary>
public class Statistics
{
	//Levels
	public const string STAT_Level_Targets1 = "Level_Targets1";		//Success
	public const string STAT_Level_Targets2 = "Level_Targets2";		
	public const string STAT_Level_WTell = "Level_WTell";			
	public const string STAT_Level_Berserker = "Level_Berserker";	
	public const string STAT_Level_Warband = "Level_Warband";
	public const string STAT_Level_Hangman = "Level_Hangman";		
	public const string STAT_Level_Space = "Level_Space";			
	public const string STAT_Level_BreakStuff = "Level_BreakStuff";	
	
	//Win Levels
	public const string STAT_LevelWon_Targets1 = "LevelWon_Targets1";	//Success
	public const string STAT_LevelWon_Targets2 = "LevelWon_Targets2";	
	public const string STAT_LevelWon_WTell = "LevelWon_WTell";			
	public const string STAT_LevelWon_Berserker = "LevelWon_Berserker";	
	public const string STAT_LevelWon_Warband = "LevelWon_Warband";
	public const string STAT_LevelWon_Hangman = "LevelWon_Hangman";		
	public const string STAT_LevelWon_Space = "LevelWon_Space";			
	public const string STAT_LevelWon_BreakStuff = "LevelWon_BreakStuff";

	//Loss Levels
	public const string STAT_LevelLost_Targets1 = "LevelLost_Targets1";		//Success
	public const string STAT_LevelLost_Targets2 = "LevelLost_Targets2";		
	public const string STAT_LevelLost_WTell = "LevelLost_WTell";			
	public const string STAT_LevelLost_Berserker = "LevelLost_Berserker";	
	public const string STAT_LevelLost_Warband = "LevelLost_Warband";
	public const string STAT_LevelLost_Hangman = "LevelLost_Hangman";		
	public const string STAT_LevelLost_Space = "LevelLost_Space";			
	public const string STAT_LevelLost_BreakStuff = "LevelLost_BreakStuff";

	//Level Restarts
	public const string STAT_LevelRestart_Targets1 = "LevelRestart_Targets1";			//Success
	public const string STAT_LevelRestart_Targets2 = "LevelRestart_Targets2";			
	public const string STAT_LevelRestart_WTell = "LevelRestart_WTell";		
	public const string STAT_LevelRestart_Berserker = "LevelRestart_Berserker";		
	public const string STAT_LevelRestart_Warband = "LevelRestart_Warband";
	public const string STAT_LevelRestart_Hangman = "LevelRestart_Hangman";	
	public const string STAT_LevelRestart_Space = "LevelRestart_Space";		
	public const string STAT_LevelRestart_BreakStuff = "LevelRestart_BreakStuff"; 
	
	//MP
	public const string STAT_MPMatch_Deathmatch = "MPMatch_Deathmatch";
	public const string STAT_MPMatch_Horde = "MPMatch_Horde";
	public const string STAT_MPMatch_Zoccer = "MPMatch_Zoccer";

	/// <summary>
	/// Win keys cover the same three modes as the match keys above, in the same order.
	/// </summary>
	public const string STAT_MPWon_Deathmatch = "MPWon_Deathmatch";
	public const string STAT_MPWon_Horde = "MPWon_Horde";
	public const string STAT_MPWon_Zoccer = "MPWon_Zoccer";
	
	/// <summary>
	/// Loss keys complete the match, win and loss triple for each multiplayer mode, so a new mode
	/// needs one key in each.
	/// </summary>
	public const string STAT_MPLost_Deathmatch = "MPLost_Deathmatch";
	public const string STAT_MPLost_Horde = "MPLost_Horde";
	public const string STAT_MPLost_Zoccer = "MPLost_Zoccer";

	//Target hits counters
	public const string STAT_TargetHit_0 = "TargetHit_0";
	/// <summary>
	/// Hit counters run consecutively from 0 to 4, one constant each.
	/// </summary>
	public const string STAT_TargetHit_1 = "TargetHit_1";
	public const string STAT_TargetHit_2 = "TargetHit_2";
	public const string STAT_TargetHit_3 = "TargetHit_3";
	public const string STAT_TargetHit_4 = "TargetHit_4";

	
	//per Platform stats (we might not need them, but have values for them anyway)
	public const string STAT_Start_PC = "Start_PC";
	public const string STAT_Start_Linux = "Start_Linux";
	public const string STAT_Start_OSX = "Start_OSX";
	
	//Device start stats
	public const string STAT_Device_Rift = "Device_Rift";
	/// <summary>
	/// Device keys sit apart from the platform keys, so a start can be counted under both a
	/// platform and a device.
	/// </summary>
	public const string STAT_Device_Hydra = "Device_Hydra";



	//Gameplay stats below
	//Singleplayer...
	public const string STAT_GP_SP_Kills_AH = "GP_SP_Kills_AH"; //Kills total number of Apple Heads
	public const string STAT_GP_SP_Kills_E = "GP_SP_Kills_E"; //Kills total number of Eggs
	public const string STAT_GP_SP_Kills_P = "GP_SP_Kills_P"; //Kills total number of Pumpkin's
	
	public const string STAT_GP_SP_Break_Plate = "GP_SP_Break_Plate"; //Total number of Props broken
	public const string STAT_GP_SP_Break_Bowl = "GP_SP_Break_Bowl"; //Total number of Props broken
	public const string STAT_GP_SP_Break_Mug = "GP_SP_Break_Mug"; //Total number of Props broken
	public const string STAT_GP_SP_Break_Glass = "GP_SP_Break_Glass"; //Total number of Props broken
	public const string STAT_GP_SP_Break_Kettle = "GP_SP_Break_Kettle"; //Total number of Props broken
	public const string STAT_GP_SP_Break_Bottle = "GP_SP_Break_Bottle"; //Total number of Props broken
	
	public const string STAT_GP_SP_DamageCost = "GP_SP_DamageCost"; //Total Damage from hitting AH with an arrow
	
	//Multiplayer...
	public const string STAT_GP_MP_Kills_Zoccer_Bat = "GP_MP_Kills_Zoccer_Bat";	//Kills total Zombies
	/// <summary>
	/// The Zoccer kill keys are split by weapon, while the AH, E and P kill keys below are split by
	/// target, with GP_MP_Kills as a separate key without a suffix.
	/// </summary>
	public const string STAT_GP_MP_Kills_Zoccer_Gun = "GP_MP_Kills_Zoccer_Gun";	//Kills total Zombies
	public const string STAT_GP_MP_Kills_AH = "GP_MP_Kills_AH";		//Kills total number of Apple Heads
	public const string STAT_GP_MP_Kills_E = "GP_MP_Kills_E"; 		//Kills total number of Eggs
	public const string STAT_GP_MP_Kills_P = "GP_MP_Kills_P";		//Kills total number of Pumpkin's
	public const string STAT_GP_MP_Kills = "GP_MP_Kills";
	

	//Zoccer stats
	public const string STAT_GP_Zoccer_GoalsScored = "GP_Zoccer_GoalsScored"; //total number of goals in Zoccer
	public const string STAT_GP_Zoccer_MetresRan = "GP_Zoccer_MetresRan";	//total number of Metres moved
	public const string STAT_GP_Zoccer_ZombiesKilled = "GP_Zoccer_ZombiesKilled";	//total number of Zombies killed
	public const string STAT_GP_Zoccer_ZombieDeaths = "GP_Zoccer_ZombieDeaths";		//total number of deaths to Zombies
	public const string STAT_GP_Zoccer_BallMetres = "GP_Zoccer_BallMetres";			//total number of Metres the Ball was moved by arrows and weapons
	
	public const string STAT_GP_NumArrows = "GP_NumArrows";	//Total arrows fired
	public const string STAT_GP_NumHeatseekers = "GP_NumHeatseekers";	//total heat seeking arrows fired
	public const string STAT_GP_NumExplodingArrows = "GP_NumExplodingArrows";	//total Exploding arrows fired
	public const string STAT_GP_HighestArrow = "GP_HighestArrow";		//Highest arrow fired stat
	public const string STAT_GP_Total_ArrowDistance = "GP_Total_ArrowDistance"; //Total arrow Metres moved
}
