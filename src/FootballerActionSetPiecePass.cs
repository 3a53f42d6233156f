/*
 * Set-piece pass that faces the ball, fires SetPiece and turns off the look-at turn. The action
 * ends on a SetPiece event that names AniFinish.
 */
using UnityEngine;

public class FootballerActionSetPiecePass : FootballerActionPass
{
	public FootballerActionSetPiecePass(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, int side, Type passType, BattleData.Result battleResult) : base(footballer, toFootballer, toPos, side, passType, battleResult){
		_shouldLookToFootball = false;
	}

	public override void StartAction () {
		base.StartAction ();

		footballer.transform.LookAt (footballer.matchInfo.football.transform);
		footballer.animator.SetTrigger ("SetPiece");

		// The second LookAt aims at the ball's H position and replaces the rotation set by the
		// first.
		footballer.transform.LookAt (Util.GetHPosition(footballer.matchInfo.football.transform.position));
	}

	public override void UpdateAction () {
		base.UpdateAction ();
	}

	/// <summary>
	/// Only FootballDetach reaches the base handler, so FootballAttach is never forwarded. The ball
	/// is attached to the kicker just before the base releases it and computes the flight.
	/// </summary>
	public override void OnAnimationEvent(AnimationEvent e) {
		var eventName = e.stringParameter;
		if (eventName == "FootballDetach") {
			footballer.matchInfo.football.AttachTo (footballer);
			base.OnAnimationEvent (e);
		} else if (eventName.Contains ("SetPiece")) {
			if (!eventName.Contains ("AniBegin") && eventName.Contains ("AniFinish")) {
				EndAction ();
			}
		}
	}

	public static string GetAnimationName(bool isLeft) {
		return isLeft ? "SetpieceLeft" : "SetpieceRight";
	}
}
