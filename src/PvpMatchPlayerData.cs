/*
 * Parses one PvP opponent entry. Most fields sit under the "d" sub-node, while the status code is
 * read from the outer node.
 */
using UnityEngine;
using SimpleJSON;

public class PvpMatchPlayerData
{
	public enum PvpPlayerStatus
	{
		kCanPlay = 0,
		kLose = 1,
		kDraw = 2,
		kWin = 3,
	}

	public int user_id;
	public string name;
	public int level;
	public TeamIconData teamIconData;
	public PvpPlayerStatus status;

	public MissionTeamData missionTeamData;

	public PvpMatchPlayerData(JSONNode jsonNode)
	{
		JSONNode jNode = jsonNode["d"];

		user_id = jNode["user_id"].AsInt;
		name = jNode["user_name"];
		level = jNode["level"].AsInt;
		// "s" is read from jsonNode rather than jNode.
		status = (PvpPlayerStatus)(jsonNode["s"].AsInt);
		teamIconData = new TeamIconData (jNode["emblem_id"].AsInt);
		missionTeamData = new MissionTeamData (jNode["team_data"]);
	}
}
