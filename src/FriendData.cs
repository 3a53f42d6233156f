/*
 * Parses a friend entry from JSON on top of the base user fields and copies some of those into
 * friend-specific fields. It also turns the server's status text into a relationship state seen
 * from the logged-in user's side.
 */
using SimpleJSON;
using UnityEngine;
using Library.DataTable;


public class FriendData : UserData
{
    /// <summary>
    /// ERROR is also what any status text other than the three known words maps to, including a
    /// missing status.
    /// </summary>
    public enum FD_STATUS
    {
        ERROR = 0,   // have error
        REQUEST,     // request , NOTE that your icon is in another user
        ACCEPT,      // mutual relationship
        WAIT_FOR_REPLY,// your request is not be accept or reject
        RANDOM, // from get new get friend, not my real friend
    }

    public int id;
    public int iconId;
    public string friendName;
    public int fdLevel;
    public int fdPoint;
    public double lastLoginTime;
    public FootballerData teamLeaderData;
    public int requestFrom;
    public int requestTo;
    public int friendGiftRemainTime = -1;

    private string _status;

    public FriendData(JSONNode jsonNode) : base(jsonNode)
    {
        id = base.userID;

        iconId         = 1;
        // name, level and teamleader come from the base constructor, which has already run; iconId
        // and fdPoint start at fixed values.
        friendName     = name;
        fdLevel        = level;
        fdPoint        = 0;
        lastLoginTime = jsonNode["last_login"].AsDouble;
        teamLeaderData = teamleader;
        requestFrom = jsonNode["from"].AsInt;
        requestTo = jsonNode["to"].AsInt;
        _status         = jsonNode["status"];

        // -1 marks that the payload carried no remaining gift time.
        if (jsonNode["friend_gift_remain_time"] != null)
        {
            friendGiftRemainTime = jsonNode["friend_gift_remain_time"].AsInt;
        }
        else
        {
            friendGiftRemainTime = -1;
        }
    }

    /// <summary>
    /// Recomputed on every read, so a "request" is judged against whichever user GameData holds at
    /// that moment.
    /// </summary>
    public FD_STATUS fdState
    {
        get
        {
            return getFdStatus(_status);
        }
    }

    private FD_STATUS getFdStatus(string fdStatus)
    {
        if (string.Compare(fdStatus, "request") == 0)
        {
            // The user who sent the request sees it as waiting for a reply; the user who received
            // it sees an incoming request.
            if (requestFrom == Singleton<GameData>.Instance.userData.userID)
            {
                return FD_STATUS.WAIT_FOR_REPLY;
            }
            else
            {
                return FD_STATUS.REQUEST;
            }
        }
        else if (string.Compare(fdStatus, "accept") == 0)
        {
            return FD_STATUS.ACCEPT;
        }
        else if (string.Compare(fdStatus, "random") == 0)
        {
            return FD_STATUS.RANDOM;
        }
        else
        {
            Debug.LogError("status error");
            return FD_STATUS.ERROR;
        }
    }

    public FootballerData GetTeamFootballerData
    {
        get
        {
            return teamLeaderData;
        }
    }
}
