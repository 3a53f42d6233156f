/*
 * Base tackle action. StartAction turns the tackler to face the ball on the ground plane. For
 * LOSE, LOSE_MID, LOSE_TOTALLY and FOUL it keeps facing the ball each update until the ball is
 * within 0.2 units or the attach event arrives. On "FootballAttach", LOSE_MID and LOSE_TOTALLY
 * attach the ball and LOSE pokes it into a short free flight; each of these marks the state
 * attached and notifies the match. FOUL and other results leave the ball alone.
 */
using UnityEngine;

public class FootballerActionTackle : FootballerActionBattle
{
	public override bool isSuccess
	{
		get
		{
			// The same four results turn on ball tracking in StartAction.
			switch (battleResult)
			{
				case BattleData.Result.LOSE:
				case BattleData.Result.LOSE_MID:
				case BattleData.Result.LOSE_TOTALLY:
				case BattleData.Result.FOUL:
					return true;
				default:
					return false;
			}
		}
	}

	public FootballerBase targetFootballer;

	private bool _shouldLookToFootball;

	public FootballerActionTackle(FootballerBase footballer, FootballerBase targetFootballer, BattleData.Result battleResult, int side) : base(footballer, side, battleResult)
	{
		this.targetFootballer = targetFootballer;
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			_shouldLookToFootball = battleResult == BattleData.Result.LOSE || battleResult == BattleData.Result.LOSE_MID || battleResult == BattleData.Result.LOSE_TOTALLY || battleResult == BattleData.Result.FOUL;

			// set face to the ball
			var lookAtPos = footballer.matchInfo.football.transform.position - footballer.transform.position;
			// Zeroing y limits the turn to yaw, so the tackler does not tilt toward a raised ball.
			lookAtPos.y = 0;
			Quaternion rot = Quaternion.LookRotation(lookAtPos);
			footballer.transform.rotation = rot;
		}
	}

	public override void UpdateAction()
	{
		if (isActive)
		{
			base.UpdateAction();
			if (_shouldLookToFootball)
			{
				var lookAtPos = footballer.matchInfo.football.transform.position - footballer.transform.position;
				lookAtPos.y = 0;
				Quaternion rot = Quaternion.LookRotation(lookAtPos);
				footballer.transform.rotation = rot;
			}
			// Once tracking stops it is not turned back on for the rest of this action.
			if (_shouldLookToFootball && Vector3.Distance(footballer.matchInfo.football.transform.position, footballer.transform.position) < 0.2f)
			{
				_shouldLookToFootball = false;
			}
		}
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		if (isActive)
		{
			base.OnAnimationEvent(e);

			switch (e.stringParameter)
			{
				case "FootballAttach":
					_shouldLookToFootball = false;
					if (battleResult == BattleData.Result.LOSE_TOTALLY || battleResult == BattleData.Result.LOSE_MID)
					{
						footballer.matchInfo.football.AttachTo(footballer);
						state = State.kAttachFootball;
						if (footballer.matchInfo != null)
						{
							footballer.matchInfo.OnFootballerActionEvent(this);
						}
					}
					else if (battleResult == BattleData.Result.LOSE)
					{
						footballer.matchInfo.football.AttachTo(footballer);
						footballer.matchInfo.football.Detach();
						// Same poke as the sliding reception: 8 units ahead and 0.5 * side
						// sideways, at speed 6 with 2 bounces.
						Vector3 toPos = footballer.transform.TransformPoint(new Vector3(0.5f * side, 0, 8));
						float speed = 6f;
						footballer.matchInfo.football.AddFootballAction(new FootballActionFree(footballer, toPos, speed, Physics.gravity, 2, 0.66f, footballer.matchInfo.football.radius));
						state = State.kAttachFootball;
						(Singleton<SoundManager>.Instance as SoundManager).PlaySoundEffect("ballkick");
						if (footballer.matchInfo != null)
						{
							footballer.matchInfo.OnFootballerActionEvent(this);
						}
					}
					break;
				default:
					break;
			}
		}
	}
}
