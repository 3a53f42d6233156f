/*
 * Header pass to a fixed point whose height is raised to groundOffset if given lower; the path is
 * built from the ball's position when the action starts.
 */
using UnityEngine;

public class FootballActionPassHead : FootballActionPass
{
	public Vector3 toPosition;

	public FootballActionPassHead(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {

		if ( toPos.y < groundOffset )
		{
			toPos.y = groundOffset;
		}
		this.toPosition = toPos;
		
	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		this.projectilePathList = new ProjectilePathList(fromPos, this.toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset);
		base.StartAction(fromPos);
	}
	//
}
