using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Plays Unity's animation part for the game's effect clips (the clips themselves are not written): the end event
// that an effect's clip sends once it has played, on the host's frames.

/// <summary>
/// The effect clips' end events, registered by GameHost.Setup: every AnimationCallBack that is shown gets
/// OnAniComplete once its clip has shown for a second (unscaled time), once a showing (the match's message clips,
/// its sync start, the training, evolution and core creation effects, the division-up clip); the event quest lock's
/// UnlockAnimation ends with its "End" string event the same way.
/// </summary>
public static class EffectClips
{
	const float ClipLength = 1f;
	static readonly Dictionary<Object, float> shownSince = new Dictionary<Object, float>();
	static readonly HashSet<Object> endedShowings = new HashSet<Object>();
	/// <summary>The match's message clips ended, "clip@match time", in order (the start prints them).</summary>
	public static readonly List<string> ended = new List<string>();
	/// <summary>The other animation events sent, "object event", in order (the start prints them).</summary>
	public static readonly List<string> sent = new List<string>();

	public static void Register()
	{
		shownSince.Clear();
		endedShowings.Clear();
		ended.Clear();
		sent.Clear();
		EngineHost.onFrame -= EndClips;
		EngineHost.onFrame += EndClips;
	}

	static void EndClips()
	{
		HashSet<Object> shown = new HashSet<Object>();
		foreach (AnimationCallBack clip in Object.FindObjectsOfType<AnimationCallBack>())
		{
			if (Ended(clip, shown))
			{
				// The match's message clips (MatchScene/CanvasFG) are listed with the match clock.
				if (clip.transform.parent != null && clip.transform.parent.name == "CanvasFG")
				{
					ended.Add(clip.name + "@" + GameObject.Find("TextTime").GetComponent<UnityEngine.UI.Text>().text);
				}
				else
				{
					sent.Add(clip.name + " OnAniComplete");
				}
				clip.OnAniComplete();
			}
		}
		foreach (AnimationCallBackDelegate relay in Object.FindObjectsOfType<AnimationCallBackDelegate>())
		{
			Animator animator = relay.GetComponents<Animator>().FirstOrDefault();
			if (animator != null && animator.currentStateName == "UnlockAnimation" && Ended(relay, shown))
			{
				sent.Add(relay.name + " End");
				relay.StringCallBack("End");
			}
		}
		// A clip hidden since plays again when it is shown again.
		foreach (Object gone in shownSince.Keys.Where(c => !shown.Contains(c)).ToList())
		{
			shownSince.Remove(gone);
		}
		endedShowings.IntersectWith(shown);
	}

	/// <summary>Whether a shown clip has now shown for its length: true once a showing.</summary>
	static bool Ended(Object clip, HashSet<Object> shown)
	{
		shown.Add(clip);
		float since;
		if (endedShowings.Contains(clip))
		{
			return false;
		}
		if (!shownSince.TryGetValue(clip, out since))
		{
			shownSince[clip] = Time.unscaledTime;
			return false;
		}
		if (Time.unscaledTime - since < ClipLength)
		{
			return false;
		}
		endedShowings.Add(clip);
		return true;
	}
}
