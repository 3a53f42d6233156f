using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ReturningPlayerLogsInToMain()
	{
		Play.ReturningPlayer();
		Assert.True(Play.Scene == "Main", Play.Scene + string.Join("\n", Debug.history.Where(l => l.Contains("oad"))));
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => e.ToString().Split('\n').Take(6).Aggregate((a, b) => a + "\n" + b))));
	}
}
