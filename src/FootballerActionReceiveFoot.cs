/*
 * Receives a pass at the feet by firing ReceiveBall. At FootballAttach it takes the ball and tells
 * the match, but only when isSuccess is set. The action ends on ReceiveBallFinish.
 */
using UnityEngine;

public class FootballerActionReceiveFoot : FootballerActionReceive
{
	public bool isSuccess = true;

	public FootballerActionReceiveFoot(FootballerBase footballer, int side, bool isSuccess) : base(footballer, side){
		this.isSuccess = isSuccess;
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();
			footballer.animator.SetInteger ("IntValue", 0);
			footballer.animator.SetTrigger ("ReceiveBall");
			footballer.animator.SetBool ("IsGK", false);
		}
	}

	public override void OnAnimationEvent(AnimationEvent e) {
		if (isActive) {
			base.OnAnimationEvent (e);
			switch (e.stringParameter) {
			case "FootballAttach":
				if (isSuccess) {
					footballer.matchInfo.football.AttachTo (footballer);
					footballer.matchInfo.OnFootballerAttachBall (footballer);
				}
				break;
	        case "ReceiveBallFinish":
	            EndAction ();
				break;
			}
		}
	}

	/// <summary>
	/// The pass code looks these clip names up in the animation info, so they must stay spelled as
	/// they are.
	/// </summary>
	public static string GetAnimationName(bool isLeft) {
		return isLeft ? "RecieveLeft" : "RecieveRight";
	}
}
