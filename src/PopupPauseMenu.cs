using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Match pause menu with the buttons ButtonTeamInfo, ButtonFootballerInfo, ButtonQuit and
/// ButtonResume. It carries the match's reward rarities and the hard-mission conditions.
/// </summary>
public class PopupPauseMenu : Popup
{
	public List<HardQuestMissionData.ConditionData> listConditionData;
	public List<int> listReward;

}
