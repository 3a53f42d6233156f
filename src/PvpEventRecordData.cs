/*
 * Reads a PvP event's score, rank and remaining time from JSON.
 */
using UnityEngine;
using SimpleJSON;

public class PvpEventRecordData
{
	public int score;
	public int rank;
	public float remainTime;

	public PvpEventRecordData(JSONNode jsonNode)
	{
		score = jsonNode["score"].AsInt;
		rank = jsonNode["rank"].AsInt;
		remainTime = jsonNode["remain_time"].AsFloat;
	}
}
