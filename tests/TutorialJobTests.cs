using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The later tutorial steps (6 to 14: train, evolve, the footballer detail, make and equip a core, super train, the end),
// each driven from a device that resumes at its saved step. The matches between them (steps 9 and 12) are not
// played here.
public class TutorialJobTests
{
	const string Pages = "MainScene/SubPageContainer/";

	// A device holding an account past the starter choice (the first one) whose saved tutorial step is this one,
	// made on the server stand-in as the earlier sessions would have; then the title tap logs it in.
	static void ResumeAt(int step, int soldFootballerId = 0)
	{
		Play.Start();
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", "Rookies" }, { "emblem_id", "1" }, { "shirt_id", "1" }, { "shirt_color", "1" }, { "language", "English" } };
		JSONNode user = JSON.Parse(GameHost.server.Handle(Request.API_USER_CREATE, form))["data"]["user"];
		form = new Dictionary<string, string> { { "user_id", user["user_id"] }, { "token", Util.MD5("SALT_PREFIX" + user["pwd"] + "SALT_SUFFIX") }, { "select", "0" } };
		GameHost.server.Handle(Request.API_COMPLETE_TUTORIAL, form);
		JSONNode me = JSON.Parse(GameHost.server.Handle(Request.API_USER_LOGIN, form))["data"]["user"];
		JSONNode mine = me["footballer_arr"];
		if (step >= 6)
		{
			// Step 5 won the first mission, 1-0.
			form["team_id"] = me["team_arr"][0]["team_id"];
			form["mission_instance_id"] = "1";
			form["mission_start_id"] = JSON.Parse(GameHost.server.Handle(Request.API_MISSION_START, form))["data"]["mission"]["mission_start_id"];
			form["s1"] = "1";
			form["s2"] = "0";
			GameHost.server.Handle(Request.API_MISSION_COMPLETE, form);
		}
		if (step >= 8)
		{
			// Step 7 evolved the starter with the tutorial's evolution material.
			form["footballer_instance_id"] = Instance(mine, 108);
			form["resource_instance_id"] = Instance(mine, 9037);
			GameHost.server.Handle(Request.API_FOOTBALLER_EVO, form);
		}
		if (soldFootballerId != 0)
		{
			form["instance_ids"] = Instance(mine, soldFootballerId);
			GameHost.server.Handle(Request.API_FOOTBALLER_SELL, form);
		}
		PlayerPrefs.SetString("USER_ID_PREF", user["user_id"]);
		PlayerPrefs.SetString("USER_PW_PREF", user["pwd"]);
		PlayerPrefs.SetInt("TUTORIAL_STEP", step);
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(3f);
	}

	static string Instance(JSONNode footballers, int footballerId)
	{
		foreach (JSONNode f in footballers.AsArray)
		{
			if (f["footballer_id"].AsInt == footballerId)
			{
				return f["instance_id"];
			}
		}
		return null;
	}

	// What the server stand-in now holds for this device's account.
	static JSONNode ServerUser()
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_id", PlayerPrefs.GetString("USER_ID_PREF") }, { "token", Util.MD5("SALT_PREFIX" + PlayerPrefs.GetString("USER_PW_PREF") + "SALT_SUFFIX") } };
		return JSON.Parse(GameHost.server.Handle(Request.API_USER_LOGIN, form))["data"]["user"];
	}

	// A tap on the tutorial panel (wired to its TutorialNext). A tap while the coach's text still types only shows
	// the whole text, so it taps until the panel moves on; then the player reads the text to its end.
	static void Next(string panel)
	{
		int step = Step;
		for (int i = 0; i < 3 && Step == step; i++)
		{
			Play.Do("call Canvas/" + panel + "(Clone) " + panel + ".TutorialNext");
			EngineHost.Run(0.5f);
		}
		GameObject talking = GameHost.Find("Canvas/" + panel + "(Clone)/TalkingPanel");
		for (int i = 0; i < 20 && talking != null && talking.GetComponent<TalkingPanel>().isUpdateText; i++)
		{
			EngineHost.Run(0.5f);
		}
	}

	static int Step
	{
		get { return Singleton<TutorialManager>.Instance.CurrentStep(); }
	}

	static int SavedStep
	{
		get { return PlayerPrefs.GetInt("TUTORIAL_STEP"); }
	}

	// A tap on a page's button, wired in the prefab to the page's OnBtnClicked.
	static void Tap(string page, string type, string button)
	{
		GameObject.Find(Pages + page + "/" + button);
		Play.Do("call " + Pages + page + " " + type + ".OnBtnClicked " + Pages + page + "/" + button);
		EngineHost.Run(1.5f);
	}

	// A tap on a popup's button (wired to Popup.OnButtonClick), then its close.
	static void TapPopup(string popup, string button)
	{
		string path = "Canvas/" + popup + "(Clone)";
		GameObject.Find(path + "/AnimationContent/" + button);
		Play.Do("call " + path + " Popup.OnButtonClick " + path + "/AnimationContent/" + button);
		EngineHost.Run(1f);
	}

	// A tap on a footballer's icon.
	static void TapIcon(int footballerId)
	{
		Play.Do("tap " + Play.PathOf(GameData.Instance.userData.GetAllFootballerData().First(f => f.footballerID == footballerId).GetIcon(false)));
		EngineHost.Run(0.5f);
	}

	// Taps the coach's panel while it talks.
	static void Talk(string panel)
	{
		for (int i = 0; i < 12 && GameHost.Find("Canvas/" + panel + "(Clone)/TalkingPanel") != null; i++)
		{
			Next(panel);
		}
	}

	static void Menu(string button)
	{
		Play.Do("call MainScene MainScene.On" + button + "BtnClicked");
		EngineHost.Run(1.5f);
	}

	static void AssertNoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8)))));
	}

	[Fact]
	public void TutorialTrainEvoAndDetailStepsLeadToSecondMission()
	{
		// Step 6: train the starter with the training material 8005.
		ResumeAt(6);
		Assert.Equal("Main", Play.Scene);
		Next("TutorialTrain");
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonTrain");
		TapIcon(108);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Tap("TrainPage(Clone)", "TrainPage", "ImageBG/Material/MaterialHLayout/ButtonMaterial1");
		TapIcon(8005);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Tap("TrainPage(Clone)", "TrainPage", "ImageBottomBg/ButtonTrain");
		Assert.Null(GameHost.Find("Canvas/TutorialTrain(Clone)"));
		Assert.Equal(7, SavedStep);
		// The level-up page's effect ends (its clip's event, sent by the start), a tap fills the bar to the level
		// reached, the next closes it, and the evolution panel opens.
		Play.Do("wait 1");
		Tap("LevelUpPage(Clone)", "LevelUpPage", "ImageBG");
		Tap("LevelUpPage(Clone)", "LevelUpPage", "ImageBG");
		Assert.Equal(1, Step);

		// Step 7: evolve the starter with the evolution material 9037.
		Next("TutorialEvo");
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonEvolution");
		TapIcon(108);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Tap("EvoDetailPage(Clone)", "EvoDetailPage", "ImageBG/ButtonEvo");
		Assert.Equal(8, SavedStep);
		JSONNode footballers = ServerUser()["footballer_arr"];
		Assert.NotNull(Instance(footballers, 193));
		Assert.Null(Instance(footballers, 108));
		Assert.Null(Instance(footballers, 9037));
		// The awakening effect ends (its clip's event, sent by the start), then a tap leaves the page.
		Play.Do("wait 1");
		Tap("EvoPage(Clone)", "EvoPage", "ImageBG");

		// Step 8: the evolved footballer's detail, then the Home button.
		Next("TutorialFootballerDetail");
		Next("TutorialFootballerDetail");
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonView");
		TapIcon(193);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonDetail");
		Assert.Equal("footballer_193_name", GameHost.Find("Canvas/PopupFootballerDetail(Clone)/AnimationContent/TextName").GetComponent<UnityEngine.UI.Text>().text);
		for (int i = 0; i < 4; i++)
		{
			Next("TutorialFootballerDetail");
		}
		TapPopup("PopupFootballerDetail", "ButtonBack");
		Assert.Equal(9, SavedStep);
		Menu("Home");
		Assert.NotNull(GameHost.Find("Canvas/TutorialSecondMission(Clone)"));

		// Step 9: the first mission's win opened the second, which leads on to the helper choice.
		Tap("HomePage(Clone)", "HomePage", "BtnMatch");
		Tap("MatchPage(Clone)", "MatchPage", "BtnContainer/BtnQuest");
		Play.Do("call " + Pages + "QuestPage(Clone)/ScrollLayout/QuestScroll/VerticalLayout/QuestMission_1 QuestListItem.OnClick");
		EngineHost.Run(1f);
		string second = Pages + "MissionPage(Clone)/Scroll/VerticalLayout/QuestMission_1_2";
		Assert.True(GameHost.Find(second).GetComponent<MissionListItem>().questMissionData.isUnlocked);
		Play.Do("call " + second + " MissionListItem.OnClick");
		EngineHost.Run(1f);
		Assert.NotNull(GameHost.Find(Pages + "PrematchSelectFriendPage(Clone)"));
		AssertNoExceptions();
	}

	[Fact]
	public void TutorialCoreCombineStepMakesACoreFromItsFiveParts()
	{
		// Step 10 follows the second mission's win in the same session: PostMatchScene saves it and loads Main (a
		// restart would pass it by, as the account holds cores).
		ResumeAt(9);
		PlayerPrefs.SetInt("TUTORIAL_STEP", 10);
		Singleton<LoadLevelManager>.Instance.LoadLevel("Main", true);
		EngineHost.Run(3f);
		Talk("TutorialCoreCombine");
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonCore");
		Tap("TeamCorePage(Clone)", "TeamCorePage", "ButtonCoreCombine");
		Talk("TutorialCoreCombine");
		int cores = ServerUser()["core_arr"].Count;
		// The slots open one at a time, B, A, C, E, D, and the part list holds that slot's part.
		foreach (char slot in "BACED")
		{
			Tap("CoreCombinePage(Clone)", "CoreCombinePage", "ImageBG/ButtonContainer/ButtonParts" + slot);
			Play.Do("tap " + Pages + "PartsSelectPage(Clone)/Scroll/GridLayout/IconBase(Clone)");
			EngineHost.Run(0.5f);
			TapPopup("PopupParts", "ButtonYes");
			Talk("TutorialCoreCombine");
		}
		// The five parts cost less than the coins the tutorial leaves, so Combine takes the tap.
		Tap("CoreCombinePage(Clone)", "CoreCombinePage", "ImageBG/ButtonContainer/ButtonCombine");
		Assert.Equal(11, SavedStep);
		Assert.Equal(cores + 1, ServerUser()["core_arr"].Count);
		AssertNoExceptions();
	}

	[Fact]
	public void TutorialEquipCoreThenSuperTrainAndFinalEndTutorial()
	{
		// Step 11: a free core on the evolved starter, then the Home button opens the third mission's panel.
		ResumeAt(11);
		Assert.Equal(1, Step);
		Next("TutorialEquipCore");
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonCore");
		Tap("TeamCorePage(Clone)", "TeamCorePage", "ButtonCoreEquip");
		Play.Do("call " + Pages + "EquipCorePage(Clone)/Scroll/VerticalLayout/CoreDetail(Clone) CoreDetail.EquipButtonClicked");
		EngineHost.Run(1.5f);
		TapIcon(193);
		TapPopup("PopupEquipCoreDetail", "ButtonConfirm");
		EngineHost.Run(0.5f);
		Assert.Equal(12, SavedStep);
		JSONNode user = ServerUser();
		Assert.Contains(user["core_arr"], c => c["footballer_instance_id"].Value == Instance(user["footballer_arr"], 193));
		Next("TutorialEquipCore");
		Menu("Home");
		Assert.NotNull(GameHost.Find("Canvas/TutorialThirdMission(Clone)"));
		AssertNoExceptions();

		// Step 13 (after the third mission's win): the super-train lesson over the footballer's detail.
		ResumeAt(13);
		while (Step < 5)
		{
			Next("TutorialSuperTrain");
		}
		Menu("Team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonView");
		TapIcon(193);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonDetail");
		TapPopup("PopupFootballerDetail", "ButtonBack");
		for (int i = 0; i < 12 && SavedStep == 13; i++)
		{
			Next("TutorialSuperTrain");
		}
		Assert.Equal(14, SavedStep);
		Next("TutorialSuperTrain");

		// Step 14: the closing talk on Home ends the tutorial.
		Menu("Home");
		Assert.NotNull(GameHost.Find("Canvas/TutorialFinal(Clone)"));
		Next("TutorialFinal");
		Next("TutorialFinal");
		Assert.Equal(-1, SavedStep);
		Assert.False(Singleton<TutorialManager>.Instance.isTutorial());
		Assert.Null(GameHost.Find("Canvas/TutorialFinal(Clone)"));
		AssertNoExceptions();
	}

	[Fact]
	public void ResumeAtTrainStepWithoutTrainingMaterialMovesToEvolution()
	{
		// The training material is gone (sold): LandingScene saves step 7 and Main opens the evolution panel.
		ResumeAt(6, 8005);
		Assert.Equal(7, SavedStep);
		Assert.NotNull(GameHost.Find("Canvas/TutorialEvo(Clone)/TalkingPanel"));
		Assert.Null(GameHost.Find("Canvas/TutorialTrain(Clone)"));
		AssertNoExceptions();
	}

	[Fact]
	public void ResumeAtCoreCombineStepWithCoresMovesToEquipCore()
	{
		// The player already holds cores (a new account starts with two): step 10 becomes 11, the equip panel.
		ResumeAt(10);
		Assert.Equal(11, SavedStep);
		Assert.NotNull(GameHost.Find("Canvas/TutorialEquipCore(Clone)/TalkingPanel"));
		AssertNoExceptions();
	}
}
