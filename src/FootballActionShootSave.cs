/*
 * Shot toward the target footballer: the end point is an offset in that footballer's local space,
 * turned into world space when the action starts, so it follows their pose at that moment.
 */
using UnityEngine;
using BattleText;

public class FootballActionShootSave : FootballActionShoot
{
	public Vector3 footballToPositionOffset;

	public FootballActionShootSave(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 footballToPositionOffset, BattleData.Result battleResult, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset, int side, int heightValue, bool isLeft, bool needSave = true) : base(fromFootballer, toFootballer, battleResult, hSpeed, externalForce, section, sectionPercent, groundOffset, side, heightValue, isLeft, needSave) {
	
		this.footballToPositionOffset = footballToPositionOffset;

	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		projectilePathList = new ProjectilePathList(fromPos, toFootballer.transform.TransformPoint(footballToPositionOffset), hSpeed, externalForce, section, sectionPercent, groundOffset);
		
		base.StartAction(fromPos);
	}
}
