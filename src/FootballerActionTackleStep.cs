/*
 * Standing tackle. StartAction fires StepTackle and applies the tackle skill effect when a skill
 * is triggered. The base tackle handles the ball on "FootballAttach", and "StealingFinish" ends
 * the action. Clip names are StealingLeft or StealingRight for side -1 or 1; any other side logs
 * an error and returns null.
 */
using UnityEngine;

public class FootballerActionTackleStep : FootballerActionTackle
{
	public FootballerActionTackleStep(FootballerBase footballer, FootballerBase targetFootballer, BattleData.Result battleResult, int side) : base(footballer, targetFootballer, battleResult, side)
	{
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.animator.SetTrigger("StepTackle");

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
				case "StealingFinish":
					EndAction();
					break;
				default:
					break;
			}
		}
	}

	public static string GetAnimationName(int side)
	{
		switch (side)
		{
			case -1:
				return "StealingLeft";
			case 1:
				return "StealingRight";
			default:
				Debug.LogError("Error Occured!!");
				return null;
		}
	}
}
