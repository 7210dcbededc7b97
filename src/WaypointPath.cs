using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An ordered list of waypoint transforms joined by straight segments. A looped path also
/// runs from the last waypoint back to the first. Points along the path are given as a
/// distance from the first waypoint, or as a 0..1 fraction of the whole length; path time
/// is measured along the length too, so a follower at speed 1 covers it in PathTime seconds.
/// </summary>
[AddComponentMenu("Pathing/Waypoint Path")]
public class WaypointPath : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();
	public bool loop = false;

	// Segment lengths as last measured, used by GetPositionFast
	private float[] segmentLengths;
	private float cachedLength;

	public bool Loop
	{
		get { return loop; }
	}

	public Transform FirstWaypoint
	{
		get { return waypoints.Count > 0 ? waypoints[0] : null; }
	}

	public Transform LastWaypoint
	{
		get { return waypoints.Count > 0 ? waypoints[waypoints.Count - 1] : null; }
	}

	int SegmentCount
	{
		get
		{
			if (waypoints.Count < 2) return 0;
			return loop ? waypoints.Count : waypoints.Count - 1;
		}
	}

	public float Length
	{
		get { return Measure(); }
	}

	public float PathTime
	{
		get { return Length; }
	}

	// Measures the path again and keeps the segment lengths
	float Measure()
	{
		int count = SegmentCount;
		if (segmentLengths == null || segmentLengths.Length != count)
			segmentLengths = new float[count];

		cachedLength = 0f;
		for (int i = 0; i < count; i++)
		{
			segmentLengths[i] = Vector3.Distance(WaypointAt(i).position, WaypointAt(i + 1).position);
			cachedLength += segmentLengths[i];
		}
		return cachedLength;
	}

	Transform WaypointAt(int index)
	{
		return waypoints[index % waypoints.Count];
	}

	public int GetWaypointIndex(Transform waypoint)
	{
		return waypoints.IndexOf(waypoint);
	}

	public bool ContainsWaypoint(Transform waypoint)
	{
		return waypoints.Contains(waypoint);
	}

	// Distance along the path from the first waypoint to waypoint[index]
	public float GetWaypointDistance(int index)
	{
		float length = Measure();
		if (index >= segmentLengths.Length) return length;

		float distance = 0f;
		for (int i = 0; i < index; i++)
			distance += segmentLengths[i];
		return distance;
	}

	// Fraction 0..1 of the path at which waypoint[index] lies
	public float GetWaypointTimePosition(int index)
	{
		float length = Measure();
		return length > 0f ? GetWaypointDistance(index) / length : 0f;
	}

	// A distance past either end wraps round a looped path and stops at the end of an open one
	public Vector3 GetPositionAtDistance(float distance)
	{
		Measure();
		return GetPosition(distance);
	}

	public Vector3 GetPositionAtPoint(float point)
	{
		return GetPositionAtPoint(point, true);
	}

	// With constantSpeed false, each segment takes an equal share of the 0..1 range
	public Vector3 GetPositionAtPoint(float point, bool constantSpeed)
	{
		if (!constantSpeed)
		{
			int count = SegmentCount;
			if (count == 0) return GetPositionAtDistance(0f);
			float t = Wrap(point, 1f) * count;
			int segment = Mathf.Min((int)t, count - 1);
			return Vector3.Lerp(WaypointAt(segment).position, WaypointAt(segment + 1).position, t - segment);
		}
		return GetPosition(point * Length);
	}

	// As GetPositionAtPoint, but trusts the segment lengths measured last time
	public Vector3 GetPositionFast(float point)
	{
		if (segmentLengths == null || segmentLengths.Length != SegmentCount)
			Measure();
		return GetPosition(point * cachedLength);
	}

	// The waypoints' rotations blended along the path
	public Quaternion GetRotationAtPoint(float point)
	{
		float fraction;
		int segment = FindSegment(point * Length, out fraction);
		if (segment < 0) return FirstWaypoint ? FirstWaypoint.rotation : transform.rotation;
		return Quaternion.Slerp(WaypointAt(segment).rotation, WaypointAt(segment + 1).rotation, fraction);
	}

	Vector3 GetPosition(float distance)
	{
		float fraction;
		int segment = FindSegment(distance, out fraction);
		if (segment < 0) return FirstWaypoint ? FirstWaypoint.position : transform.position;
		return Vector3.Lerp(WaypointAt(segment).position, WaypointAt(segment + 1).position, fraction);
	}

	// Finds the segment holding the distance, using segmentLengths; -1 when there is none
	int FindSegment(float distance, out float fraction)
	{
		fraction = 0f;
		int count = segmentLengths.Length;
		if (count == 0) return -1;

		distance = Wrap(distance, cachedLength);
		for (int i = 0; i < count; i++)
		{
			if (distance <= segmentLengths[i] || i == count - 1)
			{
				fraction = segmentLengths[i] > 0f ? Mathf.Clamp01(distance / segmentLengths[i]) : 0f;
				return i;
			}
			distance -= segmentLengths[i];
		}
		return -1;
	}

	float Wrap(float value, float length)
	{
		if (loop && length > 0f)
		{
			value %= length;
			if (value < 0f) value += length;
			return value;
		}
		return Mathf.Clamp(value, 0f, length);
	}
}
