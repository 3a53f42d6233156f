/*
 * Header pass with side 0. It fires the Header trigger and ends on a Header event that names
 * AniFinish.
 */
using UnityEngine;

public class FootballerActionPassByHead : FootballerActionPass
{
	public FootballerActionPassByHead(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, Type passType, BattleData.Result battleResult) : base(footballer, toFootballer, toPos, 0, passType, battleResult){
	}

	public override void StartAction () {
		base.StartAction ();
		footballer.animator.SetTrigger ("Header");
		if (toFootballer == null) {
			footballer.animator.SetInteger ("IntValue", 0);
		} else {
			// IntValue 1 is chosen in two cases. With no target point, it is chosen when the
			// receiver is not in front. With a target point, it is chosen when the point,
			// transformed by the footballer's transform, has negative z.
			if ((toPos == new Vector3() && !footballer.ObjectInFront (toFootballer.gameObject)) ||
			    (toPos != new Vector3 () && footballer.transform.TransformPoint (toPos).z < 0)) {
				footballer.animator.SetInteger ("IntValue", 1);
			} else {
				footballer.animator.SetInteger ("IntValue", 0);
			}
		}
	}

	public override void OnAnimationEvent(AnimationEvent e) {

		// After a total loss the base ball handling is skipped. The header then neither attaches
		// nor releases the ball, and no flight is launched.
		if (battleResult != BattleData.Result.LOSE_TOTALLY) {
			base.OnAnimationEvent (e);
		}

		var eventName = e.stringParameter;
		if (eventName.Contains ("Header")) {
			if (!eventName.Contains ("AniBegin") && eventName.Contains ("AniFinish")) {
				EndAction ();
			}
		}
	}

	public static string GetAnimationName() {
		return "Header";
	}
}
