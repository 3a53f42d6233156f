/*
 * Collects one match's gameplay statistics for a mission and reports them as analytics events when
 * the match starts and when it ends. Gameplay code feeds the counters through PlayerShootData,
 * GoalData and OnToggleAutoPlay, and fills the two substitute id lists. SendData reads the current
 * mission type from GameData and routes to the start or end method for that kind of mission. Start
 * methods stamp the real-time start and seed the auto-play state; end methods stamp the end, close
 * any open auto-play span, then send shot, goal, auto-play and substitution figures.
 * PlayerShootData, SendTeamData and the end methods all read matchInfo, so it must be assigned
 * before they run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AnalyticsData_MissionProgression
{
    /// <summary>
    /// Continue and ContinueFinish resend the start and end data with a "_Continue" suffix on the
    /// quest and event names; SendData ignores both of them for PVP missions.
    /// </summary>
    public enum MissionProgressType
    {
        Start = 0,
        Continue,
        Finish,
        ContinueFinish,
    }
    /// <summary>
    /// Selects which bucket table GetRangeString uses: team attack and defence values, or a 0 to 1
    /// fraction reported as percent bands.
    /// </summary>
    enum RangeType
    {
        AtkDef = 0,
        Percentage01,
    }

#region CommonData
    public MatchInfo matchInfo;
    /// <summary>
    /// Real-time stamps in seconds from Time.realtimeSinceStartup, set by the start and end
    /// methods; their difference is the denominator of the auto-play share.
    /// </summary>
    public float matchRealTimeStart = 0f;
    public float matchRealTimeEnd = 0f;
    /// <summary>
    /// isAutoPlay mirrors the current toggle, autoPlayStartAt marks where the open span began, and
    /// autoPlayDuration sums closed spans in seconds. The start methods do not clear
    /// autoPlayDuration; only ResetInGameData does.
    /// </summary>
    bool isAutoPlay = false;
    float autoPlayStartAt = 0f;
    float autoPlayDuration = 0f;
#endregion CommonData

#region InMatchData
    public int playerTriggerSyncCount = 0;
    /// <summary>
    /// Good and Excellent are subsets of playerShootCount. The distance list gets one entry per
    /// shot, so its mean can be sent at match end.
    /// </summary>
    public int playerShootCount = 0;
    public int playerShootGoodCount = 0;
    public int playerShootExcellentCount = 0;
    public List<float> playerShootDistanceList = new List<float>();
    // goal
    public int fwGoalCount = 0;
    /// <summary>
    /// Goal counts per display position, incremented by GoalData; ResetInGameData leaves these four
    /// counters untouched.
    /// </summary>
    public int mfGoalCount = 0;
    public int dfGoalCount = 0;
    public int gkGoalCount = 0;

    /// <summary>
    /// Instance ids of the substitutes at kick-off and at half-time; SendMatchEndData counts
    /// kick-off substitutes missing from the half-time list as substitutions used.
    /// </summary>
    public List<int> startTeamSubInstanceId = new List<int>();
    public List<int> halfTimeTeamSubInstanceId = new List<int>();
#endregion InMatchData

    public AnalyticsData_MissionProgression()
    {
    }

    /// <summary>
    /// Dispatches on both the progress type and the mission type. PVP has only Start and Finish
    /// paths, so Continue and ContinueFinish send nothing for PVP, and a mission type not listed
    /// sends nothing for any progress type.
    /// </summary>
    public void SendData(MissionProgressType type)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;
        switch (type)
        {
            case MissionProgressType.Start:
                switch (missionData.type)
                {
                    case MissionData.Type.kEventMission:
                        SendEventMissionStartData();
                        break;
                    case MissionData.Type.kMisson:
                        SendQuestMissionStartData();
                        break;
                    case MissionData.Type.kPVPMission:
                        SendPvpMissionStartData();
                        break;
                }
                break;
            case MissionProgressType.Continue:
                switch (missionData.type)
                {
                    case MissionData.Type.kEventMission:
                        SendEventMissionStartData(true);
                        break;
                    case MissionData.Type.kMisson:
                        SendQuestMissionStartData(true);
                        break;
                }
                break;
            case MissionProgressType.Finish:
                switch (missionData.type)
                {
                    case MissionData.Type.kEventMission:
                        SendEventMissionEndData();
                        break;
                    case MissionData.Type.kMisson:
                        SendQuestMissionEndData();
                        break;
                    case MissionData.Type.kPVPMission:
                        SendPvpMissionEndData();
                        break;
                }
                break;
            case MissionProgressType.ContinueFinish:
                switch (missionData.type)
                {
                    case MissionData.Type.kEventMission:
                        SendEventMissionEndData(true);
                        break;
                    case MissionData.Type.kMisson:
                        SendQuestMissionEndData(true);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the per-match counters before a match or a continue; the shot distance list is
    /// replaced with a new one rather than cleared.
    /// </summary>
    public void ResetInGameData()
    {
        autoPlayDuration = 0f;
        playerTriggerSyncCount = 0;
        playerShootCount = 0;
        playerShootGoodCount = 0;
        playerShootExcellentCount = 0;
        playerShootDistanceList = new List<float>();
    }

    public void PlayerShootData(float goalDistance)
    {
        playerShootCount++;
        playerShootDistanceList.Add(goalDistance);
        // The rating is read from the match scene when this is called. Ratings other than Good and
        // Excellent add only to the total.
        switch (matchInfo.matchScene.shootBarResult)
        {
            case RatingData.RatingType.kGood:
                playerShootGoodCount++;
                break;
            case RatingData.RatingType.kExcellent:
                playerShootExcellentCount++;
                break;
        }
    }

    public void GoalData(Football football, FootballerBase footballer)
    {
        // Exact type comparison: only footballers whose runtime type is FootballerPlayer count,
        // not subclasses or other FootballerBase types. Positions other than the four listed are
        // not counted.
        if (footballer.GetType() == typeof(FootballerPlayer))
        {
            switch (footballer.footballerData.displayPosition)
            {
                case FootballerData.DisplayPosistion.FW:
                    fwGoalCount++;
                    break;
                case FootballerData.DisplayPosistion.MF:
                    mfGoalCount++;
                    break;
                case FootballerData.DisplayPosistion.DF:
                    dfGoalCount++;
                    break;
                case FootballerData.DisplayPosistion.GK:
                    gkGoalCount++;
                    break;
            }
        }
    }

    public void OnToggleAutoPlay(bool isAuto)
    {
        // A repeated call with the same state is ignored, so the start mark is not reset.
        // Switching off adds the open span: on at 10 s and off at 40 s adds 30 s to
        // autoPlayDuration.
        if (isAutoPlay != isAuto)
        {
            if (isAuto)
            {
                autoPlayStartAt = Time.realtimeSinceStartup;
            }
            else
            {
                autoPlayDuration += Time.realtimeSinceStartup - autoPlayStartAt;
                autoPlayStartAt = Time.realtimeSinceStartup;
            }
            isAutoPlay = isAuto;
        }
    }

    /// <summary>
    /// Sends three start events (attack band, defence band, and whether the friend footballer is in
    /// the team), each named prefix plus segment plus mission suffix. Example: quest mission 12 on
    /// a continue with attack 900 gives "QuestMission:Atk:751-1250:MissionId12_Continue".
    /// </summary>
    void SendTeamData(bool isContinue)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;
        if (missionData.type == MissionData.Type.kPVPMission)
        {
            // Don't sent any data
            return;
        }

        string preEventName = "QuestMission";
        if (missionData.type == MissionData.Type.kEventMission)
        {
            preEventName = "EventMission";
        }

        string curEventName = string.Empty;
        // Hard quest missions keep the QuestMission prefix here and differ from normal ones only
        // by the HardMissionId suffix.
        if (missionData.isHardQuestMission)
        {
            curEventName += ":HardMissionId" + missionData.missionID;
        }
        else
        {
            curEventName += ":MissionId" + missionData.missionID;
        }
        if (isContinue)
        {
            curEventName += "_Continue";
        }

        TeamData teamData = matchInfo.teamDataPlayer;

        // Team Atk
        int teamAtk = teamData.GetAttackValue();
        string teamAtkEvent = ":Atk:" + GetRangeString(teamAtk);
        // Team Def
        int teamDef = teamData.GetDefenceValue();
        string teamDefEvent = ":Def:" + GetRangeString(teamDef);

        // Send event
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + teamAtkEvent + curEventName);
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + teamDefEvent + curEventName);

        // Use Friend
        string friendEvent = ":UseFriend:";
        // Checks by instance id whether the friend footballer chosen for this match is in the
        // match team held in GameData.
        if (Singleton<GameData>.Instance.matchTeamData.IsInTeam(Singleton<GameData>.Instance.matchFriendFootballerData.instanceID))
        {
            friendEvent += "Yes";
        }
        else
        {
            friendEvent += "No";
        }

        AnalyticsManager.SendGameAnalyticsEvent(preEventName + friendEvent + curEventName);
    }

    /// <summary>
    /// Builds a prefix and a suffix from the mission type, then sends every end-of-match figure
    /// under prefix plus metric plus suffix. For PVP the suffix has no leading colon, so division 3
    /// in normal status gives "PvpMission:Division:PlayerAttemptShootDivision_3". Any status other
    /// than kNormal is reported as playoff.
    /// </summary>
    void SendMatchEndData(bool isContinue)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;
        string preEventName = "QuestMission";
        if (missionData.type == MissionData.Type.kEventMission)
        {
            preEventName = "EventMission";
        }
        else if (missionData.type == MissionData.Type.kPVPMission)
        {
            PvpRecordData pvpRecordData = Singleton<GameData>.Instance.userData.pvpRecord;
            preEventName = "PvpMission";
            if (pvpRecordData.status == PvpRecordData.PvpMatchStatus.kNormal)
            {
                preEventName += ":Division";
            }
            else
            {
                preEventName += ":Playoff";
            }
        }

        string curEventName = string.Empty;
        if (missionData.type != MissionData.Type.kPVPMission)
        {
            if (missionData.isHardQuestMission)
            {
                curEventName = ":HardMissionId" + missionData.missionID;
            }
            else
            {
                curEventName = ":MissionId" + missionData.missionID;
            }
            if (isContinue)
            {
                curEventName += "_Continue";
            }
        }
        else
        {
            PvpRecordData pvpRecordData = Singleton<GameData>.Instance.userData.pvpRecord;
            if (pvpRecordData.status == PvpRecordData.PvpMatchStatus.kNormal)
            {
                curEventName = "Division_" + pvpRecordData.division;
            }
            else
            {
                curEventName = "PlayoffDivision_" + pvpRecordData.division;
            }
        }

        // PlayerAttemptShoot
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":PlayerAttemptShoot" + curEventName, (float)playerShootCount);
        // PlayerShootGood
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":PlayerShootGood" + curEventName, (float)playerShootGoodCount);
        // PlayerShootExcellent
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":PlayerShootExcellent" + curEventName, (float)playerShootExcellentCount);
        // PlayerShootDistance
        float totalDistance = 0.0f;
        // Sends the mean shot distance; when no shots were recorded the value stays 0.
        if (playerShootDistanceList != null && playerShootDistanceList.Count > 0)
        {
            foreach (float distance in playerShootDistanceList)
            {
                totalDistance += distance;
            }
            totalDistance /= playerShootDistanceList.Count;
        }
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":PlayerShootDistance" + curEventName, totalDistance);
        // FW, MF, DF, GK
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":FW_Goal" + curEventName, (float)fwGoalCount);
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":MF_Goal" + curEventName, (float)mfGoalCount);
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":DF_Goal" + curEventName, (float)dfGoalCount);
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":GK_Goal" + curEventName, (float)gkGoalCount);
        // AutoPlay
        float autoPlayTime = autoPlayDuration / (matchRealTimeEnd - matchRealTimeStart);
        autoPlayTime = Mathf.Clamp01(autoPlayTime);
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":AutoPlay:" + GetRangeString(autoPlayTime, RangeType.Percentage01) + curEventName);
        // UsedSubCount
        int usedSubCount = 0;
        // Example: kick-off substitutes [5, 6, 7] and half-time substitutes [6, 7, 9] give 1,
        // since only 5 is missing at half-time.
        for (int i = 0, iMax = startTeamSubInstanceId.Count; i < iMax; i++)
        {
            if (!halfTimeTeamSubInstanceId.Contains(startTeamSubInstanceId[i]))
            {
                usedSubCount++;
            }
        }
        AnalyticsManager.SendGameAnalyticsEvent(preEventName + ":UsedSubCount" + curEventName, (float)usedSubCount);
    }

    /// <summary>
    /// Checks upper bounds in ascending order, each inclusive: 750 gives "501-750" and 750.5 gives
    /// "751-1250". For Percentage01, 0.25 gives "0-25" and 0.3 gives "26-50". Values past the last
    /// bound fall into the open top band.
    /// </summary>
    string GetRangeString(float target, RangeType rangeType = RangeType.AtkDef)
    {
        string result = string.Empty;
        switch (rangeType)
        {
            case RangeType.AtkDef:
                if (target <= 500)
                {
                    result = "0-500";
                }
                else if (target <= 750)
                {
                    result = "501-750";
                }
                else if (target <= 1250)
                {
                    result = "751-1250";
                }
                else if (target <= 2000)
                {
                    result = "1251-2000";
                }
                else if (target <= 2500)
                {
                    result = "2001-2500";
                }
                else if (target <= 3000)
                {
                    result = "2501-3000";
                }
                else
                {
                    result = "3001+";
                }
                break;
            case RangeType.Percentage01:
                if (target <= 0.25f)
                {
                    result = "0-25";
                }
                else if (target <= 0.5f)
                {
                    result = "26-50";
                }
                else if (target <= 0.75f)
                {
                    result = "51-75";
                }
                else
                {
                    result = "76-100";
                }
                break;
        }
        return result;
    }

#region EventMission

    void SendEventMissionStartData(bool isContinue = false)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;

        // When the saved match_auto_skill preference is 1, auto-play is treated as on since
        // kick-off, and that span is counted once the end method closes it.
        matchRealTimeStart = Time.realtimeSinceStartup;
        autoPlayStartAt = matchRealTimeStart;
        isAutoPlay = (PlayerPrefs.GetInt("match_auto_skill", 0) == 1);

        SendTeamData(isContinue);
    }

    void SendEventMissionEndData(bool isContinue = false)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;

        matchRealTimeEnd = Time.realtimeSinceStartup;
        // Closes any auto-play span still open so its time is counted before SendMatchEndData
        // computes the share.
        OnToggleAutoPlay(false);

        switch (matchInfo.currentMatchState)
        {
            case MatchInfo.MatchState.RESULT_PLAYER_WIN:
                break;
            case MatchInfo.MatchState.RESULT_PLAYER_DRAW:
            case MatchInfo.MatchState.RESULT_PLAYER_LOSE:
                break;
        }

        SendMatchEndData(isContinue);
    }

#endregion EventMission

#region QuestMission

    void SendQuestMissionStartData(bool isContinue = false)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;

        matchRealTimeStart = Time.realtimeSinceStartup;
        autoPlayStartAt = matchRealTimeStart;
        isAutoPlay = (PlayerPrefs.GetInt("match_auto_skill", 0) == 1);

        string preEventName = string.Empty;
        if (missionData.isHardQuestMission)
        {
            preEventName = "HardQuestMission";
        }
        else
        {
            preEventName = "QuestMission";
        }

        SendTeamData(isContinue);
    }

    void SendQuestMissionEndData(bool isContinue = false)
    {
        MissionData missionData = Singleton<GameData>.Instance.matchMissionData;

        // Same order as the event end path: stamp the end and close auto-play before
        // SendMatchEndData reads them.
        matchRealTimeEnd = Time.realtimeSinceStartup;
        OnToggleAutoPlay(false);

        string preEventName = string.Empty;
        if (missionData.isHardQuestMission)
        {
            preEventName = "HardQuestMission";
        }
        else
        {
            preEventName = "QuestMission";
        }

        switch (matchInfo.currentMatchState)
        {
            case MatchInfo.MatchState.RESULT_PLAYER_WIN:
                break;
            case MatchInfo.MatchState.RESULT_PLAYER_DRAW:
            case MatchInfo.MatchState.RESULT_PLAYER_LOSE:
                break;
        }

        SendMatchEndData(isContinue);
    }

#endregion QuestMission

#region PVPMission

    /// <summary>
    /// The PVP start skips SendTeamData. Instead it reports a single match-start event through the
    /// TapjoyController singleton, labelled with the division and the Normal or Playoff mode.
    /// </summary>
    void SendPvpMissionStartData()
    {
        matchRealTimeStart = Time.realtimeSinceStartup;
        autoPlayStartAt = matchRealTimeStart;
        isAutoPlay = (PlayerPrefs.GetInt("match_auto_skill", 0) == 1);

        PvpRecordData pvpRecordData = Singleton<GameData>.Instance.userData.pvpRecord;
        string gameMode = "Normal";
        // Only kPlayoff is labelled Playoff here, whereas SendMatchEndData labels every status
        // other than kNormal as playoff.
        if (pvpRecordData.status == PvpRecordData.PvpMatchStatus.kPlayoff)
        {
            gameMode = "Playoff";
        }

        Singleton<TapjoyController>.Instance.TrackEvent("Match", "PVP", "Division_" + pvpRecordData.division + "_" + gameMode, "Start", 0);
    }

    void SendPvpMissionEndData()
    {
        matchRealTimeEnd = Time.realtimeSinceStartup;
        OnToggleAutoPlay(false);

        // isContinue is passed as false; SendMatchEndData does not use it for PVP.
        SendMatchEndData(false);
    }

#endregion PVPMission
}
