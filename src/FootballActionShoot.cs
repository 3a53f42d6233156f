/*
 * Base for shot actions, holding shooter, target footballer, battle result, side, height, side
 * flag and whether a save is needed. The target's rotation is read at construction, so
 * toFootballer must be set then. StartAction runs the base start and, when there is a shooter,
 * sends a "start" event to matchInfo.
 */
using UnityEngine;
using BattleText;

public class FootballActionShoot : FootballAction
{
	public FootballerBase fromFootballer;
	public FootballerBase toFootballer;
	public int side;
	public int heightValue;
	public bool isLeft;
	public BattleData.Result battleResult;
	public bool needSave;
	public Quaternion gkRotation;

	public FootballActionShoot(FootballerBase fromFootballer, FootballerBase toFootballer, BattleData.Result battleResult, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset, int side, int heightValue, bool isLeft, bool needSave = true) : base(hSpeed, externalForce, section, sectionPercent, groundOffset) {
		
		this.fromFootballer = fromFootballer;
		this.toFootballer = toFootballer;
		
		this.side = side;
		this.heightValue = heightValue;
		this.isLeft = isLeft;
		
		this.battleResult = battleResult;
		this.needSave = needSave;

		this.gkRotation = toFootballer.transform.rotation;

	}

	//=======================================================================================
	public override void StartAction(Vector3 fromPos) {

		base.StartAction(fromPos);

		if (this.fromFootballer != null)
		{
			this.fromFootballer.matchInfo.OnFootballActionEvent(this, this.fromFootballer, this.toFootballer, "start");
		}

	}
	//
}
