/*
 * Turns a head transform toward a target on each LateUpdate when the target is ahead of and not
 * below the parent. Otherwise it eases back toward the rotation the transform held when that
 * LateUpdate began. Both branches blend from the rotation stored after the previous frame, so the
 * smoothing carries over from frame to frame.
 */
using UnityEngine;

public class FootballerHeadLookAt : MonoBehaviour
{
	public GameObject target;

	public const float speed = 0.01f;

	public GameObject parent;

	public bool enable;

	private Quaternion _lastRotate;

	private void Awake()
	{
	}

	private void Start()
	{
		_lastRotate = base.transform.localRotation;
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		// Nothing happens, and _lastRotate is not updated, until both target and parent are
		// assigned.
		if (!(target != null) || !(parent != null))
		{
			return;
		}
		bool shouldTrack = false;
		Quaternion localRotation = base.transform.localRotation;
		if (enable)
		{
			Vector3 toTarget = target.transform.position - parent.transform.position;
			float horizontalAngle = Vector2.Angle(new Vector2(parent.transform.forward.x, parent.transform.forward.z), new Vector2(toTarget.x, toTarget.z));
			float horizontalOffset = new Vector2(parent.transform.forward.x - toTarget.x, parent.transform.forward.z - toTarget.z).magnitude;
			float verticalAngle = Vector3.Angle(new Vector2(horizontalOffset, 0f), new Vector2(horizontalOffset, toTarget.y));
			// A squared length under 4, meaning a length under 2, stops tracking even when the
			// angle tests would pass.
			if (Vector3.SqrMagnitude(Util.GetHPosition(parent.transform.position - target.transform.position)) < 4f)
			{
				shouldTrack = false;
			}
			else if (!(horizontalAngle >= 75f) && !(verticalAngle >= 90f) && !(toTarget.y < 0f))
			{
				shouldTrack = true;
			}
		}
		if (shouldTrack)
		{
			base.transform.LookAt(target.transform.position, Vector3.up);
			base.transform.Rotate(new Vector3(0f, 0f, 1f), 270f);
			base.transform.Rotate(new Vector3(1f, 0f, 0f), 270f);
			Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
			// The local z angle is kept between 230 and 270 degrees before blending.
			eulerAngles.z = Mathf.Clamp(eulerAngles.z, 230f, 270f);
			// Each frame the head moves the fixed share speed of the way from the pose last shown.
			base.transform.localRotation = Quaternion.Lerp(_lastRotate, Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z), speed);
		}
		else
		{
			base.transform.localRotation = Quaternion.Lerp(_lastRotate, localRotation, speed);
		}
		_lastRotate = base.transform.localRotation;
	}
}
