/*
 * Sliding reception driven by a battle result. StartAction fires SlideTackle with IntValue 1 and
 * applies the tackle skill effect when a skill is triggered. On "FootballAttach", LOSE and
 * LOSE_TOTALLY attach the ball, and LOSE then releases it into a short free flight. For every
 * result the state is set to attached, the kick sound plays and the match is notified. Any event
 * whose name contains both SlideTackle and AniFinish ends the action.
 */
using UnityEngine;

public class FootballerActionRecieveSlide : FootballerActionReceive
{
	public BattleData.Result battleResult;

	public FootballerActionRecieveSlide(FootballerBase footballer, int side, BattleData.Result battleResult) : base(footballer, side)
	{
		this.battleResult = battleResult;
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.animator.SetTrigger("SlideTackle");
			footballer.animator.SetInteger("IntValue", 1);

			if (footballer.isTriggerSkill)
			{
				footballer.ApplySkillEffect(SkillData.Type.kTackle);
			}
		}
	}

	public override void UpdateAction()
	{
		if (isActive)
		{
			base.UpdateAction();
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
					if (battleResult == BattleData.Result.LOSE || battleResult == BattleData.Result.LOSE_TOTALLY)
					{
						footballer.matchInfo.football.AttachTo(footballer);
					}
					if (battleResult == BattleData.Result.LOSE)
					{
						footballer.matchInfo.football.Detach();

						// Target is 8 units ahead and half a unit sideways in the player's local
						// space, e.g. side -1 gives (-0.5, 0, 8), flown at speed 6 with 2 bounces.
						Vector3 toPos = footballer.transform.TransformPoint(new Vector3(0.5f * side, 0, 8));
						float speed = 6f;
						footballer.matchInfo.football.AddFootballAction(new FootballActionFree(footballer, toPos, speed, Physics.gravity, 2, 0.66f, footballer.matchInfo.football.radius));
					}
					// This step and the two after it run for every result, including results where
					// the ball was never attached.
					state = State.kAttachFootball;
					(Singleton<SoundManager>.Instance as SoundManager).PlaySoundEffect("ballkick");
					if (footballer.matchInfo != null)
					{
						footballer.matchInfo.OnFootballerActionEvent(this);
					}
					break;
				default:
					if (e.stringParameter.Contains("SlideTackle"))
					{
						if (e.stringParameter.Contains("AniFinish"))
						{
							EndAction();
						}
					}
					break;
			}
		}
	}

	public static string GetAnimationName(bool isLeft)
	{
		return isLeft ? "SlideTackleLeft2" : "SlideTackleRight2";
	}
}
