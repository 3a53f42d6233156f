/*
 * Pass aimed at the receiver's ball spot from the Idle clip's "IdleAniBegin" event, turned into
 * world space through the receiver's transform at start time. The path is set after the base start
 * runs.
 */
using UnityEngine;

public class FootballActionPassOneTouch : FootballActionPass
{
	public FootballActionPassOneTouch(FootballerBase fromFootballer, FootballerBase toFootballer, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {

	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		base.StartAction(fromPos);

		projectilePathList = new ProjectilePathList(fromPos, toFootballer.transform.TransformPoint(this.fromFootballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin").footballPosition), hSpeed, externalForce, this.section, this.sectionPercent, this.groundOffset);
	}
}
