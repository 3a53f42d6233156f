/*
 * Turns the footballer toward a target point over a duration by interpolating between two
 * rotations. Both are fixed in the constructor: the current rotation and a look rotation toward
 * the target, built from the H positions of both points. Later movement of the target or the
 * footballer does not change the end rotation.
 */
using UnityEngine;

public class FootballerActionLookAt : FootballerAction
{
	public Vector3 targetPos;
	public float duration;
	public float angulerSpeed;
	protected Quaternion _oriRotate;
	protected Quaternion _endRotate;
	protected float _timePassed = 0;

	public FootballerActionLookAt(FootballerBase footballer, Vector3 targetPos, float duration = 1) : base(footballer){
		// A stamina below 0.1 forces an instant turn on the first update.
		if (footballer.animator.GetFloat ("Stamina") < 0.1f) {
			duration = 0;
		}
		this.duration = duration;
		this.targetPos = targetPos;
		_oriRotate = footballer.transform.rotation;
		_timePassed = 0;
		// Scales frame time into interpolation progress. A 0.5 second duration gives 2, so
		// progress reaches 1 after 0.5 seconds.
		angulerSpeed = duration == 0.0f ? 1.0f : 1.0f / duration;
		Vector3 diffVec = Util.GetHPosition(targetPos) - Util.GetHPosition(footballer.transform.position);
		_endRotate = Quaternion.LookRotation (diffVec);
	}

	public FootballerActionLookAt(FootballerBase footballer, GameObject target, float duration = 1) : this(footballer, target.transform.position, duration){
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();
		}
	}

	public override void UpdateAction () {
		if (isActive) {
			
			base.UpdateAction ();

			// Frames with zero delta time make no progress and cannot end the action.
			if (Time.deltaTime != 0.0f) {
				if (duration == 0f) {
					if(!Util.IsNaN(_endRotate)){
						footballer.transform.rotation = _endRotate;
					}
					EndAction();
				} else {
					_timePassed += Time.deltaTime * angulerSpeed;

					if(!Util.IsNaN(_endRotate)){
						var temp = Quaternion.Lerp (_oriRotate, _endRotate, _timePassed);
						if (!Util.IsNaN (temp)) {
							footballer.transform.rotation = temp;
						}
					}
					// Snapping to the end rotation at progress 1 leaves no remaining lerp gap
					// before ending.
					if (_timePassed >= 1.0f) {
						if(!Util.IsNaN(_endRotate)){
							footballer.transform.rotation = _endRotate;
						}
						EndAction ();
					}
				}
			}
		}
	}
}
