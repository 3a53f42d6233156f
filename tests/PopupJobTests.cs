using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The popups a returning player opens from the pages: sorting, an event quest's unlock, the daily login
// reward and a redeem code.
public class PopupJobTests
{
	const string Pages = "MainScene/SubPageContainer/";

	// A tap on a button of the popup on top (Popup.OnButtonClick), then its close.
	static void Answer(string popup, string button)
	{
		string path = "Canvas/" + popup + "(Clone)";
		Play.Do("call " + path + " Popup.OnButtonClick " + path + "/AnimationContent/" + button);
		Play.Do("wait 1");
	}

	static string Text(string path)
	{
		return GameHost.Find(path).GetComponent<Text>().text;
	}

	static void AssertNoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8)))));
	}

	// The footballer first in the team list's grid.
	static FootballerData FirstInTeamList()
	{
		return (FootballerData)GameHost.Find(Pages + "TeamViewPage(Clone)/Scroll/GridLayout").transform.GetChild(0).GetComponent<IconBase>().iconData;
	}

	// The team list's sort popup: the keys tapped in turn (a tap on a chosen key drops it), then OK.
	static void Sort(params string[] keys)
	{
		Play.Do("call " + Pages + "TeamViewPage(Clone) TeamViewPage.OnBtnClicked " + Pages + "TeamViewPage(Clone)/ButtonSort");
		Play.Do("wait 1");
		foreach (string key in keys)
		{
			Play.Do("call Canvas/PopupSorting(Clone) Popup.OnButtonClick Canvas/PopupSorting(Clone)/AnimationContent/SortButtonContainer/" + key);
		}
		Answer("PopupSorting", "ButtonOK");
	}

	[Fact]
	public void SortOrdersTheTeamListByTheChosenKeys()
	{
		Play.ReturningPlayer();
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		Play.Do("wait 1.5");
		Play.Do("call " + Pages + "TeamPage(Clone) TeamPage.OnBtnClicked " + Pages + "TeamPage(Clone)/VerticalLayoutLeftButtons/ButtonView");
		Play.Do("wait 1.5");
		// Display id first by default: it is dropped and level taken; then level dropped and rarity taken.
		Sort("ButtonId", "ButtonLevel");
		Assert.Equal(20, FirstInTeamList().level);
		Sort("ButtonLevel", "ButtonRare");
		Assert.Equal(3, FirstInTeamList().rarity);
		Assert.Equal(1, FirstInTeamList().level);
		// No key chosen: OK sorts by display id.
		Sort("ButtonRare");
		Assert.Equal(0, PlayerPrefs.GetInt("FootballerSortReq1"));
		Assert.Equal("00001", FirstInTeamList().displayID);
		AssertNoExceptions();
	}

	[Fact]
	public void EventQuestLockOpensTheUnlockPopupWithTheKeysTheAccountHolds()
	{
		Play.ReturningPlayer();
		List<KeyValuePair<string, Dictionary<string, string>>> calls = Play.RecordCalls();
		// The server's event quest is locked; the new account holds a free unlock and no keys.
		Play.Do("call " + Pages + "HomePage(Clone) HomePage.OnBtnClicked " + Pages + "HomePage(Clone)/BtnMatch");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "MatchPage(Clone) MatchPage.OnBtnClicked " + Pages + "MatchPage(Clone)/BtnContainer/BtnEvent");
		Play.Do("wait 1");
		string item = Pages + "QuestPage(Clone)/ScrollLayout/EventQuestScroll/VerticalLayout/EventQuest_1";
		Play.Do("call " + item + " EventQuestListItem.OnClick " + item + "/LockAnimation");
		Play.Do("wait 1");
		string buttons = "Canvas/PopupUnlockEventMission(Clone)/AnimationContent/ButtonContainer/";
		Assert.Equal("1 hours", Text(buttons + "ButtonFree/Text"));
		Assert.Equal("9 hours", Text(buttons + "Button5Key/Text"));
		Assert.Null(GameHost.Find(buttons + "Button1Key"));
		Assert.False(GameHost.Find(buttons + "Button3Key").GetComponent<Button>().interactable);
		Assert.False(GameHost.Find(buttons + "Button5Key").GetComponent<Button>().interactable);
		Answer("PopupUnlockEventMission", "ButtonContainer/ButtonFree");
		Assert.Equal("1", Play.Sent(calls, "eventMission/unlock")["quest_id"]);
		Assert.Equal("free", Play.Sent(calls, "eventMission/unlock")["type"]);
		Assert.InRange(GameData.Instance.userData.GetAllEventQuestData()[0].unlockTimeRemaining, 3590f, 3600f);
		// The lock's unlock clip ends (its "End" event, sent by the start): the quest can be entered.
		Assert.False(GameHost.Find(item + "/ButtonEnter").GetComponent<Button>().interactable);
		Play.Do("wait 1");
		Assert.Null(GameHost.Find(item + "/LockAnimation"));
		Assert.True(GameHost.Find(item + "/ButtonEnter").GetComponent<Button>().interactable);
		AssertNoExceptions();
	}

	[Fact]
	public void FirstLoginOfTheDayShowsTheLoginRewardAndCreditsItOnce()
	{
		Play.ReturningPlayer();
		string popup = "Canvas/PopupLoginReward(Clone)";
		Assert.Equal("1", Text(popup + "/AnimationContent/TextDay"));
		Assert.Equal("x10", Text(popup + "/AnimationContent/TextAmount"));
		Answer("PopupLoginReward", "ButtonClose");
		Assert.Null(GameHost.Find(popup));
		Assert.Equal(110, GameData.Instance.userData.friendPoint);
		// A later login that day claims nothing.
		Dictionary<string, string> form = new Dictionary<string, string>
		{
			{ "user_id", PlayerPrefs.GetString("USER_ID_PREF") },
			{ "token", Util.MD5("SALT_PREFIX" + PlayerPrefs.GetString("USER_PW_PREF") + "SALT_SUFFIX") },
		};
		JSONNode data = JSON.Parse(GameHost.server.Handle(Request.API_USER_LOGIN, form))["data"];
		Assert.True(data["login_reward"]["claimed_reward_data"] == null);
		Assert.Equal(110, data["user"]["friend_point"].AsInt);
		Assert.Equal(1, data["login_reward"]["progress"].AsInt);
		AssertNoExceptions();
	}

	// The shop's redeem button, the code typed and confirmed: the title of the popup that answers.
	static string Redeem(string code)
	{
		Play.Do("call " + Pages + "ShopPage(Clone) ShopPage.OnBtnClicked " + Pages + "ShopPage(Clone)/ButtonRedeemCode");
		Play.Do("wait 1");
		Play.Do("type Canvas/PopupRedeemCode(Clone)/AnimationContent/InputField " + code);
		Answer("PopupRedeemCode", "ButtonConfirm");
		string title = Text("Canvas/PopupConfirm(Clone)/AnimationContent/TextTitle");
		Answer("PopupConfirm", "ButtonOk");
		return title;
	}

	[Fact]
	public void RedeemCodePutsItsGiftInTheMailOnce()
	{
		Play.ReturningPlayer();
		List<KeyValuePair<string, Dictionary<string, string>>> calls = Play.RecordCalls();
		Play.Do("call MainScene MainScene.OnShopBtnClicked");
		Play.Do("wait 2");
		Assert.Equal("lblRedeemCodeReward", Redeem("WELCOME"));
		Assert.Equal("WELCOME", Play.Sent(calls, "redeem/redeemgift")["redeem_code"]);
		Assert.Single(GameData.Instance.userData.GetAllGiftData(), g => g.reason == GiftData.ReasonType.kRedeemCode && g.amount == 50);
		// The same code again and an unknown one: the error popup.
		Assert.Equal("LbRequestError", Redeem("WELCOME"));
		Assert.Equal("LbRequestError", Redeem("NOSUCHCODE"));
		// Claimed from the mail: 50 real coin.
		Play.Do("call MainScene MainScene.OnHomeBtnClicked");
		Play.Do("wait 2");
		Play.Do("call " + Pages + "HomePage(Clone) HomePage.OnBtnClicked " + Pages + "HomePage(Clone)/BtnContainer/BtnGiftBox");
		Play.Do("wait 1");
		Play.Do("call " + Pages + "MailPage(Clone) MailPage.OnBtnClicked " + Pages + "MailPage(Clone)/ButtonGetItem");
		Play.Do("wait 1");
		Assert.Equal(60, GameData.Instance.userData.realCoin);
		AssertNoExceptions();
	}
}
