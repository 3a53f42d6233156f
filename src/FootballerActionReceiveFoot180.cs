/*
 * Foot reception that turns 180 degrees and may fail. StartAction fires ReceiveBall with IntValue
 * 2 and clears IsGK. On the attach event the ball goes to the player, and the match is told of
 * possession, only when isSuccess is set; "ReceiveBall180AniFinish" ends the action.
 */
using UnityEngine;

public class FootballerActionReceiveFoot180 : FootballerActionReceive
{
	public bool isSuccess;

	public FootballerActionReceiveFoot180(FootballerBase footballer, int side, bool isSuccess) : base(footballer, side)
	{
		this.isSuccess = isSuccess;
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.animator.SetInteger("IntValue", 2);
			footballer.animator.SetTrigger("ReceiveBall");
			footballer.animator.SetBool("IsGK", false);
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
					if (isSuccess)
					{
						footballer.matchInfo.football.AttachTo(footballer);
						footballer.matchInfo.OnFootballerAttachBall(footballer);
					}
					break;
				case "ReceiveBall180AniFinish":
					EndAction();
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// isLeft picks between the two mirrored clip names.
	/// </summary>
	public static string GetAnimationName(bool isLeft)
	{
		return isLeft ? "Recieve180Left" : "Recieve180Right";
	}
}
