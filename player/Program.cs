using System;
using UnityEngine;

/// <summary>
/// The start: `dotnet run --project player`. Sets up the game as Unity's player would, then reads one command a
/// line from standard input (tap, call, type, drag, press, release, wait, show, quit) and prints what it gives.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.Setup();
		EngineHost.Run(1f);
		Report();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Console.Write(GameHost.Execute(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Report();
		}
		return 0;
	}

	/// <summary>
	/// Prints the scene that is loaded, the match's message clips that ended (kick-off, goal, half time, ...), the
	/// other animation events the host sent and the errors the game's code threw since the last command.
	/// </summary>
	static void Report()
	{
		Console.WriteLine("[scene " + Application.loadedLevelName + "]");
		foreach (string clip in EffectClips.ended)
		{
			Console.WriteLine("message clip ended: " + clip);
		}
		EffectClips.ended.Clear();
		foreach (string sent in EffectClips.sent)
		{
			Console.WriteLine("animation event: " + sent);
		}
		EffectClips.sent.Clear();
		foreach (Exception e in EngineHost.exceptions)
		{
			string at = (e.StackTrace ?? "").Trim().Split('\n')[0].Trim();
			Console.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
		}
		EngineHost.exceptions.Clear();
	}
}
