/*
 * Throw-in pass. It faces the receiver, fires Pass with IntValue 2 and clears the sideways push.
 * The ball is attached at the Pass begin event, and the action ends at the finish event. The base
 * still releases and launches the ball on FootballDetach.
 */
using UnityEngine;

public class FootballerActionPassByThrowIn : FootballerActionPass
{
	public FootballerActionPassByThrowIn(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, Type passType, BattleData.Result battleResult) : base(footballer, toFootballer, toPos, 0, passType, battleResult){
		_externalForce = Vector3.zero;
	}
	
	public override void StartAction () {
		base.StartAction ();
		// toFootballer is read directly, so a throw-in requires a receiver.
		footballer.transform.LookAt (toFootballer.transform.position);
		footballer.animator.SetInteger ("IntValue", 2);
		footballer.animator.SetTrigger ("Pass");
	}
	public override void OnAnimationEvent(AnimationEvent e) {
		base.OnAnimationEvent (e);
		var eventName = e.stringParameter;
		if (eventName.Contains ("Pass")) {
			if (eventName.Contains ("AniBegin")) {
				footballer.matchInfo.football.AttachTo (footballer);
			} else if (eventName.Contains ("AniFinish")) {
				EndAction ();
			}
		}
	}
}
