/*
 * A single shared instance holds the client's cached game state: the user, missions, achievements,
 * match selections, leagues, shop items and page state. On Start it loads the equipment table from
 * the asset bundle held by the Request singleton, so equipmentData is null until then. It also
 * keeps chemistry entries indexed three ways, by footballer id, by team id and by footballer type.
 * Callers clear them with ClearChemistryData, add entries one by one with
 * AddChimestryIDsFromFootballerID, and then read them through the lookup methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Library.ArrayExtensions;
using Library.K_Collection;
using Library.DataTable;
using Library;
using Library.K_Framework;

public class GameData : Singleton<GameData>
{
    public UserData userData = null;//user
    public DailyLoginData dailyLoginData = null;
    public TeamData matchTeamData = null;
    public TeamData matchTeamDataCache = null;
    public FootballerData matchFriendFootballerData;
    public FriendData matchFriendData;
    public MissionData matchMissionData = null;
    public bool unlockMission = false;
    FootballerEquipmentData _equipmentData;
    public PageCacheData pageCache;


    public FootballerEquipmentData equipmentData
    {
        get { return _equipmentData; }
    }

    public List<DailyMissionData> listDailyMission = new List<DailyMissionData>();
    //achievement
    public List<AchievementData> listAchievement = new List<AchievementData>();
    public List<AchievementData> listCompleteAchievement = new List<AchievementData>();
    public List<BannerData> listBannerData = new List<BannerData>();
    public List<FriendGiftData> listFriendGiftData = new List<FriendGiftData>();
    public string facebookShareUrl = string.Empty;
    public List<int> listRewardIndex = new List<int>();
    public List<FootballerData> listGachaFootballer = new List<FootballerData>();
    public List<TeamIconData> teamIconList = null;

    public List<SuitData> teamSuitDataList = null;
    public Dictionary<FootballerData.DisplayPosistion, FootballerData> selectedPartsDataDict;
    public List<Player> currentFullPlayerList = null;
    public List<Player> sortedTeamList = null;
    //chemistry data
    List<ChemistryData> _listChemistryData = new List<ChemistryData>();
    /// <summary>
    /// Keyed by footballer id and filled only by normal-type entries.
    /// </summary>
    Dictionary<int, List<ChemistryData>> _dictFootballerChemistry = new Dictionary<int, List<ChemistryData>>();
    /// <summary>
    /// Keyed by the entry's team id and filled only by team-type entries.
    /// </summary>
    Dictionary<int, List<ChemistryData>> _dictSELNENORTeamChemistry = new Dictionary<int, List<ChemistryData>>();
    /// <summary>
    /// Keyed by POW, SPE or TEC and filled only by the three type-based entries.
    /// </summary>
    Dictionary<FootballerData.Type, List<ChemistryData>> _dictFootballerTypeChemistry = new Dictionary<FootballerData.Type, List<ChemistryData>>();
    public int lv = 0; // level stage
    public int vip = 0;
    public int messageCount = 0;

    //pvp
    public List<LeagueData> listRegisterLeagueData = new List<LeagueData>();
    public List<LeagueData> listRunningLeagueData = new List<LeagueData>();
    //news data
    public List<NewsData> newsDataList = new List<NewsData>();
    
    public List<PvpShopItemData> listPvpShopItem = new List<PvpShopItemData>();
    public int raritySeperate = 3;
    public string s1TeamScoreCache = string.Empty;
    public string s2TeamScoreCache = string.Empty;
    public List<Page> loadedPages = new List<Page>();
    public Currentpage ShouldGoToPage = Currentpage.none;

    
    /// <summary>
    /// Never returns null: when no list is set, a new empty list is made on each read, so items
    /// added to it are not kept.
    /// </summary>
    public List<Player> CurrentList
    {
        get
        {
            if (currentFullPlayerList == null)
            {
                return new List<Player>();
            }
            return currentFullPlayerList;
        }
    }

    public enum Currentpage
    {
        none,
        sell,
        ChooseExpBall,
        equpidment,
        evolution,
        chooseCharForLevelUp,
        detail,

        core,
        parts_top,
        parts_left,
        parts_middle,
        parts_right,
        parts_bottom,

        equipeCore,
        chooseTeamLeader,
        eventQuest,
        normalQuest,
    }
    /// <summary>
    /// Pairs a page's runtime type with an optional string payload, which defaults to the empty
    /// string.
    /// </summary>
    public class PageCacheData
    {
        public Type pageType;
        public string strData;
        public PageCacheData(Type pageType, string strData = "")
        {
            this.pageType = pageType;
            this.strData = strData;
        }
    }

    #region singleton
    void Start()
    {
        // Runs once when the component starts; the result is cast with as, so a missing asset or
        // one of another type leaves equipmentData null rather than throwing.
        _equipmentData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("FootballerEquipmentData") as FootballerEquipmentData;
    }

    void Update()
    {
    }
    #endregion

    /// <summary>
    /// Built once on first read and cached in teamIconList, holding icon ids 1 through 16 without
    /// 8; if teamIconList is assigned elsewhere first, that list is returned unchanged.
    /// </summary>
    public List<TeamIconData> GetTempTeamBatchList
    {
        get
        {
            if (teamIconList == null)
            {
                teamIconList = new List<TeamIconData>();
                teamIconList.Add(new TeamIconData(1));
                teamIconList.Add(new TeamIconData(2));
                teamIconList.Add(new TeamIconData(3));
                teamIconList.Add(new TeamIconData(4));
                teamIconList.Add(new TeamIconData(5));
                teamIconList.Add(new TeamIconData(6));
                teamIconList.Add(new TeamIconData(7));
                teamIconList.Add(new TeamIconData(9));
                teamIconList.Add(new TeamIconData(10));
                teamIconList.Add(new TeamIconData(11));
                teamIconList.Add(new TeamIconData(12));
                teamIconList.Add(new TeamIconData(13));
                teamIconList.Add(new TeamIconData(14));
                teamIconList.Add(new TeamIconData(15));
                teamIconList.Add(new TeamIconData(16));
                return teamIconList;
            }
            else
            {
                return teamIconList;
            }
        }
    }

    /// <summary>
    /// Counts missions whose progress exactly equals amount; progress above amount is not counted,
    /// and an empty list gives 0.
    /// </summary>
    public int GetDailyMissionClaimCount()
    {
        if(listDailyMission.Count > 0)
        {
            int count = 0;
            foreach(var item in listDailyMission)
            {
                if(item.progress == item.amount)
                {
                    count++;
                }
            }
            return count;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Applies the same exact-match rule to listAchievement; listCompleteAchievement is not read
    /// here.
    /// </summary>
    public int GetAchievementClaimCount()
    {
        if(listAchievement.Count > 0)
        {
            int count = 0;
            foreach(var item in listAchievement)
            {
                if(item.progress == item.amount)
                {
                    count++;
                }
            }
            return count;
        }
        else
        {
            return 0;
        }
    }

    #region chimestry
    
    /// <summary>
    /// Empties the full list and all three indexes; call it before reloading so entries from an
    /// earlier load do not stay in the per-key lists.
    /// </summary>
    public void ClearChemistryData()
    {
        _listChemistryData.Clear();
        _dictFootballerChemistry.Clear();
	    _dictSELNENORTeamChemistry.Clear();
        _dictFootballerTypeChemistry.Clear();
    }
    
    /// <summary>
    /// Appends the entry to the full list with no repeat check, then files it in one index by its
    /// type; the Contains checks keep each per-key list free of repeats. Any type outside the five
    /// handled cases is only added to the full list.
    /// </summary>
    public void AddChimestryIDsFromFootballerID(ChemistryData chemistryData)
    {
        _listChemistryData.Add(chemistryData);
        switch (chemistryData.type)
        {
            case ChemistryData.ChemistryType.kNormal:
                // A normal entry is filed under every id of every footballer group: groups {3,7}
                // and {7,9} file it under 3, 7 and 9, and only once under 7 because of the
                // Contains check.
                foreach (var footballerInfo in chemistryData.footballerList)
                {
                    foreach (var footballerID in footballerInfo.footballerIdList)
                    {
                        if (!_dictFootballerChemistry.ContainsKey(footballerID))
                            _dictFootballerChemistry.Add(footballerID, new List<ChemistryData>());
                        if (!_dictFootballerChemistry[footballerID].Contains(chemistryData))
                            _dictFootballerChemistry[footballerID].Add(chemistryData);
                    }
                }
                break;
            // A team entry is filed under its single team id.
            case ChemistryData.ChemistryType.kTeam:
                if (!_dictSELNENORTeamChemistry.ContainsKey(chemistryData.selnenorTeamId))
                    _dictSELNENORTeamChemistry.Add(chemistryData.selnenorTeamId, new List<ChemistryData>());
                if (!_dictSELNENORTeamChemistry[chemistryData.selnenorTeamId].Contains(chemistryData))
                    _dictSELNENORTeamChemistry[chemistryData.selnenorTeamId].Add(chemistryData);
                break;
            // Each of the three type cases files the entry under one fixed footballer type.
            case ChemistryData.ChemistryType.kPowType:
                if (!_dictFootballerTypeChemistry.ContainsKey(FootballerData.Type.POW))
                    _dictFootballerTypeChemistry.Add(FootballerData.Type.POW, new List<ChemistryData>());
                if (!_dictFootballerTypeChemistry[FootballerData.Type.POW].Contains(chemistryData))
                    _dictFootballerTypeChemistry[FootballerData.Type.POW].Add(chemistryData);
                break;
            case ChemistryData.ChemistryType.kSpeType:
                if (!_dictFootballerTypeChemistry.ContainsKey(FootballerData.Type.SPE))
                    _dictFootballerTypeChemistry.Add(FootballerData.Type.SPE, new List<ChemistryData>());
                if (!_dictFootballerTypeChemistry[FootballerData.Type.SPE].Contains(chemistryData))
                    _dictFootballerTypeChemistry[FootballerData.Type.SPE].Add(chemistryData);
                break;
            case ChemistryData.ChemistryType.kTecType:
                if (!_dictFootballerTypeChemistry.ContainsKey(FootballerData.Type.TEC))
                    _dictFootballerTypeChemistry.Add(FootballerData.Type.TEC, new List<ChemistryData>());
                if (!_dictFootballerTypeChemistry[FootballerData.Type.TEC].Contains(chemistryData))
                    _dictFootballerTypeChemistry[FootballerData.Type.TEC].Add(chemistryData);
                break;
        }
    }
    
    /// <summary>
    /// Gives null, not an empty list, when the footballer has no entries; otherwise a new list of
    /// ids in the order the entries were added.
    /// </summary>
    public List<int> GetFootballerChimestryIDsFromFootballerID(int footballerID)
    {
        var chimestries = GetFootballerChimestryFromFootballerID(footballerID);
        if (chimestries == null)
            return null;
        var ids = new List<int>();
        foreach (var chimestry in chimestries)
            ids.Add(chimestry.id);
        return ids;
    }
    
    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the index; null when the
    /// id was never added.
    /// </summary>
    public List<ChemistryData> GetFootballerChimestryFromFootballerID(int footballerID)
    {
        if (!_dictFootballerChemistry.ContainsKey(footballerID))
            return null;
        return _dictFootballerChemistry[footballerID];
    }
    
    /// <summary>
    /// The key is a team id; null when the team has none.
    /// </summary>
    public List<int> GetTeamChimestryIDsFromTeamID(int selnenorTeamId)
    {
        var chimestries = GetTeamChimestryFromTeamID(selnenorTeamId);
        if (chimestries == null)
            return null;
        var ids = new List<int>();
        foreach (var chimestry in chimestries)
            ids.Add(chimestry.id);
        return ids;
    }
    
    /// <summary>
    /// Returns the live stored list, not a copy.
    /// </summary>
    public List<ChemistryData> GetTeamChimestryFromTeamID(int selnenorTeamId)
    {
        if (!_dictSELNENORTeamChemistry.ContainsKey(selnenorTeamId))
            return null;
        return _dictSELNENORTeamChemistry[selnenorTeamId];
    }
    
    /// <summary>
    /// Works like the footballer lookup: null when no entry of that type was added, otherwise a new
    /// list of ids.
    /// </summary>
    public List<int> GetFootballerTypeChimestryIDsFromFootballerType(FootballerData.Type footballerType)
    {
        var chimestries = GetFootballerTypeChimestryFromFootballerType(footballerType);
        if (chimestries == null)
            return null;
        var ids = new List<int>();
        foreach (var chimestry in chimestries)
            ids.Add(chimestry.id);
        return ids;
    }
    
    /// <summary>
    /// Returns the live stored list, or null when no entry of that type was added.
    /// </summary>
    public List<ChemistryData> GetFootballerTypeChimestryFromFootballerType(FootballerData.Type footballerType)
    {
        if (!_dictFootballerTypeChemistry.ContainsKey(footballerType))
            return null;
        return _dictFootballerTypeChemistry[footballerType];
    }
    #endregion
}
