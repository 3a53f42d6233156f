/*
 * Shot that flies to footballToPos and, like the goal shot, leaves the ball to physics when done.
 * The path is built before the base start so the "start" event already sees it.
 */
using UnityEngine;
using BattleText;

public class FootballActionShootOut : FootballActionShoot
{
	public Vector3 footballToPos;

	public FootballActionShootOut(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 footballToPos, BattleData.Result battleResult, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset, int side, int heightValue, bool isLeft, bool needSave = true) : base(fromFootballer, toFootballer, battleResult, hSpeed, externalForce, section, sectionPercent, groundOffset, side, heightValue, isLeft, needSave) {

		if ( toPos.y < groundOffset )
		{
			toPos.y = groundOffset;
		}

		this.footballToPos = footballToPos;
	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		projectilePathList = new ProjectilePathList(fromPos, footballToPos, hSpeed, externalForce, section, sectionPercent, groundOffset);

		base.StartAction(fromPos);
	}
}
