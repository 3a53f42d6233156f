using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// Stands for what the match scene file holds (scene files are not written): the objects that the game's code
// finds by name and cannot make on the spot, the footballers (their component type is a subclass that a lookup
// of the base type cannot guess) and the references between scene objects. The message clips of
// MatchScene/CanvasFG end as every effect clip does (EffectClips).

/// <summary>
/// The match scene's contents, registered by GameHost.Setup.
/// </summary>
public static class MatchScenes
{
	public static void Register()
	{
		EngineHost.RegisterSceneBuilder("MatchScene", BuildMatchScene);
		EngineHost.onFrame -= BallTriggers;
		EngineHost.onFrame += BallTriggers;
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
		// The triggers the ball enters: each net's goal area, the lines behind each goal either side of it, the touchlines.
		foreach (string trigger in new[] { "Net_Player/GoalArea", "Net_Opponent/GoalArea", "Out_Player_Left", "Out_Player_Right", "Out_Opponent_Left", "Out_Opponent_Right", "Out_Side_Left", "Out_Side_Right" })
		{
			EngineHost.SceneObject("FootballField/" + trigger, typeof(BoxCollider));
		}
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
		// The shoot button's EventTrigger: the finger put down starts the meter, let go stops it.
		MatchScene scene = EngineHost.SceneObject("MatchScene").GetComponent<MatchScene>();
		EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener(e => scene.OnShootBtnDown());
		EventTrigger.Entry up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		up.callback.AddListener(e => scene.OnShootBtnUp());
		EngineHost.SceneObject("MatchScene/CanvasMG/PanelBottom/PanelMatchControl/ButtonShoot", typeof(EventTrigger)).GetComponent<EventTrigger>().triggers.AddRange(new[] { down, up });
	}

	/// <summary>
	/// The physics' part for the ball (the engine stand-in sends no trigger messages): a ball in play that reaches a
	/// goal line enters that net's goal area inside the goal mouth, else the line behind the goal on its side; past
	/// a touchline it enters that side's line (Football.OnTriggerEnter).
	/// </summary>
	static void BallTriggers()
	{
		Football ball = Application.loadedLevelName == "MatchScene" ? UnityEngine.Object.FindObjectOfType<Football>() : null;
		if (ball == null || ball.currentState != Football.StateID.NORMAL)
		{
			return;
		}
		Vector3 p = ball.transform.position;
		string side = p.x > 0f ? "Right" : "Left";
		string trigger = null;
		if (Mathf.Abs(p.z) >= HalfLength)
		{
			string end = p.z < 0f ? "Player" : "Opponent";
			trigger = Mathf.Abs(p.x) <= GoalHalfWidth && p.y <= GoalHeight ? "Net_" + end + "/GoalArea" : "Out_" + end + "_" + side;
		}
		else if (Mathf.Abs(p.x) >= HalfWidth)
		{
			trigger = "Out_Side_" + side;
		}
		if (trigger != null)
		{
			ball.SendMessage("OnTriggerEnter", GameObject.Find("FootballField").transform.Find(trigger).GetComponent<BoxCollider>());
		}
	}

	static readonly Vector3[] Spots = { new Vector3(0f, 0f, -42f), new Vector3(-12f, 0f, -5f), new Vector3(12f, 0f, -5f), new Vector3(0f, 0f, -15f), new Vector3(0f, 0f, -25f) };
	// The pitch the game's restarts are placed on: the corner ball at (±36.6, ±55.4) lies just inside its lines, the
	// goal kick's at z ±47.6 and the penalty box (|x| ≤ 18.85, |z| ≥ 39.4) inside its ends.
	const float HalfWidth = 37.4f;
	const float HalfLength = 56f;
	const float GoalHalfWidth = 4f;
	const float GoalHeight = 2.5f;

	static PositionController PositionControllerOf(string side, Football football)
	{
		string root = "PositionController" + side;
		PositionController controller = EngineHost.SceneObject(root, typeof(PositionController)).GetComponent<PositionController>();
		controller.football = football;
		for (int i = 1; i <= 4; i++)
		{
			EngineHost.SceneObject(root + "/Position_" + side + "_" + i, typeof(PositionPoint));
			EngineHost.SceneObject(root + "/Corner_Attack/Point" + i).transform.localPosition = CornerAttack[i - 1];
			EngineHost.SceneObject(root + "/Corner_Defend/Point" + i).transform.localPosition = CornerDefend[i - 1];
		}
		ZonesOf(root);
		EngineHost.SceneObject(root + "/AttackZoneController", typeof(AttackZoneController));
		EngineHost.SceneObject(root + "/DefendZoneController", typeof(DefendZoneController));
		return controller;
	}

	// Where the four outfield footballers stand at a corner (made up), in the side's own frame, +z towards the goal it
	// attacks: attacking, three in the box it attacks and one at its edge; defending, all four in its own box.
	static readonly Vector3[] CornerAttack = { new Vector3(-7f, 0f, 47f), new Vector3(7f, 0f, 47f), new Vector3(0f, 0f, 43f), new Vector3(0f, 0f, 33f) };
	static readonly Vector3[] CornerDefend = { new Vector3(-7f, 0f, -51f), new Vector3(7f, 0f, -51f), new Vector3(0f, 0f, -47f), new Vector3(0f, 0f, -41f) };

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
				// Where the carrier moves on: weights for all, for a centre and for a side footballer. The weights for all
				// total 0.6 at most, so a LOW-teamwork carrier (1.5 times as likely to move on) still passes.
				if (b == Bands - 1)
				{
					a.listMoveTo.Add(attack[b, Lanes / 2]);
					a.listMoveToPercentage.Add(0.6f);
					a.listMoveToCentrePercentage.Add(0.8f);
					a.listMoveToSidePercentage.Add(0.8f);
				}
				else
				{
					a.listMoveTo.Add(attack[b + 1, l]);
					a.listMoveToPercentage.Add(0.4f);
					a.listMoveToCentrePercentage.Add(l == Lanes / 2 ? 0.8f : 0.3f);
					a.listMoveToSidePercentage.Add(l == Lanes / 2 ? 0.8f : 0.5f);
					if (l != Lanes / 2)
					{
						a.listMoveTo.Add(attack[b + 1, Lanes / 2]);
						a.listMoveToPercentage.Add(0.2f);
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
