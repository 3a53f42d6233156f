/*
 * Parses one quest mission and its rewards. The mission is marked unlocked when any reward is
 * already claimed, which QuestData uses when it decides which mission to unlock next. It can also
 * write a small JSON node with the instance id, title and match count.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class QuestMissionData
{
	public class QuestMissionRewardData : RewardData
	{
		public int rarity;

		public QuestMissionRewardData(JSONNode jsonNode)
			: base(jsonNode)
		{
			// A missing "r" key gives -1, and isClaimed below treats -1 as claimed.
			rarity = jsonNode["r"] == null ? -1 : jsonNode["r"].AsInt;
		}

		public bool isClaimed
		{
			get { return rarity == -1; }
		}
	}

	public int questId;
	public int missionID;
	public int instanceID;
	public string title;
	public int requiredTP;
	public int noOfMatch;
	public bool isUnlocked;
	protected List<RewardData> _listRewardData = new List<RewardData>();

	private static K_LanguageData _languageData = null;
	public static K_LanguageData languageData
	{
		get
		{
			if (_languageData == null)
			{
				_languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("MissionLanguageData", typeof(K_LanguageData)) as K_LanguageData;
			}

			return _languageData;
		}
	}

	/// <summary>
	/// Leaves every field at its default and the reward list empty.
	/// </summary>
	public QuestMissionData()
	{
	}

	public QuestMissionData(JSONNode jsonNode)
	{
		instanceID = jsonNode["instance_id"].AsInt;
		missionID = jsonNode["mission_id"].AsInt;

		if (jsonNode["title"] != null)
		{
			title = jsonNode["title"];
		}
		else
		{
			title = languageData.GetText((string)jsonNode["key_title"], K_Localization.language);
		}

		requiredTP = jsonNode["required_stamina"].AsInt;
		// Always 1 for missions built from JSON.
		noOfMatch = 1;

		JSONArray rewardMasterDataArr = jsonNode["reward_data"].AsArray;
		isUnlocked = false;
		for (int idx = 0; idx < rewardMasterDataArr.Count; ++idx)
		{
			JSONNode listRewardDataNode = rewardMasterDataArr[idx];
			QuestMissionRewardData listRewardData = new QuestMissionRewardData(listRewardDataNode);
			
			if (listRewardData != null)
			{
				// A single claimed reward is enough to mark the whole mission unlocked.
				if( listRewardData.isClaimed)
				{
					isUnlocked = true;
				}
				_listRewardData.Add(listRewardData);
			}
		}
	}

	public List<RewardData> listRewardData
	{
		get
		{
			return _listRewardData;
		}
		// Replaces the list object itself, so later reads share whatever list the caller passed
		// in.
		set
		{
			_listRewardData = value;
		}
	}



	/// <summary>
	/// Writes only the instance id, title and match count, under key names different from those the
	/// constructor reads.
	/// </summary>
	public JSONNode GetJSONNode()
	{
		JSONNode jsonNode = JSON.Parse("{}");
		jsonNode["instance_id"].AsInt = instanceID;
		jsonNode["mission_title"].Value = title;
		jsonNode["no_of_match"].AsInt = noOfMatch;
		return jsonNode;
	}
}
