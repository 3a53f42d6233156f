/*
 * Assigns position points to defend zones around the ball and moves each assigned point onto its
 * zone. GetDefendZone picks the zone under the football's target position, and its move lists give
 * each point's candidates. SetMovePosition places points greedily in sorted order.
 * SetMovePosition2 runs bidding rounds over priority lists from
 * GetDefendZonePriorityForFootballer. Points that end without a zone are not moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefendZoneController : MonoBehaviour {

	/// <summary>
	/// Active DefendZone components on this object and its children, gathered once in Awake.
	/// </summary>
	private List<DefendZone> _listDefendZone;
	// Use this for initialization
	void Awake () {
		_listDefendZone = new List<DefendZone>(transform.GetComponentsInChildren<DefendZone>());
	}
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns the first zone in child order whose rect contains (pos.x, pos.z), or null if none
	/// does, in which case callers move nothing.
	/// </summary>
	public DefendZone GetDefendZone(Vector3 pos )
	{
		foreach( DefendZone zone in _listDefendZone)
		{
			if(zone.rect.Contains(new Vector2(pos.x, pos.z)))
			{
				return zone;
			}
		}
		return null;
	}

	public void SetMovePosition(Football football, List<PositionPoint> listPositionPoint, PositionPoint currAttachTo)
	{
		List<PositionPoint> listCopy = new List<PositionPoint>(listPositionPoint);
		listCopy.Remove(currAttachTo);

		DefendZone footballZone = this.GetDefendZone(football.targetPosition);
		if(footballZone == null)
		{
			return;
		}

		// The sort order decides which points get first pick.
		listCopy.Sort(PositionPoint.CompareByOriginalPositionsZDesc);
		Dictionary<DefendZone, PositionPoint> dictionary = new Dictionary<DefendZone, PositionPoint>();
		foreach(PositionPoint positionPoint in listCopy)
		{
			bool inTurn = false;
			List<DefendZone> defendList = footballZone.GetMoveToFieldPos(positionPoint.fieldPosition);
			foreach(DefendZone defendZone in defendList)
			{
				if(defendZone.rect.Contains(new Vector2(positionPoint.originalPosition.x, positionPoint.originalPosition.z)))
				{
					inTurn = true;

					// A contested zone goes to the nearer original position. The other point is
					// sent to the nearest free candidate, measured from the current point, and on
					// a tie the newcomer is the one sent away.
					if(dictionary.ContainsKey(defendZone))
					{
						PositionPoint oriChange = null;
						if((dictionary[defendZone].originalPosition - defendZone.transform.position).sqrMagnitude > 
						   (positionPoint.originalPosition-defendZone.transform.position).sqrMagnitude)
						{
							oriChange = dictionary[defendZone];
							dictionary[defendZone] = positionPoint;
						}
						else
						{
							oriChange = positionPoint;
						}

						DefendZone ori = null;
						foreach(DefendZone zone in defendList)
						{
							if(dictionary.ContainsKey(zone))
								continue;
							if(ori == null|| 
							   (positionPoint.originalPosition - zone.transform.position).sqrMagnitude <
							   (positionPoint.originalPosition - ori.transform.position).sqrMagnitude)
							{
								ori = zone;
							}
						}
						if(ori!=  null)
							dictionary.Add(ori, oriChange);
					}
					else
					{
						dictionary.Add(defendZone, positionPoint);
					}
				}
			}

			// Points outside all their candidates take the nearest unclaimed zone, if any.
			if(!inTurn)
			{
				DefendZone ori = null;
				foreach(DefendZone zone in defendList)
				{
					if(dictionary.ContainsKey(zone))
						continue;
					if(ori == null|| 
					   (positionPoint.originalPosition - zone.transform.position).sqrMagnitude <
					   (positionPoint.originalPosition - ori.transform.position).sqrMagnitude)
					{
						ori = zone;
					}
				}
				if(ori!=  null)
					dictionary.Add(ori, positionPoint);
			}
			
		}
		
		foreach(DefendZone defendZone in dictionary.Keys)
		{
			dictionary[defendZone].transform.position = defendZone.transform.position;
		}
	}

	public void SetMovePosition2(Football football, List<PositionPoint> listPositionPoint, PositionPoint currAttachTo)
	{
		// Unlike SetMovePosition, currAttachTo stays in the list and is assigned like the rest.
		List<PositionPoint> listCopy = new List<PositionPoint>(listPositionPoint);
		
		DefendZone footballZone = this.GetDefendZone(football.targetPosition);
		if(footballZone == null)
		{
			return;
		}
		
		Dictionary<PositionPoint, int> dicCount = new Dictionary<PositionPoint, int>();
		Dictionary<PositionPoint, List<DefendZone>> dicList = new Dictionary<PositionPoint, List<DefendZone>>();
		foreach(PositionPoint pp in listCopy)
		{
			dicList.Add(pp, footballZone.GetDefendZonePriorityForFootballer(pp.footballer, pp));
			dicCount.Add(pp, 0);
		}
		
		
		Dictionary<DefendZone, PositionPoint> dictionary = new Dictionary<DefendZone, PositionPoint>();
		
		List<PositionPoint> restList = new List<PositionPoint>(listCopy);
		while(restList.Count>0)
		{
			// One bidding round: each point bids for the zone at its current index. A free zone is
			// taken, and a held zone goes to the point whose current transform is nearer, while
			// the loser's index advances. Example: holder 4 away squared and challenger 9, so the
			// challenger moves on to its next choice.
			foreach(PositionPoint positionPoint in restList)
			{
				DefendZone defZone = null;
				// Running out of choices or reaching a null zone pauses the editor; the player
				// then skips that choice.
				if(dicCount[positionPoint]<dicList[positionPoint].Count)
				{
					defZone = dicList[positionPoint][dicCount[positionPoint]];
				}else{
					Debug.Break();
				}
				if(defZone == null)
				{
					Debug.Break();
					dicCount[positionPoint] ++;
					continue;
				}

				if(dictionary.ContainsKey(defZone))
				{

					PositionPoint positionPoint2 = dictionary[defZone];
					float distance1 = (positionPoint.transform.position - defZone.transform.position).sqrMagnitude;
					float distance2 = (positionPoint2.transform.position - defZone.transform.position).sqrMagnitude; 
					if(distance1 < distance2)
					{
						dictionary[defZone] = positionPoint;
						dicCount[positionPoint2] ++;
					}
					else
					{
						dicCount[positionPoint] ++;
					}

				}
				else
				{
					dictionary.Add(defZone, positionPoint);
				}
			}

			// Points holding a zone or out of choices leave the round set, and displaced points
			// rejoin it; the loop ends once every point is settled.
			foreach(PositionPoint positionPoint in listCopy)
			{
				if(dictionary.ContainsValue(positionPoint) || dicCount[positionPoint] >= dicList[positionPoint].Count)
				{
					if(restList.Contains(positionPoint))
					{
						restList.Remove(positionPoint);
					}
				}
				else
				{
					if(!restList.Contains(positionPoint))
					{
						restList.Add(positionPoint);
					}
				}
			}

		}

		// Only the points' transforms are set, each to its zone's world position.
		foreach(DefendZone defendZone in dictionary.Keys)
		{
			dictionary[defendZone].transform.position = defendZone.transform.position;
		}
	}
	
}
