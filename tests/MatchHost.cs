using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The host's part in a match, shared by the tests that play one: the match scene's builder (MatchScenes), the
// footballers' animator and navigation (FootballerClips), and the player's way through a match (MatchHost).
public static class MatchHost
{
	/// <summary>
	/// Plays a kicked-off match through both halves (the half-time panel's continue tapped) until it ends or asks
	/// for a continue; returns the message clips ended, in order.
	/// </summary>
	public static string PlayToTheFinalWhistle()
	{
		// Five frames a game second (the match's own clock, not its logic, sets the pace).
		EngineHost.frameStep = 0.2f;
		string clips = "";
		for (int i = 0; i < 60 && GameHost.Find("MatchScene/Canvas/PopupYesNo(Clone)") == null && Play.Scene == "MatchScene"; i++)
		{
			clips += MatchScenes.PlayClips(2f);
			if (GameHost.Find("MatchScene/Canvas/PanelHalfTime") != null)
			{
				Play.Do("call MatchScene MatchScene.OnContinueBtnClicked");
			}
		}
		return clips;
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

/// <summary>
/// What the match scene file holds that the game's code finds by name and cannot make on the spot: the
/// footballers (their component type is a subclass that a lookup of the base type cannot guess) and the
/// references between scene objects. (For player/GameHost.Setup.)
/// </summary>
public static class MatchScenes
{
	public static void Register()
	{
		EngineHost.RegisterSceneBuilder("MatchScene", BuildMatchScene);
		FootballerClips.Start();
	}

	static void BuildMatchScene()
	{
		Football football = EngineHost.SceneObject("Football", typeof(Football)).GetComponent<Football>();
		EngineHost.SceneObject("Main Camera", typeof(Camera), typeof(CameraFollow)).GetComponent<CameraFollow>().target = football.gameObject;
		PositionController player = PositionControllerOf("Player", football);
		PositionController oppo = PositionControllerOf("Oppo", football);
		player.oppoPositionController = oppo;
		oppo.oppoPositionController = player;
		foreach (string side in new[] { "Player", "Oppo" })
		{
			Type type = side == "Player" ? typeof(FootballerPlayer) : typeof(FootballerOpponent);
			foreach (string idx in new[] { "GK", "1", "2", "3", "4" })
			{
				FootballerBase footballer = (FootballerBase)EngineHost.SceneObject("Scene/" + side + "_" + idx, type).GetComponent(type);
				string point = idx == "GK" ? "PositionControllerGK/Position_" + side + "_GK" : "PositionController" + side + "/Position_" + side + "_" + idx;
				footballer.positionCheckPoint = EngineHost.SceneObject(point, typeof(PositionPoint)).GetComponent<PositionPoint>();
				// Placed in their own half, as the scene places them before the kick-off moves them.
				Vector3 spot = Spots[idx == "GK" ? 0 : int.Parse(idx)];
				footballer.transform.localPosition = side == "Player" ? spot : new Vector3(-spot.x, 0f, -spot.z);
			}
		}
		EngineHost.SceneObject("PositionControllerGK", typeof(PositionControllerGK));
		// The opponents' formation is the players' turned round: they attack towards -z.
		oppo.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		EngineHost.SceneObject("PositionControllerGK/Position_Player_GK").transform.localPosition = new Vector3(0f, 0f, -HalfLength + 3f);
		EngineHost.SceneObject("PositionControllerGK/Position_Oppo_GK").transform.localPosition = new Vector3(0f, 0f, HalfLength - 3f);
		// The pitch (its size is read from the renderer's bounds) and the goals at its ends.
		GameObject pitch = EngineHost.SceneObject("FootballField/group1/FootballPitch", typeof(MeshFilter), typeof(MeshRenderer));
		Mesh mesh = new Mesh();
		mesh.bounds = new Bounds(Vector3.zero, new Vector3(HalfWidth * 2f, 0f, HalfLength * 2f));
		pitch.GetComponent<MeshFilter>().mesh = mesh;
		EngineHost.SceneObject("FootballField/Net_Player").transform.position = new Vector3(0f, 0f, -HalfLength);
		EngineHost.SceneObject("FootballField/Net_Opponent").transform.position = new Vector3(0f, 0f, HalfLength);
		EngineHost.SceneObject("PlayerGoalPos").transform.position = new Vector3(0f, 0f, -HalfLength);
		EngineHost.SceneObject("OppoGoalPos").transform.position = new Vector3(0f, 0f, HalfLength);
		// The sync bars: an effect image in each, and the fever (burning) effect.
		foreach (string bar in new[] { "SyncBar", "ImageBG/SliderOppo" })
		{
			string path = "MatchScene/CanvasMG/PanelBottom/PanelMatchControl/" + bar;
			EngineHost.SceneObject(path + "/Fill Area/Fill/ImageEffectMask/PanelEffect/ImageEffect");
			EngineHost.SceneObject(path, typeof(MatchSyncBar)).GetComponent<MatchSyncBar>().burningEffect = EngineHost.SceneObject(path + "/BurningEffect");
		}
		// The shoot meter's result images (art: blank sprites).
		ChargePowBarEffect meter = EngineHost.SceneObject("MatchScene/CanvasMG/PanelBottom/PanelMatchControl/ChargePowBar", typeof(ChargePowBarEffect)).GetComponent<ChargePowBarEffect>();
		foreach (System.Reflection.FieldInfo f in typeof(ChargePowBarEffect).GetFields().Where(f => f.FieldType == typeof(Sprite)))
		{
			f.SetValue(meter, new Sprite());
		}
	}

	/// <summary>
	/// Runs the match for that much game time as the message clips would play: a clip (kick-off, goal, foul,
	/// half time, end) that has shown for a second ends with its animation event, sent as the host's `call`.
	/// Returns the clips ended, in order.
	/// </summary>
	public static string PlayClips(float seconds)
	{
		string[] clips = { "KickOff", "goal3_ani", "goal_ani", "Foul", "Half", "End" };
		Dictionary<string, float> shownSince = new Dictionary<string, float>();
		List<string> ended = new List<string>();
		for (float t = 0f; t < seconds && Play.Scene == "MatchScene"; t += EngineHost.frameStep)
		{
			EngineHost.Step();
			foreach (string clip in clips)
			{
				string path = "MatchScene/CanvasFG/" + clip;
				if (GameHost.Find(path) == null)
				{
					shownSince.Remove(clip);
				}
				else if (!shownSince.ContainsKey(clip))
				{
					shownSince[clip] = Time.unscaledTime;
				}
				else if (Time.unscaledTime - shownSince[clip] >= 1f)
				{
					shownSince.Remove(clip);
					ended.Add(clip + "@" + GameObject.Find("TextTime").GetComponent<UnityEngine.UI.Text>().text);
					Play.Do("call " + path + " AnimationCallBack.OnAniComplete");
				}
			}
		}
		return string.Join(" ", ended);
	}

	static readonly Vector3[] Spots = { new Vector3(0f, 0f, -42f), new Vector3(-12f, 0f, -5f), new Vector3(12f, 0f, -5f), new Vector3(0f, 0f, -15f), new Vector3(0f, 0f, -25f) };
	const float HalfWidth = 30f;
	const float HalfLength = 45f;

	static PositionController PositionControllerOf(string side, Football football)
	{
		string root = "PositionController" + side;
		PositionController controller = EngineHost.SceneObject(root, typeof(PositionController)).GetComponent<PositionController>();
		controller.football = football;
		for (int i = 1; i <= 4; i++)
		{
			EngineHost.SceneObject(root + "/Position_" + side + "_" + i, typeof(PositionPoint));
			EngineHost.SceneObject(root + "/Corner_Attack/Point" + i);
			EngineHost.SceneObject(root + "/Corner_Defend/Point" + i);
		}
		ZonesOf(root);
		EngineHost.SceneObject(root + "/AttackZoneController", typeof(AttackZoneController));
		EngineHost.SceneObject(root + "/DefendZoneController", typeof(DefendZoneController));
		return controller;
	}

	const int Lanes = 3;
	const int Bands = 6;

	/// <summary>
	/// The zones under a side's zone controllers (made up: the pitch as a plain grid of 3 lanes by 6 bands, in the
	/// side's own frame, +z towards the goal it attacks). With the ball in band b, an attacking side's forwards take
	/// the two bands ahead of it, its midfielders b and b+1, its defenders the two behind; a defending side's
	/// defenders drop between the ball and their goal, its midfielders hold b and b+1, its forwards wait further up.
	/// A carrier in a zone moves on to the zone ahead in his lane or the centre lane's; in the last band, to its centre.
	/// </summary>
	static void ZonesOf(string root)
	{
		float w = HalfWidth * 2f / Lanes;
		float h = HalfLength * 2f / Bands;
		AttackZone[,] attack = new AttackZone[Bands, Lanes];
		DefendZone[,] defend = new DefendZone[Bands, Lanes];
		for (int b = 0; b < Bands; b++)
		{
			for (int l = 0; l < Lanes; l++)
			{
				Vector3 centre = new Vector3(-HalfWidth + w * (l + 0.5f), 0f, -HalfLength + h * (b + 0.5f));
				attack[b, l] = EngineHost.SceneObject(root + "/AttackZoneController/Zone_" + b + "_" + l, typeof(AttackZone)).GetComponent<AttackZone>();
				defend[b, l] = EngineHost.SceneObject(root + "/DefendZoneController/Zone_" + b + "_" + l, typeof(DefendZone)).GetComponent<DefendZone>();
				attack[b, l].transform.localPosition = centre;
				defend[b, l].transform.localPosition = centre;
				attack[b, l].width = defend[b, l].width = w;
				attack[b, l].height = defend[b, l].height = h;
			}
		}
		for (int b = 0; b < Bands; b++)
		{
			for (int l = 0; l < Lanes; l++)
			{
				AttackZone a = attack[b, l];
				a.listAttackZoneForPassToFW.AddRange(TwoBands(b + 1, attack).Select(z => new AttackZoneForPass { attackZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				a.listAttackZoneForPassToMF.AddRange(TwoBands(b, attack).Select(z => new AttackZoneForPass { attackZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				a.listAttackZoneForPassToDF.AddRange(TwoBands(b - 2, attack).Select(z => new AttackZoneForPass { attackZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				DefendZone d = defend[b, l];
				d.listDefendZoneForMoveToFW.AddRange(TwoBands(b + 1, defend).Select(z => new DefendZoneForMove { defendZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				d.listDefendZoneForMoveToMF.AddRange(TwoBands(b, defend).Select(z => new DefendZoneForMove { defendZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				d.listDefendZoneForMoveToDF.AddRange(TwoBands(b - 1, defend).Select(z => new DefendZoneForMove { defendZone = z, forAttack = true, forNormal = true, forDefend = true, forCenter = true, forSide = true }));
				// Where the carrier moves on: weights for all, for a centre and for a side footballer.
				if (b == Bands - 1)
				{
					a.listMoveTo.Add(attack[b, Lanes / 2]);
					a.listMoveToPercentage.Add(0.8f);
					a.listMoveToCentrePercentage.Add(0.8f);
					a.listMoveToSidePercentage.Add(0.8f);
				}
				else
				{
					a.listMoveTo.Add(attack[b + 1, l]);
					a.listMoveToPercentage.Add(0.5f);
					a.listMoveToCentrePercentage.Add(l == Lanes / 2 ? 0.8f : 0.3f);
					a.listMoveToSidePercentage.Add(l == Lanes / 2 ? 0.8f : 0.5f);
					if (l != Lanes / 2)
					{
						a.listMoveTo.Add(attack[b + 1, Lanes / 2]);
						a.listMoveToPercentage.Add(0.3f);
						a.listMoveToCentrePercentage.Add(0.5f);
						a.listMoveToSidePercentage.Add(0.3f);
					}
				}
			}
		}
	}

	/// <summary>Every lane's zone of two bands from this one, kept on the pitch (six zones: enough for four footballers).</summary>
	static IEnumerable<T> TwoBands<T>(int from, T[,] zones)
	{
		from = Mathf.Clamp(from, 0, Bands - 2);
		for (int b = from; b < from + 2; b++)
		{
			for (int l = 0; l < Lanes; l++)
			{
				yield return zones[b, l];
			}
		}
	}
}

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

	/// <summary>
	/// Clips the data file does not list (it holds only those whose ball position the game reads): the
	/// events their actions wait for, at plain times.
	/// </summary>
	static FootballerAnimationInfo.FootballerAnimationClip Unlisted(string name)
	{
		string[] events;
		switch (name)
		{
			case "DribbleFail":
				events = new[] { "DribbleAniFinish" };
				break;
			case "GK_Shock":
				events = new[] { "Gk_SaveAniFinish" };
				break;
			case "ThrowIn":
				events = new[] { "PassAniBegin", "FootballDetach", "PassAniFinish" };
				break;
			case "WallJump":
				events = new[] { "WallJumpAniFinish" };
				break;
			case "Turn":
				events = new[] { "TurnAniFinish" };
				break;
			default:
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
