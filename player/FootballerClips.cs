using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the part of the footballers' Animator as Unity would: a trigger the game sets starts the clip its
/// state machine would pick (from the trigger and the Side/IntValue/IsLeft parameters), and that clip's
/// events (names and times from the game's own FootballerAnimationInfoData.xml, MatchInfo.footballerAnimationInfo)
/// are sent to the footballer's SendEvent at their times, as the clip would send them. It also plays the
/// NavMeshAgent's part (Walk). Runs on each frame (EngineHost.onFrame), after Update (where the actions set their
/// triggers and destinations), as Unity's animator and navigation do.
/// </summary>
public static class FootballerClips
{
	static readonly string[] Triggers = { "Pass", "GK_Pass", "Header", "ReceiveBall", "SlideTackle", "Dribble", "DribbleFail", "Shoot", "SetPiece", "StepTackle", "Turn180", "Turn", "GK_Save", "GK_Shock", "WallJump" };

	sealed class Playing
	{
		public FootballerAnimationInfo.FootballerAnimationClip clip;
		public float time;
		public int next;
	}

	static readonly Dictionary<FootballerBase, Playing> playing = new Dictionary<FootballerBase, Playing>();
	/// <summary>The clips started, "trigger:clip", in order (for the tests to read).</summary>
	public static readonly List<string> started = new List<string>();
	/// <summary>Triggers whose clip the data file lacks.</summary>
	public static readonly List<string> missing = new List<string>();

	public static void Start()
	{
		Stop();
		EngineHost.onFrame += Tick;
		EngineHost.onReset += Stop;
	}

	static void Stop()
	{
		EngineHost.onFrame -= Tick;
		EngineHost.onReset -= Stop;
		playing.Clear();
		started.Clear();
		missing.Clear();
	}

	static void Tick()
	{
		MatchInfo matchInfo = UnityEngine.Object.FindObjectOfType<MatchInfo>();
		if (matchInfo == null || matchInfo.footballerAnimationInfo == null)
		{
			return;
		}
		foreach (FootballerBase f in matchInfo.listFootballerPlayer.Concat(matchInfo.listFootballerOppo).ToList())
		{
			if (f == null || f.animator == null)
			{
				continue;
			}
			Walk(f);
			Animator a = f.animator;
			foreach (string trigger in Triggers)
			{
				if (!a.IsTriggerSet(trigger))
				{
					continue;
				}
				// The state machine takes the trigger.
				a.ResetTrigger(trigger);
				string name = ClipFor(a, trigger);
				FootballerAnimationInfo.FootballerAnimationClip clip = matchInfo.footballerAnimationInfo.listAnimationClips.FirstOrDefault(c => c.name == name) ?? Unlisted(name);
				if (clip == null)
				{
					missing.Add(trigger + ":" + name);
					continue;
				}
				started.Add(trigger + ":" + name);
				a.Play(trigger + "." + name);
				playing[f] = new Playing { clip = clip };
			}
			Playing p;
			if (!playing.TryGetValue(f, out p))
			{
				continue;
			}
			p.time += Time.deltaTime * a.speed;
			List<FootballerAnimationInfo.FootballerAnimationEvent> events = p.clip.listAnimationEvent;
			while (p.next < events.Count && events[p.next].time <= p.time && playing.ContainsKey(f) && playing[f] == p)
			{
				AnimationEvent e = new AnimationEvent();
				e.stringParameter = events[p.next].name;
				p.next++;
				try
				{
					f.SendEvent(e);
				}
				catch (Exception x)
				{
					EngineHost.exceptions.Add(x);
				}
			}
			if (p.next >= events.Count && playing.ContainsKey(f) && playing[f] == p)
			{
				// The clip has ended: back to the idle state.
				playing.Remove(f);
				a.Play("Idle.Idle");
			}
		}
	}

	/// <summary>
	/// The navigation's part (the stand-in agent moves nothing): an agent that has a destination and is not
	/// stopped walks straight to it at its speed over the open pitch, turning to face its way.
	/// </summary>
	static void Walk(FootballerBase f)
	{
		UnityEngine.AI.NavMeshAgent agent = f.agent;
		if (agent == null || !agent.enabled || !agent.hasPath || agent.isStopped)
		{
			return;
		}
		Vector3 to = agent.destination - f.transform.position;
		to.y = 0f;
		float step = agent.speed * Time.deltaTime;
		if (Time.deltaTime <= 0f || to.magnitude <= 0.001f)
		{
			agent.velocity = Vector3.zero;
			return;
		}
		Vector3 way = to.normalized;
		agent.velocity = to.magnitude <= step ? to / Time.deltaTime : way * agent.speed;
		f.transform.position += to.magnitude <= step ? to : way * step;
		if (agent.updateRotation)
		{
			f.transform.rotation = Quaternion.LookRotation(way);
		}
	}

	static readonly Dictionary<string, string[]> UnlistedEvents = new Dictionary<string, string[]>
	{
		{ "DribbleFail", new[] { "DribbleAniFinish" } },
		{ "GK_Shock", new[] { "Gk_SaveAniFinish" } },
		{ "ThrowIn", new[] { "PassAniBegin", "FootballDetach", "PassAniFinish" } },
		{ "WallJump", new[] { "WallJumpAniFinish" } },
		{ "Turn", new[] { "TurnAniFinish" } },
	};

	/// <summary>
	/// Clips the data file does not list (it holds only those whose ball position the game reads): the
	/// events their actions wait for, at plain times.
	/// </summary>
	static FootballerAnimationInfo.FootballerAnimationClip Unlisted(string name)
	{
		string[] events;
		if (!UnlistedEvents.TryGetValue(name, out events))
		{
			return null;
		}
		FootballerAnimationInfo.FootballerAnimationClip clip = new FootballerAnimationInfo.FootballerAnimationClip();
		clip.name = name;
		for (int i = 0; i < events.Length; i++)
		{
			clip.listAnimationEvent.Add(new FootballerAnimationInfo.FootballerAnimationEvent { name = events[i], time = 0.4f * (i + 1) });
		}
		return clip;
	}

	static string ClipFor(Animator a, string trigger)
	{
		int side = a.GetInteger("Side");
		int value = a.GetInteger("IntValue");
		string lr = side < 0 ? "Left" : "Right";
		switch (trigger)
		{
			case "Pass":
				return value == 2 ? "ThrowIn" : "Pass" + lr;
			case "GK_Pass":
				return value == 0 ? "GK_Throw" : value == 1 ? "GK_DropKick" + lr : "GK_RollBall";
			case "ReceiveBall":
				return value == 1 ? "ChestRecieve" : value == 2 ? "Recieve180" + lr : "Recieve" + lr;
			case "SlideTackle":
				return value == 1 ? "SlideTackle" + lr + "2" : "SlideTackle" + lr;
			case "Dribble":
				return "DribblePass" + lr + "3";
			case "Shoot":
				return "Shoot" + lr;
			case "SetPiece":
				return "Setpiece" + lr;
			case "StepTackle":
				return "Stealing" + lr;
			case "Turn180":
				return "Turning180" + lr;
			case "GK_Save":
				if (side == 0)
				{
					return value == 0 ? (a.GetBool("IsLeft") ? "GK_SaveMidLowLeft" : "GK_SaveMidLowRight") : value == 1 ? "GK_SaveMid" : "GK_JumpCatch";
				}
				return value == 0 ? "GK_SaveLow" + lr : value == 3 ? "GK_Block" + lr : "GK_Save" + lr;
			default:
				return trigger;
		}
	}
}
