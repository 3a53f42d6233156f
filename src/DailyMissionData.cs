/*
 * Builds one daily mission from JSON, with one RewardData per reward_data entry.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class DailyMissionData : BaseData
{

    public string title;
    public string desc;
    public int amount;
    public int progress;

    public List<RewardData> listReward = new List<RewardData>();

    public DailyMissionData(JSONNode jsonNode)
    :base(jsonNode)
    {
        // Set after base(jsonNode) runs, so daily_mission_id overrides any id the base constructor
        // assigned.
        id = jsonNode["daily_mission_id"].AsInt;
        title = (string)jsonNode["title"];
        desc = (string)jsonNode["desc"];
        amount = jsonNode["amount"].AsInt;
        progress = jsonNode["progress"].AsInt;
        // The list starts empty, so it holds only the entries of this node.
        foreach( JSONNode tempNode in jsonNode["reward_data"].AsArray )
        {
            listReward.Add(new RewardData(tempNode));
        }
        
    }
    
}
