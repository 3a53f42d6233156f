using UnityEngine;

// The player's way through a match, shared by the tests that play one; the match scene itself, the footballers'
// clips and the message clips are the start's (player/MatchScenes.cs, player/FootballerClips.cs, player/EffectClips.cs).
public static class MatchHost
{
	/// <summary>
	/// Plays a kicked-off match through both halves (the half-time panel's continue tapped) until it ends or asks
	/// for a continue; returns the message clips ended, in order.
	/// </summary>
	public static string PlayToTheFinalWhistle()
	{
		EffectClips.ended.Clear();
		for (int i = 0; i < 120 && GameHost.Find("MatchScene/Canvas/PopupYesNo(Clone)") == null && Play.Scene == "MatchScene"; i++)
		{
			Play.Do("wait 2");
			if (GameHost.Find("MatchScene/Canvas/PanelHalfTime") != null)
			{
				Play.Do("call MatchScene MatchScene.OnContinueBtnClicked");
			}
		}
		return string.Join(" ", EffectClips.ended);
	}

	/// <summary>The pre-match scene's three taps (VS, own team, opponent), each after its fade.</summary>
	public static void TapThroughPreMatch()
	{
		for (int i = 0; i < 3; i++)
		{
			Play.Do("call PreMatchScene PreMatchScene.OnTouchSpriteClicked");
			Play.Do("wait " + (i < 2 ? "1.5" : "0.1"));
		}
	}
}
