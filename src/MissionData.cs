/*
 * Turns one mission's JSON into a playable record: its title, its rewards, its ordered list of
 * opposing teams and, for hard missions, its entry conditions. The constructor parses everything
 * and then builds the shirt set for the first team. Changing currTeamIdx rebuilds that shirt set
 * for the newly selected team. Shirt colors for the two sides are chosen together: one side keeps
 * its own color and the other side's color is passed through IsColorIdConflict. Which side keeps
 * its color depends on whether the mission is a PvP mission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class MissionData : BaseData
{
	public class MissionRewardData : RewardData
	{
		public int rarity;

		public MissionRewardData(JSONNode jsonNode)
			: base(jsonNode)
		{
			// A missing "r" key gives a rarity of -1 rather than a parsed value.
			rarity = jsonNode["r"] == null ? -1 : jsonNode["r"].AsInt;
		}

		public override JSONNode GetJSONNode()
		{
			// Writes the same short keys the constructor reads, so the node can be parsed back by
			// this class.
			JSONNode jsonNode = JSON.Parse("{}");
			jsonNode["i"].AsInt = id;
			jsonNode["t"].AsInt = (int)type;
			jsonNode["a"].AsInt = amount;
			jsonNode["r"].AsInt = rarity;
			return jsonNode;
		}
	}

	public Type type;
	public string title;
	public int requiredStamina;
	public int rewardMoney;
	public int rewardExp;
	public int missionID;
	public int startID;

	/// <summary>
	/// Index into _listTeamData of the opponent being played. It starts at 0, so the team list must
	/// not be empty.
	/// </summary>
	private int _currTeamIdx;

	[System.Serializable]
	public class MissionShirtData
	{
		// player
		public List<ShirtNumberData> playerTeamNumbDatas;
		public ShirtColorData playerTeamShirtColor;
		public List<ShirtNumberData> playerTeamGkNumbDatas;
		public ShirtColorData playerTeamGkShirtColor;
		// oppo
		public List<ShirtNumberData> oppoTeamNumbDatas;
		public ShirtColorData oppoTeamShirtColor;
		public List<ShirtNumberData> oppoTeamGkNumbDatas;
		public ShirtColorData oppoTeamGkShirtColor;
	}

	/// <summary>
	/// Rebuilt every time the team index changes, so it always matches currTeamData.
	/// </summary>
	private MissionShirtData _currMissionShirtData;

	private List<MissionTeamData> _listTeamData = new List<MissionTeamData>();
	public List<MissionTeamData> listTeamData { get { return _listTeamData; } }

	private List<MissionRewardData> _listRewardData = new List<MissionRewardData>();

	/// <summary>
	/// Filled only when the JSON has no "mission_id", so a non-empty list is what marks a hard
	/// mission.
	/// </summary>
	private List<HardQuestMissionData.ConditionData> _listConditionData = new List<HardQuestMissionData.ConditionData>();


	public MissionData(JSONNode jsonNode, Type type)
		: base(jsonNode)
	{
		_currTeamIdx = 0;

		this.type = type;

		// A regular mission always takes its title from the localization table, even when a
		// literal "title" is present. Other types prefer the literal title and fall back to the
		// "key_title" lookup.
		if (this.type == MissionData.Type.kMisson)
		{
			title = QuestMissionData.languageData.GetText((string)jsonNode["key_title"], K_Localization.language);
		}
		else if (jsonNode["title"] != null)
		{
			title = jsonNode["title"];
		}
		else
		{
			title = QuestMissionData.languageData.GetText((string)jsonNode["key_title"], K_Localization.language);
		}

		_listConditionData.Clear();
		// Regular missions carry "mission_id"; otherwise the node is read as a hard mission, with
		// its id in "hard_mission_id" and a "condition" array to parse.
		if (jsonNode["mission_id"] != null)
		{
			missionID = jsonNode["mission_id"].AsInt;
		}
		else
		{
			missionID = jsonNode["hard_mission_id"].AsInt;
			JSONArray array = jsonNode["condition"].AsArray;
			for (int i = 0; i < array.Count; ++i)
			{
				JSONNode jn = array[i];
				HardQuestMissionData.ConditionData data = new HardQuestMissionData.ConditionData(jn);
				if (data != null)
				{
					_listConditionData.Add(data);
				}
			}
		}

		requiredStamina = jsonNode["required_stamina"].AsInt;
		rewardMoney = jsonNode["reward_money"].AsInt;
		rewardExp = jsonNode["reward_exp"].AsInt;
		startID = jsonNode["mission_start_id"].AsInt;

		foreach (JSONNode oneRewardData in jsonNode["reward_data"].AsArray)
		{
			_listRewardData.Add(new MissionRewardData(oneRewardData));
		}

		foreach (JSONNode oneTeamData in jsonNode["team"].AsArray)
		{
			_listTeamData.Add(new MissionTeamData(oneTeamData));
			Debug.Log("#############" + oneTeamData.ToString());
		}
		// Runs after the team list is filled because it indexes _listTeamData[0]. A mission JSON
		// with an empty "team" array fails at this point.
		UpdateMissionShirtData ();
	}

	public MissionTeamData currTeamData { get { return _listTeamData[_currTeamIdx]; } }
	public int currTeamIdx
	{
		get { return _currTeamIdx; }
		set { 
			// The value is stored before the range check, and the rebuild below indexes the team
			// list with it. Callers must keep it between 0 and missionTeamCount - 1.
			_currTeamIdx = value;
			if (_currTeamIdx < 0 || _currTeamIdx >= _listTeamData.Count)
			{
				Debug.LogError("Error Occured!!!");
			}

			UpdateMissionShirtData ();
		}
	}

	public MissionShirtData currMissionShirtData
	{
		get { 
			if (_currMissionShirtData == null)
			{
				UpdateMissionShirtData ();
			}

			return _currMissionShirtData; 
		}
	}

	private void UpdateMissionShirtData()
	{
		_currMissionShirtData = new MissionShirtData ();

		// Outside PvP the opponent's colors are fixed by its team data, and the player's outfield
		// and keeper colors are checked against them. Both player kits start from the user's
		// outfield shirtColorID.
		if (type != Type.kPVPMission) {
			// Texture keys are "p_" for outfield kits and "gk_" for goalkeeper kits, each followed
			// by the team's shirtID.
			ShirtTextureData shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData ("p_" + _listTeamData [_currTeamIdx].shirtID);
			_currMissionShirtData.oppoTeamNumbDatas = shirtTextureData.numberDatas;
			_currMissionShirtData.oppoTeamShirtColor = shirtTextureData.GetShirtColorData (_listTeamData[_currTeamIdx].shirtColorID);

			shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData ("gk_" + _listTeamData [_currTeamIdx].shirtID);
			_currMissionShirtData.oppoTeamGkNumbDatas = shirtTextureData.numberDatas;
			_currMissionShirtData.oppoTeamGkShirtColor = shirtTextureData.GetShirtColorData (_listTeamData[_currTeamIdx].shirtColorID);

			shirtTextureData = Singleton<GameData>.Instance.userData.shirtData;
			_currMissionShirtData.playerTeamNumbDatas = shirtTextureData.numberDatas;
			int playerShirtColorID = _currMissionShirtData.oppoTeamShirtColor.IsColorIdConflict(Singleton<GameData>.Instance.userData.shirtColorID);
			_currMissionShirtData.playerTeamShirtColor = shirtTextureData.GetShirtColorData (playerShirtColorID);

			shirtTextureData = Singleton<GameData>.Instance.userData.gkShirtData;
			_currMissionShirtData.playerTeamGkNumbDatas = shirtTextureData.numberDatas;
			playerShirtColorID = _currMissionShirtData.oppoTeamGkShirtColor.IsColorIdConflict (Singleton<GameData>.Instance.userData.shirtColorID);
			_currMissionShirtData.playerTeamGkShirtColor = shirtTextureData.GetShirtColorData (playerShirtColorID);
		}
		else
		{
			// In PvP the order is reversed: the player's kits keep the user's color, and the
			// opponent's team color is checked against them.
			ShirtTextureData shirtTextureData = Singleton<GameData>.Instance.userData.shirtData;
			_currMissionShirtData.playerTeamNumbDatas = shirtTextureData.numberDatas;
			_currMissionShirtData.playerTeamShirtColor = shirtTextureData.GetShirtColorData (Singleton<GameData>.Instance.userData.shirtColorID);

			shirtTextureData = Singleton<GameData>.Instance.userData.gkShirtData;
			_currMissionShirtData.playerTeamGkNumbDatas = shirtTextureData.numberDatas;
			_currMissionShirtData.playerTeamGkShirtColor = shirtTextureData.GetShirtColorData (Singleton<GameData>.Instance.userData.shirtColorID);

			shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData ("p_" + _listTeamData [_currTeamIdx].shirtID);
			_currMissionShirtData.oppoTeamNumbDatas = shirtTextureData.numberDatas;
			int oppoShirtColorID = _currMissionShirtData.playerTeamShirtColor.IsColorIdConflict (_listTeamData [_currTeamIdx].shirtColorID);
			_currMissionShirtData.oppoTeamShirtColor = shirtTextureData.GetShirtColorData (oppoShirtColorID);

			shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData ("gk_" + _listTeamData [_currTeamIdx].shirtID);
			_currMissionShirtData.oppoTeamGkNumbDatas = shirtTextureData.numberDatas;
			oppoShirtColorID = _currMissionShirtData.playerTeamGkShirtColor.IsColorIdConflict (_listTeamData [_currTeamIdx].shirtColorID);
			_currMissionShirtData.oppoTeamGkShirtColor = shirtTextureData.GetShirtColorData (oppoShirtColorID);
		}
	}

	public List<HardQuestMissionData.ConditionData> listConditionData { get { return _listConditionData; } }
	public bool isHardQuestMission { get { return _listConditionData != null && _listConditionData.Count > 0; } }

	/// <summary>
	/// Adds nothing to the base serialization; mission-specific fields are not written.
	/// </summary>
	public override JSONNode GetJSONNode ()
	{
		JSONNode jsonNode = base.GetJSONNode ();
		return jsonNode;
	}

	public bool HasNextTeam()
	{
		// For example, with 3 teams and index 1 the next index is 2, so this returns true; at
		// index 2 the next index is 3, so it returns false.
		int nextIdx = _currTeamIdx + 1;
		if (nextIdx < 0 || nextIdx >= _listTeamData.Count)
		{
			return false;
		}

		return true;
	}

	public MissionRewardData getReward(int index)
	{
		// Returns null for any index outside the reward list, including every index when the list
		// is empty.
		if ( _listRewardData.Count <= 0 || index < 0 || index >= _listRewardData.Count )
		{
			return null;
		}

		return _listRewardData[index];
	}

	public int missionTeamCount { get { return _listTeamData.Count; } }

	public enum Type
	{
		kMisson = 0,
		kEventMission = 1,
		kPVPMission = 2,
	}

	#region HardMissionHandle
	/// <summary>
	/// Returns the first condition of the given type, or null when there is none or the mission is
	/// not a hard mission.
	/// </summary>
	public HardQuestMissionData.ConditionData GetTargetCondition(HardQuestMissionData.ConditionType conditionType)
	{
		if (isHardQuestMission)
		{
			for (int i = 0; i < _listConditionData.Count; ++i)
			{
				if (_listConditionData[i].type == conditionType)
				{
					return _listConditionData[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Delegates to HardQuestMissionData; for a non-hard mission the condition list passed is
	/// empty.
	/// </summary>
	public bool IsMeetCondition(TeamData teamData)
	{
		return HardQuestMissionData.IsMeetCondition(teamData, _listConditionData);
	}

	public string GetConditionDesc(TeamData teamData)
	{
		return HardQuestMissionData.GetConditionDescString(teamData, _listConditionData);
	}
	#endregion
}
