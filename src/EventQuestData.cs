using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
#if UNITY_EDITOR
using UnityEditor;
#endif

using System;


[Serializable]
public class EventQuestData : QuestData
{
    public string bannerUrl;
    public float timeRemaining;
    public float unlockTimeRemaining;

    public string startAt;
    public string endAt;

    public EventQuestData(JSONNode jsonNode) :
        base(jsonNode)
    {
        questID = jsonNode["id"].AsInt;
        bannerUrl = (string)jsonNode["banner_url"];
        timeRemaining = jsonNode["remain_time"].AsFloat;

        startAt = (string)jsonNode["start_at"];
        endAt   = (string)jsonNode["end_at"];

        if( jsonNode["unlock_remain_time"] != null )
        {
            unlockTimeRemaining = jsonNode["unlock_remain_time"].AsFloat;
        }
        else
        {
            unlockTimeRemaining = -999.0f;
        }
        
        missionList = new List<QuestMissionData>();
        var array = jsonNode["mission_arr"].AsArray;

        bool setFirstUnlocked = true;

        foreach (JSONNode tempNode in array)
        {
            var mission = new EventQuestMissionData(tempNode);
            mission.questId = questID;
            missionList.Add(mission);

            if (!mission.isUnlocked && setFirstUnlocked)
            {
                setFirstUnlocked = false;
                mission.isUnlocked = true;
            }
        }
        
    }

    public bool isLocked
    {
        get { return unlockTimeRemaining == -1.0f; }
    }


}

public class EventQuestMissionData : QuestMissionData
{
    public int eventQuestId;	
    public EventQuestMissionData(JSONNode jsonNode) :
        base(jsonNode)
    {
        
    }



}
