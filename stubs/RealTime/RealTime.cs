// Stand-in for NGUI's RealTime: the frame time unaffected by Time.timeScale.
using UnityEngine;

public static class RealTime
{
	/// <summary>The unscaled length of the last frame (Time.unscaledDeltaTime).</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
