using UnityEngine;
using Xunit;

// The ball's flight in a match: ProjectilePath (one arc) and ProjectilePathList (an arc split into hops).
public class ProjectilePathTests
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void BallFlightStartsAtStartLandsOnEndAndHopsAddUpToTheFlight()
	{
		Vector3 start = new Vector3(0, 1, 0);
		Vector3 end = new Vector3(30, 0, 0);
		ProjectilePathList flight = new ProjectilePathList(start, end, 10f, new Vector3(2f, 0, 0), 3, 0.5f, 0.2f);

		Assert.Equal(3, flight.list.Count);
		Near(start, flight.list[0].GetPositionAtTime(0));
		Near(end, flight.list[2].GetPositionAtTime(flight.list[2].duration));
		// Hops of 15, 7.5 and 7.5 units, joined at bounce points on the ground offset.
		Near(new Vector3(15, 0.2f, 0), flight.GetEndPosToIdx(0));
		Near(new Vector3(22.5f, 0.2f, 0), flight.GetEndPosToIdx(1));
		Assert.Equal(3f, flight.duration, 3);
		Assert.Equal(flight.duration, flight.GetDurationToIdx(2), 3);
		Assert.Equal(flight.duration, flight.remainTime, 3);

		// A sideways force bends the first hop but keeps its landing point.
		Assert.NotEqual(0f, flight.list[0].GetPositionAtPercentage(0.5f).z, 3);
		flight.list[0].AddTime(5f);
		Near(flight.GetEndPosToIdx(0), flight.list[0].GetRecentPosition());
		Assert.Equal(0f, flight.list[0].remainTime, 3);
	}
}
