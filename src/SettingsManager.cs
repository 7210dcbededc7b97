/*
 * Holds player settings as strings in one dictionary backed by PlayerPrefs, storing booleans as
 * "0" and "1" and numbers as their ToString text. Init fills in built-in defaults once, and
 * LoadValues then lets saved values override them. The typed getters parse on read, and the
 * setters save each change at once. Listeners hear of a change only when SettingChanged is called,
 * which sends the message that SettingDrivenComponent listens for.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SettingsManager
{
	private const string Value_False = "0";
	private const string Value_True = "1";

	public const string Setting_HasRan = "HasRan";
	public const string Setting_SSAO = "SSAO";
	public const string Setting_LightShafts = "LShafts";
	public const string Setting_ControlsHelp = "ControlsHelp";
	public const string Setting_MusicVolume = "MusicVolume";
	public const string Setting_MasterVolume = "MasterVolume";
	public const string Setting_SoundVolume = "SoundVolume";
	public const string Setting_Windowed = "Windowed";
	public const string Setting_ResWidth = "ResWidth";
	public const string Setting_ResHeight = "ResHeight";
	public const string Setting_Colourblind = "Colourblind";
	public const string Setting_VSYNC = "VSync";
	public const string Setting_AA = "FXAA";
	public const string Setting_SuperSampling = "RiftSS";
	public const string Setting_SuperSampling1_5 = "RiftSS15";
	public const string Setting_ChromaticAberration = "RiftCA";
	public const string Setting_SensMouseArchery = "SenseMA";
	public const string Setting_SensMouseZoccer = "SenseMZ";
	public const string Setting_SensControllerArchery = "SenseCA";
	public const string Setting_SensControllerZoccer = "SenseCZ";
	public const string Setting_EasyWrists = "EasyWrists";
	public const string Setting_AlternateInput = "AltInput";
	public const string Setting_PlayerName = "PName";
	public const string Setting_ArrowTrail = "ArrowTrail";
	public const string Setting_HeadType = "Head";
	public const string Setting_ArmType = "Arms";
	public const string Setting_ArmColour = "ArmColour";

	/// <summary>
	/// Only keys given a default in Init are read from PlayerPrefs; any other key exists here only
	/// after a SetValue call.
	/// </summary>
	public static Dictionary<string, string> settings = new Dictionary<string, string>(10);
	private static bool HasInitialized = false;

	/// <summary>
	/// Must run before the getters are relied on; later calls return at once, so defaults never
	/// overwrite loaded values.
	/// </summary>
	public static void Init()
	{
		if(HasInitialized)
			return;

		HasInitialized = true;

		//Defaults, overridden by anything already saved
		settings[Setting_HasRan] = Value_False;
		settings[Setting_LightShafts] = Value_True;
		settings[Setting_SSAO] = Value_False;
		settings[Setting_ControlsHelp] = Value_True;
		settings[Setting_Windowed] = Value_False;
		settings[Setting_MasterVolume] = "1.0";
		settings[Setting_MusicVolume] = "1.0";
		settings[Setting_SoundVolume] = "1.0";
		settings[Setting_Colourblind] = Value_False;
		settings[Setting_VSYNC] = Value_True;
		settings[Setting_AA] = Value_True;
		settings[Setting_SuperSampling] = Value_False;
		settings[Setting_SuperSampling1_5] = Value_False;
		settings[Setting_ChromaticAberration] = Value_False;
		settings[Setting_SensMouseArchery] = "1.0";
		settings[Setting_SensMouseZoccer] = "1.0";
		settings[Setting_SensControllerArchery] = "1.0";
		settings[Setting_SensControllerZoccer] = "1.0";
		settings[Setting_EasyWrists] = Value_True;
		settings[Setting_AlternateInput] = Value_False;
		settings[Setting_PlayerName] = string.Empty;
		settings[Setting_ArrowTrail] = Value_True;
		settings[Setting_HeadType] = "0";
		settings[Setting_ArmType] = "0";
		settings[Setting_ArmColour] = "0";
		settings[Setting_ResWidth] = string.Empty;
		settings[Setting_ResHeight] = string.Empty;

		LoadValues();
	}

	public static bool GetValueBool(string key)
	{
		// TryGetValue sets value to null when the key is missing, which overwrites the initial
		// assignment; a missing key still yields false because null is not equal to "1".
		string value = Value_False;
		settings.TryGetValue(key, out value);
		return value == Value_True;
	}

	public static float GetValueFloat(string key)
	{
		string value = "0.0";
		// A missing key leaves value null, which float.TryParse rejects, so the result is 0; the
		// same holds for GetValueInt.
		settings.TryGetValue(key, out value);

		float result = 0f;
		float.TryParse(value, out result);
		return result;
	}

	public static int GetValueInt(string key)
	{
		string value = "0";
		settings.TryGetValue(key, out value);

		int result = 0;
		int.TryParse(value, out result);
		return result;
	}

	public static string GetValueString(string key)
	{
		string value = string.Empty;
		// Returns null rather than an empty string for an unknown key.
		settings.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// Each SetValue overload writes to PlayerPrefs at once but does not notify listeners; call
	/// SettingChanged afterwards for that.
	/// </summary>
	public static void SetValue(string key, bool value)
	{
		settings[key] = value ? Value_True : Value_False;
		SaveSetting(key);
	}

	public static void SetValue(string key, float value)
	{
		settings[key] = value.ToString();
		SaveSetting(key);
	}

	public static void SetValue(string key, int value)
	{
		settings[key] = value.ToString();
		SaveSetting(key);
	}

	public static void SetValue(string key, string value)
	{
		settings[key] = value;
		SaveSetting(key);
	}

	public static void SaveSetting(string key)
	{
		// Throws KeyNotFoundException if key has never been put into settings.
		PlayerPrefs.SetString(key, settings[key]);
	}

	public static void SettingChanged()
	{
		MessageManager.SendMessage("SettingChanged");
	}

	/// <summary>
	/// A saved value replaces its default; a default with no saved value is written to PlayerPrefs
	/// unless it is empty, so PName, ResWidth and ResHeight stay unsaved until they are set.
	/// </summary>
	public static void LoadValues()
	{
		//Copy the keys first as the dictionary is modified below
		List<string> keys = new List<string>(settings.Count);
		foreach(KeyValuePair<string, string> pair in settings)
			keys.Add(pair.Key);

		for(int i = 0; i < keys.Count; i++)
		{
			string key = keys[i];

			if(PlayerPrefs.HasKey(key))
				settings[key] = PlayerPrefs.GetString(key);
			else if(settings[key] != string.Empty)
				PlayerPrefs.SetString(key, settings[key]);
		}
	}
}
