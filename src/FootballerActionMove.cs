/*
 * Moves the footballer to a target through its navigation agent. The action ends when the squared
 * distance is at most 0.1, about 0.32 units, and the footballer then snaps to the exact spot. The
 * target may be given relative to the footballer and is converted to world space when the action
 * starts.
 */
using UnityEngine;

public class FootballerActionMove : FootballerAction
{
	public Vector3 toPos;
	public float speed = 0;
	public bool isPosOffset = true;

	public FootballerActionMove(FootballerBase footballer, Vector3 toPos, float speed, bool isPosOffset = true) : base(footballer){
		this.toPos = Util.GetHPosition(toPos);
		this.speed = speed;
		this.isPosOffset = isPosOffset;
	}
	//cal move time
	public float remainTime {
		get { 

			var distance = Vector3.Distance (Util.GetHPosition(toPos), Util.GetHPosition(footballer.transform.position));
			// Seconds left at the current speed. A speed of zero gives infinity, or NaN when
			// already at the target.
			var time = distance/speed;

			return time;
		}
	}

	public override void StartAction () {
		footballer.agent.speed = speed;
		if (isPosOffset) {
			// The local-to-world conversion happens here, so StartAction must run only once for
			// each action.
			this.toPos = footballer.transform.TransformPoint (toPos);
		}
		footballer.agent.SetDestination (Util.GetHPosition(toPos));
		footballer.agent.Resume ();

		base.StartAction ();
	}

	public override void UpdateAction () {
		// check to stop
		var distance = Vector3.SqrMagnitude (toPos - Util.GetHPosition(footballer.transform.position));

		// A FootballerPlayer stops at once when the match calls for a shot, even before reaching
		// the target.
		if ( (footballer.matchInfo.isCallForShoot && footballer.GetType() == typeof(FootballerPlayer))) {
			EndAction ();
		} else if (distance <= 0.1f) {
			// set to right position
			footballer.transform.position = new Vector3 (toPos.x, footballer.transform.position.y, toPos.z);

			EndAction ();
		}
	}

	public override void EndAction () {
		base.EndAction ();
	}

	public override void OnAnimationEvent(AnimationEvent e) {
		base.OnAnimationEvent (e);
	}

	public static string GetAnimationName(float speed) {
		// Speeds above 3 give Run, above 0.1 Walk, otherwise Idle. For example, 2 gives Walk.
		if (speed > 3)
			return "Run";
		if (speed > 0.1)
			return "Walk";
		return "Idle";
	}
}
