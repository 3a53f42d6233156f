/*
 * Describes one rectangular defending zone on the pitch and the zones that players of each line
 * may move to from it. The rect is built from the transform and width/height in Start, and zone
 * lookups test against it. For each field position (DF, MF, FW) there is a plain zone list and a
 * DefendZoneForMove list whose entries carry playing-style and attack-direction flags.
 * GetDefendZonePriorityForFootballer filters and orders the flagged list into a player's choice
 * list. The gizmo methods draw the zone and arrows to its move targets in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefendZone : MonoBehaviour {
	/// <summary>
	/// Ground-plane rectangle over x and z, set in Start and zero-sized until then.
	/// </summary>
	public Rect rect;

	/// <summary>
	/// Extent along x (width) and z (height) in world units, used for both the rect and the gizmo
	/// cube.
	/// </summary>
	public float width = 10;
	public float height = 10;

	public Color color = Color.white;

	/// <summary>
	/// Plain move targets by field position, used by GetMoveToFieldPos and the selected-gizmo
	/// arrows.
	/// </summary>
	public List<DefendZone> listMoveToFW = new List<DefendZone>();
	public List<DefendZone> listMoveToMF = new List<DefendZone>();
	public List<DefendZone> listMoveToDF = new List<DefendZone>();

	/// <summary>
	/// Move targets with suitability flags, read by GetMoveToFieldPos2 to build priority lists.
	/// </summary>
	public List<DefendZoneForMove> listDefendZoneForMoveToFW = new List<DefendZoneForMove>();
	public List<DefendZoneForMove> listDefendZoneForMoveToMF = new List<DefendZoneForMove>();
	public List<DefendZoneForMove> listDefendZoneForMoveToDF = new List<DefendZoneForMove>();

	public bool showGizmos = true;
	public bool showMoveGizmosFW = true;
	public bool showMoveGizmosMF = true;
	public bool showMoveGizmosDF = true;

	private void OnDrawGizmos()
	{
		if(!showGizmos)
			return;

		Gizmos.color = color;
		Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, height));

	}

	private void OnDrawGizmosSelected()
	{
		// Blue, yellow and green arrows stand for DF, MF and FW targets throughout.
		if(showMoveGizmosDF)
		{
			Gizmos.color = Color.blue;
			foreach(DefendZoneForMove defendZone in listDefendZoneForMoveToDF)
			{
				if(defendZone.defendZone!=null)
					DrawArrow.ForGizmo(transform.position, defendZone.defendZone.transform.position - transform.position, 0.25f, 20);
			}
		}

		if(showMoveGizmosMF)
		{
			Gizmos.color = Color.yellow;
			foreach(DefendZoneForMove defendZone in listDefendZoneForMoveToMF)
			{
				if(defendZone.defendZone!=null)
					DrawArrow.ForGizmo(transform.position, defendZone.defendZone.transform.position - transform.position, 0.25f, 20);
			}
		}

		if(showMoveGizmosFW)
		{
			Gizmos.color = Color.green;
			foreach(DefendZoneForMove defendZone in listDefendZoneForMoveToFW)
			{
				if(defendZone.defendZone!=null)
					DrawArrow.ForGizmo(transform.position, defendZone.defendZone.transform.position - transform.position, 0.25f, 20);
			}
		}



		// With showGizmos off, OnDrawGizmos draws no cube, so the cube is drawn here instead and
		// the plain-list arrows are skipped.
		if(!showGizmos)
		{
			Gizmos.color = color;
			Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, height));
			return;
		}


		Gizmos.color = Color.blue;
		foreach(DefendZone defendZone in listMoveToDF)
		{
			DrawArrow.ForGizmo(transform.position, defendZone.transform.position - transform.position, 0.25f, 20);
		}

		Gizmos.color = Color.yellow;
		foreach(DefendZone defendZone in listMoveToMF)
		{
			DrawArrow.ForGizmo(transform.position, defendZone.transform.position - transform.position, 0.25f, 20);
		}

		Gizmos.color = Color.green;
		foreach(DefendZone defendZone in listMoveToFW)
		{
			DrawArrow.ForGizmo(transform.position, defendZone.transform.position - transform.position, 0.25f, 20);
		}
	}

	// Use this for initialization
	void Start () {
		// Centred on the transform. Example: position (20, 0, 30) with 10 by 10 gives x from 15 to
		// 25 and z from 25 to 35.
		rect = Rect.MinMaxRect(transform.position.x - width/2, transform.position.z - height/2, transform.position.x + width/2, transform.position.z + height/2);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns the stored list itself, not a copy; an unlisted field position logs an error and
	/// returns null.
	/// </summary>
	public List<DefendZone> GetMoveToFieldPos(PositionPoint.FieldPosition fieldPosition)
	{
		switch(fieldPosition)
		{
		case PositionPoint.FieldPosition.kDF:
			return listMoveToDF;
		case PositionPoint.FieldPosition.kMF:
			return listMoveToMF;
		case PositionPoint.FieldPosition.kFW:
			return listMoveToFW;
		}

		Debug.LogError("Error Occur!!!");
		return null;
	}

	public List<DefendZoneForMove> GetMoveToFieldPos2(PositionPoint.FieldPosition fieldPosition)
	{
		switch(fieldPosition)
		{
		case PositionPoint.FieldPosition.kDF:
			return listDefendZoneForMoveToDF;
		case PositionPoint.FieldPosition.kMF:
			return listDefendZoneForMoveToMF;
		case PositionPoint.FieldPosition.kFW:
			return listDefendZoneForMoveToFW;
		}

		Debug.LogError("Error Occur!!!");
		return null;
	}

	/// <summary>
	/// Zones matching both the player's style and attack direction come first, then zones matching
	/// only one, and each group is ordered nearest first by local position. Zones matching neither
	/// are left out, and entries with a null zone are logged and skipped.
	/// </summary>
	public List<DefendZone> GetDefendZonePriorityForFootballer(FootballerBase footballer, PositionPoint positionPoint)
	{
		List<DefendZone> returnList = new List<DefendZone>();

		List<DefendZone> preferredZones = new List<DefendZone>();
		List<DefendZone> fallbackZones = new List<DefendZone>();
		List<DefendZoneForMove> moveZoneList = GetMoveToFieldPos2(positionPoint.fieldPosition);
		
		
		foreach(DefendZoneForMove defendZoneForMove in moveZoneList)
		{
			if(MoveZoneSuitForPlayingStyle(defendZoneForMove, footballer.footballerData) &&
				MoveZoneSuitForAttackDirection(defendZoneForMove, footballer.footballerData))
			{
				if(defendZoneForMove.defendZone == null)
				{
					Debug.LogError("DefendZoneForMove Contains null DefendZone: "+name + " position " + positionPoint.fieldPosition);
					continue;
				}
				preferredZones.Add(defendZoneForMove.defendZone);
			}
		}

		preferredZones = this.SortDefendZoneByNearest(preferredZones, positionPoint.transform.localPosition);


		foreach(DefendZoneForMove defendZoneForMove in moveZoneList)
		{
			// A zone already in the preferred group is not added again as a fallback.
			if(!preferredZones.Contains(defendZoneForMove.defendZone))
			{
				if(MoveZoneSuitForPlayingStyle(defendZoneForMove, footballer.footballerData) ||
					MoveZoneSuitForAttackDirection(defendZoneForMove, footballer.footballerData))
				{
					if(defendZoneForMove.defendZone == null)
					{
						Debug.LogError("DefendZoneForMove Contains null DefendZone: "+name + " position " + positionPoint.fieldPosition);
						continue;
					}
					fallbackZones.Add(defendZoneForMove.defendZone);
				}
			}
		}
		
		fallbackZones = this.SortDefendZoneByNearest(fallbackZones, positionPoint.transform.localPosition);

		returnList.AddRange(preferredZones);
		returnList.AddRange(fallbackZones);
		return returnList;
	}

	/// <summary>
	/// Styles other than the three listed count as unsuitable, as do directions other than the two
	/// listed below.
	/// </summary>
	private bool MoveZoneSuitForPlayingStyle(DefendZoneForMove defendZoneForMove, FootballerData footballerData)
	{
		switch(footballerData.playingStyle)
		{
			case FootballerData.PlayingStyle.ATTACK:
				return defendZoneForMove.forAttack;
			case FootballerData.PlayingStyle.NORMAL:
				return defendZoneForMove.forNormal;
			case FootballerData.PlayingStyle.DEFEND:
				return defendZoneForMove.forDefend;
		}

		return false;
	}

	private bool MoveZoneSuitForAttackDirection(DefendZoneForMove defendZoneForMove, FootballerData footballerData)
	{
		switch(footballerData.attackDirection)
		{
			case FootballerData.AttackDirection.CENTER:
				return defendZoneForMove.forCenter;
			case FootballerData.AttackDirection.SIDE:
				return defendZoneForMove.forSide;
		}
		
		return false;
	}

	/// <summary>
	/// Bubble sort in place on the squared distance between local positions, returning the same
	/// list. Example: distances 9, 1, 4 become 1, 4, 9. Equal distances keep their order because
	/// only a strictly greater distance swaps.
	/// </summary>
	private List<DefendZone> SortDefendZoneByNearest(List<DefendZone> listDefendZone, Vector3 position)
	{
		DefendZone temp = null;
		for(int i=0; i<listDefendZone.Count; i++)
		{
			for(int j=0; j<listDefendZone.Count -1; j++)
			{
				float thisDistance = (listDefendZone[j].transform.localPosition - position).sqrMagnitude;
				float nextDistance = (listDefendZone[j+1].transform.localPosition - position).sqrMagnitude;
				if(thisDistance > nextDistance)
				{
					temp = listDefendZone[j+1];
					listDefendZone[j+1] = listDefendZone[j];
					listDefendZone[j] = temp;
				}
			}
		}

		return listDefendZone;
	}
}
