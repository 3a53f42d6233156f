/*
 * Holds the footballer in the wall idle pose by setting the WallIdle flag at start and clearing it
 * before the base ends.
 */
using UnityEngine;

public class FootballerActionWallIdle : FootballerAction
{
	public FootballerActionWallIdle(FootballerBase footballer) : base(footballer){
		
	}

	public override void StartAction () {
		base.StartAction ();
		footballer.animator.SetBool ("WallIdle", true);
	}

	public override void EndAction () {
		footballer.animator.SetBool ("WallIdle", false);
		base.EndAction ();
	}


}
