/*
 * Splits a throw into section consecutive ProjectilePath segments along one horizontal line, each
 * starting where the previous one lands. Every segment accelerates by Physics.gravity, and only
 * the first also gets externalForce. The index methods sum over segments 0 to idx and, for an
 * index outside the list, log an error and return a zero value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectilePathList
{
	public Vector3 startPos;
	public Vector3 endPos;
	public float hSpeed;
	public Vector3 externalForce;
	public float duration;

	public Vector3 directionH;
	public float distanceH;

	public int section;
	public float sectionPercent;
	public float groundOffset;

	public List<ProjectilePath> list = new List<ProjectilePath> ();

	public ProjectilePathList(Vector3 start, Vector3 end, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset)
	{
		Vector3 startH = new Vector3(start.x, 0, start.z);
		Vector3 endH   = new Vector3(end.x, 0, end.z);

		directionH = (endH - startH).normalized;
		distanceH = Vector3.Distance(endH, startH);
		duration = distanceH / hSpeed;

		startPos = start;
		endPos = end;

		this.hSpeed = hSpeed;
		this.externalForce = externalForce;

		this.section = section;
		this.sectionPercent = sectionPercent;
		this.groundOffset = groundOffset;

		Vector3 start2 = start;
		float distanceH2 = distanceH;

		for(int i = 0; i < section; i++)
		{
			Vector3 force = Physics.gravity;

			if(i == 0)
			{
				force += externalForce;
			}

			// Each middle segment's horizontal length is sectionPercent of the previous one, with
			// its end at height groundOffset; e.g. distanceH 10, sectionPercent 0.5 and section 3
			// give ends at 5 and 7.5, and the last segment runs to end.
			if(i+1 < section)
			{
				distanceH2 *= sectionPercent;

				Vector3 midPos = (start2 + directionH * distanceH2);
				midPos.y = groundOffset;
				list.Add(new ProjectilePath(start2, midPos, hSpeed, force));
				start2 = midPos;
			}else
			{
				list.Add(new ProjectilePath(start2, end, hSpeed, force));
			}
		}
	}

	public Vector3 direction
	{
		get
		{
			return (endPos - startPos).normalized;
		}
	}

	public float remainTime
	{
		get
		{
			float time = 0;
			foreach(ProjectilePath pp in list)
			{
				time += pp.remainTime;
			}

			return time;
		}
	}

	public Vector3 GetEndPosToIdx(int idx)
	{
		if(idx < 0 || idx > list.Count-1)
		{
			Debug.LogError("Idx out of bound!!!!");
			return default(Vector3);
		}else
		{
			return list[idx].endPos;
		}
	}

	public float GetDurationToIdx(int idx)
	{
		if(idx < 0 || idx > list.Count-1)
		{
			Debug.LogError("Idx out of bound!!!!");
			return 0;
		}

		float duration = 0;
		for(int i = 0; i <= idx; i++)
		{
			duration += list[i].duration;
		}

		return duration;
	}

	/// <summary>
	/// Time left until segment idx finishes, using each segment's own clock.
	/// </summary>
	public float GetRemainTimeAtIdx(int idx)
	{
		if(idx < 0 || idx >= list.Count)
		{
			Debug.LogError("Idx out of bound!!!!");
			return 0;
		}

		float duration = 0;
		for(int i = 0; i <= idx; i++)
		{
			duration += list[i].remainTime;
		}
		
		return duration;
	}

	public ProjectilePathList Clone()
	{
		ProjectilePathList clone = new ProjectilePathList (this.startPos, this.endPos, this.hSpeed, this.externalForce, this.section, this.sectionPercent, this.groundOffset);
		clone.duration = this.duration;
		clone.directionH = this.directionH;
		// Copies the list but not its paths, so both lists share ProjectilePath objects and their
		// now values.
		clone.list = new List<ProjectilePath> (this.list);
		return clone;
	}
}
