// Stand-in for the DrawArrow gizmo helper: draws an arrow (a ray and two head strokes) through Gizmos.DrawRay, in
// the current Gizmos.color.
using UnityEngine;

public static class DrawArrow
{
	public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
	{
		Gizmos.DrawRay(pos, direction);
		if (direction.sqrMagnitude <= 0f)
			return;
		Vector3 tip = pos + direction;
		Quaternion look = Quaternion.LookRotation(direction);
		Vector3 right = look * Quaternion.Euler(0f, 180f + arrowHeadAngle, 0f) * new Vector3(0f, 0f, 1f);
		Vector3 left = look * Quaternion.Euler(0f, 180f - arrowHeadAngle, 0f) * new Vector3(0f, 0f, 1f);
		Gizmos.DrawRay(tip, right * arrowHeadLength);
		Gizmos.DrawRay(tip, left * arrowHeadLength);
	}
}
