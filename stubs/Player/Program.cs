// Stand-in for the built game's executable (the Unity player): builds the start scene, runs frames in real time
// until Application.Quit or "--frames N", and prints the log (Debug lines go to the console). Its other arguments
// are the game's command line: GameManager reads them through System.Environment.GetCommandLineArgs().
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int at = Array.IndexOf(args, "--frames");
		int frames = at >= 0 && at + 1 < args.Length ? int.Parse(args[at + 1]) : int.MaxValue;

		EngineLoop.RethrowExceptions = false;
		StartScene.Build();
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; frame <= frames && !EngineLoop.QuitRequested; frame++)
		{
			EngineLoop.Step();
			int wait = (int)(frame * EngineLoop.FrameStep * 1000f - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}

		// Nothing is drawn: the labels on screen at the end are printed instead; then the window closes.
		if (!EngineLoop.QuitRequested)
		{
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (label.enabled && label.text != "") Console.WriteLine("On screen: " + label.name + ": " + label.text.Replace("\n", " / "));
			Application.Quit();
		}
		Console.WriteLine(EngineLoop.Exceptions.Count + " exception(s) in " + Time.frameCount + " frames");
		return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
	}
}
