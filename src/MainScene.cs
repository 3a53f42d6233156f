/*
 * Runs the main menu screen. Bottom-bar buttons switch among five top-level pages, each loaded
 * from a prefab into a sub-page container, while the title bar and a friend-request badge are kept
 * up to date. ChangePage is the one route for page switches: it applies tutorial gating, removes
 * the old page with or without a slide-out, creates the new one, and opens a fresh menu-activity
 * analytics record. That record is sent on page change, on regaining focus and on destroy. Start
 * can open a mission, shop or PvP page directly when another scene left a request in
 * GameData.pageCache. Inventory expansion runs as a chain of yes/no popups, a server call and
 * analytics updates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MainScene : MonoBehaviour {
	public enum PageTag {
		Null,
		Team,
		Shop,
		Home,
		Friend,
		Other,
	}

	/// <summary>
	/// Set by ChangePage at some tutorial steps, after which every ChangePage returns at once. This
	/// class only ever sets it to true, never back to false.
	/// </summary>
	public bool _tutorialBlock = false;

	private GameObject _currPageGO;
	private PageTag _currPage = PageTag.Null;
	public PageTag currPage { get { return _currPage; } }
	private PageTag _prePage = PageTag.Null;
	public PageTag prePage { get { return _prePage; } }

	/// <summary>
	/// Looks up the Page component on every call, and gives null when no page is loaded.
	/// </summary>
	public Page currentPage { 
		get {
			if (_currPageGO != null) {
				return _currPageGO.GetComponent<Page>();
			} 
			return null;
		}
	}

	private MainTitle _mainTitle;
	private RectTransform _rtMainTitle;
	private RectTransform _rtSubPageContainer;
	private CanvasGroup _canvasGroup;
	private CanvasScaler _canvasScaler;
	private Text _textFriendNotice;
	private GameObject _noticeGO;

	/// <summary>
	/// Analytics record for the page currently shown. It is replaced in ChangePage and stays null
	/// until the first page loads.
	/// </summary>
	private AnalyticsData_MenuActivites menuActivitesData;

	/// <summary>
	/// Finds UI parts by hierarchy path. The paths must match the prefab, and a scene object named
	/// Canvas must exist, or these calls throw.
	/// </summary>
	void Awake() {
		_canvasGroup = transform.GetComponent<CanvasGroup>();
		_canvasScaler = GameObject.Find ("Canvas").GetComponent<CanvasScaler>();
		_rtMainTitle = transform.Find("MainTitle").GetComponent<RectTransform>();
		_rtSubPageContainer = transform.Find("SubPageContainer").GetComponent<RectTransform>();
		_mainTitle = transform.Find("MainTitle").GetComponent<MainTitle>();
		_textFriendNotice = transform.Find("BottomMenu/BottomButtonContainer/ButtonFriend/ImageNotice/TextNotice").GetComponent<Text>();
		_noticeGO = transform.Find("BottomMenu/BottomButtonContainer/ButtonFriend/ImageNotice").gameObject;
	}

	void Start() {
		// A null pageCache means a normal entry, so Home opens without animation. The cache is
		// cleared only for the three page types checked below; any other type stays in the cache
		// and loads no page here.
		if (Singleton<GameData>.Instance.pageCache == null) {
			ChangePage(PageTag.Home, false);
		} else {
			// load from other page/scene , the page is pushed by other scene/scene
			if (Singleton<GameData>.Instance.pageCache.pageType == typeof(MissionPage)) {
				ChangeToMissionPage("MissionPage", Singleton<GameData>.Instance.pageCache.strData);
				Singleton<GameData>.Instance.pageCache = null;
			} else if (Singleton<GameData>.Instance.pageCache.pageType == typeof(GachaItem) ||
				Singleton<GameData>.Instance.pageCache.pageType == typeof(GachaItem2)) {
				ChangePage(PageTag.Shop, false);
				Singleton<GameData>.Instance.pageCache = null;
			} else if (Singleton<GameData>.Instance.pageCache.pageType == typeof(PvpMatchPage)) {
				ChangeToPVPPage();
				Singleton<GameData>.Instance.pageCache = null;
			}
		}

		_mainTitle.UpdateContent();
		UpdateBottomContent();

		// The daily reward popup appears only when claimed login data exists and no tutorial step
		// is running (index -1).
		if (Singleton<GameData>.Instance.dailyLoginData != null
			&& Singleton<GameData>.Instance.dailyLoginData.claimedData != null
			&& Singleton<TutorialManager>.Instance.tutorialIndex == -1) {
			Singleton<PopupManager>.Instance.ShowLoginReward(null);
		}

		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop", false);
	}

	void Update() {
	}

	void OnApplicationFocus(bool focusStatus) {
		if (focusStatus) {
			if (menuActivitesData != null) {
				// The record is sent and then reset, so the same page goes on collecting into an
				// emptied record.
				menuActivitesData.SendData();
				menuActivitesData.ResetData();
			}
		}
	}

	void OnDestroy() {
		if (menuActivitesData != null) {
			menuActivitesData.SendData();
		}
		// SoundManager's instance is checked for null before the music is stopped.
		if (Singleton<SoundManager>.Instance != null) {
			Singleton<SoundManager>.Instance.StopBGM(false);
		}
	}

	public void OnTeamBtnClicked() {
		ChangePage(PageTag.Team, true);
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop", true);
	}

	public void OnShopBtnClicked() {
		ChangePage(PageTag.Shop, true);
		// The Shop button switches to shop music except during a tutorial; the click sound plays
		// either way.
		if (!Singleton<TutorialManager>.Instance.isTutorial()) {
			Singleton<SoundManager>.Instance.PlayBGM("music_shop", true);
		}
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
	}

	public void OnHomeBtnClicked() {
		ChangePage(PageTag.Home, true);
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop", true);
	}


	public void OnFriendBtnClicked() {
		ChangePage(PageTag.Friend, true);
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop", true);
	}

	public void OnOtherBtnClicked() {
		ChangePage(PageTag.Other, true);
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop", true);
	}

	/// <summary>
	/// Opens Home without animation, then stacks QuestPage and MissionPage on it. If the user has
	/// more footballers than inventorySize, only the full-inventory popup appears over Home. The
	/// questId prefix picks the lookup, and the number after it is parsed. For example, "quest_12"
	/// gives start index 6 and length 8 - 6 = 2, so "12" is read as instance id 12.
	/// </summary>
	public void ChangeToMissionPage(string pageType, string questId) {
		ChangePage(PageTag.Home, false);
		if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize) {
			Singleton<PopupManager>.Instance.ShowPopupFullInventory();
		} else if (pageType == "MissionPage") {
			QuestPage qp = (QuestPage)_currPageGO.GetComponent<Page>().AddSubPage("Prefab/Home/Quest/QuestPage", 0f, 0f);
			// Each parent page gets PageOutForSubPage after its child is added, so the mission
			// page ends up above both.
			_currPageGO.GetComponent<Page>().PageOutForSubPage();
			qp.PageOutForSubPage();

			MissionPage mp = (MissionPage)qp.AddSubPage("Prefab/Home/Quest/MissionPage", 0f, 0f);

			if (questId.Contains ("eventQuest_")) {
				EventQuestData eqd = Singleton<GameData>.Instance.userData.GetEventQuestData(
					int.Parse (questId.Substring (questId.IndexOf ("eventQuest_") + "eventQuest_".Length, questId.Length - "eventQuest_".Length)));
				mp.UpdateContent (eqd, null, false);
				qp.InitAsEvent ();

			} else if (questId.Contains ("hardQuest_")) {
				HardQuestData hqd = Singleton<GameData>.Instance.userData.GetHardQuestDataByInstanceId(
					int.Parse (questId.Substring (questId.IndexOf ("hardQuest_") + "hardQuest_".Length, questId.Length - "hardQuest_".Length)));
				// A hard quest is looked up by instance id, and its normal quest is fetched
				// through its questID.
				QuestData qd = Singleton<GameData>.Instance.userData.GetQuestDataByQuestId(hqd.questID);
				mp.UpdateContent(qd, hqd, false);
				qp.InitAsQuest();

			} else if (questId.Contains("quest_")) {
				QuestData qd = Singleton<GameData>.Instance.userData.GetQuestDataByInstanceId(
					int.Parse(questId.Substring(questId.IndexOf("quest_") + "quest_".Length, questId.Length - "quest_".Length)));
				// A normal quest is looked up by instance id, and its hard quest is fetched
				// through the same questID.
				HardQuestData hqd = Singleton<GameData>.Instance.userData.GetHardQuestDataByQuestId(qd.questID);
				mp.UpdateContent(qd, hqd, false);
				qp.InitAsQuest();

			} else {
				QuestData qd = Singleton<GameData>.Instance.userData.GetQuestDataByInstanceId(int.Parse(questId));
				HardQuestData hqd = Singleton<GameData>.Instance.userData.GetHardQuestDataByQuestId(qd.questID);
				mp.UpdateContent(qd, hqd, false);
				qp.InitAsQuest();
			}
			
		}
	}

	public void ChangeToPVPPage() {
		ChangePage(PageTag.Home, false);
		// Follows the same pattern as the mission path: Home without animation, then the PvP match
		// page added on top while Home moves out.
		PvpMatchPage pp = (PvpMatchPage)_currPageGO.GetComponent<Page>().AddSubPage("Prefab/PVP/PvpMatchPage", 0f, 0f);
		_currPageGO.GetComponent<Page>().PageOutForSubPage();
	}

	public void ChangeToFriendListPage() {
		ChangePage(PageTag.Friend, false);
		// Two ListFriendPage instances are stacked. Only the second gets the list of accepted
		// friends, and then the Friend page and the first list both move out.
		Page preFp = _currPageGO.GetComponent<Page>().AddSubPage("Prefab/Friend/ListFriend/ListFriendPage", 0f, 0f);
		ListFriendPage clickedFp = (ListFriendPage)_currPageGO.GetComponent<Page>().AddSubPage(
			"Prefab/Friend/ListFriend/ListFriendPage", 0.5f, 0.7f);
		clickedFp.listFriendData = Singleton<GameData>.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.ACCEPT);
		_currPageGO.GetComponent<Page>().PageOutForSubPage();
		preFp.PageOutForSubPage();
	}

	public void UpdateTitleContent() {
		_mainTitle.UpdateContent();
	}

	public void UpdateBottomContent() {
		List<FriendData> friendRequestData = Singleton<GameData>.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.REQUEST);
		// The badge shows the number of pending friend requests and is hidden when there are none;
		// the text is written in both cases.
		if (friendRequestData.Count > 0) {
			_noticeGO.SetActive (true);
			_textFriendNotice.text = friendRequestData.Count.ToString();
		} else {
			_noticeGO.SetActive (false);
			_textFriendNotice.text = friendRequestData.Count.ToString();
		}
	}

	private void ChangePage(PageTag toPage, bool withAnimaiton = true) {
		if (_tutorialBlock) {
			return;
		}

		// Outside a tutorial every switch goes ahead. During a tutorial, only the steps listed
		// below allow anything, and any other step blocks every switch.
		bool doTutorialNext = false;
		if (Singleton<TutorialManager>.Instance.isTutorial()) {
			switch (Singleton<TutorialManager>.Instance.tutorialIndex) {
			// Once a page is shown, these steps allow only a switch to Team; that switch sets the
			// block and advances the tutorial. The first load, with no current page, passes
			// through unchanged.
			case 4:
			case 6:
			case 7:
			case 8:
			case 10:
			case 11:
			case 13:
				if (_currPage != PageTag.Null) {
					if (toPage == PageTag.Team && _currPage != PageTag.Null) {
						_tutorialBlock = true;
						doTutorialNext = true;
					} else {
						return;
					}
				}
				break;
			// These steps allow only Home. A first load to Home still sets the block, but it does
			// not advance the tutorial.
			case 5:
			case 9:
			case 12:
				if (_currPage != PageTag.Null) {
					if (toPage == PageTag.Home && _currPage != PageTag.Null) {
						_tutorialBlock = true;
						doTutorialNext = true;
					} else {
						return;
					}
				} else if (toPage == PageTag.Home) {
					_tutorialBlock = true;
				}
				break;
			// Step 14 allows only Home and advances the tutorial without setting the block.
			case 14:
				if (_currPage != PageTag.Null) {
					if (toPage == PageTag.Home && _currPage != PageTag.Null) {
						doTutorialNext = true;
					} else {
						return;
					}
				}
				break;
			default:
				return;
			}
		}

		bool isInSamePage = false;
		// _prePage is overwritten even when the target is the current page.
		if (_currPage == toPage) {
			isInSamePage = true;
		}

		GameObject prePageGO = null;
		_prePage = _currPage;
		_currPage = toPage;
		prePageGO = _currPageGO;
		if (_currPageGO != null) {
			// The old page is removed when the target is different or sub-pages are stacked (more
			// than one child). Picking the current page again with nothing stacked keeps it and
			// loads nothing, and the tutorial does not advance.
			if (isInSamePage == false || _rtSubPageContainer.childCount > 1) {
				if (withAnimaiton) {
					// With animation, active children get PageOut and inactive ones are destroyed
					// at once. Destroy takes effect at the end of the frame, so the loop still
					// visits every child.
					foreach (Transform item in _rtSubPageContainer) {
						if (item.gameObject.activeInHierarchy) {
							if (item.GetComponent<Page>() != null) {
								item.GetComponent<Page>().PageOut(0.5f, 0.0f);
							}
						} else {
							Destroy(item.gameObject);
						}
					}
				} else {
					// Without animation, every child gets OnLeave and is destroyed straight away.
					foreach (Transform item in _rtSubPageContainer) {
						if (item.GetComponent<Page>() != null) {
							item.GetComponent<Page>().OnLeave();
						}
						Destroy(item.gameObject);
					}
				}
				if (menuActivitesData != null) {
					// The outgoing page's analytics are sent and dropped before the new record is
					// created below.
					menuActivitesData.SendData();
					menuActivitesData = null;
				}
				_currPageGO = null;

				if (doTutorialNext) {
					// The tutorial advances after the old page is removed and before the new page
					// exists.
					Singleton<TutorialManager>.Instance.TutorialNext();
				}
			}
		}

		if (_currPageGO == null) {
			// Each tag maps to one prefab under Resources. Null logs an error and leaves no page,
			// so no analytics record is created.
			switch (_currPage) {
			case PageTag.Home:
				_currPageGO = (GameObject)Instantiate(Resources.Load("Prefab/Home/HomePage"));
				break;
			case PageTag.Team:
				_currPageGO = (GameObject)Instantiate(Resources.Load("Prefab/Team/TeamPage"));
				break;
			case PageTag.Shop:
				_currPageGO = (GameObject)Instantiate(Resources.Load("Prefab/Shop/ShopPage"));
				break;
			case PageTag.Friend:
				_currPageGO = (GameObject)Instantiate(Resources.Load("Prefab/Friend/FriendPage"));
				break;
			case PageTag.Other:
				_currPageGO = (GameObject)Instantiate(Resources.Load("Prefab/Setting/SettingPage"));
				break;
			default:
				Debug.LogError("Page " + toPage + " cannot be loaded!!!");
				break;
			}

			if (_currPageGO != null) {
				menuActivitesData = new AnalyticsData_MenuActivites();
				menuActivitesData.pageName = _currPage.ToString();

				Page curPageScript = _currPageGO.GetComponent<Page>();
				// Button clicks on the new page feed its analytics record.
				curPageScript.onBtnClickedDelegate += OnPageBtnClicked;
				RectTransform rt = _currPageGO.GetComponent<RectTransform>();
				rt.SetParent(_rtSubPageContainer, false);

				// A title bar that is at least half the reference width off centre snaps back to x
				// = 0. When animating, it slides in from the reference width. For example, with a
				// reference width of 1080, any |x| >= 540 triggers this.
				if (Mathf.Abs(_rtMainTitle.anchoredPosition.x) >= _canvasScaler.referenceResolution.x / 2) {
					_rtMainTitle.anchoredPosition = new Vector2(0, _rtMainTitle.anchoredPosition.y);
					if (withAnimaiton) {
						_rtMainTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.5f).From();
					}
				}
				if (withAnimaiton) {
					// prePageGO is used here, so an animated switch needs a page already loaded.
					// Coming from HomePage the new page uses PageIn(0.5f, 0.5f); otherwise it uses
					// the defaults.
					Page prePageScript = prePageGO.GetComponent<Page>();
					if (prePageScript.GetType() == typeof(HomePage)) {
						curPageScript.PageIn(0.5f, 0.5f);
					} else {
						curPageScript.PageIn();
					}
				}
			}
		}
	}

	public void OnFadeInPageAniStart() {
		// While a page fades in, the menu's canvas group stops receiving raycasts, so clicks are
		// ignored until OnFadeInPageAniFinish turns them back on.
		_canvasGroup.blocksRaycasts = false;
	}

	public void OnFadeInPageAniFinish(GameObject page) {
		_canvasGroup.blocksRaycasts = true;
	}

	private void OnFadeOutPageAniFinish(GameObject page) {
		// Gives the page OnLeave before destroying it, the same as the non-animated teardown in
		// ChangePage.
		if (page.GetComponent<Page>() != null) {
			page.GetComponent<Page>().OnLeave();
		}
		Destroy(page);
	}

	private void OnPageBtnClicked(Page page, string buttonName)
	{
		// Needs a current analytics record, which is null until a page has loaded.
		menuActivitesData.OnButtonClicked(page, buttonName);
	}

	/// <summary>
	/// Starts an IncreaseInventory purchase record and chooses the payment. A held add-inventory
	/// item is offered first. Otherwise at least 1 real coin is needed; with less, the purchase is
	/// marked Fail_NotEnough and sent right away.
	/// </summary>
	public void ShowInventoryExpand() {
		UserData userData = Singleton<GameData>.Instance.userData;
		AnalyticsData_PurchaseData analyticsData = AnalyticsData_PurchaseData.NewPurchaseData("IncreaseInventory");

		if (userData.numAddInventorySize > 0) {
			analyticsData.extraData = "ByItem";

			Singleton<PopupManager>.Instance.ShowYesNo (
				K_Localization.Get ("Expend_inv_title"),
				K_Localization.Get("gachaMsg1") + " " + 1 + " " + K_Localization.Get("lblItemAddInventorySize") + K_Localization.Get("Expend_inv_content"),
				IncreaseInventoryByItemPopupCallback);
		} else {
			if (userData.realCoin < 1) {
				analyticsData.extraData = "ByGold";
				analyticsData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;

				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);

			} else {
				analyticsData.extraData = "ByGold";

				Singleton<PopupManager>.Instance.ShowYesNo (
					K_Localization.Get ("Expend_inv_title"),
					K_Localization.Get("gachaMsg1") + " " + 1 + " " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_inv_content"),
					IncreaseInventoryPopupCallback);
			}
		}
	}

	private void IncreaseInventoryByItemPopupCallback(Popup popup, Button button) {
		AnalyticsData_PurchaseData analyticsData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseInventory");

		// Both popup callbacks treat any button not named "ButtonYes" as a refusal.
		if (button.name == "ButtonYes") {
			OnPageBtnClicked(null, "AddInventoryByItemPopupYes");

			Dictionary<string, string> paramList = new Dictionary<string, string>();
			paramList.Add("use_item", "1");
			// The item path and the coin path differ only in the use_item value sent, and both use
			// the same result callback.
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_INV, paramList, OnIncreaseInventoryCallback, true, true, true);

		} else {
			UserData userData = Singleton<GameData>.Instance.userData;
			// Refusing the item falls back to coin: extraData becomes "ByItem_ByGold" and the same
			// coin check as ShowInventoryExpand runs. No cancel is recorded at this step.
			analyticsData.extraData += "_ByGold";

			if (userData.realCoin < 1) {
				analyticsData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);

			} else {
				Singleton<PopupManager>.Instance.ShowYesNo (
					K_Localization.Get ("Expend_inv_title"),
					K_Localization.Get("gachaMsg1") + " " + 1 + " " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_inv_content"),
					IncreaseInventoryPopupCallback);
			}
		}
	}

	private void IncreaseInventoryPopupCallback(Popup popup, Button button)
	{
		AnalyticsData_PurchaseData analyticsData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseInventory");

		if (button.name == "ButtonYes") {
			OnPageBtnClicked(null, "AddInventoryByRealCoinPopupYes");

			Dictionary<string, string> paramList = new Dictionary<string, string>();
			paramList.Add("use_item", "-1");
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_INV, paramList, OnIncreaseInventoryCallback, true, true, true);

		} else {
			OnPageBtnClicked(null, "AddInventoryByRealCoinPopupNo");
			// Refusing the coin offer closes the record as Fail_Cancel.
			analyticsData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
			AnalyticsData_PurchaseData.SendAll();
		}
	}

	private void OnIncreaseInventoryCallback(SimpleJSON.JSONNode jsonNode) {
		AnalyticsData_PurchaseData analyticsData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseInventory");

		// An error_code of 0 counts as success.
		if (jsonNode["error_code"].AsInt == 0) {
			analyticsData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;

			string screenName = string.Empty;
			// Screen names for tracking: Shop is GachaPage; Home is MailPage when its child page
			// is a MailPage and HomePage otherwise; anything else is Other.
			switch (currPage) {
			case PageTag.Home:
				Page homePage = _currPageGO.GetComponent<HomePage>();
				if (homePage == null) {
					screenName = "Other";
				} else if (homePage.childPage != null && homePage.childPage.GetType() == typeof(MailPage)) {
					screenName = "MailPage";
				} else {
					screenName = "HomePage";
				}
				break;
			case PageTag.Shop:
				screenName = "GachaPage";
				break;
			default:
				screenName = "Other";
				break;
			}

			Singleton<TapjoyController>.Instance.TrackEvent(
				"Purchase",
				"IncreaseInventoryCount",
				analyticsData.extraData.Contains("ByGold") ? "RealCoin" : "AddInventoryCoupon",
				screenName);

			Dictionary<AnalyticsData_ResourceType, int> resourceDelta = new Dictionary<AnalyticsData_ResourceType, int>();
			resourceDelta.Add(AnalyticsData_ResourceType.InventorySize, Singleton<GameData>.Instance.userData.deltaInventorySize);
			// Any extraData containing "ByGold", including "ByItem_ByGold", is counted as spending
			// one real coin; otherwise one add-inventory coupon is counted.
			if (analyticsData.extraData.Contains("ByGold")) {
				resourceDelta.Add(AnalyticsData_ResourceType.RealCoin, -1);
			} else {
				resourceDelta.Add(AnalyticsData_ResourceType.AddInventoryCoupon, -1);
			}
			
			AnalyticsData_Resource.ResourceUpdate(
				"IncreaseInventory",
				AnalyticsData_ItemTypes.Shop,
				resourceDelta);

			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("inventoryExpanded"), string.Empty);

			// Any open MailPage is refreshed, wherever it sits in the page stack.
			MailPage mailPage = GameObject.FindObjectOfType<MailPage>();
			if (mailPage != null) {
				mailPage.UpdateContent();
			}
		} else {
			analyticsData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
		}

		// Runs on both success and failure, so every finished server call sends the purchase
		// record.
		AnalyticsData_PurchaseData.SendAll();
	}
}
