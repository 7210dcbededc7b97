// Stand-in for the OVR plug-in's OVRDevice: the Rift's sensors, of which none is attached here.
using UnityEngine;

public class OVRDevice
{
	/// <summary>Rift sensors found; none here (a host may set one to act as a headset).</summary>
	public static int SensorCount = 0;

	/// <summary>Recentres the sensor's yaw; false when there is no such sensor.</summary>
	public static bool ResetOrientation(int sensor)
	{
		if (sensor < 0 || sensor >= SensorCount)
			return false;
		Debug.Log("OVRDevice: orientation of sensor " + sensor + " reset");
		return true;
	}
}
