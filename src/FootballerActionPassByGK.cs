/*
 * Goalkeeper pass that picks its animation by distance to the receiver. Below 20 units IntValue is
 * 2, above 40 it is 1, otherwise 0, and then GK_Pass fires. The constructor clears the sideways
 * push, and StartAction turns the look-at back on. The action ends on a GKPass event that names
 * AniFinish.
 */
using UnityEngine;

public class FootballerActionPassByGK : FootballerActionPass
{
	private bool isLongPass = false;

	public FootballerActionPassByGK(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, int side, Type passType, BattleData.Result battleResult) : base(footballer, toFootballer, toPos, side, passType, battleResult){
		isLongPass = IsLongPass (passType);
		_externalForce = Vector3.zero;
	}

	public override void StartAction () {
		base.StartAction ();

		// toFootballer is read directly, so this pass requires a receiver.
		if (Vector3.Distance (footballer.transform.position, toFootballer.transform.position) < 20) {
			footballer.animator.SetInteger ("IntValue", 2);
		} else if (Vector3.Distance (footballer.transform.position, toFootballer.transform.position) > 40) {
			footballer.animator.SetInteger ("IntValue", 1);
		} else {
			footballer.animator.SetInteger ("IntValue", 0);
		}
		footballer.animator.SetTrigger ("GK_Pass");

		_shouldLookToFootball = true;
	}
	public override void OnAnimationEvent(AnimationEvent e) {
		base.OnAnimationEvent (e);
		var eventName = e.stringParameter;
		if (eventName.Contains ("GKPass")) {
			if (!eventName.Contains ("AniBegin") && eventName.Contains ("AniFinish")) {
				EndAction ();
			}
		}
	}

	/// <summary>
	/// Type 0 gives the throw, 1 the drop kick on the chosen side and 2 the roll. Other types log
	/// an error and return null.
	/// </summary>
	public static string GetAnimationName(int type, bool isLeft){
		switch (type) {
		case 0:
			return "GK_Throw";
		case 1:
			return isLeft ? "GK_DropKickLeft" : "GK_DropKickRight";
		case 2:
			return "GK_RollBall";
		default:
			Debug.LogError ("Error Occured!!");
			return null;
		}
	}

	/// <summary>
	/// Every type except kToFoot counts as long.
	/// </summary>
	public static bool IsLongPass(Type passType){
		return !(passType == Type.kToFoot);
	}
}
