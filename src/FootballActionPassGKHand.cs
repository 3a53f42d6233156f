/*
 * Goalkeeper hand pass that flies to a fixed point given at construction, carrying the battle
 * result, height, side flag and the receiver's rotation as captured at construction. StartAction
 * builds the path from the ball's current position before the base start runs, so the base code
 * already sees it.
 */
using UnityEngine;
using BattleText;

public class FootballActionPassGKHand : FootballActionPass
{
	public Vector3 toPosition;
	public BattleData.Result battleResult;
	public int height;
	public bool isLeft;
	public Quaternion rotation;

	public FootballActionPassGKHand(FootballerBase fromFootballer, FootballerBase toFootballer, BattleData.Result battleResult, int height, bool isLeft, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {
		this.toPosition = toPos;
		this.battleResult = battleResult;
		this.height = height;
		this.isLeft = isLeft;
		this.rotation = toFootballer.transform.rotation;
	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {
		this.projectilePathList = new ProjectilePathList(fromPos, this.toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset);
		base.StartAction(fromPos);
	}
	//
}
