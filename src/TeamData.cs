/*
 * Holds one team's lineup as eight slots: a gk slot, four positioned slots m1–m4 and three
 * substitute slots s1–s3. They sit in a list whose index fixes each slot's role, alongside a
 * dictionary keyed by footballer instance ID that points at the same slot objects. A team is built
 * from a server JSON node, copied from another team, filled with a fixed tutorial lineup, or given
 * a list later through SetFootballerList, which also rebuilds the dictionary. SwapFootballer edits
 * slot IDs in place and re-keys the dictionary so both views stay in step, while setFootballerDict
 * replaces the dictionary alone. Cost, attack, defence, team type and chemistry are recomputed
 * from the slots' footballerData on every call, with chemistry lists fetched from
 * Singleton<GameData>, and GetJSONNode and GetDictParams write the slots back out under the keys
 * the JSON constructor reads.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Globalization;

/// <summary>
/// Every list-based member assumes at least eight slots in the order gk, m1–m4, s1–s3. Indices 0–4
/// are read as the in-field lineup and 5–7 as substitutes, and a shorter list makes those indexers
/// throw ArgumentOutOfRangeException.
/// </summary>
[System.Serializable]
public class TeamData
{
    /// <summary>
    /// Reference field size that ConvertCoordinate divides by when scaling a stored position to
    /// another field size.
    /// </summary>
    public const int kDefaultFieldWidth = 374;
    public const int kDefaultFieldHeight = 560;

    public int teamID;
    public int userID;
    public bool needSave;

    /// <summary>
    /// Maps instance ID to the same TeamFootballerData objects held in _listFootballerData, so a
    /// change made through one is seen through the other. Substitute slots with ID 0 are left out.
    /// </summary>
    private Dictionary<int, TeamFootballerData> _teamfootballerDict = new Dictionary<int, TeamFootballerData>();
    private List<TeamFootballerData> _listFootballerData = new List<TeamFootballerData>();
    /// <summary>
    /// Last results of GetTeamCost, GetAttackValue and GetDefenceValue. They stay -1 until those
    /// run and are overwritten on every call rather than read back.
    /// </summary>
    private int _teamCost = -1;
    private int _teamTotalAtkValue = -1;
    private int _teamTotalDefValue = -1;
    /// <summary>
    /// Written by GetTeamType on each call; POW is only its starting value.
    /// </summary>
    private FootballerData.Type _teamType = FootballerData.Type.POW;

    public static float kCellSize = 20f;

    #region Constructor

    /// <summary>
    /// Reads IDs and m and s coordinates from a server node. The gk slot gets a fixed position (0,
    /// 4) and isGKPos instead of reading coordinates. A substitute ID of 0 marks an empty slot that
    /// stays in the list but not in the lookup.
    /// </summary>
    public TeamData(JSONNode jsonNode)
    {
        teamID = jsonNode["team_id"].AsInt;
        userID = jsonNode["user_id"].AsInt;
        TeamFootballerData gk = new TeamFootballerData(jsonNode["gk_id"].AsInt, 0, 4);
        gk.isGKPos = true;
        TeamFootballerData m1 = new TeamFootballerData(jsonNode["m1_id"].AsInt, jsonNode["m1_x"].AsInt, jsonNode["m1_y"].AsInt);
        TeamFootballerData m2 = new TeamFootballerData(jsonNode["m2_id"].AsInt, jsonNode["m2_x"].AsInt, jsonNode["m2_y"].AsInt);
        TeamFootballerData m3 = new TeamFootballerData(jsonNode["m3_id"].AsInt, jsonNode["m3_x"].AsInt, jsonNode["m3_y"].AsInt);
        TeamFootballerData m4 = new TeamFootballerData(jsonNode["m4_id"].AsInt, jsonNode["m4_x"].AsInt, jsonNode["m4_y"].AsInt);
        // Substitute coordinates are read here, although GetJSONNode and GetDictParams never write
        // s positions back.
        TeamFootballerData s1 = new TeamFootballerData(jsonNode["s1_id"].AsInt, jsonNode["s1_x"].AsInt, jsonNode["s1_y"].AsInt);
        TeamFootballerData s2 = new TeamFootballerData(jsonNode["s2_id"].AsInt, jsonNode["s2_x"].AsInt, jsonNode["s2_y"].AsInt);
        TeamFootballerData s3 = new TeamFootballerData(jsonNode["s3_id"].AsInt, jsonNode["s3_x"].AsInt, jsonNode["s3_y"].AsInt);
        // List order fixes roles: index 0 is gk, 1–4 are m1–m4 and 5–7 are s1–s3, and every
        // index-based getter and serializer depends on it.
        _listFootballerData.Add(gk);
        _listFootballerData.Add(m1);
        _listFootballerData.Add(m2);
        _listFootballerData.Add(m3);
        _listFootballerData.Add(m4);
        _listFootballerData.Add(s1);
        _listFootballerData.Add(s2);
        _listFootballerData.Add(s3);
        // The five in-field slots are added unconditionally, so a repeated ID among them makes
        // Dictionary.Add throw ArgumentException.
        _teamfootballerDict.Add(gk.footabllerInstanceID, gk);
        _teamfootballerDict.Add(m1.footabllerInstanceID, m1);
        _teamfootballerDict.Add(m2.footabllerInstanceID, m2);
        _teamfootballerDict.Add(m3.footabllerInstanceID, m3);
        _teamfootballerDict.Add(m4.footabllerInstanceID, m4);
        // Empty substitute slots are skipped so that IsInTeam(0) stays false and several empty
        // slots do not collide on key 0.
        if (s1.footabllerInstanceID != 0) _teamfootballerDict.Add(s1.footabllerInstanceID, s1);
        if (s2.footabllerInstanceID != 0) _teamfootballerDict.Add(s2.footabllerInstanceID, s2);
        if (s3.footabllerInstanceID != 0) _teamfootballerDict.Add(s3.footabllerInstanceID, s3);
    }

    /// <summary>
    /// Builds fresh slot objects from the source's IDs and positions, so later swaps on the copy do
    /// not touch the source. Positions are cast to int, which truncates toward zero: 12.7 becomes
    /// 12 and -12.7 becomes -12. The gk slot again gets (0, 4), and the source must hold at least
    /// eight slots.
    /// </summary>
    public TeamData(TeamData teamData)
    {
        teamID = teamData.teamID;
        userID = teamData.userID;
        TeamFootballerData gk = new TeamFootballerData(teamData.listFootballer[0].footabllerInstanceID, 0 , 4);
        TeamFootballerData m1 = new TeamFootballerData(teamData.listFootballer[1].footabllerInstanceID, (int)teamData.listFootballer[1].position.x, (int)teamData.listFootballer[1].position.y);
        TeamFootballerData m2 = new TeamFootballerData(teamData.listFootballer[2].footabllerInstanceID, (int)teamData.listFootballer[2].position.x, (int)teamData.listFootballer[2].position.y);
        TeamFootballerData m3 = new TeamFootballerData(teamData.listFootballer[3].footabllerInstanceID, (int)teamData.listFootballer[3].position.x, (int)teamData.listFootballer[3].position.y);
        TeamFootballerData m4 = new TeamFootballerData(teamData.listFootballer[4].footabllerInstanceID, (int)teamData.listFootballer[4].position.x, (int)teamData.listFootballer[4].position.y);
        TeamFootballerData s1 = new TeamFootballerData(teamData.listFootballer[5].footabllerInstanceID, (int)teamData.listFootballer[5].position.x, (int)teamData.listFootballer[5].position.y);
        TeamFootballerData s2 = new TeamFootballerData(teamData.listFootballer[6].footabllerInstanceID, (int)teamData.listFootballer[6].position.x, (int)teamData.listFootballer[6].position.y);
        TeamFootballerData s3 = new TeamFootballerData(teamData.listFootballer[7].footabllerInstanceID, (int)teamData.listFootballer[7].position.x, (int)teamData.listFootballer[7].position.y);
        _listFootballerData.Add(gk);
        _listFootballerData.Add(m1);
        _listFootballerData.Add(m2);
        _listFootballerData.Add(m3);
        _listFootballerData.Add(m4);
        _listFootballerData.Add(s1);
        _listFootballerData.Add(s2);
        _listFootballerData.Add(s3);
        _teamfootballerDict.Add(gk.footabllerInstanceID, gk);
        _teamfootballerDict.Add(m1.footabllerInstanceID, m1);
        _teamfootballerDict.Add(m2.footabllerInstanceID, m2);
        _teamfootballerDict.Add(m3.footabllerInstanceID, m3);
        _teamfootballerDict.Add(m4.footabllerInstanceID, m4);
        if (s1.footabllerInstanceID != 0) _teamfootballerDict.Add(s1.footabllerInstanceID, s1);
        if (s2.footabllerInstanceID != 0) _teamfootballerDict.Add(s2.footabllerInstanceID, s2);
        if (s3.footabllerInstanceID != 0) _teamfootballerDict.Add(s3.footabllerInstanceID, s3);
    }

    /// <summary>
    /// With true, fills a fixed lineup from literal instance IDs, with the gk and s slots at (0,
    /// 0). With false, both collections stay empty and teamID and userID stay 0, so the list-based
    /// members have nothing to index until SetFootballerList is called.
    /// </summary>
    public TeamData(bool isTutorial)
    {
        if(isTutorial)
        {

            TeamFootballerData gk = new TeamFootballerData(17, 0 , 0);
            TeamFootballerData m1 = new TeamFootballerData(2, -80, 160);
            TeamFootballerData m2 = new TeamFootballerData(6, 80, 160);
            TeamFootballerData m3 = new TeamFootballerData(12, 0, -20);
            TeamFootballerData m4 = new TeamFootballerData(15,0, -140);
            TeamFootballerData s1 = new TeamFootballerData(9, 0, 0);
            TeamFootballerData s2 = new TeamFootballerData(60, 0, 0);
            TeamFootballerData s3 = new TeamFootballerData(196, 0, 0);
            _listFootballerData.Add(gk);
            _listFootballerData.Add(m1);
            _listFootballerData.Add(m2);
            _listFootballerData.Add(m3);
            _listFootballerData.Add(m4);
            _listFootballerData.Add(s1);
            _listFootballerData.Add(s2);
            _listFootballerData.Add(s3);
            _teamfootballerDict.Add(gk.footabllerInstanceID, gk);
            _teamfootballerDict.Add(m1.footabllerInstanceID, m1);
            _teamfootballerDict.Add(m2.footabllerInstanceID, m2);
            _teamfootballerDict.Add(m3.footabllerInstanceID, m3);
            _teamfootballerDict.Add(m4.footabllerInstanceID, m4);
            if (s1.footabllerInstanceID != 0) _teamfootballerDict.Add(s1.footabllerInstanceID, s1);
            if (s2.footabllerInstanceID != 0) _teamfootballerDict.Add(s2.footabllerInstanceID, s2);
            if (s3.footabllerInstanceID != 0) _teamfootballerDict.Add(s3.footabllerInstanceID, s3);
        }
        else
        {
        }

    }

    /// <summary>
    /// Stores the caller's list by reference without building the lookup. IsInTeam and
    /// GetFootballerByInstanceId therefore see nothing until SetFootballerList or setFootballerDict
    /// is called, and edits to the caller's list show through this team.
    /// </summary>
    public TeamData(int teamID, int userID, List<TeamFootballerData> footballerList) 
    {
        this.teamID = teamID;
        this.userID = userID;
        _listFootballerData = footballerList;
    }

    /// <summary>
    /// Passes a null list, so members that read the slots throw NullReferenceException until
    /// SetFootballerList supplies one; ToString is the one member that checks for null.
    /// </summary>
    public TeamData() : this(0, 0, null)
    {

    }
    #endregion

    #region Convert Coordinate
    /// <summary>
    /// Scales each axis by target size over reference size: (187, 280) on a 748 by 1120 field gives
    /// (374, 560). The arithmetic is float throughout, so nothing is rounded.
    /// </summary>
    public static Vector2 ConvertCoordinate(Vector2 position, int fieldWidth, int fieldHeight)
    {
        return new Vector2((position.x * fieldWidth) / (float)kDefaultFieldWidth, (position.y * fieldHeight) / (float)kDefaultFieldHeight);
    }
    #endregion
    #region Get Method
    public List<TeamFootballerData> listFootballer { get { return _listFootballerData; } }
    /// <summary>
    /// Returns a new list of slots 0–4 on each access. Adding to or removing from it leaves the
    /// team unchanged, though the slot objects themselves are shared.
    /// </summary>
    public List<TeamFootballerData> listInFieldFootballer { get 
        { 
            List<TeamFootballerData> listInFieldFootballer = new List<TeamFootballerData>();
            listInFieldFootballer.Add(_listFootballerData[0]);
            listInFieldFootballer.Add(_listFootballerData[1]);
            listInFieldFootballer.Add(_listFootballerData[2]);
            listInFieldFootballer.Add(_listFootballerData[3]);
            listInFieldFootballer.Add(_listFootballerData[4]);
            return listInFieldFootballer;
        } 
    }
    /// <summary>
    /// Slots 5–7 only, including empty ones with ID 0.
    /// </summary>
    public List<TeamFootballerData> listSubFootballer { get 
        { 
            List<TeamFootballerData> listSubFootballer = new List<TeamFootballerData>();
            listSubFootballer.Add(_listFootballerData[5]);
            listSubFootballer.Add(_listFootballerData[6]);
            listSubFootballer.Add(_listFootballerData[7]);
            return listSubFootballer;
        } 
    }
    /// <summary>
    /// Projects slots 0–4 to their footballerData; an entry is null wherever a slot's
    /// footballerData is null.
    /// </summary>
    public List<FootballerData> listInFieldFootballerData { get
        {
            List<FootballerData> listFootballerData = new List<FootballerData>();
            listFootballerData.Add(_listFootballerData[0].footballerData);
            listFootballerData.Add(_listFootballerData[1].footballerData);
            listFootballerData.Add(_listFootballerData[2].footballerData);
            listFootballerData.Add(_listFootballerData[3].footballerData);
            listFootballerData.Add(_listFootballerData[4].footballerData);
            return listFootballerData;
        }
    }

    /// <summary>
    /// This rebuilds the lookup from the new list. Like the constructors it skips 0 IDs, so empty
    /// substitute slots stay out of the lookup.
    /// </summary>
    public void SetFootballerList(List<TeamFootballerData> foo)
    {
        // The list is kept by reference. The lookup is cleared first so keys from the previous
        // list do not linger, and a repeated non-zero ID in the new list makes Add throw.
        _listFootballerData = foo;
        _teamfootballerDict.Clear();
        foreach(TeamFootballerData teamFoo in foo)
        {
            if (teamFoo.footabllerInstanceID != 0) _teamfootballerDict.Add(teamFoo.footabllerInstanceID, teamFoo);
        }
    }

    /// <summary>
    /// IDs come out in slot order gk, m1–m4.
    /// </summary>
    public List<int> GetInfieldInstanceIdList()
    {
        List<int> footballerIdList = new List<int>();
        foreach(TeamFootballerData teamFoo in listInFieldFootballer)
        {
            footballerIdList.Add(teamFoo.footabllerInstanceID);
        }
        return footballerIdList;
    }

    /// <summary>
    /// May contain 0 for empty substitute slots, which the lookup leaves out.
    /// </summary>
    public List<int> GetSubInstanceIdList()
    {
        List<int> footballerIdList = new List<int>();
        foreach(TeamFootballerData teamFoo in listSubFootballer)
        {
            footballerIdList.Add(teamFoo.footabllerInstanceID);
        }
        return footballerIdList;
    }


    /// <summary>
    /// Reads the dictionary, not the list, so it returns null for IDs outside the team and for 0.
    /// It follows whatever dictionary setFootballerDict last installed.
    /// </summary>
    public TeamFootballerData GetFootballerByInstanceId(int instanceId)
    {
        if (_teamfootballerDict.ContainsKey(instanceId))
        {
            return _teamfootballerDict[instanceId];
        }
        return null;
    }

    /// <summary>
    /// Replaces the lookup by reference without touching the list; IsInTeam,
    /// GetFootballerByInstanceId and SwapFootballer then follow the new dictionary.
    /// </summary>
    public void setFootballerDict (Dictionary<int,TeamFootballerData> updatedFootballerDict)
    {
        _teamfootballerDict = updatedFootballerDict;
    }
    #endregion
    #region Convert Method
    /// <summary>
    /// Writes the keys the JSON constructor reads, except user_id and the gk and s coordinates.
    /// Positions go through Mathf.RoundToInt, which sends .5 to the even integer: 12.5 becomes 12
    /// and 13.5 becomes 14.
    /// </summary>
    public JSONNode GetJSONNode()
    {
        JSONNode jsonNode = JSON.Parse("{}");
        jsonNode["team_id"].AsInt = teamID;
        jsonNode["gk_id"].AsInt = _listFootballerData[0].footabllerInstanceID;
        jsonNode["m1_id"].AsInt = _listFootballerData[1].footabllerInstanceID;
        jsonNode["m2_id"].AsInt = _listFootballerData[2].footabllerInstanceID;
        jsonNode["m3_id"].AsInt = _listFootballerData[3].footabllerInstanceID;
        jsonNode["m4_id"].AsInt = _listFootballerData[4].footabllerInstanceID;
        jsonNode["m1_x"].AsInt = Mathf.RoundToInt(_listFootballerData[1].position.x);
        jsonNode["m2_x"].AsInt = Mathf.RoundToInt(_listFootballerData[2].position.x);
        jsonNode["m3_x"].AsInt = Mathf.RoundToInt(_listFootballerData[3].position.x);
        jsonNode["m4_x"].AsInt = Mathf.RoundToInt(_listFootballerData[4].position.x);
        jsonNode["m1_y"].AsInt = Mathf.RoundToInt(_listFootballerData[1].position.y);
        jsonNode["m2_y"].AsInt = Mathf.RoundToInt(_listFootballerData[2].position.y);
        jsonNode["m3_y"].AsInt = Mathf.RoundToInt(_listFootballerData[3].position.y);
        jsonNode["m4_y"].AsInt = Mathf.RoundToInt(_listFootballerData[4].position.y);
        jsonNode["s1_id"].AsInt = _listFootballerData[5].footabllerInstanceID;
        jsonNode["s2_id"].AsInt = _listFootballerData[6].footabllerInstanceID;
        jsonNode["s3_id"].AsInt = _listFootballerData[7].footabllerInstanceID;
        return jsonNode;
    }

    /// <summary>
    /// Same key set as GetJSONNode, with every value as a string.
    /// </summary>
    public Dictionary<string, string> GetDictParams()
    {
        Dictionary<string, string> dictParams = new Dictionary<string, string>();
        dictParams.Add("team_id", teamID.ToString());
        dictParams.Add("gk_id", _listFootballerData[0].footabllerInstanceID.ToString());
        dictParams.Add("m1_id", _listFootballerData[1].footabllerInstanceID.ToString());
        dictParams.Add("m2_id", _listFootballerData[2].footabllerInstanceID.ToString());
        dictParams.Add("m3_id", _listFootballerData[3].footabllerInstanceID.ToString());
        dictParams.Add("m4_id", _listFootballerData[4].footabllerInstanceID.ToString());
        // Unlike GetJSONNode, positions are sent unrounded using invariant float formatting.
        dictParams.Add("m1_x", _listFootballerData[1].position.x.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m2_x", _listFootballerData[2].position.x.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m3_x", _listFootballerData[3].position.x.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m4_x", _listFootballerData[4].position.x.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m1_y", _listFootballerData[1].position.y.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m2_y", _listFootballerData[2].position.y.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m3_y", _listFootballerData[3].position.y.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("m4_y", _listFootballerData[4].position.y.ToString(CultureInfo.InvariantCulture));
        dictParams.Add("s1_id", _listFootballerData[5].footabllerInstanceID.ToString());
        dictParams.Add("s2_id", _listFootballerData[6].footabllerInstanceID.ToString());
        dictParams.Add("s3_id", _listFootballerData[7].footabllerInstanceID.ToString());
        return dictParams;
    }
    #endregion
    #region Utility
    /// <summary>
    /// Reports only the IDs and the slot count, and the count is appended straight after its label
    /// with no space.
    /// </summary>
    public override string ToString()
    {
        if (_listFootballerData != null)
        {
            return "team id " + teamID + "\n" + "user id " + userID + "\n" + "footballer list" + _listFootballerData.Count;
        }
        return "team id " + teamID + "\n" + "user id " + userID;
    }

    /// <summary>
    /// Checks the lookup, not the list, so empty substitute slots and IDs absent from a replaced
    /// dictionary read as not in the team.
    /// </summary>
    public bool IsInTeam (int footballerInstanceID)
    {
        return _teamfootballerDict.ContainsKey(footballerInstanceID);
    }

	//check if any of the footballer's cid inside the field with the newFootballer's cid
	//if found a match + originalFootballer is not inside the list, return true
	public bool IsFootballerDuplicateInTeam (FootballerData originalFootballer, FootballerData newFootballer)
    {
		//check if the footballer have been inside the team before swap
        if (IsInTeam(originalFootballer.instanceID) && IsInTeam(newFootballer.instanceID))
        {
            // Swapping two members only moves them between slots, so the set of footballers, and
            // with it any duplicate, is unchanged.
            return false;
        }

		// Past the first check at most one of the pair is in the team. When neither is,
		// originalFootballer is the one tested as the newcomer.
		FootballerData inTeamFootballer = IsInTeam (originalFootballer.instanceID) ? originalFootballer : newFootballer;
		FootballerData newInTeamFootballer = !IsInTeam (originalFootballer.instanceID) ? originalFootballer : newFootballer;

		// Scans all eight slots, substitutes included, and ignores the two slots tied to this
		// swap. Example: replacing A with B while C on the bench shares B's duplicateID returns
		// true.
		foreach (TeamFootballerData footballer in _listFootballerData) {
			//skip the check if the one that we checking with have the same instance id
			if (footballer.footabllerInstanceID == inTeamFootballer.instanceID)
				continue;
			
			//skip the check if the one that is consider new have the same instance id
			if (footballer.footabllerInstanceID == newInTeamFootballer.instanceID)
				continue;

			// Slots whose footballerData is null, such as empty substitute slots, are passed over.
			if (footballer.footballerData != null && footballer.footballerData.duplicateID == newInTeamFootballer.duplicateID)
				return true;
		}

		return false;
	}

    /// <summary>
    /// Sums cost over every slot, substitutes included, skipping null footballerData. The sum is
    /// rebuilt from zero on each call.
    /// </summary>
    public int GetTeamCost ()
    {
        
        _teamCost = 0;
        foreach (TeamFootballerData teamFootballerData in _listFootballerData)
        {
            FootballerData footballData = teamFootballerData.footballerData;
            if (footballData != null)
            {
                _teamCost += footballData.cost; 
            }
        }
        return _teamCost;
    }

    /// <summary>
    /// Same sum, but the footballer whose instanceID matches uses evolutionFootballerCost. Example:
    /// costs 10 and 12, with the 12-cost one evolving to 15, give 25. An ID not in the team yields
    /// the plain team cost.
    /// </summary>
    public int GetEvoTeamCost(int instance_id)
    {
        int teamCost = 0;
        foreach (TeamFootballerData teamFootballerData in _listFootballerData)
        {
            FootballerData footballData = teamFootballerData.footballerData;
            if (footballData != null)
            {
                if (footballData.instanceID == instance_id)
                    teamCost += footballData.evolutionFootballerCost;
                else
                    teamCost += footballData.cost;
            }
        }
        return teamCost;
    }

    /// <summary>
    /// Sums totalAttack over the five in-field slots only. Unlike the cost methods it does not skip
    /// null footballerData, so each of slots 0–4 needs its data loaded.
    /// </summary>
    public int GetAttackValue ()
    {
        
        _teamTotalAtkValue = 0;
        foreach (TeamFootballerData teamFootballerData in listInFieldFootballer)
        {
            FootballerData footballData = teamFootballerData.footballerData;
            _teamTotalAtkValue += footballData.totalAttack;
        }
        return _teamTotalAtkValue;
    }

    /// <summary>
    /// Same pattern as GetAttackValue, summing totalDefend.
    /// </summary>
    public int GetDefenceValue ()
    {
        
        _teamTotalDefValue = 0;
        foreach (TeamFootballerData teamFootballerData in listInFieldFootballer)
        {
            FootballerData footballData = teamFootballerData.footballerData;
            _teamTotalDefValue += footballData.totalDefend;
        }
        return _teamTotalDefValue;
    }

    /// <summary>
    /// Picks the most common type among the five in-field footballers. A two-way tie is broken by
    /// summed totalBasicAttack plus totalBasicDefend, then by summed rarity, and finally in favour
    /// of the earlier type.
    /// </summary>
    public FootballerData.Type GetTeamType ()
    {
        // In each array, index 0 counts POW, 1 counts TEC and 2 counts SPE.
        int[] typeAmount = new int[3];
        int[] statsAmount = new int[3];
        int[] rareAmount = new int[3];

        foreach (TeamFootballerData teamFootballerData in listInFieldFootballer)
        {
            // A type outside these three cases is counted nowhere.
            switch (teamFootballerData.footballerData.type)
            {
                case FootballerData.Type.POW:
                    typeAmount[0]++;
                    statsAmount[0] += teamFootballerData.footballerData.totalBasicAttack + teamFootballerData.footballerData.totalBasicDefend;
                    rareAmount[0] += teamFootballerData.footballerData.rarity;
                    break;
                case FootballerData.Type.TEC:
                    typeAmount[1]++;
                    statsAmount[1] += teamFootballerData.footballerData.totalBasicAttack + teamFootballerData.footballerData.totalBasicDefend;
                    rareAmount[1] += teamFootballerData.footballerData.rarity;
                    break;
                case FootballerData.Type.SPE:
                    typeAmount[2]++;
                    statsAmount[2] += teamFootballerData.footballerData.totalBasicAttack + teamFootballerData.footballerData.totalBasicDefend;
                    rareAmount[2] += teamFootballerData.footballerData.rarity;
                    break;
            }
        }

        // x holds the 1-based index of the current leader and y the 1-based index of a tied rival,
        // or -1 when the lead is clear. Starting at x = 1 makes POW the first leader.
        Vector2 X_1_Y = new Vector2(1, -1);

        for (int count = 0; count < 3; count++)
        {
            if (X_1_Y.x - 1 == count)
                continue;

            // A strictly larger count takes the lead and clears any tie, while an equal count
            // records a tie; a later equal count overwrites y, so only the last tied type is
            // compared. Example: POW 2, TEC 2, SPE 1 ends with x = 1 and y = 2.
            if (typeAmount[count] > typeAmount[(int)X_1_Y.x - 1])
            {
                X_1_Y.x = count + 1;
                X_1_Y.y = -1;
            }
            else if (typeAmount[count] == typeAmount[(int)X_1_Y.x - 1])
            {
                X_1_Y.y = count + 1;
            }
        }

        // The 1-based index itself is cast to FootballerData.Type. Rarity only favours y when
        // strictly higher, and full equality keeps x. Example: POW and TEC tied at 2 with equal
        // stats 300 each, and rarity 5 against 7, give index 2.
        if (X_1_Y.y == -1)
            _teamType = (FootballerData.Type)X_1_Y.x;
        else if (statsAmount[(int)X_1_Y.x - 1] > statsAmount[(int)X_1_Y.y - 1])
            _teamType = (FootballerData.Type)X_1_Y.x;
        else if (statsAmount[(int)X_1_Y.y - 1] > statsAmount[(int)X_1_Y.x - 1])
            _teamType = (FootballerData.Type)X_1_Y.y;
        else if (rareAmount[(int)X_1_Y.y - 1] > rareAmount[(int)X_1_Y.x - 1])
            _teamType = (FootballerData.Type)X_1_Y.y;
        else
            _teamType = (FootballerData.Type)X_1_Y.x;

        return _teamType; 
    }

    /// <summary>
    /// Handles two cases: both footballers already in the team trade slots, or one in-team
    /// footballer is replaced by an outsider in its slot. Slot objects are edited in place, so the
    /// change shows in the list and the dictionary alike.
    /// </summary>
    public void SwapFootballer (FootballerData originalFootballer, FootballerData newFootballer)
    {
        // When neither is in the team this only logs; the else branch then indexes the dictionary
        // with newFootballer's ID and throws KeyNotFoundException.
        if (!_teamfootballerDict.ContainsKey(originalFootballer.instanceID)
            && !_teamfootballerDict.ContainsKey(newFootballer.instanceID))
        {
            Debug.LogError("Instance not in Team!!!");
        }

        if (IsInTeam(originalFootballer.instanceID) && IsInTeam (newFootballer.instanceID))
        {
            Debug.Log("Team Data Swap");

            // Both keys are removed before the IDs are exchanged, because re-adding while the old
            // entries remain would collide on the same keys and throw.
            _teamfootballerDict.Remove(originalFootballer.instanceID);
            _teamfootballerDict.Remove(newFootballer.instanceID);


            int originalPos = -1;
            int newPos = -1;
            // Linear scan for both slot indices, stopping once both are found.
            for(int count=0; count<_listFootballerData.Count; count++)
            {
                if(_listFootballerData[count].footabllerInstanceID == originalFootballer.instanceID)
                {
                    originalPos = count;
                }
                if(_listFootballerData[count].footabllerInstanceID == newFootballer.instanceID)
                {
                    newPos = count;
                }
                if(originalPos!= -1 && newPos != -1)
                {
                    break;
                }
            }

            // Slots keep their positions and roles and only the IDs trade places, so each
            // footballer takes over the other's slot.
            _listFootballerData[originalPos].footabllerInstanceID = newFootballer.instanceID;
            _listFootballerData[newPos].footabllerInstanceID = originalFootballer.instanceID;

            // Re-keys each slot under the ID it now holds.
            _teamfootballerDict.Add(_listFootballerData[originalPos].footabllerInstanceID, _listFootballerData[originalPos]);
            _teamfootballerDict.Add(_listFootballerData[newPos].footabllerInstanceID, _listFootballerData[newPos]);

        }
        else
        {
            // One of the two is in the team here. The outsider's ID is written into the in-team
            // footballer's slot, and the old key is removed before the new one is added.
            FootballerData inTeamFootballer = IsInTeam(originalFootballer.instanceID) ? originalFootballer : newFootballer;
            FootballerData newInTeamFootballer = !IsInTeam(originalFootballer.instanceID) ? originalFootballer : newFootballer;
            

            TeamFootballerData teamFootballer = _teamfootballerDict[inTeamFootballer.instanceID];
            teamFootballer.footabllerInstanceID = newInTeamFootballer.instanceID;
            _teamfootballerDict.Remove(inTeamFootballer.instanceID);

            _teamfootballerDict.Add(newInTeamFootballer.instanceID, teamFootballer);
        }


    }
    #endregion

    #region Chemistry Related Method
    //Get all footballer's chemistry
    public List<ChemistryData> GetAllInFieldFootballerChemistryData()
    {
        // Collects normalChemistryData from the five in-field slots, keeping each entry once even
        // when several footballers share it; Contains uses ChemistryData's equality. Returns null
        // instead of an empty list.
        List<ChemistryData> listChemistry = new List<ChemistryData>();
        //Just wanted to make sure only looking for in field foota' chemistry
        foreach (TeamFootballerData footballerData in listInFieldFootballer)
        {
            List<ChemistryData> newList = footballerData.normalChemistryData;
            if (newList != null)
            {
                for (int count = 0; count <newList.Count; count ++)
                {
                    if (!listChemistry.Contains(newList[count]))
                        listChemistry.Add(newList[count]);
                }
            }
        }

        if (listChemistry.Count <= 0)
            return null;

        return listChemistry;
    }

    //Get Footballer SELNENOR Team
    public List<ChemistryData> GetAllSelnenorTeamChemistryData()
    {
        // Holds the distinct selnenorTeamID values of the in-field footballers; every in-field
        // slot needs footballerData here.
        List<int> selnenorTeamIdList = new List<int>();
        List<ChemistryData> listChemistry = new List<ChemistryData>();

        //get the list of GG team
        foreach(TeamFootballerData footballer in listInFieldFootballer)
        {
            // Each SELNENOR team ID is looked up once, even when several players share it.
            if (!selnenorTeamIdList.Contains(footballer.footballerData.selnenorTeamID))
            {
                selnenorTeamIdList.Add(footballer.footballerData.selnenorTeamID);
            }
        }

        foreach(int id in selnenorTeamIdList)
        {
            // One GameData lookup per distinct ID, with null results skipped.
            List<ChemistryData> newList = Singleton<GameData>.Instance.GetTeamChimestryFromTeamID(id);
            // Entries are not de-duplicated across SELNENOR teams.
            if (newList != null)
                listChemistry.AddRange(newList);
        }

        // Null when no chemistry was found for any of the IDs.
        if (listChemistry.Count <= 0)
            return null;
        return listChemistry;
    }

    //Get all POW Team Chemistry
    public List<ChemistryData> GetAllPowChemistryData() 
    {
        // The type-wide POW list from GameData applies only when at least one in-field footballer
        // is POW. Otherwise, or when GameData has none, the result is null.
        bool havePowType = false;
        // listInFieldFootballer builds a new list on every evaluation, including each loop test.
        for(int count = 0; count<listInFieldFootballer.Count; count++)
        {
            if (listInFieldFootballer[count].footballerData.type == FootballerData.Type.POW)
            {
                havePowType = true;
                break;
            }
        }

        if (!havePowType)
            return null;
        
        List<ChemistryData> listChemistry = Singleton<GameData>.Instance.GetFootballerTypeChimestryFromFootballerType(FootballerData.Type.POW);
        if (listChemistry == null || listChemistry.Count <= 0)
            return null;
        
        return listChemistry;
    }

    //Get all SPE Team Chemistry
    public List<ChemistryData> GetAllSpeChemistryData() 
    {
        // Same pattern as the POW method, for SPE.
        bool haveSpeType = false;
        for(int count = 0; count<listInFieldFootballer.Count; count++)
        {
            if (listInFieldFootballer[count].footballerData.type == FootballerData.Type.SPE)
            {
                haveSpeType = true;
                break;
            }
        }

        if (!haveSpeType)
            return null;

        List<ChemistryData> listChemistry = Singleton<GameData>.Instance.GetFootballerTypeChimestryFromFootballerType(FootballerData.Type.SPE);
        if (listChemistry == null || listChemistry.Count <= 0)
            return null;
        
        return listChemistry;
    }

    //Get all TEC Team Chemistry
    public List<ChemistryData> GetAllTecChemistryData() 
    {
        // Same pattern as the POW method, for TEC.
        bool haveTecType = false;
        for(int count = 0; count<listInFieldFootballer.Count; count++)
        {
            if (listInFieldFootballer[count].footballerData.type == FootballerData.Type.TEC)
            {
                haveTecType = true;
                break;
            }
        }

        if (!haveTecType)
            return null;

        List<ChemistryData> listChemistry = Singleton<GameData>.Instance.GetFootballerTypeChimestryFromFootballerType(FootballerData.Type.TEC);
        if (listChemistry == null || listChemistry.Count <= 0)
            return null;
        
        return listChemistry;
    }

    //Get All possilbe Chemistry For the Team
    public List<ChemistryData> GetAllChemistry() 
    {
        //Normal
        List<ChemistryData> listChemistry = new List<ChemistryData>(); 

        // Concatenates the five sources in a fixed order: footballer, SELNENOR team, then the POW,
        // SPE and TEC type lists. Nothing is de-duplicated across sources, so an entry appearing
        // in two sources is listed twice. Null results are skipped, and the whole result is null
        // when all five are empty.
        List<ChemistryData> inFieldFootaChemistry = GetAllInFieldFootballerChemistryData();
        if (inFieldFootaChemistry != null)
            listChemistry.AddRange(inFieldFootaChemistry);
        //SELNENOR
        List<ChemistryData> selnenorTeamChemistry = GetAllSelnenorTeamChemistryData();
        if (selnenorTeamChemistry != null)
            listChemistry.AddRange(selnenorTeamChemistry);
        //POW
        List<ChemistryData> powChemistry = GetAllPowChemistryData();
        if (powChemistry != null)
            listChemistry.AddRange(powChemistry);
        //SPE
        List<ChemistryData> speChemistry = GetAllSpeChemistryData();
        if (speChemistry != null)
            listChemistry.AddRange(speChemistry);
        //TEC
        List<ChemistryData> tecChemistry = GetAllTecChemistryData();
        if (tecChemistry != null)
            listChemistry.AddRange(tecChemistry);

        if (listChemistry.Count <= 0)
            return null;

        return listChemistry;
    }

    /// <summary>
    /// Runs the same five sources as GetAllChemistry but keeps only entries whose IsMeetRequirment
    /// passes against the in-field FootballerData list. Unlike the other chemistry methods it
    /// returns an empty list, not null, when nothing qualifies.
    /// </summary>
    public List<ChemistryData> GetAllActivatedChemistry() 
    {
        List<ChemistryData> listActiveChemistry = new List<ChemistryData>();
        // This local shadows the property of the same name and holds FootballerData rather than
        // slots. It is built once and shared by every requirement check below.
        List<FootballerData> listInFieldFootballer = this.listInFieldFootballerData;
        //Normal
        List<ChemistryData> inFieldFootaChemistry = this.GetAllInFieldFootballerChemistryData();
        if (inFieldFootaChemistry != null)
        {
            foreach (ChemistryData chem in inFieldFootaChemistry)
            {
                if (chem.IsMeetRequirment(listInFieldFootballer))
                {
                    listActiveChemistry.Add(chem);
                }
            }
        }
        
        //SELNENOR
        List<ChemistryData> selnenorTeamChemistry = this.GetAllSelnenorTeamChemistryData();
        if (selnenorTeamChemistry != null)
        {
            foreach (ChemistryData chem in selnenorTeamChemistry)
            {
                if (chem.IsMeetRequirment(listInFieldFootballer))
                {
                    listActiveChemistry.Add(chem);
                }
            }
        }
        
        //POW
        List<ChemistryData> powChemistry = this.GetAllPowChemistryData();
        // A type list is null when no in-field footballer has that type, so requirements are
        // checked only for types present on the field.
        if (powChemistry != null)
        {
            foreach (ChemistryData chem in powChemistry)
            {
                if (chem.IsMeetRequirment(listInFieldFootballer))
                {
                    listActiveChemistry.Add(chem);
                }
            }
        }

        //SPE
        List<ChemistryData> speChemistry = this.GetAllSpeChemistryData();
        if (speChemistry != null)
        {
            foreach (ChemistryData chem in speChemistry)
            {
                if (chem.IsMeetRequirment(listInFieldFootballer))
                {
                    listActiveChemistry.Add(chem);
                }
            }
        }

        //TEC
        List<ChemistryData> tecChemistry = this.GetAllTecChemistryData();
        if (tecChemistry != null)
        {
            foreach (ChemistryData chem in tecChemistry)
            {
                if (chem.IsMeetRequirment(listInFieldFootballer))
                {
                    listActiveChemistry.Add(chem);
                }
            }
        }

        return listActiveChemistry;
    }
    #endregion
}
