/*
 * Pass aimed at the receiver's Idle "IdleAniBegin" ball spot in world space at start time, built
 * after the base start runs.
 */
using UnityEngine;

public class FootballFootActionPassFail : FootballActionPass
{
	public FootballFootActionPassFail(FootballerBase fromFootballer, FootballerBase toFootballer, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {

	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		base.StartAction(fromPos);

		projectilePathList = new ProjectilePathList(fromPos, toFootballer.transform.TransformPoint(this.fromFootballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin").footballPosition), hSpeed, externalForce, this.section, this.sectionPercent, this.groundOffset);
	}
}
