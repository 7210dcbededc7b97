/*
 * Game-wide definitions: the multiplayer game modes and their names, the archer prefab that
 * multiplayer spawns, the arm colour materials (male and female arms, five colours each), the arrow
 * trail colours and random names for players without one. The materials and the prefab stand where
 * the game's art would be: plain placeholders, made the first time they are asked for.
 */
using UnityEngine;

public class ProbablyArcheryDefinitions {
	
	// Values are the mode IDs the server list stores
	public enum GameMode {
		Deathmatch = 0,
		Horde = 1,
		Zoccer = 2
	}
	
	public const int NumArmColours = 5;
	
	public static readonly Color[] ArmColours = new Color[] {
		new Color(0.20f, 0.45f, 0.15f),
		new Color(0.55f, 0.10f, 0.10f),
		new Color(0.15f, 0.25f, 0.55f),
		new Color(0.15f, 0.15f, 0.15f),
		new Color(0.85f, 0.85f, 0.80f)
	};
	
	public static readonly Color[] ArrowColours = new Color[] {
		Color.white,
		Color.red,
		Color.green,
		Color.blue,
		Color.yellow,
		Color.magenta,
		Color.cyan
	};
	
	private static readonly string[] RandomNames = new string[] {
		"Bowman", "Fletcher", "Yeoman", "Longbow", "Marksman", "Sharpshooter", "Quiver", "Bullseye"
	};
	
	private static GameObject archerPrefab;
	private static Material[] maleArmMaterials;
	private static Material[] femaleArmMaterials;
	
	public static GameObject ArcherPrefab {
		get {
			if (archerPrefab == null)
				archerPrefab = new GameObject("Archer");
			return archerPrefab;
		}
		set {
			archerPrefab = value;
		}
	}
	
	public static string GameModeNameFromID(int id) {
		switch ((GameMode)id) {
		case GameMode.Deathmatch:
			return "Team Deathmatch";
		case GameMode.Horde:
			return "Co-op Horde";
		case GameMode.Zoccer:
			return "Zombie Soccer";
		}
		return "Unknown";
	}
	
	public static string GetRandomPlayerName() {
		return RandomNames[Random.Range(0, RandomNames.Length)] + Random.Range(100, 1000);
	}
	
	static Material[] ArmMaterials(bool female) {
		if (maleArmMaterials == null || maleArmMaterials[0] == null) {
			maleArmMaterials = new Material[NumArmColours];
			femaleArmMaterials = new Material[NumArmColours];
			for (int i = 0; i < NumArmColours; i++) {
				maleArmMaterials[i] = new Material(Shader.Find("Diffuse"));
				maleArmMaterials[i].name = "ArmsMale" + i;
				maleArmMaterials[i].color = ArmColours[i];
				femaleArmMaterials[i] = new Material(Shader.Find("Diffuse"));
				femaleArmMaterials[i].name = "ArmsFemale" + i;
				femaleArmMaterials[i].color = ArmColours[i];
			}
		}
		return female ? femaleArmMaterials : maleArmMaterials;
	}
	
	// Null for an index out of range, which leaves the arms as they are
	public static Material[] GetArmMaterial(int colourIndex, bool female) {
		if (colourIndex < 0 || colourIndex >= NumArmColours)
			return null;
		return new Material[] { ArmMaterials(female)[colourIndex] };
	}
	
	public static Material[] GetRandomArmMaterial(bool female) {
		return GetArmMaterial(Random.Range(0, NumArmColours), female);
	}
	
	// The colour after the current material's, wrapping round; the first if it isn't an arm material
	public static Material[] GetNextArmMaterial(Material current, bool female) {
		int index = System.Array.IndexOf(ArmMaterials(female), current);
		return GetArmMaterial((index + 1) % NumArmColours, female);
	}
	
	public static Color GetArrowColour(int trailIndex) {
		if (trailIndex < 0 || trailIndex >= ArrowColours.Length)
			return ArrowColours[0];
		return ArrowColours[trailIndex];
	}
}
