using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The team jobs from the main menu: the team (view, detail, lock, edit, leader, sell), training, evolution
// and cores (equip, create).
public class TeamJobTests
{
	const string Pages = "MainScene/SubPageContainer/";

	// Every request the game sends to the server stand-in, in order: path and form.
	List<KeyValuePair<string, Dictionary<string, string>>> sent;

	void Start()
	{
		Play.ReturningPlayer();
		sent = Play.RecordCalls();
	}

	Dictionary<string, string> Sent(string path)
	{
		return Play.Sent(sent, path);
	}

	static UserData User
	{
		get { return GameData.Instance.userData; }
	}

	// The account as the server stand-in now holds it (what a fresh login would give).
	static JSONNode ServerUser()
	{
		Dictionary<string, string> form = new Dictionary<string, string>
		{
			{ "user_id", PlayerPrefs.GetString("USER_ID_PREF") },
			{ "token", Util.MD5("SALT_PREFIX" + PlayerPrefs.GetString("USER_PW_PREF") + "SALT_SUFFIX") },
		};
		return JSON.Parse(GameHost.server.Handle(Request.API_USER_LOGIN, form))["data"]["user"];
	}

	static JSONNode ServerFootballer(int instanceId)
	{
		foreach (JSONNode f in ServerUser()["footballer_arr"].AsArray)
		{
			if (f["instance_id"].AsInt == instanceId)
			{
				return f;
			}
		}
		return null;
	}

	// A tap on a button of a page, wired in the prefab to the page's OnBtnClicked (the button is the prefab's).
	static void Tap(string page, string type, string button)
	{
		GameObject.Find(Pages + page + "/" + button);
		Play.Do("call " + Pages + page + " " + type + ".OnBtnClicked " + Pages + page + "/" + button);
		Play.Do("wait 1.5");
	}

	// A tap on a popup's button (wired to Popup.OnButtonClick), then its close.
	static void TapPopup(string popup, string button)
	{
		string path = "Canvas/" + popup + "(Clone)";
		GameObject.Find(path + "/AnimationContent/" + button);
		Play.Do("call " + path + " Popup.OnButtonClick " + path + "/AnimationContent/" + button);
		Play.Do("wait 0.5");
	}

	// A tap on a footballer's icon.
	static void TapIcon(FootballerData footballer)
	{
		Play.Do("tap " + Play.PathOf(footballer.GetIcon(false)));
		Play.Do("wait 0.5");
	}

	// A drag of one icon that is dropped on another.
	static void Drag(IconBase from, IconBase to)
	{
		Play.Do("drag " + Play.PathOf(from) + " " + Play.PathOf(to));
	}

	static FootballerData Footballer(int footballerId)
	{
		return User.GetAllFootballerData().First(f => f.footballerID == footballerId);
	}

	// The footballer as the game now holds it (each server reply replaces the records).
	static FootballerData ById(int instanceId)
	{
		return User.GetAllFootballerData().First(f => f.instanceID == instanceId);
	}

	static void OpenTeamPage(string button)
	{
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		Play.Do("wait 1.5");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/" + button);
	}

	// Team → Train, with the footballer to train picked and confirmed.
	static void OpenTrainPage(FootballerData trained)
	{
		OpenTeamPage("ButtonTrain");
		TapIcon(trained);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Play.Do("wait 1");
	}

	static void AssertNoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8)))));
	}

	[Fact]
	public void TeamJobViewsLocksEditsChangesLeaderAndSells()
	{
		Start();
		int spare = Footballer(108).instanceID;

		// View: a footballer's detail popup, and its lock (sent when the page is left).
		OpenTeamPage("ButtonView");
		TapIcon(ById(spare));
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonDetail");
		Assert.Equal("footballer_108_name", GameHost.Find("Canvas/PopupFootballerDetail(Clone)/AnimationContent/TextName").GetComponent<UnityEngine.UI.Text>().text);
		TapPopup("PopupFootballerDetail", "ButtonBack");
		TapIcon(ById(spare));
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Tap("TeamViewPage(Clone)", "TeamViewPage", "ButtonBack");
		Assert.Equal(spare.ToString(), Sent("footballer/lock")["footballer_ids"]);
		Assert.True(ById(spare).isLock);
		Assert.Equal(1, ServerFootballer(spare)["is_lock"].AsInt);

		// Edit: the spare footballer dropped on the second field slot takes that place; leaving saves the team.
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonEdit");
		TeamData team = User.GetSelectedTeamData();
		int replaced = team.listInFieldFootballer[1].footballerData.instanceID;
		IconBase inventoryIcon = GameHost.Find(Pages + "TeamEditPage(Clone)/Scroll/VerticalLayout").GetComponentsInChildren<IconSwapable>()
			.First(i => ((FootballerData)i.iconData).instanceID == spare);
		Drag(inventoryIcon, GameHost.Find(Pages + "TeamPage(Clone)/EditTeamFootballFieldUI/IconInfield2").GetComponent<IconBase>());
		Tap("TeamEditPage(Clone)", "TeamEditPage", "ButtonBack");
		Assert.True(team.IsInTeam(spare));
		Assert.False(team.IsInTeam(replaced));
		Assert.Equal(spare.ToString(), Sent("team/edit")["m1_id"]);
		Assert.Equal(spare, ServerUser()["team_arr"][0]["m1_id"].AsInt);

		// Leader, from the home page.
		Play.Do("call MainScene MainScene.OnHomeBtnClicked");
		Play.Do("wait 1.5");
		Tap("HomePage(Clone)", "HomePage", "BtnTeamLeader");
		TapIcon(ById(spare));
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Play.Do("wait 1");
		Assert.Equal(spare, User.teamleader.instanceID);
		Assert.Equal(spare, ServerUser()["team_leader"]["instance_id"].AsInt);

		// Sell the footballer the edit took off the field.
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		Play.Do("wait 1.5");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonSell");
		TapIcon(ById(replaced));
		Tap("TeamSellPage(Clone)", "TeamSellPage", "ImageBottomBg/ButtonSellAll");
		TapPopup("PopupSell", "ButtonYes");
		Assert.Equal(replaced.ToString(), Sent("footballer/sell")["instance_ids"]);
		Assert.DoesNotContain(User.GetAllFootballerData(), f => f.instanceID == replaced);
		Assert.Null(ServerFootballer(replaced));
		Assert.Equal(10100, User.coin);
		AssertNoExceptions();
	}

	[Fact]
	public void TrainingJobUsesTheMaterialsAndLevelsUpByTheExpShown()
	{
		Start();
		FootballerData trained = User.GetSelectedTeamData().listInFieldFootballer[1].footballerData;
		FootballerData[] materials = { Footballer(108), Footballer(8005) };
		OpenTrainPage(trained);
		for (int i = 0; i < 2; i++)
		{
			Tap("TrainPage(Clone)", "TrainPage", "ImageBG/Material/MaterialHLayout/ButtonMaterial" + (i + 1));
			TapIcon(materials[i]);
			TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
			Play.Do("wait 1");
		}
		// Exp 300 x level 1 and 41000 x level 1; two materials at 100 x the level-1 footballer's level.
		Assert.Equal("41300", GameHost.Find(Pages + "TrainPage(Clone)/ImageBG/Material/TextExp").GetComponent<UnityEngine.UI.Text>().text);
		Tap("TrainPage(Clone)", "TrainPage", "ImageBottomBg/ButtonTrain");
		Assert.Equal(trained.instanceID.ToString(), Sent("footballer/train")["footballer_instance_id"]);
		Assert.Equal(materials[0].instanceID + "," + materials[1].instanceID, Sent("footballer/train")["resource_instance_id"]);

		// The level-up page: its effect ends (the clip's event, sent by the start), a tap fills the bar to the
		// footballer's max level (the exp gained is more than the exp formula asks for), the next closes it.
		Play.Do("wait 1");
		Tap("LevelUpPage(Clone)", "LevelUpPage", "ImageBG");
		Assert.Equal("LV  MAX", GameHost.Find(Pages + "LevelUpPage(Clone)/ImageBG/ImageSubBg/TextAfterLv").GetComponent<UnityEngine.UI.Text>().text);
		Tap("LevelUpPage(Clone)", "LevelUpPage", "ImageBG");
		Assert.Null(GameHost.Find(Pages + "LevelUpPage(Clone)"));
		Assert.Equal(ById(trained.instanceID).max_level, ById(trained.instanceID).level);
		Assert.DoesNotContain(User.GetAllFootballerData(), f => f.instanceID == materials[0].instanceID || f.instanceID == materials[1].instanceID);
		Assert.Equal(9800, User.coin);
		AssertNoExceptions();
	}

	[Fact]
	public void TrainingSelectMoreClearAllTakesOffOnlyTheSelectionMarks()
	{
		Start();
		FootballerData trained = User.GetSelectedTeamData().listInFieldFootballer[1].footballerData;
		FootballerData[] materials = { Footballer(108), Footballer(8005) };
		OpenTrainPage(trained);
		Tap("TrainPage(Clone)", "TrainPage", "ImageBottomBg/ButtonSelectMore");
		foreach (FootballerData material in materials)
		{
			Play.Do("tap " + Play.PathOf(material.GetIcon(true)));
		}
		Func<FootballerData, string> overlays = m => string.Join(",", m.GetIcon(true).transform.Cast<Transform>().Select(c => c.name));
		Assert.All(materials, m => Assert.Equal("IconTextLv(Clone),SelectedImage(Clone)", overlays(m)));
		Tap("TrainSelectMorePage(Clone)", "TrainSelectMorePage", "ImageBottomBg/ButtonClearAll");
		// The marks go; each icon keeps its level label, as the grid shows the same icons again.
		Assert.All(materials, m => Assert.Equal("IconTextLv(Clone)", overlays(m)));
		AssertNoExceptions();
	}

	[Fact]
	public void EvolutionJobSendsTheFootballerAndItsMaterialAndPaysTheCoinsShown()
	{
		Start();
		int locked = Footballer(34).instanceID;
		// One of the two copies of the material, listed first, is locked on the view page: it is neither counted nor used.
		OpenTeamPage("ButtonView");
		TapIcon(ById(locked));
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Tap("TeamViewPage(Clone)", "TeamViewPage", "ButtonBack");
		FootballerData ready = User.GetAllFootballerData().First(f => f.footballerID == 11 && f.level == f.max_level);
		FootballerData material = User.GetAllFootballerData().First(f => f.footballerID == 34 && f.instanceID != locked);
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonEvolution");
		TapIcon(ready);
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		Play.Do("wait 1");
		Assert.Equal("<color=#00FF00>1</color>/1", GameHost.Find(Pages + "EvoDetailPage(Clone)/ImageBG/MaterialLayout/ImageMaterial1/TextAmount").GetComponent<UnityEngine.UI.Text>().text);
		// 100 x max level 20 x one material.
		Assert.Equal("2000", GameHost.Find(Pages + "EvoDetailPage(Clone)/ImageBG/CoinLayout/ImageCoinBorder/TextCoin").GetComponent<UnityEngine.UI.Text>().text);
		Tap("EvoDetailPage(Clone)", "EvoDetailPage", "ImageBG/ButtonEvo");
		Assert.Equal(ready.instanceID.ToString(), Sent("footballer/evolution")["footballer_instance_id"]);
		Assert.Equal(material.instanceID.ToString(), Sent("footballer/evolution")["resource_instance_id"]);
		Assert.Equal(8000, User.coin);
		Assert.NotNull(ServerFootballer(locked));
		Assert.NotNull(GameHost.Find(Pages + "EvoPage(Clone)"));
		// Past the tutorial, an evolution leaves the saved tutorial step alone.
		Assert.Equal(-1, PlayerPrefs.GetInt("TUTORIAL_STEP"));
		AssertNoExceptions();
	}

	void OpenCorePage(string button)
	{
		OpenTeamPage("ButtonCore");
		Tap("TeamCorePage(Clone)", "TeamCorePage", button);
	}

	// EquipCorePage lists the cores nobody wears; a core's equip button, then a footballer and the confirm.
	void EquipFirstFreeCore(FootballerData footballer)
	{
		Play.Do("call " + Pages + "EquipCorePage(Clone)/Scroll/VerticalLayout/CoreDetail(Clone) CoreDetail.EquipButtonClicked");
		Play.Do("wait 1.5");
		TapIcon(footballer);
		TapPopup("PopupEquipCoreDetail", "ButtonConfirm");
	}

	[Fact]
	public void CoreJobEquipsAStartingCore()
	{
		Start();
		FootballerData wearer = User.GetSelectedTeamData().listInFieldFootballer[2].footballerData;
		CoreData core = User.GetNotEquipCoreData()[0];
		OpenCorePage("ButtonCoreEquip");
		EquipFirstFreeCore(wearer);
		Play.Do("wait 1");
		Assert.Equal(core.instanceID.ToString(), Sent("core/equip")["core_instance_id"]);
		Assert.Equal(wearer.instanceID, User.GetCoreData(core.instanceID).instanceIdOfEquipedFootballer);
		Assert.Equal(core.instanceID, ServerFootballer(wearer.instanceID)["core_instance_id"].AsInt);
		Assert.Single(User.GetNotEquipCoreData());
		Assert.Null(GameHost.Find(Pages + "CoreSelectFootballerPage(Clone)"));
		AssertNoExceptions();
	}

	[Fact]
	public void EquippingOverAWornCoreAsksToReplaceIt()
	{
		Start();
		FootballerData wearer = User.GetSelectedTeamData().listInFieldFootballer[2].footballerData;
		OpenCorePage("ButtonCoreEquip");
		EquipFirstFreeCore(wearer);
		Play.Do("wait 1");
		int second = User.GetNotEquipCoreData()[0].instanceID;
		EquipFirstFreeCore(ById(wearer.instanceID));
		Assert.Equal(1, sent.Count(s => s.Key == "core/equip"));
		TapPopup("PopupReplaceCore", "ButtonConfirm");
		Play.Do("wait 1");
		Assert.Equal(second.ToString(), Sent("core/equip")["core_instance_id"]);
		Assert.Equal(second, ServerFootballer(wearer.instanceID)["core_instance_id"].AsInt);
		Assert.Equal(second, ById(wearer.instanceID).core_instance_id);
		AssertNoExceptions();
	}

	[Fact]
	public void CoreCreationUsesThePartsAndMakesTheCoreShown()
	{
		Start();
		OpenCorePage("ButtonCoreCombine");
		foreach (string slot in new[] { "A", "B", "C", "D", "E" })
		{
			Tap("CoreCombinePage(Clone)", "CoreCombinePage", "ImageBG/ButtonContainer/ButtonParts" + slot);
			TapIcon(User.GetAllFootballerData().First(f => f.displayPosition.ToString() == "PARTS_" + slot));
			TapPopup("PopupParts", "ButtonYes");
			Play.Do("wait 1");
		}
		// Five parts of rarity 1 at 1000 coins each; part A adds 3 power.
		Assert.Equal("5000", GameHost.Find(Pages + "CoreCombinePage(Clone)/ImageBG/CoinLayout/TextCoin").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("+3", GameHost.Find(Pages + "CoreCombinePage(Clone)/ImageBG/GridLayout/AbilityLayout/TextPower").GetComponent<UnityEngine.UI.Text>().text);
		int parts = User.GetAllFootballerData().Count;
		Tap("CoreCombinePage(Clone)", "CoreCombinePage", "ImageBG/ButtonContainer/ButtonCombine");
		Assert.Equal(5, Sent("core/create")["resource_instance_id"].Split(',').Length);
		Assert.NotNull(GameHost.Find(Pages + "CoreCreatePage(Clone)"));
		Assert.Equal(parts - 5, User.GetAllFootballerData().Count);
		Assert.Equal(5000, User.coin);
		CoreData made = User.GetNotEquipCoreData().Last();
		Assert.Equal(new Dictionary<string, int> { { "sta", 2 }, { "pow", 3 }, { "sht", 3 }, { "blk", 2 }, { "spd", 2 } }, made.dictCoreDeatil);
		// The combine effect ends (its clip's event, sent by the start), then a tap leaves the page.
		Play.Do("wait 1");
		Tap("CoreCreatePage(Clone)", "CoreCreatePage", "ImageBG");
		Assert.Null(GameHost.Find(Pages + "CoreCreatePage(Clone)"));
		AssertNoExceptions();
	}

	[Fact]
	public void LockSwitchedTwiceOnTheViewPageSendsNothing()
	{
		Start();
		FootballerData spare = Footballer(108);
		OpenTeamPage("ButtonView");
		for (int i = 0; i < 2; i++)
		{
			TapIcon(spare);
			TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		}
		Tap("TeamViewPage(Clone)", "TeamViewPage", "ButtonBack");
		Assert.False(spare.isLock);
		Assert.DoesNotContain(sent, s => s.Key == "footballer/lock");
		AssertNoExceptions();
	}

	[Fact]
	public void SwapOverTheTeamCostIsRefusedAndTheTeamStays()
	{
		Start();
		FootballerData spare = Footballer(108);
		OpenTeamPage("ButtonEdit");
		TeamData team = User.GetSelectedTeamData();
		FootballerData onField = team.listInFieldFootballer[1].footballerData;
		// The spare (cost 10) for the footballer in that slot (cost 6) would pass the limit by one.
		User.teamCost = team.GetTeamCost() - onField.cost + spare.cost - 1;
		IconBase inventoryIcon = GameHost.Find(Pages + "TeamEditPage(Clone)/Scroll/VerticalLayout").GetComponentsInChildren<IconSwapable>()
			.First(i => ((FootballerData)i.iconData).instanceID == spare.instanceID);
		Drag(inventoryIcon, GameHost.Find(Pages + "TeamPage(Clone)/EditTeamFootballFieldUI/IconInfield2").GetComponent<IconBase>());
		Assert.Equal("popup_over_team_cost", GameHost.Find("Canvas/PopupConfirm(Clone)/AnimationContent/TextTitle").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(team.IsInTeam(spare.instanceID));
		TapPopup("PopupConfirm", "ButtonConfirm");
		// Any drag's end marks the team for saving, so leaving sends it as it stands.
		Tap("TeamEditPage(Clone)", "TeamEditPage", "ButtonBack");
		Assert.Equal(onField.instanceID.ToString(), Sent("team/edit")["m1_id"]);
		Assert.Equal(onField.instanceID, ServerUser()["team_arr"][0]["m1_id"].AsInt);
		AssertNoExceptions();
	}
}
