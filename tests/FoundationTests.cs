/*
 * Tests for the game's core services, each run from a fresh start that GameTest sets up. The
 * settings test saves values, calls Restart, and reads them back: statics are reset but saved
 * settings stay. The message test registers and unregisters a receiver. The Sequence tests build a
 * graph inside Build, using Node and AddLink, so every action and link is in place before the
 * object activates. They then step Frames and check transforms, Debug.Lines and sequenceComplete.
 * The last test runs under a comma-decimal culture to check that saved values come back unchanged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FoundationTests : GameTest
{
	[Fact]
	public void SettingsAreSavedAndBackAtTheNextStart()
	{
		// Init runs again after Restart because Restart clears the statics, so the only way the
		// second Init can return 0.25 and false is by reading what the first run saved.
		SettingsManager.Init();
		SettingsManager.SetValue(SettingsManager.Setting_MusicVolume, 0.25f);
		SettingsManager.SetValue(SettingsManager.Setting_VSYNC, false);

		Restart();
		SettingsManager.Init();

		Assert.Equal(0.25f, SettingsManager.GetValueFloat(SettingsManager.Setting_MusicVolume));
		Assert.False(SettingsManager.GetValueBool(SettingsManager.Setting_VSYNC));
		// Light shafts and player name are never set, so these lines check their defaults. Reading
		// the empty name must not write the PlayerName key to PlayerPrefs.
		Assert.True(SettingsManager.GetValueBool(SettingsManager.Setting_LightShafts));
		Assert.Equal(string.Empty, SettingsManager.GetValueString(SettingsManager.Setting_PlayerName));
		Assert.False(PlayerPrefs.HasKey(SettingsManager.Setting_PlayerName));
	}

	[Fact]
	public void MessagesReachTheirReceiversUntilUnregistered()
	{
		int heard = 0;
		// The delegate is kept in a variable so that the same instance is passed to both
		// RegisterReceiver and UnregisterReceiver.
		MessageManager.ReceiveMessage receiver = () => heard++;
		MessageManager.RegisterReceiver("Paused", receiver);
		MessageManager.SendMessage("Paused");
		MessageManager.SendMessage("Unpaused");
		MessageManager.UnregisterReceiver("Paused", receiver);
		MessageManager.SendMessage("Paused");
		// Only the first send counts. Unpaused has no receiver here, and the last Paused is sent
		// after the receiver was removed.
		Assert.Equal(1, heard);
	}

	/// <summary>
	/// Appends an action of the given type and fills its arguments by position. A null entry leaves
	/// that argument as AddAction made it, which lets callers skip positions. More values than the
	/// action has arguments throws IndexOutOfRangeException. SetSavedValue then runs on every
	/// argument, so the run uses the saved form, as a loaded scene would.
	/// </summary>
	internal static SequenceAction Node(Sequence sequence, string type, params object[] values)
	{
		sequence.AddAction(type);
		SequenceAction node = sequence.sequenceActions.Last();
		for (int i = 0; i < values.Length; i++)
			if (values[i] != null) node.actionArgs[i].value = values[i];
		foreach (SequenceAttribute arg in node.actionArgs) arg.SetSavedValue();
		return node;
	}

	/// <summary>
	/// The first two cases differ only in the compared value, and each expects the other branch to
	/// log. The third case gives the Graph node one extra argument, and the run must still finish.
	/// </summary>
	[Theory]
	[InlineData(1f, "Branch taken", "Branch not taken")]
	[InlineData(-1f, "Branch not taken", "Branch taken")]
	[InlineData(1f, "Branch taken", "Branch not taken", 1)]
	public void SequenceRunsItsNodesOverFramesFollowsTheBranchAndCallsItsSubGraph(float value, string logged, string notLogged, int extraGraphArgs = 0)
	{
		GameObject target = new GameObject("Target");
		Sequence subGraph = null;
		// The sub-graph is built first because the Graph node below takes it as an argument. Its
		// single Log node is how the test sees that it was called.
		Build("SubGraph", go =>
		{
			subGraph = go.AddComponent<Sequence>();
			subGraph.SetupStartAction();
			subGraph.AddLink(subGraph.sequenceActions[0], Node(subGraph, "SeqAct_Log", "Sub-graph ran"), 0, 0);
		});
		Sequence sequence = null;
		Build("Sequence", go =>
		{
			sequence = go.AddComponent<Sequence>();
			sequence.SetupStartAction();
			SequenceAction start = sequence.sequenceActions[0];
			SequenceAction wait = Node(sequence, "SeqAct_Wait", 0.5f);
			SequenceAction move = Node(sequence, "SeqAct_SetPosition", target.transform, false, 1, new Vector3(1, 2, 3), 0f);
			SequenceAction compare = Node(sequence, "SeqAct_ValueCompare", 2, value, 0f);
			SequenceAction yes = Node(sequence, "SeqAct_Log", "Branch taken");
			SequenceAction no = Node(sequence, "SeqAct_Log", "Branch not taken");
			SequenceAction graph = Node(sequence, "SeqAct_Graph", subGraph);
			graph.actionArgs = graph.actionArgs.Concat(Enumerable.Range(0, extraGraphArgs).Select(i => new SequenceAttribute())).ToArray(); // params the sub-graph no longer takes
			sequence.AddAction("SeqAct_Complete"); // as the editor adds a node without arguments
			SequenceAction complete = sequence.sequenceActions.Last();
			// The third AddLink argument picks the source output: compare output 0 leads to yes,
			// output 1 to no. Both branches then join at the graph node.
			sequence.AddLink(start, wait, 0, 0);
			sequence.AddLink(wait, move, 0, 0);
			sequence.AddLink(move, compare, 0, 0);
			sequence.AddLink(compare, yes, 0, 0);
			sequence.AddLink(compare, no, 1, 0);
			sequence.AddLink(yes, graph, 0, 0);
			sequence.AddLink(no, graph, 0, 0);
			sequence.AddLink(graph, complete, 0, 0);
		});

		// Ten frames are expected to fall inside the 0.5 s wait, so the target must still be at
		// the origin. Thirty more frames let the rest of the chain run.
		Frames(10);
		Assert.Equal(Vector3.zero, target.transform.position);
		Frames(30);
		Assert.Equal(new Vector3(1, 2, 3), target.transform.position);
		Assert.Contains(logged, Debug.Lines);
		Assert.DoesNotContain(notLogged, Debug.Lines);
		// Both branches link to the graph node but only one of them runs, so the sub-graph must
		// log exactly once.
		Assert.Single(Debug.Lines, "Sub-graph ran");
		Assert.True(sequence.sequenceComplete);
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(1f)]
	public void SequenceGoesOnPastNodesWithNoTransformAndAnObjectAlreadyShown(float secs)
	{
		GameObject shown = new GameObject("Shown");
		Sequence sequence = null;
		Build("Sequence", go =>
		{
			sequence = go.AddComponent<Sequence>();
			sequence.SetupStartAction();
			SequenceAction last = sequence.sequenceActions[0];
			foreach (SequenceAction node in new[] {
				Node(sequence, "SeqAct_Rotate", null, null, null, null, secs),
				Node(sequence, "SeqAct_SetPosition", null, null, null, null, secs),
				Node(sequence, "SeqAct_SetPosition", shown.transform, null, 0, null, secs), // to a transform not given
				Node(sequence, "SeqAct_SetRotation", null, null, null, null, null, secs),
				Node(sequence, "SeqAct_SetScale", null, null, null, secs),
				Node(sequence, "SeqAct_SetScale", shown.transform, 0, null, secs),
				Node(sequence, "SeqAct_RotateAdd", null, null, secs),
				Node(sequence, "SeqAct_WaitForEnable", shown),
				Node(sequence, "SeqAct_Log", "Sequence went on") })
			{
				// Each node links from output 0 of the one before, making one chain. The final Log
				// is reached only if no node in it stalls.
				sequence.AddLink(last, node, 0, 0);
				last = node;
			}
		});

		Frames(30);
		Assert.Contains("Sequence went on", Debug.Lines);
		Assert.True(sequence.sequenceComplete);
	}

	[Fact]
	public void StoppedSequenceRunsNoFurtherNodes()
	{
		Sequence sequence = null;
		Build("Sequence", go =>
		{
			sequence = go.AddComponent<Sequence>();
			sequence.SetupStartAction();
			SequenceAction wait = Node(sequence, "SeqAct_Wait", 0.5f);
			sequence.AddLink(sequence.sequenceActions[0], wait, 0, 0);
			sequence.AddLink(wait, Node(sequence, "SeqAct_Log", "Waited"), 0, 0);
		});
		// The stop comes five frames in, well before the 0.5 s wait is expected to end, so Waited
		// must never be logged.
		Frames(5);
		sequence.StopSequence();
		Frames(40);
		Assert.DoesNotContain("Waited", Debug.Lines);
		Assert.False(sequence.IsStarted);
	}

	[Fact]
	public void SequenceValuesAreSavedAndReadBackInACommaDecimalLocale()
	{
		// The culture is restored in finally, so a failed assertion cannot leave de-DE, with its
		// comma decimal separator, in place for later tests.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			GameObject target = new GameObject("Target");
			Build("Sequence", go =>
			{
				Sequence sequence = go.AddComponent<Sequence>();
				sequence.SetupStartAction();
				// The vector has fractional parts, so writing or parsing it with the current
				// culture would give "1,5" and a different position.
				sequence.AddLink(sequence.sequenceActions[0], Node(sequence, "SeqAct_SetPosition", target.transform, false, 1, new Vector3(1.5f, -2.25f, 3f), 0f), 0, 0);
			});
			Frames(3);
			Assert.Equal(new Vector3(1.5f, -2.25f, 3f), target.transform.position);

			RenderTexture texture = new RenderTexture();
			BoxCollider collider = target.AddComponent<BoxCollider>();
			// Each value is stored, its live value cleared, and then rebuilt only from the saved
			// form. For the texture and the collider, Equal therefore needs the same object back.
			foreach (object value in new object[] { new Vector2(0.5f, 1.25f), new Quaternion(0.5f, 0.5f, -0.5f, 0.5f), texture, collider })
			{
				SequenceAttribute attribute = new SequenceAttribute();
				attribute.SetValueAppropriate("value", value);
				attribute.value = null;
				attribute.GetSavedValue();
				Assert.Equal(value, attribute.value);
			}
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
