using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchJobTests
{
	[Fact]
	public void Explore()
	{
		if (!File.Exists("/tmp/jm/cmds.txt")) return;
		Play.ReturningPlayer();
		using (StreamWriter w = new StreamWriter("/tmp/jm/out.txt"))
		{
			foreach (string line in File.ReadAllLines("/tmp/jm/cmds.txt"))
			{
				w.WriteLine("> " + line + "   [scene " + Play.Scene + "]");
				int n = EngineHost.exceptions.Count;
				try { if (line.StartsWith("mk ")) GameObject.Find(line.Substring(3)); else if (line.StartsWith("log")) w.WriteLine(string.Join("\n", Debug.history.Skip(Math.Max(0, Debug.history.Count - 40)))); else w.WriteLine(Play.Do(line)); } catch (Exception e) { w.WriteLine("CMD EXC " + e.GetBaseException()); }
				foreach (Exception e in EngineHost.exceptions.Skip(n)) w.WriteLine("EXC " + string.Join("\n", e.ToString().Split('\n').Take(8)));
			}
			w.WriteLine("scene " + Play.Scene);
		}
	}
}
