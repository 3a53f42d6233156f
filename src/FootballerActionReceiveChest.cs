/*
 * Chest reception with side 1: StartAction sets IntValue 1 and fires ReceiveBall, "FootballAttach"
 * attaches the ball to the player for any outcome, and "ReceiveBallFinish" ends the action.
 */
using UnityEngine;

public class FootballerActionReceiveChest : FootballerActionReceive
{
	public FootballerActionReceiveChest(FootballerBase footballer) : base(footballer, 1)
	{
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.animator.SetInteger("IntValue", 1);
			footballer.animator.SetTrigger("ReceiveBall");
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
					footballer.matchInfo.football.AttachTo(footballer);
					break;
				case "ReceiveBallFinish":
					EndAction();
					break;
				default:
					break;
			}
		}
	}

	public static string GetAnimationName()
	{
		return "ChestRecieve";
	}
}
