/*
 * Goalkeeper hand pass with height fixed at 0; its StartAction only forwards to the hand pass,
 * which builds the path.
 */
using UnityEngine;
using BattleText;

public class FootballActionPassGKHandSlide : FootballActionPassGKHand
{
	public FootballActionPassGKHandSlide(FootballerBase fromFootballer, FootballerBase toFootballer, BattleData.Result battleResult, bool isLeft, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, battleResult, 0, isLeft, toPos, hSpeed, externalForce, section, sectionPercent, groundOffset) {
	}

	public override void StartAction(Vector3 fromPos) {
		base.StartAction(fromPos);
	}
}
