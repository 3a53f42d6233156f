/*
 * Waits a fixed time, then ends: frame time adds up from StartAction, and the action ends on the
 * first frame where the total exceeds delayTime.
 */
using UnityEngine;

public class FootballerActionDelay : FootballerAction
{
	public float delayTime = 0;
	public float _currTime = 0;

	public FootballerActionDelay(FootballerBase footballer, float time) : base(footballer){
		delayTime = time;
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();
			_currTime = 0;
		}
	}

	public override void UpdateAction () {
		if (isActive) {
			base.UpdateAction ();
			_currTime += Time.deltaTime;
			if (_currTime > delayTime) {
				EndAction ();
			}
		}
	}
}
