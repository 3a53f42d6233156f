using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The shop, gacha, friends, mail and home jobs played through the game from Main (Play.ReturningPlayer).
public class ShopFriendsJobTests
{
	const string Shop = "MainScene/SubPageContainer/ShopPage(Clone)";
	const string Gacha = Shop + "/LayoutGacha/Scroll/VerticalLayout/GachaItem2(Clone)";
	const string Friend = "MainScene/SubPageContainer/FriendPage(Clone)";
	const string AddFriend = "MainScene/SubPageContainer/AddFriendPage(Clone)";
	const string Home = "MainScene/SubPageContainer/HomePage(Clone)";

	// The API calls the game sent, in order: path and form.
	List<KeyValuePair<string, Dictionary<string, string>>> calls;

	// A returning player on Main, with the calls the game sends from now on recorded.
	void StartOnMain()
	{
		Play.ReturningPlayer();
		calls = Play.RecordCalls();
	}

	Dictionary<string, string> Sent(string path)
	{
		return Play.Sent(calls, path);
	}

	// A tap on a button wired in the scene to its page's OnBtnClicked (the button is made on the spot when missing).
	static void Press(string pagePath, string pageType, string button)
	{
		Play.Do("call " + pagePath + " " + pageType + ".OnBtnClicked " + pagePath + "/" + button);
		Play.Do("wait 1");
	}

	// A tap on a button of the popup on top (Popup.OnButtonClick), then its 0.3 s close.
	static void Answer(string popup, string button)
	{
		string path = "Canvas/" + popup + "(Clone)";
		Play.Do("call " + path + " Popup.OnButtonClick " + path + "/AnimationContent/" + button);
		Play.Do("wait 1");
	}

	static string PopupTitle(string popup)
	{
		GameObject go = GameHost.Find("Canvas/" + popup + "(Clone)/AnimationContent/TextTitle");
		return go == null ? null : go.GetComponent<Text>().text;
	}

	// An account made on the server stand-in as another device would (user/create, tutorial done): its session.
	static Dictionary<string, string> OtherAccount(string name)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", name }, { "emblem_id", "2" }, { "shirt_id", "1" }, { "shirt_color", "2" }, { "language", "English" } };
		JSONNode user = JSON.Parse(GameHost.server.Handle(Request.API_USER_CREATE, form))["data"]["user"];
		Dictionary<string, string> session = new Dictionary<string, string> { { "user_id", user["user_id"] }, { "token", Util.MD5("SALT_PREFIX" + (string)user["pwd"] + "SALT_SUFFIX") } };
		Api(Request.API_COMPLETE_TUTORIAL, session, "select", "0");
		return session;
	}

	// A call to the server stand-in with that session, as that device would make it.
	static JSONNode Api(string url, Dictionary<string, string> session, params string[] keyValues)
	{
		Dictionary<string, string> form = new Dictionary<string, string>(session);
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			form[keyValues[i]] = keyValues[i + 1];
		}
		return JSON.Parse(GameHost.server.Handle(url, form));
	}

	static string Errors()
	{
		return string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8))));
	}

	[Fact]
	public void ShopJobBuysSlotsWithRealCoinAndLeavesPurchasesUnpaid()
	{
		StartOnMain();
		Play.Do("call MainScene MainScene.OnShopBtnClicked");
		Play.Do("wait 2");
		Assert.Equal("x1000 )", GameHost.Find(Gacha + "/ButtonDrawA/BtnTextBack").GetComponent<Text>().text);

		Press(Shop, "ShopPage", "ButtonShop");
		Press(Shop, "ShopPage", "ButtonIncreaseInventory");
		Answer("PopupYesNo", "ButtonYes");
		Assert.Equal("-1", Sent("user/buyinventorysize")["use_item"]);
		Assert.Equal("inventoryExpanded", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");

		Press(Shop, "ShopPage", "ButtonIncreaseFriendSize");
		Answer("PopupYesNo", "ButtonYes");
		Assert.Equal("-1", Sent("user/buyfriendsize")["use_item"]);
		Assert.Equal("friendSizeExpanded", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");

		// Ads are never ready: the video button ends in its not-ready popup and asks the server nothing.
		Press(Shop, "ShopPage", "ButtonVideo");
		Assert.Equal("lbVideoNotReadyTitle", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");
		Assert.Null(Sent("user/updateUnityAds"));

		// The real-coin shop lists the billing products (the starter pack or the monthly pack, not both).
		Press(Shop, "ShopPage", "ButtonRechargeRealCoin");
		Play.Do("wait 2");
		PaymentUIElement[] rows = GameHost.Find(Shop + "/LayoutShop/RealCoinContent/ScrollContent").GetComponentsInChildren<PaymentUIElement>();
		Assert.Equal(7, rows.Length);
		Assert.Equal("com.dorretra.selnenor.package.monthly", rows[0].paymentTitleText);
		Play.Do("call " + Shop + "/LayoutShop/RealCoinContent/ScrollContent/PaymentElement(Clone) PaymentUIElement.OnBuyButtonClick");
		Play.Do("wait 1");
		Answer("PopupYesNo", "ButtonYes");
		Play.Do("wait 1");
		// Billing answers unpaid: the failure popup, no receipt to verify. The two slot purchases took one real
		// coin each and added five slots each.
		Assert.Equal("LbRequestError", PopupTitle("PopupConfirm"));
		Assert.Null(Sent("payment/verifyReceipt"));
		UserData user = GameData.Instance.userData;
		Assert.Equal("8 105 25", user.realCoin + " " + user.inventorySize + " " + user.friendSize);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void PurchaseDeliveredByTheTestIsVerifiedBeforeTheStoreConfirmsIt()
	{
		StartOnMain();
		PurchaseProcessingResult result = StandardPurchasingModule.DeliverPurchaseForTest(IAPProductConfig.PACK_24_PRODUCT_ID, "order-1", "{\"orderId\":\"order-1\"}", "c2ln");
		Play.Do("wait 1");
		Assert.Equal(PurchaseProcessingResult.Pending, result);
		Dictionary<string, string> verify = Sent("payment/verifyReceipt");
		Assert.Equal(IAPProductConfig.PACK_24_PRODUCT_ID, verify["item_code"]);
		Assert.Equal("order-1", verify["transaction_id"]);
		Assert.Equal(WWW.EscapeURL("{\"orderId\":\"order-1\"}"), verify["recepit_data"]);
		Assert.Equal("c2ln", verify["signature"]);
		Assert.Contains("order-1", StandardPurchasingModule.ConfirmedTransactionsForTest);
		// The product's 24 real coins credited once: the same transaction again is confirmed and credits nothing.
		Assert.Equal(34, GameData.Instance.userData.realCoin);
		StandardPurchasingModule.DeliverPurchaseForTest(IAPProductConfig.PACK_24_PRODUCT_ID, "order-1", "{\"orderId\":\"order-1\"}", "c2ln");
		Play.Do("wait 1");
		Assert.Equal(34, GameData.Instance.userData.realCoin);
		// A receipt whose order is not the transaction is refused (-11): the failure popup, the purchase unconfirmed.
		StandardPurchasingModule.DeliverPurchaseForTest(IAPProductConfig.PACK_24_PRODUCT_ID, "order-2", "{\"orderId\":\"order-1\"}", "c2ln");
		Play.Do("wait 1");
		Assert.Equal("lbLinkAccountFailMsg-11", PopupTitle("PopupConfirm"));
		Assert.DoesNotContain("order-2", StandardPurchasingModule.ConfirmedTransactionsForTest);
		Assert.Equal(34, GameData.Instance.userData.realCoin);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void GachaDrawPaysRevealsTheDrawnFootballersAndReturnsToTheShop()
	{
		StartOnMain();
		Play.Do("call MainScene MainScene.OnShopBtnClicked");
		Play.Do("wait 2");
		Assert.Equal("x9000 )", GameHost.Find(Gacha + "/ButtonDrawB/BtnTextBack").GetComponent<Text>().text);
		Press(Gacha, "GachaItem2", "ButtonDrawB");
		Assert.Equal("gacha_1_title", PopupTitle("PopupYesNo"));
		Answer("PopupYesNo", "ButtonYes");
		Assert.Equal("1", Sent("gacha/draw")["gacha_id"]);
		Assert.Equal("1", Sent("gacha/draw")["gacha_idx"]);
		// Ten draws for 9000 coins: the drawn footballers join the player's own, and the draw scene lines them up.
		Play.Do("wait 1");
		Assert.Equal("LuckyDrawScene", Play.Scene);
		List<FootballerData> drawn = GameData.Instance.listGachaFootballer;
		Assert.Equal(10, drawn.Count);
		Assert.All(drawn, f => Assert.Contains(GameData.Instance.userData.GetAllFootballerData(), m => m.instanceID == f.instanceID));
		Assert.Equal(1000, GameData.Instance.userData.coin);
		Assert.Equal(10, GameHost.Find("GridLayout").transform.childCount);

		// The box's clip drops it and holds the time (its event, sent by the start); two swipes open it.
		Play.Do("wait 2");
		Assert.Equal(0f, Time.timeScale);
		Play.Do("drag PanelDrag 40 0");
		Play.Do("drag PanelDrag 40 0");
		Assert.Equal(1f, Time.timeScale);

		// The first footballer's run ends in its detail.
		Play.Do("wait 3");
		Assert.Equal(drawn[0].name, GameHost.Find("Canvas/PopupFootballerDetail(Clone)/AnimationContent/TextName").GetComponent<Text>().text);
		// Closing the detail brings on the next footballer, whose run may be skipped to the result page.
		Answer("PopupFootballerDetail", "ButtonClose");
		Play.Do("call GachaScene GachaScene.OnSkipBtnClick");
		Assert.NotNull(GameHost.Find("ResultPage"));
		Play.Do("call GachaScene GachaScene.OnNextBtnClick");
		Play.Do("wait 3");
		Assert.Equal("Main", Play.Scene);
		Assert.IsType<ShopPage>(GameHost.Find("MainScene").GetComponent<MainScene>().currentPage);

		// Another ten draws cost more than the 1000 coins left: the shop says so and asks the server nothing.
		Press(Gacha, "GachaItem2", "ButtonDrawB");
		Assert.Equal("SilverCoinsNotEnough", PopupTitle("PopupConfirm"));
		Assert.Single(calls, c => c.Key == "gacha/draw");
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void FriendsJobAcceptsARequestSendsAGiftAndRemovesTheFriend()
	{
		StartOnMain();
		string me = PlayerPrefs.GetString("USER_ID_PREF");
		Dictionary<string, string> rival = OtherAccount("Rival");
		Assert.Equal(0, Api(Request.API_FRIEND_REQUEST, rival, "friend_user_id", me)["error_code"].AsInt);
		// Back in the game, which refreshes the player's data (user/login) and so sees the request.
		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Play.Do("wait 1");

		Play.Do("call MainScene MainScene.OnFriendBtnClicked");
		Play.Do("wait 2");
		Press(Friend, "FriendPage", "ButtonConfirm");
		string row = "MainScene/SubPageContainer/ConfirmFriendPage(Clone)/Scroll/VerticalLayout/ConfirmFriendItem(Clone)";
		Assert.Equal("Rival", GameHost.Find(row + "/TextUserName").GetComponent<Text>().text);
		Press(row, "ConfirmFriendItem", "ButtonContainer/ButtonYes");
		Assert.Equal("1", Sent("friend/replyrequest")["action"]);
		Assert.Null(GameHost.Find(row));
		Assert.Equal("accept", (string)Api(Request.API_USER_LOGIN, rival)["data"]["user"]["friend_arr"][0]["status"]);

		// The friend list: a gift to the new friend lands in their mail.
		Play.Do("call MainScene MainScene.OnFriendBtnClicked");
		Play.Do("wait 2");
		Press(Friend, "FriendPage", "ButtonList");
		string item = "MainScene/SubPageContainer/ListFriendPage(Clone)/Scroll/VerticalLayout/FriendItem(Clone)";
		Assert.Equal("Rival", GameHost.Find(item + "/TextUserName").GetComponent<Text>().text);
		Press(item, "FriendItem", "SendGiftBtn");
		Answer("PopupSendFriendGift", "GiftBtn1");
		Assert.Equal("lbSentFriendGift", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");
		JSONNode rivalGifts = Api(Request.API_USER_LOGIN, rival)["data"]["user"]["gift_arr"];
		Assert.Equal("Tester", (string)rivalGifts[rivalGifts.Count - 1]["sender_name"]);

		// The row's menu removes the friend.
		Press(item, "FriendItem", "ImageBG");
		Answer("PopupSelectMenu", "ButtonConfirm");
		Assert.Equal(Api(Request.API_USER_LOGIN, rival)["data"]["user"]["user_id"], Sent("friend/remove")["friend_user_id"]);
		Assert.Null(GameHost.Find(item));
		Assert.Equal(0, Api(Request.API_USER_LOGIN, rival)["data"]["user"]["friend_arr"].Count);
		// Back on the friend page, its count no longer holds the removed friend.
		Assert.Equal("(1/20)", GameHost.Find(Friend + "/Title/TextSubTitle/TextFriendCount").GetComponent<Text>().text);
		Press("MainScene/SubPageContainer/ListFriendPage(Clone)", "ListFriendPage", "ButtonBack");
		Assert.Equal("(0/20)", GameHost.Find(Friend + "/Title/TextSubTitle/TextFriendCount").GetComponent<Text>().text);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void FriendSearchRoutesRefusalsToTheirPopups()
	{
		StartOnMain();
		Play.Do("call MainScene MainScene.OnFriendBtnClicked");
		Play.Do("wait 2");
		Press(Friend, "FriendPage", "ButtonAdd");
		// -4: nobody has that id.
		Play.Do("type " + AddFriend + "/Popup/InputField 99999");
		Play.Do("call " + AddFriend + " AddFriendPage.OnEndEdit 99999");
		Press(AddFriend, "AddFriendPage", "Popup/ButtonContainer/ButtonConfirm");
		Assert.Equal("idDontExist", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");

		// The built-in Guest account: its detail, then the request.
		Play.Do("type " + AddFriend + "/Popup/InputField 10000");
		Play.Do("call " + AddFriend + " AddFriendPage.OnEndEdit 10000");
		Press(AddFriend, "AddFriendPage", "Popup/ButtonContainer/ButtonConfirm");
		Assert.Equal("Guest", GameHost.Find("Canvas/PopupFriendDetail(Clone)/AnimationContent/TextUserName").GetComponent<Text>().text);
		Answer("PopupFriendDetail", "ButtonYes");
		Assert.Equal("10000", Sent("friend/request")["friend_user_id"]);
		Assert.Equal("addFriendMsg", PopupTitle("PopupConfirm"));
		Answer("PopupConfirm", "ButtonOk");
		Assert.Equal(FriendData.FD_STATUS.WAIT_FOR_REPLY, GameData.Instance.userData.GetFriendData(10000).fdState);

		// -3: a request is already out to Guest.
		Play.Do("type " + AddFriend + "/Popup/InputField 10000");
		Play.Do("call " + AddFriend + " AddFriendPage.OnEndEdit 10000");
		Press(AddFriend, "AddFriendPage", "Popup/ButtonContainer/ButtonConfirm");
		Assert.Equal("alreadySendRequest", PopupTitle("PopupConfirm"));
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void GiftToAFriendSentTooOftenShowsTheTimeLimit()
	{
		StartOnMain();
		Dictionary<string, string> me = new Dictionary<string, string> { { "user_id", PlayerPrefs.GetString("USER_ID_PREF") }, { "token", Util.MD5("SALT_PREFIX" + PlayerPrefs.GetString("USER_PW_PREF") + "SALT_SUFFIX") } };
		Dictionary<string, string> rival = OtherAccount("Rival");
		Api(Request.API_FRIEND_REQUEST, rival, "friend_user_id", me["user_id"]);
		Api(Request.API_FRIEND_REPLY_REQUEST, me, "friend_user_id", rival["user_id"], "action", "1");
		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Play.Do("wait 1");
		Play.Do("call MainScene MainScene.OnFriendBtnClicked");
		Play.Do("wait 2");
		Press(Friend, "FriendPage", "ButtonList");

		// Meanwhile the player's other device sent this friend a gift: the list shown here is older than that.
		Assert.Equal(0, Api(Request.API_FRIEND_SEND_GIFT, me, "friend_user_id", rival["user_id"], "friend_gift_id", "1")["error_code"].AsInt);
		string item = "MainScene/SubPageContainer/ListFriendPage(Clone)/Scroll/VerticalLayout/FriendItem(Clone)";
		Press(item, "FriendItem", "SendGiftBtn");
		Answer("PopupSendFriendGift", "GiftBtn1");
		Assert.Equal("lbSendGiftTimeLimitErrorMsg", PopupTitle("PopupConfirm"));
		Assert.Single(Api(Request.API_USER_LOGIN, rival)["data"]["user"]["gift_arr"], g => (string)g["sender_name"] == "Tester");
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}

	[Fact]
	public void MailAndHomeJobClaimsAGiftAndShowsNewsDailyLoginAndBanner()
	{
		StartOnMain();
		Press(Home, "HomePage", "BtnContainer/BtnGiftBox");
		string mail = "MainScene/SubPageContainer/MailPage(Clone)/MailContainer/MailScroll/VerticalLayout/MailItem(Clone)";
		Assert.Equal("x1000", GameHost.Find(mail + "/IconBase/TextAmount").GetComponent<Text>().text);
		string gift = GameData.Instance.userData.GetAllGiftData()[0].instanceID.ToString();
		Play.Do("call " + mail + " MailItem.OnClaimBtnClicked");
		Play.Do("wait 1");
		Assert.Equal(gift, Sent("gift/claim")["gift_id"]);
		Assert.Equal(11000, GameData.Instance.userData.coin);
		Assert.Equal("11000", GameHost.Find("MainScene/MainTitle/TextCoin").GetComponent<Text>().text);
		Assert.Null(GameHost.Find(mail));

		// The news list (text news: nothing to open in the web view).
		Press(Home, "HomePage", "BtnNews");
		string news = "Canvas/PopupNews(Clone)/AnimationContent/Content/ScrollRect/VerticalLayout/NewsItem(Clone)";
		Assert.Equal("news_1_title", GameHost.Find(news + "/TextContent/TextTitle").GetComponent<Text>().text);
		Answer("PopupNews", "ButtonYes");
		Assert.Null(GameHost.Find("Canvas/PopupNews(Clone)"));

		// The login reward calendar: one row a day.
		Press(Home, "HomePage", "BtnDaily");
		Assert.Equal(7, GameHost.Find("Canvas/PopupDailyLogin(Clone)/AnimationContent/ScrollRect/Grid").GetComponentsInChildren<DailyLoginRewardItem>().Length);
		Answer("PopupDailyLogin", "ButtonClose");

		// The banner carries its page in its name: ShopPage.
		Play.Do("call MainScene MainScene.OnHomeBtnClicked");
		Play.Do("wait 2");
		Play.Do("tap " + Home + "/Banner/AutoPositionScrollRect/ShopPage");
		Play.Do("wait 2");
		Assert.IsType<ShopPage>(GameHost.Find("MainScene").GetComponent<MainScene>().currentPage);
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}
}
