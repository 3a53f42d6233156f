using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The super-train job from a footballer's detail (its super-train tab): the page of that footballer, a roll
// (footballer/superTrain) and its confirm (footballer/superTrainConfirm), and back to the footballer's detail.
public class SuperTrainJobTests
{
	const string Pages = "MainScene/SubPageContainer/";
	const string Page = Pages + "SuperTrainPage(Clone)";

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

	// A tap on a button of the page, wired in the prefab to the page's OnBtnClicked; Unity sends no click to a
	// button that is not interactable.
	static void Tap(string button)
	{
		Assert.True(GameObject.Find(Page + "/" + button).GetComponent<Button>().interactable, button + " is not interactable");
		Play.Do("call " + Page + " SuperTrainPage.OnBtnClicked " + Page + "/" + button);
		Play.Do("wait 1.5");
	}

	static Text Shown(string path)
	{
		return GameHost.Find(path).GetComponent<Text>();
	}

	static void AssertNoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8)))));
	}

	const string Detail = "Canvas/PopupFootballerDetail(Clone)";

	// Team → View → the footballer's icon → Detail → the detail's super-train tab (its toggle, wired in the prefab
	// to TabContainer.ToggleChanged) → its super-train button (wired to Popup.OnButtonClick).
	static FootballerData OpenSuperTrainPage()
	{
		FootballerData trainee = User.GetAllFootballerData().First(f => f.availabelTrainedTime > f.superTrainedTime);
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		Play.Do("wait 1.5");
		Play.Do("call " + Pages + "TeamPage(Clone) TeamPage.OnBtnClicked " + Pages + "TeamPage(Clone)/VerticalLayoutLeftButtons/ButtonView");
		Play.Do("wait 1.5");
		Play.Do("tap " + Play.PathOf(trainee.GetIcon(false)));
		Play.Do("wait 0.5");
		Play.Do("call Canvas/PopupSelectMenu(Clone) Popup.OnButtonClick Canvas/PopupSelectMenu(Clone)/AnimationContent/ButtonContainer/ButtonDetail");
		Play.Do("wait 0.5");
		Play.Do("call " + Detail + "/AnimationContent/TabContainer TabContainer.ToggleChanged 3");
		Play.Do("wait 1");
		Play.Do("call " + Detail + " Popup.OnButtonClick " + Detail + "/AnimationContent/TabSuperTrain/ButtonSuperTrain");
		Play.Do("wait 1.5");
		return trainee;
	}

	static string Row(int row, string text)
	{
		return Shown(Page + "/ImageBg/AbilityLayout/Ability" + row + "/" + text).text;
	}

	[Fact]
	public void SuperTrainJobRollsConfirmsAndGoesBackToTheDetail()
	{
		Start();
		FootballerData trainee = OpenSuperTrainPage();
		// The starting account's pending roll: stamina +2, power -1; one use earned, none spent.
		Assert.Equal("0/1", Shown(Page + "/_trainCountText").text);
		Assert.Equal("1000", Shown(Page + "/_costText").text);
		Assert.Equal((trainee.totalStamina + 2).ToString(), Row(1, "TextTotal"));
		Assert.Equal("-", Row(2, "TextSign"));
		Assert.Equal((trainee.totalBasicPower - 1).ToString(), Row(2, "TextTotal"));

		// A new roll for the cost shown, then its confirm: the roll is added to the stats and the use is spent.
		Tap("RandomBtn");
		Assert.Equal(trainee.instanceID.ToString(), Sent("footballer/superTrain")["footballer_instance_id"]);
		Assert.Equal(9000, User.coin);
		FootballerData.TempSuperTrainData roll = User.GetFootballerData(trainee.instanceID).tempSuperTrainData;
		Assert.Equal((trainee.totalStamina + roll.stamina).ToString(), Row(1, "TextTotal"));
		Tap("ConfirmBtn");
		Assert.Equal(trainee.instanceID.ToString(), Sent("footballer/superTrainConfirm")["footballer_instance_id"]);
		Assert.Equal("1/1", Shown(Page + "/_trainCountText").text);
		Assert.Equal(trainee.totalStamina + roll.stamina, User.GetFootballerData(trainee.instanceID).totalStamina);
		Assert.True(User.GetFootballerData(trainee.instanceID).isTempSuperTrainDataEmpty);

		// Back: the page leaves and the footballer's detail opens on its super-train tab.
		Tap("ButtonBack");
		Assert.Null(GameHost.Find(Page));
		Assert.Equal(trainee.instanceID, GameHost.Find(Detail).GetComponent<PopupFootballerDetail>().footballerData.instanceID);
		Assert.NotNull(GameHost.Find(Detail + "/AnimationContent/TabSuperTrain/ButtonSuperTrain"));
		AssertNoExceptions();
	}

	[Fact]
	public void SuperTrainWithTooFewCoinsSendsNothingAndSaysSo()
	{
		Start();
		OpenSuperTrainPage();
		User.coin = 999;
		Tap("RandomBtn");
		Assert.DoesNotContain(sent, s => s.Key == "footballer/superTrain");
		Assert.Equal("lblSuperTrainNotEnough", Shown("Canvas/PopupConfirm(Clone)/AnimationContent/TextTitle").text);
		AssertNoExceptions();
	}
}
