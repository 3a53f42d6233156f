/*
 * Builds a quest from JSON together with its missions. On load it unlocks the first locked mission
 * and computes the quest's completion percentage. Each mission is parsed by QuestMissionData and
 * then tagged with this quest's id. Text titles come either from the JSON or from a language table
 * loaded once from an asset bundle.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class QuestData 
{
	[System.Serializable]
	public class QuestRewardData : RewardData
	{
		public int rarity;
		public bool isClaimed;

		public QuestRewardData(JSONNode jsonNode)
			: base(jsonNode)
		{
			rarity = jsonNode["r"].AsInt;
			// A reward counts as claimed only when "g" equals 1.
			isClaimed = jsonNode["g"].AsInt == 1;
		}
	}

	public int questID;
	public int instanceID;
	public QuestRewardData rewardDataComplete;
	public QuestRewardData rewardDataClear;
	public List<int> earnedReward;
	public string title;
	public string bannerURL;
	public int teamLv;
	public int completeRate;
	public List<QuestMissionData> missionList;

	private static K_LanguageData _languageData = null;
	public static K_LanguageData languageData
	{
		get
		{
			if (_languageData == null)
			{
				// Loaded from the asset bundle on first access and cached for all later quests.
				_languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("QuestLanguageData", typeof(K_LanguageData)) as K_LanguageData;
			}

			return _languageData;
		}
	}


	public QuestData(JSONNode jsonNode)
	{
		questID = jsonNode["quest_id"].AsInt;
		instanceID = jsonNode["instance_id"].AsInt;
		rewardDataComplete = new QuestRewardData(jsonNode["reward_complete"]);
		rewardDataClear = new QuestRewardData(jsonNode["reward_clear"]);
		if (jsonNode["title"] != null)
		{
			title = jsonNode["title"];
		}
		else
		{
			title = languageData.GetText((string)jsonNode["key_title"], K_Localization.language);
		}
		bannerURL = jsonNode["banner_url"];
		// A missing banner URL becomes an empty string, so callers never see null here.
		if (bannerURL == null)
		{
			bannerURL = string.Empty;
		}

		missionList = new List<QuestMissionData>();
		JSONArray missionArray = jsonNode["mission_arr"].AsArray;
		// Only the first mission that is not already unlocked gets unlocked. For example, with
		// missions [unlocked, locked, locked], only the second becomes unlocked.
		bool needToUnlock = true;
		foreach( JSONNode node in missionArray)
		{
			QuestMissionData mission = new QuestMissionData(node);
			mission.questId = questID;
			missionList.Add(mission);
			if (!mission.isUnlocked && needToUnlock)
			{
				needToUnlock = false;
				mission.isUnlocked = true;
			}
		}

		// update complete rate
		int total = 0;
		int counted = 0;
		foreach (QuestMissionData mission in missionList)
		{
			// Each element is cast to QuestMissionRewardData, which holds because the mission
			// constructor adds only that type.
			foreach ( QuestMissionData.QuestMissionRewardData reward in mission.listRewardData)
			{
				total++;
				if( reward.isClaimed)
				{
					counted++;
				}
			}
		}
		if( total > 0)
		{
			// For example, 2 claimed out of 3 rewards gives 66.67, which rounds to 67. With no
			// rewards at all the rate stays 0.
			float f = (float)counted / (float)total * 100.0f;
			completeRate = Mathf.RoundToInt(f);
		}
		else
		{
			completeRate = 0;
		}
	}
}
