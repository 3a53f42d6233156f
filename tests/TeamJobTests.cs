using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class TeamJobTests
{
	[Fact]
	public void ZzExplore()
	{
		string cmdFile = "/tmp/jteam/cmds.txt";
		if (!File.Exists(cmdFile))
		{
			return;
		}
		StringBuilder sb = new StringBuilder();
		Play.ReturningPlayer();
		foreach (string raw in File.ReadAllLines(cmdFile))
		{
			string line = raw.Trim();
			sb.Append("> ").Append(line).Append('\n');
			try
			{
				if (line.StartsWith("#") || line.Length == 0)
				{
					continue;
				}
				if (line.StartsWith("mk "))
				{
					GameObject.Find(line.Substring(3));
				}
				else if (line.StartsWith("log"))
				{
					sb.Append(string.Join("\n", Debug.history.Skip(Math.Max(0, Debug.history.Count - 30)).Select(l => l.Length > 300 ? l.Substring(0, 300) : l))).Append('\n');
				}
				else if (line.StartsWith("mkcall "))
				{
					string[] a = line.Split(' ');
					GameObject.Find(a[3]);
					sb.Append(Play.Do("call " + line.Substring(7)));
				}
				else if (line.StartsWith("icon "))
				{
					string[] a = line.Split(' ');
					IconBase[] icons = GameHost.Find(a[1]).GetComponentsInChildren<IconBase>();
					IconBase ib = icons[int.Parse(a[2])];
					ib.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
					ib.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
					EngineHost.Step();
				}
				else
				{
					string o = Play.Do(line);
					if (line == "show")
					{
						o = string.Join("\n", o.Split('\n').TakeWhile(l => !l.StartsWith("PreviewModelSetup")));
					}
					sb.Append(o);
				}
			}
			catch (Exception e)
			{
				sb.Append("error: " + (e.InnerException ?? e).ToString().Split('\n').Take(6).Aggregate((a, b) => a + "\n" + b) + "\n");
			}
			sb.Append("[scene " + Play.Scene + "]\n");
			foreach (Exception e in EngineHost.exceptions)
			{
				sb.Append("exception: " + e.ToString().Split('\n').Take(8).Aggregate((a, b) => a + "\n" + b) + "\n");
			}
			EngineHost.exceptions.Clear();
		}
		File.WriteAllText("/tmp/jteam/out.txt", sb.ToString());
	}
}
