/*
 * Draws in the editor the projectile path from this object to target as a cyan polyline, using
 * hSpeed and a sideways acceleration curveXAccel together with gravity.
 */
using UnityEngine;

public class ProjectileTest : MonoBehaviour
{
	public GameObject target;
	public float hSpeed = 0;
	public float curveXAccel = 0;
	public int pathSection = 1;
	public float sectionPercent = 0.5f;
	public Football football;
	// Use this for initialization
	void Start ()
	{
		if (football != null) {
			// With a football assigned, Start builds a vector two thirds of the distance along the
			// direction to the target, with its height set to the ball's radius.
			float distance = Vector3.Distance(transform.position, target.transform.position);
			Vector3 dir = (target.transform.position - transform.position).normalized;
			Vector3 revertCurveVertex = dir * (distance*2/3);
			revertCurveVertex.y = football.radius;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	void FixedUpdate()
	{
	}
	
	void OnDrawGizmos()
	{
		if (target != null){
			// Drawing gizmos sets the global physics gravity to -5 on y, which applies to the
			// whole scene.
			Physics.gravity = new Vector3(0, -5, 0);
			// Direct path
			float distance = Vector3.Distance(target.transform.position,transform.position);

			Vector3 flatSource = new Vector3(transform.position.x, 0, transform.position.z);
			Vector3 flatTarget = new Vector3(target.transform.position.x, 0, target.transform.position.z);
			float flatDist = Vector3.Distance(flatTarget, flatSource);
			Vector3 dirTarget = (flatTarget - flatSource).normalized;

			// The path's acceleration combines curveXAccel on x with the gravity just set on y.
			ProjectilePath path = new ProjectilePath(transform.position, target.transform.position, hSpeed, new Vector3(curveXAccel, Physics.gravity.y, 0));

			Gizmos.color = Color.yellow;
			Vector3 lastPos = Vector3.zero;
			Vector3 pos = Vector3.zero;

			Gizmos.color = Color.cyan;
			// 101 samples from 0% to 100% in steps of 1% give 100 line segments.
			for (int i = 0; i <= 100; i++) {
				pos = path.GetPositionAtPercentage(i/100.0f);
				if (i > 0) {
					Gizmos.DrawLine(lastPos, pos);
				}
				
				lastPos = pos;
			}
		}
	}
}
