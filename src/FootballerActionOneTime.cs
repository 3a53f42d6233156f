/*
 * Stops the footballer in place for a one-shot animation. It halts the agent, clears its path and
 * velocity, and then gives side to the animator. Its ball events do nothing here.
 */
using UnityEngine;

public class FootballerActionOneTime : FootballerAction
{
	public int side = 0;

	public FootballerActionOneTime(FootballerBase footballer, int side) : base(footballer){
		this.side = side;
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();
			footballer.agent.Stop ();
			footballer.agent.ResetPath ();
			footballer.agent.velocity = Vector3.zero;
			footballer.animator.SetInteger ("Side", side);
		}
	}

	public override void OnAnimationEvent(AnimationEvent e) {
		if (isActive) {
			base.OnAnimationEvent (e);
			switch (e.stringParameter) {
			case "FootballAttach":
				break;
			case "FootballDetach":
				break;
			}
		}
	}
}
