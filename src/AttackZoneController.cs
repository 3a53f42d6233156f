/*
 * Assigns a team's position points to attack zones around the ball and moves each assigned point
 * onto its zone. Zones come from child AttackZone components in Awake, and GetAttackZone finds the
 * zone under the football's target position, which supplies every point's candidate zones.
 * SetMovePosition places points greedily in sorted order, while SetMovePosition2 runs bidding
 * rounds over each point's priority list. Both skip currAttachTo and leave points without a zone
 * where they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackZoneController : MonoBehaviour {

	/// <summary>
	/// Active AttackZone components on this object and its children, gathered once in Awake; zones
	/// added later are not searched.
	/// </summary>
	private List<AttackZone> _listAttackZone;

	// Use this for initialization
	void Awake () {
		_listAttackZone = new List<AttackZone>(transform.GetComponentsInChildren<AttackZone>());
	}
	
	void Start () {
	}

	void Update () 
	{
	}
		
	/// <summary>
	/// Tests pos in the ground plane (x, z against the rect) and returns the first zone in child
	/// order that contains it, so overlapping zones resolve to the earlier one; null when none
	/// does.
	/// </summary>
	public AttackZone GetAttackZone(Vector3 pos )
	{
		foreach( AttackZone att in _listAttackZone)
		{
			if(att.rect.Contains(new Vector2(pos.x, pos.z)))
			{
				return att;
			}
		}
		return null;
	}

	public void SetMovePosition(Football football, List<PositionPoint> listPositionPoint, PositionPoint currAttachTo)
	{
		List<PositionPoint> listCopy = new List<PositionPoint>(listPositionPoint);
		listCopy.Remove(currAttachTo);

		// When the ball target lies in no zone, nothing is moved.
		AttackZone footballZone = this.GetAttackZone(football.targetPosition);
		if(footballZone == null)
		{
			return;
		}

			// The sort order decides which points get first pick of zones.
			listCopy.Sort(PositionPoint.CompareByOriginalPositionsZDesc);
			Dictionary<AttackZone, PositionPoint> dictionary = new Dictionary<AttackZone, PositionPoint>();
			foreach(PositionPoint positionPoint in listCopy)
			{
				bool inTurn = false;
				List<AttackZone> attackList = footballZone.GetPassToFieldPos(positionPoint.fieldPosition);
				foreach(AttackZone attackZone in attackList)
				{
					if(attackZone.rect.Contains(new Vector2(positionPoint.originalPosition.x, positionPoint.originalPosition.z)))
					{
						inTurn = true;

						// Contested zone: whichever original position is nearer the zone centre
						// keeps it. Example: holder at (3,0,4) is 25 away squared and newcomer at
						// (1,0,2) is 5, so the newcomer takes it and the holder goes to a free
						// zone; on a tie the newcomer is the one moved.
						if(dictionary.ContainsKey(attackZone))
						{
							PositionPoint oriChange = null;
							if((dictionary[attackZone].originalPosition- attackZone.transform.position).sqrMagnitude > (positionPoint.originalPosition-attackZone.transform.position).sqrMagnitude)
							{
								oriChange = dictionary[attackZone];
								dictionary[attackZone] = positionPoint;
							}
							else
							{
								oriChange = positionPoint;
							}

							AttackZone ori = null;
							// The nearest free zone is measured from the current point's original
							// position, whichever point is being placed.
							foreach(AttackZone att in attackList)
							{
								if(dictionary.ContainsKey(att))
									continue;
								if(ori == null|| 
									(positionPoint.originalPosition - att.transform.position).sqrMagnitude <
									(positionPoint.originalPosition - ori.transform.position).sqrMagnitude)
								{
									ori = att;
								}
							}
							if(ori!=  null)
								dictionary.Add(ori, oriChange);
						}
						else
						{
							dictionary.Add(attackZone, positionPoint);
						}
					}
				}

				// A point whose original position is in none of its candidate zones takes the
				// nearest unclaimed one, or stays put if all are taken.
				if(!inTurn)
				{
					AttackZone ori = null;
					foreach(AttackZone att in attackList)
					{
						if(dictionary.ContainsKey(att))
							continue;
						if(ori == null|| 
							(positionPoint.originalPosition - att.transform.position).sqrMagnitude <
							(positionPoint.originalPosition - ori.transform.position).sqrMagnitude)
						{
							ori = att;
						}
					}
					if(ori!=  null)
						dictionary.Add(ori, positionPoint);
				}
		
			}

			foreach(AttackZone attackZone in dictionary.Keys)
			{
				dictionary[attackZone].transform.position = attackZone.transform.position;
			}
	}

	public void SetMovePosition2(Football football, List<PositionPoint> listPositionPoint, PositionPoint currAttachTo)
	{
		List<PositionPoint> listCopy = new List<PositionPoint>(listPositionPoint);
		listCopy.Remove(currAttachTo);
		
		AttackZone footballZone = this.GetAttackZone(football.targetPosition);
		if(footballZone == null)
		{
			return;
		}
		
		Dictionary<PositionPoint, int> dicCount = new Dictionary<PositionPoint, int>();
		Dictionary<PositionPoint, List<AttackZone>> dicList = new Dictionary<PositionPoint, List<AttackZone>>();
		foreach(PositionPoint pp in listCopy)
		{
			dicList.Add(pp, footballZone.GetAttackZonePriorityForFootballer(pp.footballer, pp));
			dicCount.Add(pp, 0);
		}
		
		
		Dictionary<AttackZone, PositionPoint> dictionary = new Dictionary<AttackZone, PositionPoint>();
		
		List<PositionPoint> restList = new List<PositionPoint>(listCopy);
		// Each round, every unsettled point bids for the zone at its current index. A free zone is
		// taken, and a held zone goes to whichever point's current transform is nearer, with the
		// loser's index advancing. Example: challenger 2 away squared, holder 8, so the challenger
		// wins and the holder bids for its next choice next round.
		while(restList.Count>0)
		{
			foreach(PositionPoint positionPoint in restList)
			{
				AttackZone attZone = null;
				// A player who has run out of choices pauses the editor and is skipped, so it
				// keeps its place.
				if(dicCount[positionPoint]<dicList[positionPoint].Count)
				{
					attZone = dicList[positionPoint][dicCount[positionPoint]];
				}else{
					Debug.Break();
					continue;
				}
				
				if(dictionary.ContainsKey(attZone))
				{
					PositionPoint positionPoint2 = dictionary[attZone];
					float distance1 = (positionPoint.transform.position - attZone.transform.position).sqrMagnitude;
					float distance2 = (positionPoint2.transform.position - attZone.transform.position).sqrMagnitude; 
					if(distance1 < distance2)
					{
						dictionary[attZone] = positionPoint;
						dicCount[positionPoint2] ++;
					}
					else
					{
						dicCount[positionPoint] ++;
					}
					
				}
				else
				{
					dictionary.Add(attZone, positionPoint);
				}
			}
			
			// Rebuild the unsettled set: points holding a zone or out of choices drop out, and
			// displaced points come back.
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
		
		// Only the points' transforms change, each set to its zone's world position.
		foreach(AttackZone attackZone in dictionary.Keys)
		{
			dictionary[attackZone].transform.position = attackZone.transform.position;
		}
	}
}
