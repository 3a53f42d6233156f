/*
 * One-time wall jump with side 0: it fires the WallJump trigger and ends when an event containing
 * both WallJump and AniFinish arrives; this class makes no isActive check.
 */
using UnityEngine;

public class FootballerActionWallJump : FootballerActionOneTime
{
	public FootballerActionWallJump(FootballerBase footballer) : base(footballer, 0)
	{
	}

	public override void StartAction()
	{
		base.StartAction();

		footballer.animator.SetTrigger("WallJump");
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		base.OnAnimationEvent(e);

		if (e.stringParameter.Contains("WallJump"))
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
