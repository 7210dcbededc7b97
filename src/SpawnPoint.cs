/*
 * Marks a spawn location with its SpawnPointType and a wave flag; SpawnPointTypeColours holds one
 * colour per type, indexed in enum order.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour 
{
	public enum SpawnPointType
	{
		Player,
		AppleHead,
		AppleHeadShield,
		Pumpkin,
		Egg,
		BerserkerAppleHead,
		BerserkerAppleHeadShield
	};

	public static Color[] SpawnPointTypeColours = new Color[]
	{
		Color.cyan,
		Color.red,
		Color.yellow,
		Color.white,
		Color.magenta,
		Color.blue,
		Color.green
	};

	public SpawnPointType type;
	public bool inWave;
}
