/*
 * Parses the player's PvP standing from JSON. It fills the division, points and stamina cost, the
 * match status, the opponents in the current match and the rewards for each division. Each
 * opponent and reward entry is parsed by its own constructor in array order.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class PvpRecordData
{
	public class DivisionRewardData : RewardData
	{
		public int requirePoints;

		public DivisionRewardData(JSONNode jsonNode) : base(jsonNode) 
		{
			// "p" holds the points needed to earn this division reward.
			requirePoints = jsonNode["p"].AsInt;
		}
	}

	public enum PvpMatchStatus
	{
		kNormal = 0, kPlayoff = 1
	}

	public int division;
	public int point;
	public int maxPoint;
	public int requireTp;
	public PvpMatchStatus status;

	public List<PvpMatchPlayerData> listPvpPlayer = new List<PvpMatchPlayerData>();

	public List<DivisionRewardData> listDivisionReward = new List<DivisionRewardData>();

	public PvpRecordData(JSONNode jsonNode)
	{
		division = jsonNode["division"].AsInt;
		point = jsonNode["point"].AsInt;
		maxPoint = jsonNode["max_point"].AsInt;
		// The JSON key is "required_stamina", stored here as requireTp.
		requireTp = jsonNode["required_stamina"].AsInt;
		
		// Status 0 is normal and any other value counts as playoff.
		status = (jsonNode["match_data"]["status"].AsInt == 0 ? PvpMatchStatus.kNormal : PvpMatchStatus.kPlayoff);

		if (listPvpPlayer.Count > 0)
		{
			listPvpPlayer.Clear();
		}
		foreach (JSONNode pvpPlayerNode in jsonNode["match_data"]["data"].AsArray) 
		{
			PvpMatchPlayerData pvpPlayer = new PvpMatchPlayerData (pvpPlayerNode);
      		listPvpPlayer.Add (pvpPlayer);
		}

		if (listDivisionReward.Count > 0)
		{
			listDivisionReward.Clear();
		}
		foreach (JSONNode divisionNode in jsonNode["division_reward_arr"].AsArray)
		{
			DivisionRewardData divisionReward = new DivisionRewardData (divisionNode);
			listDivisionReward.Add (divisionReward);
		}
	}
}
