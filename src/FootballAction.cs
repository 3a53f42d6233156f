/*
 * Describes one flight of the ball as a set of launch parameters, and builds the actual path only
 * when StartAction is given the starting point. isStarted reports whether a ProjectilePathList
 * exists. Subclasses differ in where the ball ends up: a ground-level point for free balls, a
 * given point for chest and follow passes, or the receiver's ball-holding point for foot passes.
 * Pass actions report a "start" event through the passer's matchInfo. Their subclasses build the
 * path before calling the base, so the path exists when that event fires. The base StartAction and
 * FootballActionPass build no path.
 */
using UnityEngine;

public class FootballAction {
	public bool isStarted{
		// Only a non-null path counts as started; until StartAction runs, the fields below are
		// just inputs.
		get { return projectilePathList != null; }
	}
	
	public Vector3 fromPos;
	public Vector3 toPos;

	public Vector3 externalForce;

	/// <summary>
	/// section, sectionPercent and groundOffset are passed unchanged to ProjectilePathList, which
	/// gives them their meaning.
	/// </summary>
	public int section;
	public float sectionPercent;
	public float groundOffset;
	public ProjectilePathList projectilePathList = null;

	public float hSpeed;

	public FootballAction(){

	}

	public FootballAction(float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset){
		this.hSpeed = hSpeed;
		this.externalForce = externalForce;
		this.section = section;
		this.sectionPercent = sectionPercent;
		this.groundOffset = groundOffset;
	}

	public virtual void StartAction(Vector3 fromPos){

	}
}

public class FootballActionNone : FootballAction{
	public FootballActionNone(){

	}
}

public class FootballActionFree : FootballAction{
	public FootballerBase fromFootballer;

	public Vector3 toPosition;

	public FootballActionFree(FootballerBase fromFootballer, Vector3 toPosition, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(hSpeed, externalForce, section, sectionPercent, groundOffset) {
		this.fromFootballer = fromFootballer;
		this.toPosition = toPosition;
		// The target's height is replaced by groundOffset. For example, (3, 1.2, 8) with
		// groundOffset 0.1 becomes (3, 0.1, 8), so a free ball always aims at that height.
		this.toPosition.y = groundOffset;
	}

	public override void StartAction(Vector3 fromPos){
		base.StartAction (fromPos);
		projectilePathList = new ProjectilePathList(fromPos, toPosition, hSpeed, externalForce, section, sectionPercent,groundOffset);
	}
}

/// <summary>
/// Adds no behaviour of its own; only its type sets it apart from FootballActionFree.
/// </summary>
public class FootballActionFreeOut : FootballActionFree{
	public FootballActionFreeOut(FootballerBase fromFootballer, Vector3 toPosition, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset) {

	}
}

public class FootballActionPass : FootballAction{
	public FootballerBase fromFootballer;
	public FootballerBase toFootballer;

	public FootballActionPass(FootballerBase fromFootballer, FootballerBase toFootballer, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(hSpeed, externalForce, section, sectionPercent, groundOffset) {
		this.fromFootballer = fromFootballer;
		this.toFootballer = toFootballer;
	}

	public override void StartAction(Vector3 fromPos){
		base.StartAction (fromPos);
		// A null passer is allowed. A subclass may still build the path, but no start event is
		// reported.
		if (fromFootballer != null) {
			fromFootballer.matchInfo.OnFootballActionEvent(this, fromFootballer, toFootballer, "start");
		}
	}
}

public class FootballActionPassChest : FootballActionPass{
	public Vector3 toPosition;

	public FootballActionPassChest(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {
		toPosition = toPos;
	}

	public override void StartAction(Vector3 fromPos){
		// The path is built before the base call so that anything reacting to the start event
		// already sees isStarted as true.
		projectilePathList = new ProjectilePathList(fromPos, toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset);
		base.StartAction (fromPos);
	}
}

public class FootballActionPassFollow : FootballActionPass{
	public Vector3 toPosition;

	public FootballActionPassFollow(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {
		// Clamps upward only: a target below groundOffset is raised to it, and a higher target
		// keeps its y.
		if(toPos.y < groundOffset){
			toPos.y = groundOffset;
		}
		toPosition = toPos;
	}
	
	public override void StartAction(Vector3 fromPos){
		projectilePathList = new ProjectilePathList(fromPos, toPosition, hSpeed, externalForce, section, sectionPercent, groundOffset);
		base.StartAction (fromPos);
	}
}

public class FootballActionPassFoot : FootballActionPass{
	public FootballActionPassFoot(FootballerBase fromFootballer, FootballerBase toFootballer, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset) : base(fromFootballer, toFootballer, hSpeed, externalForce, section, sectionPercent, groundOffset) {
		
	}
	
	/// <summary>
	/// Needs toFootballer and fromFootballer.matchInfo to be non-null, because the receiver point
	/// is read before the base call checks fromFootballer.
	/// </summary>
	public override void StartAction(Vector3 fromPos){
		// The ball flies to where the receiver holds it at the start of the Idle animation. That
		// point is read from the passer's animation data and converted by the receiver's
		// transform.
		projectilePathList = new ProjectilePathList(fromPos, toFootballer.transform.TransformPoint(fromFootballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin").footballPosition), hSpeed, externalForce, section, sectionPercent, groundOffset);
		base.StartAction (fromPos);
	}
}
