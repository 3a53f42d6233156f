/*
 * Models a curved flight from start to end at a constant horizontal speed: the constructor derives
 * the duration and the initial velocity so that the position formula lands on end at t = duration.
 * externalForce.y acts as vertical acceleration and externalForce.x as sideways acceleration
 * perpendicular to the horizontal direction. A caller advances now with AddTime, which stops at
 * duration, and reads GetRecentPosition.
 */
using UnityEngine;

public class ProjectilePath
{
	public Vector3 startPos;
	public Vector3 endPos;
	public float hSpeed;
	public Vector3 externalForce;
	public float duration;

	public Vector3 directionH;
	public float distanceH;
	
	public Vector3 initVelocity;
	public float now;

	public ProjectilePath(Vector3 start, Vector3 end, float hSpeed, Vector3 externalForce)
	{

		Vector3 startH = new Vector3(start.x, 0, start.z);
		Vector3 endH   = new Vector3(end.x, 0, end.z);

		this.hSpeed = hSpeed;
		this.externalForce = new Vector3(externalForce.x, externalForce.y, externalForce.z);

		startPos = new Vector3(start.x, start.y, start.z);
		endPos = new Vector3(end.x, end.y, end.z);

		directionH = (endH - startH).normalized;
		distanceH = Vector3.Distance(endH, startH);
		duration = distanceH / hSpeed;
		initVelocity = GetInitVelocity();
		ResetTime();
	}

	public float remainTime
	{
		get
		{
			return duration - now;
		}
	}
	
	public void ResetTime()
	{
		now = 0.0f;
	}

	public void AddTime(float dt)
	{
		now += dt;
		if(now > duration)
		{
			now = duration;
		}
	}

	public Vector3 GetRecentPosition()
	{
		return GetPositionAtTime(now);
	}

	public Vector3 GetPositionAtTime(float time)
	{
		// The sideways push runs along (-directionH.z, 0, directionH.x); GetInitVelocity starts
		// with the opposite side speed a·T/2, so the side offset is back to zero at t = T.
		float yTemp = initVelocity.y * time + externalForce.y * time * time / 2f;
		float xTemp = initVelocity.x * time - externalForce.x * time * time / 2f * directionH.z;
		float zTemp = initVelocity.z * time + externalForce.x * time * time / 2f * directionH.x;
		if (float.IsNaN(xTemp) || float.IsNaN(yTemp) || float.IsNaN(zTemp))
		{
			Debug.LogError("ProjectilePath return NaN initVelocity: " + initVelocity + " time: " + time + " startPos: " + startPos+ " directionH: " + directionH + " start: " + startPos +" end: "+ endPos+ "duration: " + duration);
			return Vector3.zero;
		}else
		{
			return new Vector3(startPos.x + xTemp, startPos.y + yTemp, startPos.z + zTemp);
		}
	}

	public Vector3 GetPositionAtPercentage(float percent)
	{
		return GetPositionAtTime(duration * percent);
	}

	Vector3 GetInitVelocity()
	{
		// Solves y(T) = end.y - start.y; e.g. equal heights, y acceleration -9.81 and T = 1 give
		// vY = 4.905, peaking at t = 0.5.
		float vY = ((endPos.y - startPos.y - externalForce.y / 2f * duration * duration) / duration);
		
		float forwardTemp = externalForce.x / 2f * duration * duration / duration;
		float vForward = forwardTemp * directionH.z;
		float vSide = forwardTemp * directionH.x;
		
		return new Vector3(directionH.x * hSpeed + vForward, vY, directionH.z * hSpeed - vSide);
	}
}
