/*
 * Reads a hard quest mission from JSON, including its title, stamina cost, reward entries and a
 * list of team-building conditions, and tests a TeamData against those conditions. The JSON
 * constructor fills the condition list in array order. IsMeetCondition walks that list and returns
 * false at the first unmet condition. GetConditionDescString walks it to build one localized line
 * per condition, with an optional pass or fail mark. Both static methods repeat the same cost,
 * footballer-type and position-count tests, so a rule changed in one must be changed in the other;
 * only condition types 1 to 5 are tested against the team.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class HardQuestMissionData : QuestMissionData
{    
    /// <summary>
    /// Each member's number is the id found in a condition's "i" field, because ConditionData casts
    /// that int straight to this enum. An id with no member still casts, then matches no case in
    /// either method below, so it is neither tested nor described.
    /// </summary>
    public enum ConditionType
    {
        NULL                        = 0,
        LIMITS_COST                 = 1,
        LIMITS_FOOTBALLER_TYPE      = 2,
        REQURE_FW                   = 3,
        REQURE_MF                   = 4,
        REQURE_DF                   = 5,
        FALL_BEHIND                 = 6,
        OPPO_SYNC_BOOST             = 7,
        LOCK_SKILL                  = 8,
        STEEL_GOAL_KEEPER           = 9,
        EXHAUSTED                   = 10
    }
    
    [System.Serializable]
    public class ConditionData
	{
        public ConditionType  type;
        /// <summary>
        /// Its meaning depends on type: the cost cap for LIMITS_COST, a footballer type code 1 to 3
        /// for LIMITS_FOOTBALLER_TYPE, the minimum player count for the REQURE_ types, and a
        /// fraction shown multiplied by 100 for EXHAUSTED.
        /// </summary>
        public float conditionValue;
        
        /// <summary>
        /// Takes the id from "i" and the value from "v" exactly as given; no range check happens
        /// here, so the methods below must cope with any value.
        /// </summary>
        public ConditionData(JSONNode jsonNode)
        {                
            type = (ConditionType)jsonNode["i"].AsInt;
            conditionValue = jsonNode["v"].AsFloat;
        }
    }

    /// <summary>
    /// Filled only by the JSON constructor, in "condition" array order. That order decides which
    /// failing condition ends IsMeetCondition and the line order of the description.
    /// </summary>
    List<ConditionData> _listConditionData = new List<ConditionData>();

    #region ------------- Constructor ------------------

    /// <summary>
    /// Leaves the condition list empty, so IsMeetCondition returns true and GetConditionDesc
    /// returns an empty string for such an instance.
    /// </summary>
    public HardQuestMissionData()
        : base()
    {

    }

    public HardQuestMissionData(JSONNode jsonNode)
        : base()
    {

        instanceID = jsonNode["instance_id"].AsInt;
        missionID = jsonNode["hard_mission_id"].AsInt;

        // title
        if (jsonNode["title"] != null)
            this.title = (string)jsonNode["title"];
        else
            this.title = languageData.GetText((string)jsonNode["key_title"], K_Localization.language);

        // the required stamina
        requiredTP = jsonNode["required_stamina"].AsInt;

        // Set to one match unconditionally, whatever the JSON holds.
        noOfMatch = 1;

        // the limits condition
        var jCondition = jsonNode["condition"].AsArray;
        for (int i = 0; i < jCondition.Count; i++)
        {
            JSONNode jsonData = jCondition[i];
            ConditionData data = new ConditionData(jsonData);
            if (data != null)
            {
                _listConditionData.Add(data);
            }
        }

        var jReward = jsonNode["reward_data"].AsArray;
        // Starts false and turns true as soon as any reward entry reports isClaimed, so a mission
        // with no reward entries leaves it false; every entry is still appended to the inherited
        // _listRewardData.
        isUnlocked = false;
		for (int i = 0; i < jReward.Count; i++)
		{
			JSONNode jsonData = jReward[i];
			QuestMissionRewardData data = new QuestMissionRewardData(jsonData);
            if (data != null)
            {
                if(data.isClaimed == true)
                {
                    isUnlocked = true;
                }

				_listRewardData.Add(data);
			}
		}
    }

    #endregion

    #region ------------- Public Method ------------------

    /// <summary>
    /// Returns the live list, so entries changed through it affect later checks and descriptions.
    /// </summary>
    public List<ConditionData> listConditionData
    {
        get
        {
            return _listConditionData;
        }
    }

    /// <summary>
    /// Checks this mission's own conditions through the static overload.
    /// </summary>
    public bool IsMeetCondition(TeamData teamData)
    {
        return IsMeetCondition(teamData, _listConditionData);
    }

    /// <summary>
    /// Returns true for a null or empty list without touching teamData; any cost, type or position
    /// condition dereferences it, so teamData must then be non-null. Example with LIMITS_COST 30: a
    /// team cost of 30 passes and 31 fails, because only cost &gt; value rejects.
    /// </summary>
    public static bool IsMeetCondition(TeamData teamData, List<ConditionData> listCondition)
    {
        if (listCondition == null || listCondition.Count == 0)
        {
            return true;
        }

        for (int i = 0; i < listCondition.Count; i++)
        {
            switch(listCondition[i].type)
            {
                case ConditionType.LIMITS_COST:
                    if(teamData.GetTeamCost() > listCondition[i].conditionValue)
                    {
                        return false;
                    }
                    break;

                case ConditionType.LIMITS_FOOTBALLER_TYPE:
                    // Only values above 0 and at most SPE's code are tested, and they are rounded:
                    // 1.4 means POW, while 0.3 rounds to 0, matches no case and passes. Every
                    // in-field footballer must share the chosen type, and an empty in-field list
                    // passes.
                    if(listCondition[i].conditionValue > 0
                    && listCondition[i].conditionValue <= (float)FootballerData.Type.SPE)
                    {
                        List<FootballerData> listInFieldFootballer = teamData.listInFieldFootballerData;

                        switch(Mathf.RoundToInt(listCondition[i].conditionValue))
                        {
                            case 1: // pow
                                for(int j = 0; j < listInFieldFootballer.Count; j++)
                                {
                                    if(listInFieldFootballer[j].type != FootballerData.Type.POW)
                                    {
                                        return false;
                                    }
                                }
                                break;

                            case 2: // tec
                                for (int j = 0; j < listInFieldFootballer.Count; j++)
                                {
                                    if (listInFieldFootballer[j].type != FootballerData.Type.TEC)
                                    {
                                        return false;
                                    }
                                }
                                break;

                            case 3: // spe
                                for (int j = 0; j < listInFieldFootballer.Count; j++)
                                {
                                    if (listInFieldFootballer[j].type != FootballerData.Type.SPE)
                                    {
                                        return false;
                                    }
                                }
                                break;
                        }
                    }
                    break;                  

                case ConditionType.REQURE_FW:
					// Counts in-field forwards by displayPosition and compares the count with the
					// float threshold, so a value of 2.5 needs 3 forwards; the MF and DF cases
					// below follow the same pattern.
					int fw = 0;
                    foreach (FootballerData value in teamData.listInFieldFootballerData)
                    {
                        if (value.displayPosition == FootballerData.DisplayPosistion.FW)
                        {
							fw++;
                        }
                    }
                    if(fw < listCondition[i].conditionValue)
                    {
                        return false;
                    }
                    break;

                case ConditionType.REQURE_MF:
					int mf = 0;
                    foreach (FootballerData value in teamData.listInFieldFootballerData)
                    {
                        if (value.displayPosition == FootballerData.DisplayPosistion.MF)
                        {
							mf++;
                        }
                    }
                    if (mf < listCondition[i].conditionValue)
                    {
                        return false;
                    }
                    break;
                case ConditionType.REQURE_DF:
					int df = 0;
                    foreach (FootballerData value in teamData.listInFieldFootballerData)
                    {
                        if (value.displayPosition == FootballerData.DisplayPosistion.DF)
                        {
							df++;
                        }
                    }
                    if (df < listCondition[i].conditionValue)
                    {
                        return false;
                    }
                    break;

                // These five types never make the check fail.
                case ConditionType.FALL_BEHIND:
                    break;

                case ConditionType.OPPO_SYNC_BOOST:
                    break;

                case ConditionType.LOCK_SKILL:
                    break;

                case ConditionType.STEEL_GOAL_KEEPER:
                    break;

                case ConditionType.EXHAUSTED:
                    break;
            }            
        }

        return true;
    }


    /// <summary>
    /// Without a team the description carries no ✓ or ☓ marks.
    /// </summary>
    public string GetConditionDesc(TeamData teamData = null)
    {
        return GetConditionDescString(teamData, _listConditionData);
    }

    /// <summary>
    /// Builds one line per condition in list order, each starting with "-" and a K_Localization
    /// text formatted with conditionValue or a type name. When teamData is given, each line ends
    /// with a green ✓ or red ☓ rich-text mark, computed with the same tests as IsMeetCondition. A
    /// null or empty list gives an empty string.
    /// </summary>
    public static string GetConditionDescString(TeamData teamData, List<ConditionData> listCondition = null)
    {
        string value = string.Empty;
        if(listCondition == null || listCondition.Count == 0)
        {
            return value;
        }        

        foreach (ConditionData data in listCondition)
        {
            // Adds a separator only once something has been written, so the first line has no
            // leading newline.
            if (value != string.Empty)
            {
                value += "\n";
            }

            switch(data.type)
            {
                case ConditionType.LIMITS_COST:
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc1"), data.conditionValue);
                    if(teamData != null)
                    {
                        // Gives a tick when the cost is at most the cap, the exact inverse of
                        // IsMeetCondition's cost > value rejection.
                        value += teamData.GetTeamCost() <= data.conditionValue ? "<color=#00ff00ff>✓</color>" : "<color=#ff0000ff>☓</color>";
                    }
                    break;

                case ConditionType.LIMITS_FOOTBALLER_TYPE:
                    string str = string.Empty;
                    // Any value that does not round to 1, 2 or 3 leaves str empty, and the format
                    // still runs with it.
                    switch(Mathf.RoundToInt(data.conditionValue))
                    {
                        case 1:
                            str = K_Localization.Get("powType");
                            break;
                        case 2:
                            str = K_Localization.Get("tecType");
                            break;
                        case 3:
                            str = K_Localization.Get("speType");
                            break;
                    }
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc2"), str);
                    if (teamData != null)
                    {
                        // Starts true, so a value outside the tested range gets a tick, just as
                        // IsMeetCondition lets it pass. The inner break leaves only the for loop;
                        // the switch's own break follows.
                        bool flag = true;
                        if (data.conditionValue > 0
                        && data.conditionValue <= (float)FootballerData.Type.SPE)
                        {
                            List<FootballerData> listInFieldFootballer = teamData.listInFieldFootballerData;

                            switch (Mathf.RoundToInt(data.conditionValue))
                            {
                                case 1: // pow
                                    for (int j = 0; j < listInFieldFootballer.Count; j++)
                                    {
                                        if (listInFieldFootballer[j].type != FootballerData.Type.POW)
                                        {
                                            flag = false;
                                            break;
                                        }
                                    }
                                    break;

                                case 2: // tec
                                    for (int j = 0; j < listInFieldFootballer.Count; j++)
                                    {
                                        if (listInFieldFootballer[j].type != FootballerData.Type.TEC)
                                        {
                                            flag = false;
                                            break;
                                        }
                                    }
                                    break;

                                case 3: // spe
                                    for (int j = 0; j < listInFieldFootballer.Count; j++)
                                    {
                                        if (listInFieldFootballer[j].type != FootballerData.Type.SPE)
                                        {
                                            flag = false;
                                            break;
                                        }
                                    }
                                    break;
                            }
                        }
						value += flag ? "<color=#00ff00ff>✓</color>" : "<color=#ff0000ff>☓</color>";
                    }
                    break;

                case ConditionType.REQURE_FW:
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc3"), data.conditionValue);
                    if (teamData != null)
                    {
                        int fw = 0;
                        foreach (FootballerData fData in teamData.listInFieldFootballerData)
                        {
                            if (fData.displayPosition == FootballerData.DisplayPosistion.FW)
                            {
                                fw++;
                            }
                        }
                        // Gives a tick once the forward count reaches the threshold, mirroring
                        // IsMeetCondition's fw < value rejection.
                        value += fw >= data.conditionValue ? "<color=#00ff00ff>✓</color>" : "<color=#ff0000ff>☓</color>";
                    }
                    break;

                case ConditionType.REQURE_MF:
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc4"), data.conditionValue);
                    if (teamData != null)
                    {
                        int mf = 0;
                        foreach (FootballerData fData in teamData.listInFieldFootballerData)
                        {
                            if (fData.displayPosition == FootballerData.DisplayPosistion.MF)
                            {
                                mf++;
                            }
                        }
                        value += mf >= data.conditionValue ? "<color=#00ff00ff>✓</color>" : "<color=#ff0000ff>☓</color>";
                    }
                    break;

                case ConditionType.REQURE_DF:
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc5"), data.conditionValue);
                    if (teamData != null)
                    {
                        int df = 0;
                        foreach (FootballerData fData in teamData.listInFieldFootballerData)
                        {
                            if (fData.displayPosition == FootballerData.DisplayPosistion.DF)
                            {
                                df++;
                            }
                        }
                        value += df >= data.conditionValue ? "<color=#00ff00ff>✓</color>" : "<color=#ff0000ff>☓</color>";
                    }
                    break;

                case ConditionType.FALL_BEHIND:
                    // For this type and the four after it, any given team earns a tick, since
                    // IsMeetCondition never rejects them.
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc6"), data.conditionValue);
                    if (teamData != null)
                    {
                        value += "<color=#00ff00ff>✓</color>";
                    }
                    break;

                case ConditionType.OPPO_SYNC_BOOST:
                    value += "-" + K_Localization.Get("lbConditionDesc7");
                    if (teamData != null)
                    {
                        value += "<color=#00ff00ff>✓</color>";
                    }
                    break;

                case ConditionType.LOCK_SKILL:
                    value += "-" + K_Localization.Get("lbConditionDesc8");
                    if (teamData != null)
                    {
                        value += "<color=#00ff00ff>✓</color>";
                    }
                    break;

                case ConditionType.STEEL_GOAL_KEEPER:
                    value += "-" + K_Localization.Get("lbConditionDesc9");
                    if (teamData != null)
                    {
                        value += "<color=#00ff00ff>✓</color>";
                    }
                    break;

                case ConditionType.EXHAUSTED:
                    // The value is scaled by 100 before formatting, so 0.25 appears as 25.
                    value += "-" + string.Format(K_Localization.Get("lbConditionDesc10"), data.conditionValue*100);
                    if (teamData != null)
                    {
                        value += "<color=#00ff00ff>✓</color>";
                    }
                    break;
            }
        }

		return value;
    }
    #endregion

}
