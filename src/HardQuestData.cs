/*
 * Parses a hard quest from JSON: its ids, completion and clear rewards, title, banner and
 * missions. It then unlocks the next mission and works out the share of claimed rewards as a
 * rounded percentage.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class HardQuestData
{
    public int hardQuestID;
    public int questID;
    public int instanceID;
    public QuestData.QuestRewardData rewardDataComplete;
    public QuestData.QuestRewardData rewardDataClear;
    public List<int> earnedReward;
    public string title;
    public string bannerURL;
    
    public int teamLv;
    
    public List<HardQuestMissionData> missionList;
    public int completeRate;

    public HardQuestData(JSONNode jsonNode) {
        hardQuestID = jsonNode["hard_quest_id"].AsInt;
        questID = jsonNode["quest_id"].AsInt;
        instanceID = jsonNode["instance_id"].AsInt;
        rewardDataComplete = new QuestData.QuestRewardData(jsonNode["reward_complete"]);
        rewardDataClear = new QuestData.QuestRewardData(jsonNode["reward_clear"]);
        // A literal title takes priority; otherwise the key_title key is looked up in the quest
        // language table for the current language.
        if (jsonNode["title"] != null)
        {
            title = jsonNode["title"];
        }
        else
        {
            title = QuestData.languageData.GetText(jsonNode["key_title"], K_Localization.language);
        }
        bannerURL = jsonNode["banner_url"];
        // Kept non-null, so callers can test for an empty string instead of null.
        if (bannerURL == null)
        {
            bannerURL = string.Empty;
        }

        missionList = new List<HardQuestMissionData>();
        JSONArray missionArray = jsonNode["mission_arr"].AsArray;
        // Only the first mission that is still locked gets unlocked, with missions kept in payload
        // order: [unlocked, locked, locked] becomes [unlocked, unlocked, locked].
        bool needUnlocked = true;
        foreach (JSONNode node in missionArray)
        {
            // Each mission is tagged with this quest's id after its own constructor has run.
            var missionData = new HardQuestMissionData(node) { questId = questID };

            missionList.Add(missionData);
            if (!missionData.isUnlocked && needUnlocked)
            {
                needUnlocked = false;
                missionData.isUnlocked = true;
            }
		}
        int totalRewardCount = 0;
        int totalClaimedRewardCount = 0;
        foreach (var mis in missionList)
        {
            foreach (QuestMissionData.QuestMissionRewardData reward in mis.listRewardData)
            {
                totalRewardCount++;
                if (reward.isClaimed)
                {
                    totalClaimedRewardCount++;
                }
            }
        }
		// Claimed rewards over all rewards of all missions, as a percentage: 2 of 3 gives 66.67,
		// rounded to 67. RoundToInt takes .5 to the even number, so 1 of 8 gives 12. No rewards at
		// all gives 0 rather than dividing by zero.
		if (totalRewardCount > 0)
        {
            float rate = ((float)totalClaimedRewardCount / (float)totalRewardCount) * 100f;
            completeRate = Mathf.RoundToInt(rate);
        }
        else
        {
            completeRate = 0;
        }
    }
}
