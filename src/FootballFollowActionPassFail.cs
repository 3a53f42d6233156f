/*
 * Pass that ends at a fixed point, raised to groundOffset if given lower. The path is built after
 * the base start runs, and its endpoints and duration are logged.
 */
using UnityEngine;

public class FootballFollowActionPassFail : FootballActionPass
{
	public Vector3 toPosition;

	public FootballFollowActionPassFail(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {
		
		if ( toPos.y < groundOffset )
		{
			toPos.y = groundOffset;
		}
		this.toPosition = toPos;
		
	}
	
	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		base.StartAction(fromPos);
		this.projectilePathList = new ProjectilePathList(fromPos, this.toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset);
		Debug.Log("StartAction: " + fromPos + " | " + this.toPosition + " | " + this.projectilePathList.duration);
	}
}
