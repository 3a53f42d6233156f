/*
 * Moves and turns the attached camera each frame to follow a target object. The position eases
 * toward the camera's starting position plus an offset, and only the z axis also follows the
 * target. The rotation eases toward a point offsetTarget units from the target. When a skill zoom
 * target is set, it replaces the tracked point, and ApplySkillZoom and ResetSkillZoom swap the
 * offset that the easing aims for. Reset and ResetToTarget jump straight to a pose instead of
 * easing.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class CameraFollow : MonoBehaviour {
	public GameObject target;
	public float damping = 2.5f;
	public float rotateSpeed = 2f;
	public float offsetTarget;
	public Vector3 offset = Vector3.zero;
	static public Vector3 kSkillZoomOffset = new Vector3(0, -5.0f, 5.0f);

	/// <summary>
	/// Set once in Start, and every resting position is measured from it, so moving the camera
	/// before Start shifts all of them.
	/// </summary>
	private Vector3 _originalPos;

	public GameObject skillZoomTarget = null;

	void Start () {
		skillZoomTarget = null;

		_originalPos = transform.position;

		// Start needs target to be assigned, because only LateUpdate checks it for null.
		transform.rotation = Quaternion.LookRotation(target.transform.position - transform.position);
	}

	void LateUpdate () {
		if(!target){
			return;
		}


		Vector3 targetPos;

		if(skillZoomTarget!=null)
		{
			targetPos = skillZoomTarget.transform.position;
			// The zoom point is raised 3 units above the skill target.
			targetPos.y +=3.0f;
		}
		else
		{
		 	targetPos = Util.GetHPosition(target.transform.position);
		}

		// Each frame closes a fraction damping * deltaTime of the remaining gap. For example, 2.5
		// * 0.02 is 5% at 50 fps, so the camera approaches its goal smoothly while that product
		// stays below 1.
		float x = Mathf.Lerp(transform.position.x, _originalPos.x + offset.x, damping * Time.deltaTime);
		float y = Mathf.Lerp (transform.position.y, _originalPos.y+offset.y, damping * Time.deltaTime);
		float z = Mathf.Lerp (transform.position.z, targetPos.z+ _originalPos.z+offset.z, damping * Time.deltaTime);
		transform.position = new Vector3 (x, y, z); 

		// The look point sits offsetTarget units from targetPos, toward the camera, along the
		// direction between their Util.GetHPosition values.
		Vector3 pos = targetPos + (Util.GetHPosition(transform.position) - Util.GetHPosition(targetPos)).normalized * offsetTarget;
		Vector3 selfPos = pos - transform.position;
		
		Quaternion rotation = Quaternion.LookRotation(selfPos);
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, rotateSpeed * Time.deltaTime);
	}

	public void Reset() {
		// Jumps to the start position plus offset with no z tracking, unlike LateUpdate and
		// ResetToTarget.
		transform.position = new Vector3 (_originalPos.x+offset.x, _originalPos.y+offset.y, _originalPos.z+offset.z);

		Vector3 targetPos = target.transform.position + (Util.GetHPosition(transform.position) - Util.GetHPosition(target.transform.position)).normalized * offsetTarget;
		Vector3 selfPos = Util.GetHPosition(targetPos) - transform.position;
		
		Quaternion rotation = Quaternion.LookRotation(selfPos);
		transform.rotation = rotation;
	}

	public void ResetToTarget() {
		// Same pose that LateUpdate converges to when no zoom target is set, reached in one step.
		Vector3 targetPos = Util.GetHPosition(target.transform.position);
		transform.position = new Vector3 (_originalPos.x+offset.x, _originalPos.y+offset.y, targetPos.z + _originalPos.z+offset.z);

		targetPos = target.transform.position + (Util.GetHPosition(transform.position) - Util.GetHPosition(target.transform.position)).normalized * offsetTarget;
		Vector3 selfPos = Util.GetHPosition(targetPos) - transform.position;
		
		Quaternion rotation = Quaternion.LookRotation(selfPos);
		transform.rotation = rotation;
	}

	public void ApplySkillZoom()
	{
		offset = kSkillZoomOffset;
	}

	public void ResetSkillZoom()
	{
		offset = Vector3.zero;
	}
}
