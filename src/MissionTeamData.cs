/*
 * Builds a five-player team from mission JSON, then derives attack and defence totals, a dominant
 * footballer type, and the chemistry bonuses that apply. The constructor places the goalkeeper
 * first at (0, 0) and four players at JSON coordinates after it. It also mirrors the same
 * FootballerData objects into an in-field list, which the later methods read. Chemistry comes from
 * each player's own list, GameData's lists for the players' selnenorTeamID values, and GameData's
 * lists for POW, SPE and TEC; GetAllActivatedChemistry keeps the entries whose requirement the
 * in-field list meets and caches them.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class MissionTeamData
{
    #region - Value -
    public string teamName = string.Empty;
    public TeamIconData teamIconData = null;
    public int shirtID;
    public int shirtColorID;

    /// <summary>
    /// This field and _teamTotalDefValue only hold the last result of GetAttackValue and
    /// GetDefenceValue; both values are recomputed from scratch on each call.
    /// </summary>
    int _teamTotalAtkValue = 0;
    int _teamTotalDefValue = 0;
    List<MissionFootballerData> _listFootballerData = new List<MissionFootballerData>(); 
    List<FootballerData> _listInFieldFootballerData = new List<FootballerData>(); 
    /// <summary>
    /// Holds the last result of GetTeamType, which assigns it on every call.
    /// </summary>
    FootballerData.Type _teamType = FootballerData.Type.POW;
    /// <summary>
    /// Null until GetAllActivatedChemistry first runs; from then on that method returns this same
    /// list.
    /// </summary>
    List<ChemistryData> _listTeamActivatedChemistry = null; 
    #endregion	


    /// <summary>
    /// A literal "team_name" is used when present; otherwise "key_team_name" is looked up through
    /// QuestMissionData.languageData. Player order is GK, then m1 to m4.
    /// </summary>
    public MissionTeamData(JSONNode jsonNode)
    {
        // name
        if (jsonNode["team_name"] != null)
            this.teamName = (string)jsonNode["team_name"];
        else
            this.teamName = QuestMissionData.languageData.GetText((string)jsonNode["key_team_name"], K_Localization.language);

        this.teamIconData = new TeamIconData(jsonNode["team_icon"].AsInt);        
        this.shirtID = jsonNode["shirt_id"].AsInt;
        this.shirtColorID = jsonNode["shirt_color"].AsInt;

        // add footballer
        _listFootballerData.Add(new MissionFootballerData(new FootballerData(jsonNode["footballer_gk"]), 0, 0));
        _listFootballerData.Add(new MissionFootballerData(new FootballerData(jsonNode["footballer_m1"]), jsonNode["m1_x"].AsInt, jsonNode["m1_y"].AsInt));
        _listFootballerData.Add(new MissionFootballerData(new FootballerData(jsonNode["footballer_m2"]), jsonNode["m2_x"].AsInt, jsonNode["m2_y"].AsInt));
        _listFootballerData.Add(new MissionFootballerData(new FootballerData(jsonNode["footballer_m3"]), jsonNode["m3_x"].AsInt, jsonNode["m3_y"].AsInt));
        _listFootballerData.Add(new MissionFootballerData(new FootballerData(jsonNode["footballer_m4"]), jsonNode["m4_x"].AsInt, jsonNode["m4_y"].AsInt));

        // The in-field list holds the same FootballerData objects, in the same order, as
        // listFootballer, so both views see changes to a player.
        for (int i = 0; i < _listFootballerData.Count; i++)
        {
            _listInFieldFootballerData.Add(_listFootballerData[i].footballerData);
        }
    }
    #region - Properties -
    /// <summary>
    /// Both properties return the live lists. Adding or removing entries changes every calculation
    /// below, but not an activated-chemistry result already cached.
    /// </summary>
    public List<MissionFootballerData> listFootballer
    {
        get
        {
            return _listFootballerData;
        }
    }
    public List<FootballerData> listInFieldFootballerData
    {
        get
        {
            return _listInFieldFootballerData;
        }
    }    
    #endregion

    #region - Function -

    #region - Team value infomation-
    /// <summary>
    /// Sums totalAttack over all five players, goalkeeper included.
    /// </summary>
    public int GetAttackValue()
    {
        _teamTotalAtkValue = 0;

        foreach (MissionFootballerData value in _listFootballerData)
        {
            _teamTotalAtkValue += value.footballerData.totalAttack;
        }

        return _teamTotalAtkValue;
    }

    public int GetDefenceValue()
    {
        _teamTotalDefValue = 0;

        foreach (MissionFootballerData value in _listFootballerData)
        {
            _teamTotalDefValue += value.footballerData.totalDefend;
        }

        return _teamTotalDefValue;
    }

    /// <summary>
    /// Picks the type with the most players among POW, TEC and SPE; players of any other type are
    /// not counted. Ties are broken first by summed basic attack plus defence, then by summed
    /// rarity, and the earlier type wins a full tie.
    /// </summary>
    public FootballerData.Type GetTeamType()
    {
        int[] power = new int[3] { 0, 0, 0 };
        int[] basicCombat = new int[3] { 0, 0, 0 };
        int[] rarity = new int[3] { 0, 0, 0 };

        foreach (MissionFootballerData value in _listFootballerData)
        {
            switch (value.footballerData.type)
            {
                case FootballerData.Type.POW:
                    power[0]++;
                    basicCombat[0] += value.footballerData.totalBasicAttack + value.footballerData.totalBasicDefend;
                    rarity[0] += value.footballerData.rarity;
                    break;

                case FootballerData.Type.TEC:
                    power[1]++;
                    basicCombat[1] += value.footballerData.totalBasicAttack + value.footballerData.totalBasicDefend;
                    rarity[1] += value.footballerData.rarity;
                    break;

                case FootballerData.Type.SPE:
                    power[2]++;
                    basicCombat[2] += value.footballerData.totalBasicAttack + value.footballerData.totalBasicDefend;
                    rarity[2] += value.footballerData.rarity;
                    break;
            }
        }

        // value of max, second
        Vector2 typeIndex = new Vector2((int)FootballerData.Type.POW, -1);

        for (int i = 0; i < 3; i++)
        {
            // Example with counts POW 2, TEC 2, SPE 1: TEC ties so y becomes 2, SPE is lower, and
            // basicCombat decides. A new leader clears y. In a three-way tie, y ends as the last
            // tied type, SPE, so only POW and SPE are compared.
            if (typeIndex.x - 1 != i)
            {
                if (power[i] > power[(int)typeIndex.x - 1])
                {
                    typeIndex.x = i + 1;
                    typeIndex.y = -1;
                }
                else if (power[i] == power[(int)typeIndex.x - 1])
                {
                    typeIndex.y = i + 1;
                }
            }
        }

        if (typeIndex.y == -1)
        {
            _teamType = (FootballerData.Type)typeIndex.x;
        }
        else
        {
            if (basicCombat[(int)typeIndex.x - 1] > basicCombat[(int)typeIndex.y - 1])
            {
                _teamType = (FootballerData.Type)typeIndex.x;
            }
            else if (basicCombat[(int)typeIndex.y - 1] > basicCombat[(int)typeIndex.x - 1])
            {
                _teamType = (FootballerData.Type)typeIndex.y;
            }
            else
            {
                // The tied type wins only with strictly higher rarity; otherwise the leader in x
                // is kept.
                if (rarity[(int)typeIndex.y - 1] > rarity[(int)typeIndex.x - 1])
                {
                    _teamType = (FootballerData.Type)typeIndex.y;
                }
                else
                {
                    _teamType = (FootballerData.Type)typeIndex.x;
                }
            }
        }

        return _teamType;
    }
    #endregion
    #endregion

    #region ------------- 化学反应的計算 ------------------
    /// <summary>
    /// Merges every player's listChemistry, skipping entries that List.Contains already finds, and
    /// returns null rather than an empty list when nothing is found.
    /// </summary>
    public List<ChemistryData> GetAllInFieldFootballerChemistryData()
    {
        List<ChemistryData> listInFildChemistryData = new List<ChemistryData>();

        foreach (MissionFootballerData value in _listFootballerData)
        {
            List<ChemistryData> list = value.footballerData.listChemistry;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!listInFildChemistryData.Contains(list[i]))
                    {
                        listInFildChemistryData.Add(list[i]);
                    }
                }
            }
        }

        if (listInFildChemistryData.Count <= 0)
            return null;

        return listInFildChemistryData;
    }

    /// <summary>
    /// Chemistry of each distinct selnenorTeamID on the team; unlike the personal list, entries found
    /// for different ids are not deduplicated.
    /// </summary>
    public List<ChemistryData> GetAllSelnenorTeamChemistryData()
    {
        // Collects each distinct selnenorTeamID once, so players sharing an id cause a single
        // GameData lookup.
        List<int> currInFieldSelnenorTeamIDList = new List<int>();
        foreach (MissionFootballerData value in _listFootballerData)
        {
            if (!currInFieldSelnenorTeamIDList.Contains(value.footballerData.selnenorTeamID))
            {
                currInFieldSelnenorTeamIDList.Add(value.footballerData.selnenorTeamID);
            }
        }

        List<ChemistryData> listInFildChemistryData = new List<ChemistryData>();
        foreach (int id in currInFieldSelnenorTeamIDList)
        {
            List <ChemistryData> list = Singleton<GameData>.Instance.GetTeamChimestryFromTeamID(id);
            if (list != null)
            {
                listInFildChemistryData.AddRange(list);
            }
        }

        // Returns null instead of an empty list, like the other gathering methods.
        if (listInFildChemistryData.Count <= 0)
            return null;

        return listInFildChemistryData;
    }

    /// <summary>
    /// Returns null unless at least one player has the given type and GameData supplies a non-empty
    /// list for it; otherwise it returns GameData's list itself.
    /// </summary>
    public List<ChemistryData> GetAllFootballerTypeChemistryData(FootballerData.Type type)
    {
        bool haveFootballerWithType = false;

        for (int i = 0; i < this.listFootballer.Count; i++)
        {
            if (this.listFootballer[i].footballerData.type == type)
            {
                haveFootballerWithType = true;
                break;
            }
        }

        if (!haveFootballerWithType)
            return null;

        List<ChemistryData> list = Singleton<GameData>.Instance.GetFootballerTypeChimestryFromFootballerType(type);
        if (list == null || list.Count <= 0)
            return null;

        return list;
    }

    /// <summary>
    /// Filters each source through IsMeetRequirment against the in-field list, in the order
    /// personal, team, POW, SPE, TEC, and adds matches without deduplicating across sources. The
    /// first call caches the result and later calls return it unchanged, so lineup edits made
    /// afterwards are not reflected.
    /// </summary>
    public List<ChemistryData> GetAllActivatedChemistry()
    {
        if (_listTeamActivatedChemistry != null)
        {
            return _listTeamActivatedChemistry;
        }

        // Assigned before filling, so the cache is set even when nothing activates, and the empty
        // list is returned from then on.
        _listTeamActivatedChemistry = new List<ChemistryData>();
        List<FootballerData> listCurrInFieldFootballerData = listInFieldFootballerData;

        // Chemistry
        List<ChemistryData> listChemistry = GetAllInFieldFootballerChemistryData();

        if (listChemistry != null)
        {
            foreach (ChemistryData data in listChemistry)
            {
                if (data.IsMeetRequirment(listCurrInFieldFootballerData))
                {
                    _listTeamActivatedChemistry.Add(data);
                }
            }
        }

        // SELNENOR team
        List<ChemistryData> listSELNENORChemistry = GetAllSelnenorTeamChemistryData();
        if (listSELNENORChemistry != null)
        {
            foreach (ChemistryData data in listSELNENORChemistry)
            {
                if (data.IsMeetRequirment(listCurrInFieldFootballerData))
                {
                    _listTeamActivatedChemistry.Add(data);
                }
            }
        }

        // POW Type
        List<ChemistryData> listPOWTypeChemistry = GetAllFootballerTypeChemistryData(FootballerData.Type.POW);
        if (listPOWTypeChemistry != null)
        {
            foreach (ChemistryData data in listPOWTypeChemistry)
            {
                if (data.IsMeetRequirment(listCurrInFieldFootballerData))
                {
                    _listTeamActivatedChemistry.Add(data);
                }
            }
        }

        // SPE Type
        List<ChemistryData> listSPETypeChemistry = GetAllFootballerTypeChemistryData(FootballerData.Type.SPE);
        if (listSPETypeChemistry != null)
        {
            foreach (ChemistryData data in listSPETypeChemistry)
            {
                if (data.IsMeetRequirment(listCurrInFieldFootballerData))
                {
                    _listTeamActivatedChemistry.Add(data);
                }
            }
        }

        // TEC Type
        List<ChemistryData> listTECTypeChemistry = GetAllFootballerTypeChemistryData(FootballerData.Type.TEC);
        if (listTECTypeChemistry != null)
        {
            foreach (ChemistryData data in listTECTypeChemistry)
            {
                if (data.IsMeetRequirment(listCurrInFieldFootballerData))
                {
                    _listTeamActivatedChemistry.Add(data);
                }
            }
        }

        return _listTeamActivatedChemistry;
    }
    #endregion
}
