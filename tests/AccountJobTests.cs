using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The account jobs played through the game: creating an account, logging in, the settings page, the tutorial.
public class AccountJobTests
{
	const string ShootButton = "MatchScene/CanvasMG/PanelBottom/PanelMatchControl/ButtonShoot";

	// A tap on a button wired in the scene to its page's OnBtnClicked. Scenes and prefabs are not written, so the
	// button is looked up the way the engine stand-in answers a scene lookup (made on the spot when missing).
	static void Press(string pagePath, string pageType, string buttonPath)
	{
		GameObject.Find(pagePath + "/" + buttonPath);
		Play.Do("call " + pagePath + " " + pageType + ".OnBtnClicked " + pagePath + "/" + buttonPath);
	}

	// A finger drag across an AutoPositionScrollRect, let go: the list snaps to the nearest entry.
	static void Drag(string path, float dx)
	{
		Play.Do("drag " + path + " " + dx + " 0");
	}

	// What the server stand-in answers a login with this device's session (its own state, not the client's).
	static JSONNode ServerLogin()
	{
		string pwd = PlayerPrefs.GetString("USER_PW_PREF");
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_id", PlayerPrefs.GetString("USER_ID_PREF") }, { "token", Util.MD5("SALT_PREFIX" + pwd + "SALT_SUFFIX") } };
		return JSON.Parse(GameHost.server.Handle(Request.API_USER_LOGIN, form));
	}

	static string Errors()
	{
		return string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8))));
	}

	// The title tap on a device with no account, then the create-account pages: name, emblem, kit, confirm.
	static void CreateAccountThroughPages()
	{
		Play.Start();
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(2f);
		Assert.Equal("CreateAccountScene", Play.Scene);

		Press("Canvas/CreateAccountPage", "CreateAccountPage", "VerticalLayout/ButtonCreateAccount");
		EngineHost.Run(1f);
		string name = "Canvas/CreateNamePage(Clone)";
		Play.Do("type " + name + "/VerticalLayout/ImageTextBg/InputField Strikers");
		Play.Do("call " + name + " CreateNamePage.OnEndEdit Strikers");
		Assert.True(GameHost.Find(name + "/VerticalLayout/ButtonConfirm").GetComponent<Button>().interactable);
		Press(name, "CreateNamePage", "VerticalLayout/ButtonConfirm");
		EngineHost.Run(1f);

		// The emblem list is dragged two places to the left: the third emblem.
		string icon = "Canvas/CreateIconPage(Clone)";
		Drag(icon + "/VerticalLayout/AutoPositionScrollRect", -150);
		Press(icon, "CreateIconPage", "VerticalLayout/ButtonConfirm");
		EngineHost.Run(1f);

		string suit = "Canvas/CreateSuitPage(Clone)";
		Drag(suit + "/AutoPositionScrollRect", -75);
		Press(suit, "CreateSuitPage", "ButtonColor4");
		Press(suit, "CreateSuitPage", "ButtonConfirm");
		EngineHost.Run(1f);

		string confirm = "Canvas/CreateConfirmPage(Clone)";
		Assert.Contains("Strikers", GameHost.Show());
		Press(confirm, "CreateConfirmPage", "ButtonConfirm");
		EngineHost.Run(2f);

	}

	[Fact]
	public void CreateAccountSendsChoicesAndStartsTutorial()
	{
		CreateAccountThroughPages();

		// The server now holds the account as chosen, and this device holds its session.
		JSONNode user = ServerLogin()["data"]["user"];
		Assert.Equal("Strikers", (string)user["user_name"]);
		Assert.Equal(new[] { 3, 2, 4 }, new[] { user["emblem_id"].AsInt, user["shirt_id"].AsInt, user["shirt_color"].AsInt });
		Assert.Equal("Strikers", Singleton<GameData>.Instance.userData.name);
		// The slide-out's end starts the tutorial's first panel.
		Assert.NotNull(GameHost.Find("Canvas/TutorialStart(Clone)/TalkingPanel"));
		Assert.True(Singleton<TutorialManager>.Instance.isTutorial());
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void TutorialMatchPlaysToItsEndAndOpensTheStarterChoice()
	{
		CreateAccountThroughPages();
		UnityEngine.Random.InitState(1);
		// The opening panel's messages; its last tap saves step 2 and loads the tutorial match.
		for (int i = 0; i < 8 && Play.Scene != "MatchScene"; i++)
		{
			Play.Do("call Canvas/TutorialStart(Clone) TutorialStart.TutorialNext");
			EngineHost.Run(0.5f);
		}
		Assert.Equal("MatchScene", Play.Scene);
		Assert.Equal(2, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());

		// The match waits, time held, for the coach's two messages; the third tap lets it play at the saved speed.
		string panel = "MatchScene/Canvas/TutorialMatch(Clone)";
		for (int i = 0; i < 6 && Time.timeScale == 0f; i++)
		{
			Play.Do("call " + panel + " TutorialMatch.TutorialNext");
			EngineHost.Run(0.5f);
		}
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal(3, Singleton<TutorialManager>.Instance.CurrentStep());
		// Both halves run to "EndGame"; on the way the shoot tutorial holds the match once (a carrier within 26 units
		// of the goal) until the shoot button is held and let go in the meter's excellent zone.
		int shots;
		string clips = PlayTutorialMatch(out shots);
		Assert.Equal(1, shots);
		Assert.Matches("^KickOff@00:00.*Half@45:00.*KickOff@00:00.*End@45:00", clips);
		EngineHost.Run(2f);
		Assert.Equal("TutorialSelectChar", Play.Scene);
		Assert.Equal(3, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	// Plays the tutorial match as a person would: taps on its panel while it holds the match (time scale 0) and shows
	// its coach; in the shoot tutorial, the shoot button held until the power bar's marker is in the excellent zone;
	// otherwise the match runs with its message clips. Returns the message clips ended, in order.
	static string PlayTutorialMatch(out int shots)
	{
		shots = 0;
		for (int i = 0; i < 200 && Play.Scene == "MatchScene"; i++)
		{
			TutorialMatch tutorial = Object.FindObjectOfType<TutorialMatch>();
			if (Time.timeScale == 0f && tutorial != null)
			{
				string panel = Play.PathOf(tutorial.transform);
				if (GameHost.Find(panel + "/TalkingPanel") != null)
				{
					Play.Do("call " + panel + " TutorialMatch.TutorialNext");
					EngineHost.Run(0.5f);
					continue;
				}
				int started = FootballerClips.started.Count;
				Play.Do("press " + ShootButton);
				ChargePowBarEffect bar = Object.FindObjectOfType<ChargePowBarEffect>();
				Assert.Equal(ChargePowBarEffect.State.RUNNING, bar.currstate);
				for (int f = 0; f < 90 && bar.GetResult() != 2; f++)
				{
					EngineHost.Step();
				}
				Play.Do("release " + ShootButton);
				EngineHost.Run(1f);
				// An excellent shot ends the shoot tutorial: the match plays on and the carrier shoots.
				MatchInfo matchInfo = Object.FindObjectOfType<MatchInfo>();
				Assert.Equal(2, bar.GetResult());
				Assert.False(matchInfo.shootTutorial);
				Assert.True(matchInfo._tutorialed);
				Assert.Contains(FootballerClips.started.Skip(started), c => c.StartsWith("Shoot:"));
				shots++;
				continue;
			}
			Play.Do("wait 2");
			if (GameHost.Find("MatchScene/Canvas/PanelHalfTime") != null)
			{
				Play.Do("call MatchScene MatchScene.OnContinueBtnClicked");
			}
		}
		return string.Join(" ", EffectClips.ended);
	}

	[Fact]
	public void SettingsSavePrefsAndEditProfile()
	{
		Play.ReturningPlayer();
		Play.Do("call MainScene MainScene.OnOtherBtnClicked");
		EngineHost.Run(1f);
		string setting = "MainScene/SubPageContainer/SettingPage(Clone)";
		// Each toggle pair is a toggle group: the newly selected toggle reports true.
		Play.Do("call " + setting + " SettingPage.OnSoundEffectOffBtnClicked true");
		Play.Do("call " + setting + " SettingPage.OnBGMOffBtnClicked true");
		Play.Do("call " + setting + " SettingPage.OnNotificationOffBtnClicked true");
		Assert.Equal(new[] { 0, 0, 0 }, new[] { PlayerPrefs.GetInt("setting_sound_effect_on", 1), PlayerPrefs.GetInt("setting_bgm_on", 1), PlayerPrefs.GetInt("setting_notification_on", 1) });
		Assert.Equal(0f, Singleton<SoundManager>.Instance.bgmVolume);

		// The language popup: Chinese is sent with the whole profile and the reply switches the game's language.
		Press(setting, "SettingPage", "VerticalLayout/ButtonLanguage");
		EngineHost.Run(0.5f);
		string popup = "Canvas/PopupLanguage(Clone)";
		GameObject.Find(popup + "/AnimationContent/ButtonChinese");
		Play.Do("call " + popup + " Popup.OnButtonClick " + popup + "/AnimationContent/ButtonChinese");
		EngineHost.Run(1f);
		Assert.Equal("zh-cn", (string)ServerLogin()["data"]["user"]["language"]);
		Assert.Equal("Chinese", K_Localization.language);

		// Edit profile → edit name → user/edit; the title shows the new name.
		Press(setting, "SettingPage", "VerticalLayout/ButtonEdit");
		EngineHost.Run(1f);
		string pages = "MainScene/SubPageContainer/";
		Press(pages + "EditProfilePage(Clone)", "EditProfilePage", "ButtonEditName");
		EngineHost.Run(1f);
		Play.Do("type " + pages + "EditNamePage(Clone)/VerticalLayout/ImageTextBg/InputField Rovers");
		Play.Do("call " + pages + "EditNamePage(Clone) EditNamePage.OnEndEdit Rovers");
		Press(pages + "EditNamePage(Clone)", "EditNamePage", "VerticalLayout/ButtonConfirm");
		EngineHost.Run(1f);
		Assert.Equal("Rovers", GameHost.Find("MainScene/MainTitle/TextPlayerName").GetComponent<Text>().text);

		// Edit emblem: the list dragged one place on; edit kit: colour 5.
		Press(pages + "EditProfilePage(Clone)", "EditProfilePage", "ButtonEditIcon");
		EngineHost.Run(1f);
		Drag(pages + "EditIconPage(Clone)/VerticalLayout/AutoPositionScrollRect", -75);
		Press(pages + "EditIconPage(Clone)", "EditIconPage", "ButtonConfirm");
		EngineHost.Run(1f);
		Press(pages + "EditProfilePage(Clone)", "EditProfilePage", "ButtonEditShirt");
		EngineHost.Run(1f);
		Press(pages + "EditSuitPage(Clone)", "EditSuitPage", "ButtonColor5");
		Press(pages + "EditSuitPage(Clone)", "EditSuitPage", "ButtonConfirm");
		EngineHost.Run(1f);

		JSONNode user = ServerLogin()["data"]["user"];
		Assert.Equal("Rovers", (string)user["user_name"]);
		Assert.Equal(new[] { 2, 1, 5 }, new[] { user["emblem_id"].AsInt, user["shirt_id"].AsInt, user["shirt_color"].AsInt });
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void TransferIdFromSettingsRetrievesTheAccountOnAnotherDevice()
	{
		// Two accounts made in two starts after the server's first (which made its helper account), each on a device
		// of its own: the settings show each its own transfer id, and no two are the same.
		Play.Start();
		string[] userIds = new string[2];
		string[] transferIds = new string[2];
		for (int i = 0; i < 2; i++)
		{
			Play.ReturningPlayer(true);
			userIds[i] = PlayerPrefs.GetString("USER_ID_PREF");
			Play.Do("call MainScene MainScene.OnOtherBtnClicked");
			EngineHost.Run(1f);
			Press("MainScene/SubPageContainer/SettingPage(Clone)", "SettingPage", "VerticalLayout/ButtonTransferID");
			transferIds[i] = GameHost.Find("Canvas/PopupTransferID(Clone)/AnimationContent/TextMessage").GetComponent<Text>().text;
			Assert.Equal(Singleton<GameData>.Instance.userData.transferId, transferIds[i]);
		}
		Assert.NotEqual(transferIds[0], transferIds[1]);

		// Another device for each: account creation → the retrieve page; a wrong id is refused, the account's own
		// retrieves it.
		for (int i = 0; i < 2; i++)
		{
			Play.StartAnotherDevice();
			Play.Do("call LandingScene LandingScene.OnBGClick");
			EngineHost.Run(2f);
			Press("Canvas/CreateAccountPage", "CreateAccountPage", "VerticalLayout/ButtonRetrieveAccount");
			EngineHost.Run(1f);
			string page = "Canvas/AccountRetrievePage(Clone)";
			Play.Do("type " + page + "/VerticalLayout/ImageTextUserIdBg/InputField " + userIds[i]);
			foreach (string id in i == 0 ? new[] { "wrong", transferIds[i] } : new[] { transferIds[i] })
			{
				Play.Do("type " + page + "/VerticalLayout/ImageTextTransferIdBg/InputField " + id);
				Play.Do("call " + page + " AccountRetrievePage.OnEndEdit " + id);
				Press(page, "AccountRetrievePage", "VerticalLayout/ButtonConfirm");
				Play.Do("call Canvas/PopupYesNo(Clone) Popup.OnButtonClick Canvas/PopupYesNo(Clone)/AnimationContent/ButtonYes");
				EngineHost.Run(3f);
				if (id == "wrong")
				{
					// The wrong id answers -6: the game's error popup, and the device stays without an account.
					Assert.Equal("retrieveTitleError", GameHost.Find("Canvas/PopupConfirm(Clone)/AnimationContent/TextTitle").GetComponent<Text>().text);
					Assert.Equal("", PlayerPrefs.GetString("USER_ID_PREF"));
				}
			}
			Assert.Equal("Main", Play.Scene);
			Assert.Equal(userIds[i], PlayerPrefs.GetString("USER_ID_PREF"));
		}
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	// A device holding an account whose tutorial stopped at this step (made on the server stand-in as an earlier
	// session would have); then the title tap logs it in.
	static void MidTutorialPlayer(int step)
	{
		Play.Start();
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", "Rookies" }, { "emblem_id", "1" }, { "shirt_id", "1" }, { "shirt_color", "1" }, { "language", "English" } };
		JSONNode user = JSON.Parse(GameHost.server.Handle(Request.API_USER_CREATE, form))["data"]["user"];
		if (step > 3)
		{
			// The starter was chosen (the first one).
			form = new Dictionary<string, string> { { "user_id", user["user_id"] }, { "token", Util.MD5("SALT_PREFIX" + user["pwd"] + "SALT_SUFFIX") }, { "select", "0" } };
			GameHost.server.Handle(Request.API_COMPLETE_TUTORIAL, form);
		}
		PlayerPrefs.SetString("USER_ID_PREF", user["user_id"]);
		PlayerPrefs.SetString("USER_PW_PREF", user["pwd"]);
		PlayerPrefs.SetInt("TUTORIAL_STEP", step);
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(3f);
	}

	[Fact]
	public void TutorialStarterChoiceCompletesTutorial()
	{
		MidTutorialPlayer(3);
		Assert.Equal("TutorialSelectChar", Play.Scene);
		// Taps on the panel until it opens the starter dialog (its button is then switched off).
		for (int i = 0; i < 6 && GameHost.Find("TutorialSelectChar/CharacterDialog(Clone)") == null; i++)
		{
			Play.Do("call TutorialSelectChar TutorialSelectChar.TutorialNext");
			EngineHost.Run(1f);
		}
		string dialog = "TutorialSelectChar/CharacterDialog(Clone)";
		string spe = dialog + "/CharacterContainer/ButtonSpe";
		Assert.Equal(Singleton<GameData>.Instance.userData.GetTutorialList()[1].name, GameHost.Find(spe + "/TextContainer/TextName").GetComponent<Text>().text);
		Play.Do("call " + dialog + " CharacterDialog.OnButtonClick " + spe);
		GameObject.Find(dialog + "/ButtonConfirm");
		Play.Do("call " + dialog + " CharacterDialog.OnButtonClick " + dialog + "/ButtonConfirm");
		EngineHost.Run(1f);
		string popup = "Canvas/PopupFootballerDetail(Clone)";
		Assert.Equal(Singleton<GameData>.Instance.userData.GetTutorialList()[1].name, GameHost.Find(popup + "/AnimationContent/TextName").GetComponent<Text>().text);
		GameObject.Find(popup + "/AnimationContent/ButtonContainer/ButtonYes");
		Play.Do("call " + popup + " Popup.OnButtonClick " + popup + "/AnimationContent/ButtonContainer/ButtonYes");
		EngineHost.Run(3f);

		// user/completetutor with the second starter: the server ends the tutorial team and keeps the starter.
		JSONNode data = ServerLogin()["data"];
		Assert.True(data["tutor_team_footballer_arr"] == null);
		Assert.Contains(data["user"]["footballer_arr"], f => f["footballer_id"].AsInt == 109);
		// Main opens with the next tutorial panel (step 4, the team edit).
		Assert.Equal("Main", Play.Scene);
		Assert.Equal(4, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		Assert.NotNull(GameHost.Find("Canvas/TutorialTeamEdit(Clone)/TalkingPanel"));
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void TutorialTeamEditThenFirstMissionMatchLeadsBackToMain()
	{
		// Step 4 on the title tap of a device whose starter is chosen: Main with the team-edit panel.
		MidTutorialPlayer(4);
		Assert.Equal("Main", Play.Scene);
		string panel = "Canvas/TutorialTeamEdit(Clone)";
		Play.Do("call " + panel + " TutorialTeamEdit.TutorialNext");
		EngineHost.Run(1f);
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		EngineHost.Run(1.5f);
		Press("MainScene/SubPageContainer/TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonEdit");
		EngineHost.Run(1.5f);
		Play.Do("call " + panel + " TutorialTeamEdit.TutorialNext");
		EngineHost.Run(1f);

		// The finger shows the drag: the chosen starter from the list onto the one field place left open to it.
		UserData user = Singleton<GameData>.Instance.userData;
		int starter = user.GetAllFootballerData().First(f => f.footballerID == 108).instanceID;
		IconBase from = GameHost.Find("MainScene/SubPageContainer/TeamEditPage(Clone)/Scroll/VerticalLayout").GetComponentsInChildren<IconSwapable>().First(i => ((FootballerData)i.iconData).instanceID == starter);
		IconBase to = GameHost.Find("MainScene/SubPageContainer/TeamPage(Clone)/EditTeamFootballFieldUI").GetComponentsInChildren<IconInfield>().First(i => ((FootballerData)i.iconData).footballerID == 196);
		Play.Do("drag " + Play.PathOf(from) + " " + Play.PathOf(to));
		Assert.True(user.GetSelectedTeamData().IsInTeam(starter));

		// Taps through the explanations until the panel points at the Home button (step 5 is saved on the way).
		for (int i = 0; i < 20 && GameHost.Find(panel + "/TalkingPanel") != null; i++)
		{
			Play.Do("call " + panel + " TutorialTeamEdit.TutorialNext");
			EngineHost.Run(0.5f);
		}
		Assert.Equal(5, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		Play.Do("call MainScene MainScene.OnHomeBtnClicked");
		EngineHost.Run(1.5f);
		Assert.NotNull(GameHost.Find("Canvas/TutorialFirstMission(Clone)"));
		JSONNode team = ServerLogin()["data"]["user"]["team_arr"][0];
		Assert.Contains(starter, new[] { "m1_id", "m2_id", "m3_id", "m4_id" }.Select(k => team[k].AsInt));

		// Step 5, the first mission: the panel points the way, match menu → quests → the first mission.
		string pages = "MainScene/SubPageContainer/";
		string mission = "Canvas/TutorialFirstMission(Clone)";
		Play.Do("call " + pages + "HomePage(Clone) HomePage.OnBtnClicked " + pages + "HomePage(Clone)/BtnMatch");
		EngineHost.Run(1f);
		Play.Do("call " + pages + "MatchPage(Clone) MatchPage.OnBtnClicked " + pages + "MatchPage(Clone)/BtnContainer/BtnQuest");
		EngineHost.Run(1f);
		Play.Do("call " + pages + "QuestPage(Clone)/ScrollLayout/QuestScroll/VerticalLayout/QuestMission_1 QuestListItem.OnClick");
		EngineHost.Run(1f);
		Play.Do("call " + pages + "MissionPage(Clone)/Scroll/VerticalLayout/QuestMission_1_1 MissionListItem.OnClick");
		EngineHost.Run(1f);
		Play.Do("call " + pages + "PrematchSelectFriendPage(Clone)/Scroll/VerticalLayout/PrematchSelectFriendItem(Clone) PrematchSelectFriendItem.OnClicked");
		EngineHost.Run(1f);
		for (int i = 0; i < 10 && Singleton<TutorialManager>.Instance.CurrentStep() < 9; i++)
		{
			Play.Do("call " + mission + " TutorialFirstMission.TutorialNext");
			EngineHost.Run(0.5f);
		}
		Play.Do("call " + pages + "PrematchEditTeamPage(Clone) PrematchEditTeamPage.OnBtnClicked " + pages + "PrematchEditTeamPage(Clone)/PanelContent/ButtonReady");
		EngineHost.Run(2f);
		Assert.Equal("PreMatchScene", Play.Scene);
		Assert.Equal(1, Singleton<GameData>.Instance.matchMissionData.missionID);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());

		// The mission's match, both halves, then the result pages: PostMatchScene saves step 6 after a win, step 5
		// again otherwise (the match is to be replayed), and leads back to Main.
		UnityEngine.Random.InitState(1);
		MatchHost.TapThroughPreMatch();
		Assert.Equal("MatchScene", Play.Scene);
		// The scene's first frame, before the kick-off places the footballers, is let through (see MatchJobTests).
		Assert.All(EngineHost.exceptions, e => Assert.Contains("FootballerBase.Decision", e.StackTrace));
		EngineHost.exceptions.Clear();
		MatchInfo matchInfo = Object.FindObjectOfType<MatchInfo>();
		Assert.Matches("^KickOff@00:00.*Half@45:00.*KickOff@00:00.*End@45:00", MatchHost.PlayToTheFinalWhistle());
		// A match not won offers a continue (the account holds coins); declining it opens the results.
		if (matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_LOSE)
		{
			string popup = "MatchScene/Canvas/PopupYesNo(Clone)";
			Play.Do("call " + popup + " Popup.OnButtonClick " + popup + "/AnimationContent/ButtonNo");
		}
		Play.Do("wait 2");
		Assert.Equal("PostMatchScene", Play.Scene);
		Assert.Equal(matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN ? 6 : 5, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		for (int i = 0; i < 8 && Play.Scene == "PostMatchScene"; i++)
		{
			Play.Do("call PostMatchScene PostMatchScene.OnNextClicked");
			Play.Do("wait 1");
		}
		Assert.Equal("Main", Play.Scene);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}
}
