using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchJobTests
{
	const string Pages = "MainScene/SubPageContainer/";

	static string Errors()
	{
		return string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(6))));
	}

	// Main → match menu → a sub page of it, as the wired buttons do (Page.OnBtnClicked with the button).
	static void OpenFromMatchMenu(string button)
	{
		Play.Do("call " + Pages + "HomePage(Clone) HomePage.OnBtnClicked " + Pages + "HomePage(Clone)/BtnMatch");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "MatchPage(Clone) MatchPage.OnBtnClicked " + Pages + "MatchPage(Clone)/BtnContainer/" + button);
		Play.Do("wait 1");
	}

	[Fact]
	public void QuestMatchPlaysToTheFinalWhistleAndTheResultPagesLeadBackToMain()
	{
		QuestPathToKickOff();
		List<string> calls = RecordCalls("s1", "s2");
		MatchInfo matchInfo = UnityEngine.Object.FindObjectOfType<MatchInfo>();
		// The first kick-off waits with no tackle left queued from the frames before it: one would stop every
		// tackle, and every shot of a marked holder, until the next restart.
		Assert.Equal(MatchInfo.MatchState.WAIT_KICK_OFF_PLAYER, matchInfo.currentMatchState);
		Assert.False(matchInfo.IsSomeoneTackling());
		// Offside for the opponents is judged against the player's last outfielder: the one nearest the player's
		// own goal line, at the lowest z.
		FootballerBase lastDefender = UnityEngine.Object.FindObjectsOfType<FootballerPlayer>().Where(f => !f.isGK).OrderBy(f => f.transform.position.z).First();
		Assert.Same(lastDefender, matchInfo.GetLastOppo(typeof(FootballerOpponent), false));
		string clips = MatchHost.PlayToTheFinalWhistle();
		// Both halves kicked off and ran their 45 minutes; the footballers' clips played their events.
		Assert.Matches("^KickOff@00:00.*Half@45:00.*KickOff@00:00.*End@45:00", clips);
		Assert.Contains(FootballerClips.started, c => c.StartsWith("Pass:"));
		Assert.Contains(FootballerClips.started, c => c.StartsWith("ReceiveBall:"));
		Assert.Empty(FootballerClips.missing);
		string score = matchInfo.teamScore1 + " " + matchInfo.teamScore2;
		// A lost quest offers a continue (the account holds real coins); declining it opens the results.
		if (matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_LOSE)
		{
			string popup = "MatchScene/Canvas/PopupYesNo(Clone)";
			Assert.Equal("continueMsgTitle", GameHost.Find(popup + "/AnimationContent/TextTitle").GetComponent<UnityEngine.UI.Text>().text);
			Play.Do("call " + popup + " Popup.OnButtonClick " + popup + "/AnimationContent/ButtonNo");
		}
		Play.Do("wait 2");
		Assert.Equal("PostMatchScene", Play.Scene);
		Assert.Contains("mission/complete " + score, calls);
		// A win adds the mission's 100 coins and 20 exp and its rewards (100 coins more), and opens mission 2; a
		// loss adds nothing. The start spent the mission's 3 stamina.
		UserData user = Singleton<GameData>.Instance.userData;
		bool won = matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN;
		Assert.Equal(won ? "10200 20 True" : "10000 0 False", user.coin + " " + user.exp + " " + user.GetAllQuestData()[0].missionList[1].isUnlocked);
		Assert.Equal(27, user.stamina);
		for (int i = 0; i < 8 && Play.Scene == "PostMatchScene"; i++)
		{
			Play.Do("call PostMatchScene PostMatchScene.OnNextClicked");
			Play.Do("wait 1");
		}
		Assert.Equal("Main", Play.Scene);
		Assert.Null(Singleton<GameData>.Instance.matchFriendData);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void BallOverTheGoalLineOffAnAttackerGivesTheDefendersAGoalKickThatRestartsPlayOnThePitch()
	{
		QuestPathToKickOff();
		MatchInfo matchInfo = UnityEngine.Object.FindObjectOfType<MatchInfo>();
		for (int i = 0; i < 20 && matchInfo.currentMatchState != MatchInfo.MatchState.NORMAL; i++)
		{
			Play.Do("wait 0.5");
		}
		// Player_4 is the last to touch the ball, which lies past the opponents' goal line, wide of their goal.
		Football ball = matchInfo.football;
		ball.AttachTo(GameObject.Find("Player_4").GetComponent<FootballerBase>());
		ball.Detach();
		ball.transform.position = new Vector3(20f, 0f, 70f);
		List<MatchInfo.MatchState> states = new List<MatchInfo.MatchState> { matchInfo.currentMatchState };
		bool kickOnPitch = false;
		for (int i = 0; i < 60; i++)
		{
			Play.Do("wait 0.1");
			if (matchInfo.currentMatchState != states.Last())
			{
				states.Add(matchInfo.currentMatchState);
				kickOnPitch |= matchInfo.currentMatchState == MatchInfo.MatchState.GOAL_KICK_OPPO && matchInfo.IsInsideFootballField(ball.transform.position);
			}
		}
		// The opponents' keeper kicks from the goal kick's spot on the pitch, and play goes on: no corner for the side
		// that missed.
		Assert.Equal(new[] { MatchInfo.MatchState.NORMAL, MatchInfo.MatchState.GOAL_OUT_OPPO, MatchInfo.MatchState.GOAL_KICK_OPPO, MatchInfo.MatchState.NORMAL }, states.Take(4));
		Assert.DoesNotContain(MatchInfo.MatchState.GOAL_OUT_CORNER_PLAYER, states);
		Assert.True(kickOnPitch);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void HardMissionOfAQuestStartsAndThePreMatchSceneLoads()
	{
		Play.ReturningPlayer();
		OpenFromMatchMenu("BtnQuest");
		Play.Do("call " + Pages + "QuestPage(Clone)/ScrollLayout/QuestScroll/VerticalLayout/QuestMission_1 QuestListItem.OnClick");
		Play.Do("wait 1");
		string page = Pages + "MissionPage(Clone)";
		// The quest's hard mode: its button switches the list to the hard missions.
		Play.Do("call " + page + " MissionPage.OnBtnClicked " + page + "/Title/ButtonGameMode");
		Play.Do("wait 1");
		string item = page + "/HardModeScroll/VerticalLayout/QuestMission_1_101";
		Play.Do("call " + item + " HardMissionListItem.OnButtonClick " + item);
		Play.Do("wait 1");
		Play.Do("call " + Pages + "PrematchSelectFriendPage(Clone)/Scroll/VerticalLayout/PrematchSelectFriendItem(Clone) PrematchSelectFriendItem.OnClicked");
		Play.Do("wait 1");
		// The new team meets the hard mission's condition (team cost within 1000): Ready is live.
		string edit = Pages + "PrematchEditTeamPage(Clone)";
		Assert.True(GameHost.Find(edit + "/PanelContent/ButtonReady").GetComponent<UnityEngine.UI.Button>().interactable);
		List<string> calls = RecordCalls("mission_instance_id");
		Play.Do("call " + edit + " PrematchEditTeamPage.OnBtnClicked " + edit + "/PanelContent/ButtonReady");
		Play.Do("wait 2");
		Assert.Equal(new[] { "hardMission/start 101" }, calls);
		Assert.Equal("PreMatchScene", Play.Scene);
		MissionData mission = Singleton<GameData>.Instance.matchMissionData;
		Assert.Equal(101, mission.missionID);
		Assert.True(mission.isHardQuestMission);
		Assert.Equal("team_5_name", GameHost.Find("TextAniTeamName2").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	/// <summary>The quest path of the test above, to the kick-off (the player's random draws seeded).</summary>
	static void QuestPathToKickOff()
	{
		Play.ReturningPlayer();
		UnityEngine.Random.InitState(1);
		OpenFromMatchMenu("BtnQuest");
		Play.Do("call " + Pages + "QuestPage(Clone)/ScrollLayout/QuestScroll/VerticalLayout/QuestMission_1 QuestListItem.OnClick");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "MissionPage(Clone)/Scroll/VerticalLayout/QuestMission_1_1 MissionListItem.OnClick");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "PrematchSelectFriendPage(Clone)/Scroll/VerticalLayout/PrematchSelectFriendItem(Clone) PrematchSelectFriendItem.OnClicked");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "PrematchEditTeamPage(Clone) PrematchEditTeamPage.OnBtnClicked " + Pages + "PrematchEditTeamPage(Clone)/PanelContent/ButtonReady");
		Play.Do("wait 2");
		Assert.Equal("PreMatchScene", Play.Scene);
		GameData gd = Singleton<GameData>.Instance;
		Assert.Equal(1, gd.matchMissionData.missionID);
		Assert.True(gd.matchMissionData.startID > 0);
		Assert.NotNull(gd.matchFriendData);
		Assert.Equal("team_1_name", GameHost.Find("TextAniTeamName2").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
		MatchHost.TapThroughPreMatch();
		Assert.Equal("MatchScene", Play.Scene);
		// The game's own, in Unity's order too (every Start of the scene before its first Update): MatchInfo.Start
		// puts every footballer at the origin (UpdateModel) and the kick-off places them a frame later; meanwhile the
		// first to decide takes the ball and the other side's guards find no opponent farther than 1 unit
		// (FootballerBase.cs:1934). Only those are let through here.
		Assert.All(EngineHost.exceptions, e => Assert.Contains("FootballerBase.Decision", e.StackTrace));
		EngineHost.exceptions.Clear();
		MatchInfo matchInfo = UnityEngine.Object.FindObjectOfType<MatchInfo>();
		Assert.Same(gd.matchTeamData, matchInfo.teamDataPlayer);
		Assert.Equal(5, matchInfo.listFootballerPlayer.Count);
		Assert.Equal(5, matchInfo.listFootballerOppo.Count);
	}

	[Fact]
	public void PvpMatchPlaysToItsEndAndThePointsPageLeadsBackToMain()
	{
		Play.ReturningPlayer();
		UnityEngine.Random.InitState(1);
		OpenFromMatchMenu("BtnPvp");
		// The PvP page shows the record and one row per opponent.
		PvpRecordData record = Singleton<GameData>.Instance.userData.pvpRecord;
		string page = Pages + "PvpMatchPage(Clone)/PvpMatchBg/";
		Assert.Equal(record.division.ToString(), GameHost.Find(page + "PvpDivisionContainer/ImageDivisionBg/TextDivision").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(record.point + "/" + record.maxPoint + "pts", GameHost.Find(page + "PvpDivisionContainer/Slider/TextPoints").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(record.listPvpPlayer.Count, GameHost.Find(page + "PvpMatchContainer/MatchPlayerScroll/VerticalLayout").GetComponentsInChildren<PvpMatchItem>().Length);
		List<string> starts = RecordCalls("oppo_id");
		PvpMatchItem item = StartPvpAgainstTheFirstListed();
		Assert.Contains("pvp/start " + item.pvpPlayer.user_id, starts);
		Assert.Equal(30 - record.requireTp, Singleton<GameData>.Instance.userData.stamina);
		Assert.Equal(MissionData.Type.kPVPMission, Singleton<GameData>.Instance.matchMissionData.type);
		Assert.Equal("PreMatchScene", Play.Scene);
		MatchHost.TapThroughPreMatch();
		Assert.Equal("MatchScene", Play.Scene);
		EngineHost.exceptions.Clear();
		List<string> calls = RecordCalls("s1", "s2");
		MatchInfo matchInfo = UnityEngine.Object.FindObjectOfType<MatchInfo>();
		string clips = MatchHost.PlayToTheFinalWhistle();
		Assert.Matches("^KickOff@00:00.*Half@45:00.*KickOff@00:00.*End@45:00", clips);
		Play.Do("wait 2");
		Assert.Equal("PostMatchScene", Play.Scene);
		Assert.Contains("pvp/complete " + matchInfo.teamScore1 + " " + matchInfo.teamScore2, calls);
		// Results, rewards, the match page, then page 3: the division and the points the server answered.
		string points = null;
		for (int i = 0; i < 8 && Play.Scene == "PostMatchScene"; i++)
		{
			Play.Do("call PostMatchScene PostMatchScene.OnNextClicked");
			Play.Do("wait 1");
			if (GameHost.Find("PanelPage3") != null)
			{
				Play.Do("wait 2");
				points = GameObject.Find("TextDivision").GetComponent<UnityEngine.UI.Text>().text + " " + GameObject.Find("TextPoints").GetComponent<UnityEngine.UI.Text>().text;
			}
		}
		// The result's points (master pvp_points: a win 10, a draw 3, a loss 0) added to the new account's 0.
		record = Singleton<GameData>.Instance.userData.pvpRecord;
		int won = matchInfo.teamScore1 > matchInfo.teamScore2 ? 10 : matchInfo.teamScore1 == matchInfo.teamScore2 ? 3 : 0;
		Assert.Equal("1 " + won, points);
		Assert.Equal(record.division + " " + record.point, points);
		Assert.Equal("Main", Play.Scene);
		Assert.Null(Singleton<GameData>.Instance.matchFriendData);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	/// <summary>Records the API paths called from now on, each with the values of those form fields.</summary>
	static List<string> RecordCalls(params string[] fields)
	{
		List<string> calls = new List<string>();
		Func<string, Dictionary<string, string>, string> server = WWW.apiHandler;
		WWW.apiHandler = (url, form) =>
		{
			calls.Add(url.Substring(url.IndexOf("/api/") + 5) + string.Concat(fields.Where(f => form != null && form.ContainsKey(f)).Select(f => " " + form[f])));
			return server(url, form);
		};
		return calls;
	}

	/// <summary>On the PvP page: the first listed opponent's match button, to the pre-match scene.</summary>
	static PvpMatchItem StartPvpAgainstTheFirstListed()
	{
		PvpMatchItem item = GameHost.Find(Pages + "PvpMatchPage(Clone)/PvpMatchBg/PvpMatchContainer/MatchPlayerScroll/VerticalLayout").GetComponentsInChildren<PvpMatchItem>()[0];
		Play.Do("call " + Play.PathOf(item) + " PvpMatchItem.ButtonClick");
		Play.Do("wait 2");
		return item;
	}

	[Fact]
	public void PvpShopBuysAFootballerForMetalThroughTheSelectMenu()
	{
		Play.ReturningPlayer();
		OpenFromMatchMenu("BtnPvp");
		Play.Do("call " + Pages + "PvpMatchPage(Clone) PvpMatchPage.OnBtnClicked " + Pages + "PvpMatchPage(Clone)/ButtonPvpShop");
		Play.Do("wait 1");
		List<string> calls = RecordCalls("pvp_shop_item_id");
		string item = Pages + "PvpShopPage(Clone)/PvpShopBg/PvpShopContainer/TabFootballer/Scroll/VerticalLayout/PvpShopItem(Clone)";
		Play.Do("tap " + item + "/IconBase");
		Play.Do("wait 1");
		string popup = "Canvas/PopupSelectMenu(Clone)";
		Play.Do("call " + popup + " Popup.OnButtonClick " + popup + "/AnimationContent/ButtonContainer/ButtonConfirm");
		Play.Do("wait 1");
		Assert.Equal(new[] { "pvp/purchaseShopItem 2" }, calls);
		// The exchange's result popup; the price (10 of the new account's 20 metal) paid and the footballer delivered (the account held two of it).
		Assert.Equal("X 1", GameHost.Find("Canvas/PopupDailyMissionReward(Clone)/AnimationContent/VerticalLayout/RewardLayout(Clone)/TextAmount").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(3, Singleton<GameData>.Instance.userData.GetAllFootballerData().Count(f => f.footballerID == 11));
		Assert.Equal("10", GameHost.Find(Pages + "PvpShopPage(Clone)/Title/MedalBg/TextMedal").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void DailyMissionAndAchievementRewardsAreClaimedFromTheirPage()
	{
		Play.ReturningPlayer();
		Play.Do("call " + Pages + "HomePage(Clone) HomePage.OnBtnClicked " + Pages + "HomePage(Clone)/BtnAchieve");
		Play.Do("wait 1");
		List<string> calls = RecordCalls("daily_mission_id", "achievement_id");
		GameData gd = Singleton<GameData>.Instance;
		int friendPoints = gd.userData.friendPoint;
		int coins = gd.userData.coin;
		string page = Pages + "DailyMissionPage(Clone)";
		// The new account's first listed daily mission is done (progress 1/1): its claim button is live.
		DailyMissionItem daily = GameHost.Find(page + "/DailyContent/Scroll/VerticalLayout").GetComponentsInChildren<DailyMissionItem>().Single(d => d.dailyMissionData.id == 2);
		Assert.True(daily.transform.Find("ButtonGet").GetComponent<UnityEngine.UI.Button>().interactable);
		Play.Do("call " + Play.PathOf(daily) + " DailyMissionItem.OnBtnClicked " + Play.PathOf(daily) + "/ButtonGet");
		Play.Do("wait 1");
		Assert.Equal("X 10", GameHost.Find("Canvas/PopupDailyMissionReward(Clone)/AnimationContent/VerticalLayout/RewardLayout(Clone)/TextAmount").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(new[] { 1 }, GameHost.Find(page + "/DailyContent/Scroll/VerticalLayout").GetComponentsInChildren<DailyMissionItem>().Select(d => d.dailyMissionData.id));
		Assert.Equal(0, gd.GetDailyMissionClaimCount());
		// The achievements view: the finished one (1/1) claimed moves to the completed list.
		Play.Do("call " + page + " DailyMissionPage.OnBtnClicked " + page + "/Title/ButtonAchievement");
		Play.Do("wait 1");
		AchievementItem achievement = GameHost.Find(page + "/AchievementContent/CurrScroll/VerticalLayout").GetComponentsInChildren<AchievementItem>().Single(a => a.achievementData.id == 2);
		Play.Do("call " + Play.PathOf(achievement) + " AchievementItem.GetReward");
		Play.Do("wait 1");
		Assert.Equal(new[] { "user/getDailyMissionReward 2", "user/getachievementreward 2" }, calls);
		Assert.Equal(new[] { 2 }, gd.listCompleteAchievement.Select(a => a.id));
		Assert.Equal(new[] { 2 }, GameHost.Find(page + "/AchievementContent/CompleteScroll/VerticalLayout").GetComponentsInChildren<AchievementItem>(true).Select(a => a.achievementData.id));
		Assert.Equal(new[] { 1 }, GameHost.Find(page + "/AchievementContent/CurrScroll/VerticalLayout").GetComponentsInChildren<AchievementItem>(true).Select(a => a.achievementData.id));
		// Both rewards credited: 10 friend points and 500 coins.
		Assert.Equal((friendPoints + 10) + " " + (coins + 500), gd.userData.friendPoint + " " + gd.userData.coin);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}
}
