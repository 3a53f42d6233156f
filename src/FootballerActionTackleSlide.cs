/*
 * Sliding tackle on top of the base tackle. StartAction fires SlideTackle with IntValue 0 and
 * applies the tackle skill effect when a skill is triggered. Events containing SlideTackle and
 * AniFinish end the action, and GetAnimationName accepts only side -1 or 1.
 */
using UnityEngine;

public class FootballerActionTackleSlide : FootballerActionTackle
{
	public FootballerActionTackleSlide(FootballerBase footballer, FootballerBase targetFootballer, BattleData.Result battleResult, int side) : base(footballer, targetFootballer, battleResult, side)
	{
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.animator.SetTrigger("SlideTackle");
			footballer.animator.SetInteger("IntValue", 0);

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
			// The base call handles "FootballAttach" before the end check below.
			base.OnAnimationEvent(e);

			if (e.stringParameter.Contains("SlideTackle"))
			{
				if (e.stringParameter.Contains("AniBegin"))
				{
				}
				else if (e.stringParameter.Contains("AniFinish"))
				{
					EndAction();
				}
			}
		}
	}

	public static string GetAnimationName(int side)
	{
		switch (side)
		{
			case -1:
				return "SlideTackleLeft";
			case 1:
				return "SlideTackleRight";
			default:
				Debug.LogError("Error Occured!!");
				return null;
		}
	}
}
