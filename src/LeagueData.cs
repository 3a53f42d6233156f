/*
 * Parses a league's schedule strings, up to four rounds of promotion rank and rank-band rewards,
 * and the standings table from JSON. LeagueData builds each round and the record list from
 * optional keys, leaving a field null when its key is absent, and sorts the records by ascending
 * rank after parsing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class LeagueRewardGroup
{
	#region - Value -
    /// <summary>
    /// The -1 defaults never survive construction, since the constructor always reads "f" and "t".
    /// </summary>
    public int rankFrom = -1;
    public int rankTo = -1;
    public List<RewardData> listRewardData;
    #endregion


    public LeagueRewardGroup(JSONNode jsonNode)
    {
        rankFrom = jsonNode["f"].AsInt;
        rankTo = jsonNode["t"].AsInt;

        // listRewardData stays null when "r" is absent, while an empty array yields an empty list;
        // callers must handle both.
        if (jsonNode["r"] != null)
        {
            listRewardData = new List<RewardData>();
            var jReward = jsonNode["r"].AsArray;
            foreach (JSONNode node in jReward)
            {
                listRewardData.Add(new RewardData(node));
            }
        }
    }
}

public class LeagueRounddata
{
    #region - Value -
    public int promotionRank;
    public List<LeagueRewardGroup> listLeagueRewardGroup;
    #endregion


    public LeagueRounddata(JSONNode jsonNode)
    {
        promotionRank = jsonNode["pr"].AsInt;

        // As with reward groups, a missing "r" leaves listLeagueRewardGroup null.
        if (jsonNode["r"] != null)
        {
            listLeagueRewardGroup = new List<LeagueRewardGroup>();
            var jLeagueRewardGroup = jsonNode["r"].AsArray;
            foreach (JSONNode node in jLeagueRewardGroup)
            {
                listLeagueRewardGroup.Add(new LeagueRewardGroup(node));
            }
        }
    }
}

public class LeagueRecord
{
    #region - Value -
    public int rank;
    public int played = 0;
    public int match = 0;
    public int score = 0;
    public int win = 0;
    public int draw = 0;
    public int lose = 0;
    public int goal = 0;
    public int goalLose = 0;
    #endregion


    /// <summary>
    /// Every stat is read with AsInt, replacing the 0 field defaults with whatever the node gives.
    /// </summary>
    public LeagueRecord(JSONNode jsonNode)
    {
        rank = jsonNode["rank"].AsInt;
        played = jsonNode["played"].AsInt;
        match = jsonNode["match"].AsInt;
        score = jsonNode["score"].AsInt;
        win = jsonNode["win"].AsInt;
        draw = jsonNode["draw"].AsInt;
        lose = jsonNode["lose"].AsInt;
        goal = jsonNode["goal"].AsInt;
        goalLose = jsonNode["goalLose"].AsInt;
    }

    /// <summary>
    /// Orders records by ascending rank for List.Sort; List.Sort is unstable, so records with equal
    /// rank keep no guaranteed order.
    /// </summary>
    public static int CompareByRank(LeagueRecord r1, LeagueRecord r2)
    {
        return r1.rank.CompareTo(r2.rank);
    }
}

public class LeagueData : BaseData
{
    #region - Value -
    //Data
    public string name;
    public string desc;
    /// <summary>
    /// Dates are kept as raw strings; no parsing or validation happens here.
    /// </summary>
    public string registerStartAt;
    public string registerEndAt;
    public string startAt;
    public LeagueRounddata leagueRounddata1;
    public LeagueRounddata leagueRounddata2;
    public LeagueRounddata leagueRounddata3;
    public LeagueRounddata leagueRounddata4;
    public List<LeagueRecord> listLeagueRecord;
    #endregion


    public LeagueData(JSONNode jsonNode) : base(jsonNode)
    {
        name = (string)jsonNode["name"];
        desc = (string)jsonNode["desc"];
        registerStartAt = (string)jsonNode["registerStartAt"];
        registerEndAt = (string)jsonNode["registerEndAt"];
        startAt = (string)jsonNode["startAt"];

        // Each round is optional; a missing "data_round_N" leaves the matching field null.
        if (jsonNode["data_round_1"] != null)
        {
            leagueRounddata1 = new LeagueRounddata(jsonNode["data_round_1"]);
        }
        if (jsonNode["data_round_2"] != null)
        {
            leagueRounddata2 = new LeagueRounddata(jsonNode["data_round_2"]);
        }
        if (jsonNode["data_round_3"] != null)
        {
            leagueRounddata3 = new LeagueRounddata(jsonNode["data_round_3"]);
        }
        if (jsonNode["data_round_4"] != null)
        {
            leagueRounddata4 = new LeagueRounddata(jsonNode["data_round_4"]);
        }
        if (jsonNode["league_record"] != null)
        {
            listLeagueRecord = new List<LeagueRecord>();
            var jLeagueRecord = jsonNode["league_record"].AsArray;
            foreach (JSONNode node in jLeagueRecord)
            {
                listLeagueRecord.Add(new LeagueRecord(node));
            }
            // Sorting happens once here, so whenever the list is non-null it is ordered by
            // ascending rank.
            listLeagueRecord.Sort(LeagueRecord.CompareByRank);
        }
    }
}
