/*
 * Header with side fixed to 0. StartAction fires Header and picks IntValue 0 or 1 from the target
 * and the keeper's position; events containing Header and AniFinish end the action.
 */
using UnityEngine;

public class FootballerActionShootByHead : FootballerActionShoot
{
	public FootballerActionShootByHead(FootballerBase footballer, FootballerBase oppoGK, Vector3 toPos, BattleData.Result battleResult, int saveSide, int saveHeightValue, bool saveIsLeft, bool needSave = true) : base(footballer, oppoGK, toPos, 0, battleResult, saveSide, saveHeightValue, saveIsLeft, needSave)
	{
	}

	public override void StartAction()
	{
		base.StartAction();

		footballer.animator.SetTrigger("Header");
		// With a zero target, IntValue is 1 when the keeper is not in front and 0 when it is. With
		// a target, it is 0 when the transformed target's world z is at least 0 and 1 otherwise.
		if (toPos == new Vector3() && !footballer.ObjectInFront(oppoGK.gameObject))
		{
			footballer.animator.SetInteger("IntValue", 1);
		}
		else if (toPos == new Vector3() || footballer.transform.TransformPoint(toPos).z >= 0)
		{
			footballer.animator.SetInteger("IntValue", 0);
		}
		else
		{
			footballer.animator.SetInteger("IntValue", 1);
		}

		if (footballer.isTriggerSkill)
		{
			footballer.ApplySkillEffect(SkillData.Type.kShoot);
			// Set to true whether or not the skill effect actually applied.
			_skillEffectTriggered = true;
		}
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		base.OnAnimationEvent(e);

		if (e.stringParameter.Contains("Header"))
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

	public static string GetAnimationName()
	{
		return "Header";
	}
}
