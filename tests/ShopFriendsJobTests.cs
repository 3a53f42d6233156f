using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ShopFriendsJobTests
{
	[Fact]
	public void ZzExplore()
	{
		string cmdFile = "/tmp/jshop/cmds.txt";
		if (!File.Exists(cmdFile))
		{
			return;
		}
		StringBuilder sb = new StringBuilder();
		Play.ReturningPlayer();
		foreach (string line in File.ReadAllLines(cmdFile))
		{
			sb.Append("> ").Append(line).Append('\n');
			try
			{
				if (line.StartsWith("#"))
				{
					continue;
				}
				if (line.StartsWith("mk "))
				{
					GameObject.Find(line.Substring(3));
				}
				else if (line.StartsWith("log"))
				{
					sb.Append(string.Join("\n", Debug.history.Skip(Math.Max(0, Debug.history.Count - 30)))).Append('\n');
				}
				else if (line.StartsWith("srv "))
				{
					string[] a = line.Substring(4).Split(' ');
					sb.Append(GameHost.server.Handle("http://x/api/" + a[0], a.Skip(1).Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]))).Append('\n');
				}
				else
				{
					sb.Append(Play.Do(line));
				}
			}
			catch (Exception e)
			{
				sb.Append("error: " + (e.InnerException ?? e).Message + "\n");
			}
			sb.Append("[scene " + Play.Scene + "]\n");
			foreach (Exception e in EngineHost.exceptions)
			{
				sb.Append("exception: " + e.ToString().Split('\n').Take(8).Aggregate((a, b) => a + "\n" + b) + "\n");
			}
			EngineHost.exceptions.Clear();
		}
		File.WriteAllText("/tmp/jshop/out.txt", sb.ToString());
	}
}
