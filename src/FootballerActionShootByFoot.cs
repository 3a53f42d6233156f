/*
 * Foot shot. StartAction runs the base shot setup, fires Shoot and records whether the shoot skill
 * effect applied; the base detach handler reads that to apply the skill to the ball. Events
 * containing Shoot and AniFinish end the action, and GetAnimationName accepts only side -1 or 1.
 */
using UnityEngine;

public class FootballerActionShootByFoot : FootballerActionShoot
{
	public static Vector3 kLeftOffset = new Vector3(-0.6f, 0, 1);
	public static Vector3 kRightOffset = new Vector3(0.6f, 0, 1.1f);

	public const float kLeftTime = 0.293815696f;
	public const float kRightTime = 0.304799438f;

	public FootballerActionShootByFoot(FootballerBase footballer, FootballerBase oppoGK, Vector3 toPos, int side, BattleData.Result battleResult, int saveSide, int saveHeightValue, bool saveIsLeft, bool needSave = true) : base(footballer, oppoGK, toPos, side, battleResult, saveSide, saveHeightValue, saveIsLeft, needSave)
	{
	}

	public override void StartAction()
	{
		base.StartAction();

		footballer.animator.SetTrigger("Shoot");

		if (footballer.isTriggerSkill)
		{
			// The flag takes ApplySkillEffect's return value, so a skill that does not apply
			// leaves it false.
			_skillEffectTriggered = footballer.ApplySkillEffect(SkillData.Type.kShoot);
		}
	}

	public override void UpdateAction()
	{
		base.UpdateAction();
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		base.OnAnimationEvent(e);

		if (e.stringParameter.Contains("Shoot"))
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

	public static string GetAnimationName(int side)
	{
		switch (side)
		{
			case -1:
				return "ShootLeft";
			case 1:
				return "ShootRight";
			default:
				Debug.LogError("Error Occured!!");
				return null;
		}
	}
}
