using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathTests : GameTest
{
	/// <summary>A path of three waypoints, two legs of 10 units at a right angle, as a level's scene holds it.</summary>
	static WaypointPath Path(bool loop)
	{
		return Build("Path", g =>
		{
			WaypointPath p = g.AddComponent<WaypointPath>();
			p.loop = loop;
			foreach (Vector3 at in new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10) })
			{
				Transform w = new GameObject("Waypoint").transform;
				w.position = at;
				p.waypoints.Add(w);
			}
		}).GetComponent<WaypointPath>();
	}

	[Theory]
	[InlineData(false, false, 0)] // by time along an open path: speeds up, slows down, stops at its end
	[InlineData(true, true, 1)]   // by distance round a looped path, once round and on to its end again
	[InlineData(true, false, 1)]  // a loop count on a path that does not loop: refused, it stays put
	public void PathFollowerMovesAlongItsPathAndStops(bool byDistance, bool loop, int loops)
	{
		WaypointPath path = Path(loop);
		Transform a = path.FirstWaypoint, c = path.LastWaypoint;
		PathFollower follower = Build("Egg", g =>
		{
			g.transform.position = new Vector3(0, 5, 0);
			PathFollower f = g.AddComponent<PathFollower>();
			f.path = path; f.travellingByDistance = byDistance; f.numberOfLoops = loops;
			f.maxSpeed = 5; f.accelerationRate = 20; f.decelerationRate = 20;
		}).GetComponent<PathFollower>();

		List<Vector3> track = new List<Vector3>();
		for (int i = 0; i < 700; i++)
		{
			if (i == 100) follower.PathPercent = 0.5f; // on to half way along the path, by distance or by time
			Frames(1);
			track.Add(follower.transform.position);
		}

		if (loops > 0 && !loop)
		{
			Assert.Contains("Your path doesn't loop but loopcount is more than 0", Debug.Lines);
			Assert.Equal(new Vector3(0, 5, 0), follower.transform.position);
			return;
		}
		Assert.InRange(track[49].x, 3.5f, 5f); // about 5 units along the first leg after a second
		Assert.Equal(0f, track[49].z);
		Assert.True(Vector3.Distance(path.GetPositionAtPoint(0.5f), track[100]) < 0.2f);
		Assert.True(Vector3.Distance(c.position, follower.transform.position) < 0.001f);
		Assert.False(follower.onPath);
		Assert.Equal(PathFollower.FollowerState.Idle, follower.followerState);
		int firstAtC = track.FindIndex(p => Vector3.Distance(p, c.position) < 0.3f);
		bool backAtA = track.FindIndex(firstAtC, p => Vector3.Distance(p, a.position) < 0.3f) > 0;
		Assert.Equal(loop, backAtA);
	}

	[Fact]
	public void FollowPathAndWaitForPathPercentEndWhenTheFollowerGetsThere()
	{
		WaypointPath path = Path(true);
		GameObject egg = Build("Egg", g =>
		{
			PathFollower f = g.AddComponent<PathFollower>();
			f.maxSpeed = 5; f.accelerationRate = 20; f.decelerationRate = 20;
		});
		Sequence sequence = null;
		Build("Sequence", g =>
		{
			sequence = g.AddComponent<Sequence>();
			sequence.SetupStartAction();
			SequenceAction start = sequence.sequenceActions[0];
			// from the second waypoint, past a tenth of the way round, once round and on to the last (no end waypoint given)
			sequence.AddLink(start, FoundationTests.Node(sequence, "SeqAct_FollowPath", egg, path.gameObject, path.waypoints[1], null, 1), 0, 0);
			sequence.AddLink(sequence.sequenceActions[1], FoundationTests.Node(sequence, "SeqAct_Log", "Follower got there"), 0, 0);
			sequence.AddLink(start, FoundationTests.Node(sequence, "SeqAct_WaitForPathPercent", egg, 0.1f), 0, 0);
			sequence.AddLink(sequence.sequenceActions[3], FoundationTests.Node(sequence, "SeqAct_Log", "Follower passed a tenth"), 0, 0);
		});

		Frames(200); // round to the first waypoint, not yet a tenth of the way on
		Assert.Empty(Debug.Lines);
		Frames(200);
		Assert.Equal(new[] { "Follower passed a tenth" }, Debug.Lines);
		Frames(200);
		Assert.Equal(new[] { "Follower passed a tenth", "Follower got there" }, Debug.Lines);
		Assert.True(sequence.sequenceComplete);
	}
}
