/*
 * Foot pass. It sets IntValue to 1 for long passes and 0 otherwise, then fires the Pass trigger.
 * It ends on a Pass event that names AniFinish and not AniBegin.
 */
using UnityEngine;

public class FootballerActionPassByFoot : FootballerActionPass
{
	public bool isLongPass = false;

	public FootballerActionPassByFoot(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, int side, Type passType, BattleData.Result battleResult, bool lookToTarget = true) : base(footballer, toFootballer, toPos, side, passType, battleResult, lookToTarget){
		isLongPass = IsLongPass (passType);
	}

	public override void StartAction () {

		base.StartAction ();

		footballer.animator.SetInteger ("IntValue", isLongPass ? 1 : 0);
		footballer.animator.SetTrigger ("Pass");
	}
	public override void OnAnimationEvent(AnimationEvent e) {
		base.OnAnimationEvent (e);
		var eventName = e.stringParameter;
		if (eventName.Contains ("Pass")) {
			if (!eventName.Contains ("AniBegin") && eventName.Contains ("AniFinish")) {
				EndAction ();
			}
		}
	}

	public static string GetAnimationName(bool isLeft) {
		return isLeft ? "PassLeft" : "PassRight";
	}

	/// <summary>
	/// Every type other than kToFoot is long, and so is a foot pass over 20 units. This reads
	/// toFootballer, so it needs a receiver.
	/// </summary>
	public bool IsLongPass(Type passType){
		return passType != Type.kToFoot || Vector3.Distance(footballer.transform.position, toFootballer.transform.position) > 20;
	}
}
