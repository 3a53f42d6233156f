/*
 * Holds one daily-login campaign read from JSON: dates, a progress count, the reward list and an
 * optional claimed reward. The constructor only calls Update, so the same object can be refreshed
 * in place later. The reward list is replaced only when the node carries "rewards". claimedData
 * keeps its earlier value when claimed_reward_data is missing or reads "null". Creating a claimed
 * reward also sends a resource-update analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class DailyLoginData
{
    public string startDate;
    public string endDate;
    public int progress;

    public LoginRewardClaimedData claimedData;

    private List<RewardData> _listLoginReward = new List<RewardData>();

    public DailyLoginData(JSONNode jsonNode) 
    {
        Update(jsonNode);
    }

    public List<RewardData> listLoginReward
    {
        get { return _listLoginReward; }
    }

    public void Update(JSONNode jsonNode)
    {
        startDate = (string)jsonNode["start_at"];
        endDate = (string)jsonNode["end_at"];
        progress = jsonNode["progress"].AsInt;

        if (jsonNode["rewards"] != null) {
            ReplaceAllDailyLoginRewardData(jsonNode["rewards"]);
        }

        if (jsonNode["claimed_reward_data"] != null && string.Compare(jsonNode["claimed_reward_data"].Value, "null") != 0) {
            claimedData = new LoginRewardClaimedData(jsonNode["claimed_reward_data"]);
        }

    }


    void ReplaceAllDailyLoginRewardData(JSONNode jsonNode)
    {
        // Clearing first makes repeated Update calls replace the rewards instead of appending to
        // them.
        _listLoginReward.Clear();
        foreach (JSONNode tempNode in jsonNode.AsArray)
        {
            _listLoginReward.Add(new RewardData(tempNode));
        }
    }

    public class LoginRewardClaimedData
    {
        public int amount;
        public BaseData data;
        public LoginRewardClaimedData(JSONNode jsonNode)
        {
            amount = jsonNode["claimed_reward_amount"].AsInt;
            // The integer claimed_reward_type picks the reward kind; any other value leaves data
            // null and sends no analytics event.
            switch ((RewardData.RewardType)jsonNode["claimed_reward_type"].AsInt)
            {
                case RewardData.RewardType.kFootballer:
                    data = new FootballerData(jsonNode);

                    AnalyticsData_Resource.ResourceUpdate("LoginReward", AnalyticsData_ItemTypes.Server, AnalyticsData_Resource.GetResourceType((FootballerData)data), amount);
                    break;
                case RewardData.RewardType.kItem:
                    data = new ItemData(jsonNode);

                    AnalyticsData_Resource.ResourceUpdate("LoginReward", AnalyticsData_ItemTypes.Server, AnalyticsData_Resource.GetResourceType(ItemData.IDToType(data.id)), amount);                    
                    break;
            }            
        }
    }
}
