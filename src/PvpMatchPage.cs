/*
 * Shows the player's PvP division progress and either a list of opponents or a single playoff
 * start button, and starts PvP matches through the server. Start reads the user's pvpRecord from
 * GameData; without one both containers are hidden, otherwise UpdateContent builds prize icons and
 * opponent rows from it. Choosing an opponent or the playoff button checks stamina against
 * requireTp and either calls the match-start API, whose success callback stores match data in
 * GameData and loads the pre-match scene, or opens stamina recovery. Recovery chains popups, by
 * item first when any are held and then by gold, and fills in one "RecoverStamina" analytics
 * purchase record across these callbacks.
 */
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class PvpMatchPage : SubPage
{
	private Text _textDivision;
	private Text _textPoint;
	private Text _textPlayoffTp;
	private Slider _slider;
	private RectTransform _rtVerticalLayout;
	private RectTransform _rtGridLayout;
	private RectTransform _rtPvpMatch;
	private GameObject _goScroll;
	private GameObject _goPlayoff;
	/// <summary>
	/// Taken from userData.pvpRecord in Start only when that record exists; UpdateContent, the
	/// stamina checks and the logged mission cost all read requireTp and other values from it.
	/// </summary>
	private PvpRecordData _pvpRecord;
	private Button _buttonPvpEvent;
	/// <summary>
	/// Child of the opponent layout; UpdateContent moves it to the end of that layout or hides it.
	/// </summary>
	private GameObject _lockPvpImage;

	protected override void Awake()
	{
		base.Awake();

		_textDivision = transform.Find("PvpMatchBg/PvpDivisionContainer/ImageDivisionBg/TextDivision").GetComponent<Text>();
		_textPoint = transform.Find("PvpMatchBg/PvpDivisionContainer/Slider/TextPoints").GetComponent<Text>();
		_textPlayoffTp = transform.Find("PvpMatchBg/PvpMatchContainer/MatchContainer/ButtonStartMatch/TextTP").GetComponent<Text>();
		_slider = transform.Find("PvpMatchBg/PvpDivisionContainer/Slider").GetComponent<Slider>();
		_rtVerticalLayout = transform.Find("PvpMatchBg/PvpMatchContainer/MatchPlayerScroll/VerticalLayout").GetComponent<RectTransform>();
		_rtGridLayout = transform.Find("PvpMatchBg/PvpMatchContainer/MatchPlayerScroll/VerticalLayout/GridLayout").GetComponent<RectTransform>();
		_rtPvpMatch = transform.Find("PvpMatchBg").GetComponent<RectTransform>();
		_goScroll = transform.Find("PvpMatchBg/PvpMatchContainer/MatchPlayerScroll").gameObject;
		_goPlayoff = transform.Find("PvpMatchBg/PvpMatchContainer/MatchContainer").gameObject;
		_buttonPvpEvent = transform.Find("Title/ButtonPvpEvent").GetComponent<Button>();
		_lockPvpImage = transform.Find("PvpMatchBg/PvpMatchContainer/MatchPlayerScroll/VerticalLayout/LockPvpImage").gameObject;
	}

	protected override void Start()
	{
		base.Start();

		// Without a PvP record both containers are hidden and UpdateContent is not run.
		// UpdateContent is only called here, so the rows are built once per page instance.
		if (Singleton<GameData>.Instance.userData.pvpRecord != null)
		{
			_pvpRecord = Singleton<GameData>.Instance.userData.pvpRecord;
			UpdateContent();
		}
		else
		{
			_goPlayoff.gameObject.SetActive(false);
			_goScroll.gameObject.SetActive(false);
		}
		// The event button is clickable only if a pvpEventRecord exists when the page starts.
		if (Singleton<GameData>.Instance.userData.pvpEventRecord != null)
		{
			_buttonPvpEvent.interactable = true;
		}
		else
		{
			_buttonPvpEvent.interactable = false;
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void PageIn(float duration = 0.5F, float delay = 0)
	{
		base.PageIn(duration, delay);

		// From() plays the move backwards: the background starts one reference-resolution width to
		// the right and slides to where it stands, e.g. with a 1280 wide reference it begins at x
		// = 1280.
		_rtPvpMatch.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
	}

	public override void PageOut(float duration = 0.5F, float delay = 0)
	{
		base.PageOut(duration, delay);

		// Slides back out to the right by the same width.
		_rtPvpMatch.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void PageInForSubPage(float duration = 0.5F, float delay = 0)
	{
		base.PageInForSubPage(duration, delay);

		// Returns to x = 0 after PageOutForSubPage moved it left; OnSubPageBackBtnClicked calls
		// this when a child page is closed.
		_rtPvpMatch.DOLocalMoveX(0, duration).SetDelay(delay);
	}

	public override void PageOutForSubPage(float duration = 0.5F, float delay = 0)
	{
		base.PageOutForSubPage(duration, delay);

		_rtPvpMatch.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked(button);

		if (button.name == "ButtonPrize")
		{
			Singleton<PopupManager>.Instance.ShowPvpPrize();
		}
		else if (button.name == "ButtonPvpShop")
		{
			// This page slides left before the shop sub-page is added and comes back through
			// OnSubPageBackBtnClicked.
			PageOutForSubPage();
			AddSubPage("Prefab/PVP/PvpShopPage");
		}
		else if (button.name == "ButtonStartMatch")
		{
			// Playoff start sends the selected team's parameters with oppo_id "-1" in place of the
			// opponent user id that MatchItemClickCallback sends. Only current stamina is checked
			// here, not staminaMax.
			if (Singleton<GameData>.Instance.userData.stamina >= _pvpRecord.requireTp)
			{
				Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
				Dictionary<string, string> dictParams = Singleton<GameData>.Instance.userData.GetSelectedTeamData().GetDictParams();
				dictParams.Add("oppo_id", "-1");
				Singleton<Request>.Instance.CallAPI(Request.API_PVP_MATCH_START, dictParams, OnPvpStartCallback);
			}
			else
			{
				// Short of stamina, the playoff path offers only the gold recovery popup, whose
				// message includes the current realCoin balance.
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("StaminaNotEnough"),
																			K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") +
																			K_Localization.Get("Recover_stamina_content") +
																			Singleton<GameData>.Instance.userData.realCoin +
																			K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
			}
		}
		else if (button.name == "ButtonPvpEvent")
		{
			Singleton<PopupManager>.Instance.ShowPvpEvent();
		}
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage)
	{
		PageInForSubPage();
	}

	private void UpdateContent()
	{
		_textDivision.text = _pvpRecord.division.ToString();
		// E.g. point 30 and maxPoint 120 show "30/120pts".
		_textPoint.text = _pvpRecord.point + "/" + _pvpRecord.maxPoint + "pts";
		// The float cast keeps the fraction: 30 / 120 gives 0.25, where integer division would
		// give 0.
		_slider.value = (float)_pvpRecord.point / _pvpRecord.maxPoint;

		if (_pvpRecord.status == PvpRecordData.PvpMatchStatus.kNormal)
		{
			_goPlayoff.SetActive(false);

			// One prize icon per division reward goes into the grid; rewards whose requirePoints
			// are at or below the current points are marked, e.g. requirePoints 100 with point 120
			// gets AddGetImage(false).
			if (Singleton<GameData>.Instance.userData.pvpRecord.listDivisionReward.Count > 0)
			{
				foreach (PvpRecordData.DivisionRewardData _divisionRewardData in Singleton<GameData>.Instance.userData.pvpRecord.listDivisionReward)
				{
					Transform _divisionRewardTransform = (Instantiate(Resources.Load<GameObject>("Prefab/Popup/PvpPrizeIcon"))as GameObject).transform;
					PvpPrizeIcon _pvpPrizeIcon = _divisionRewardTransform.GetComponent<PvpPrizeIcon>();
					_pvpPrizeIcon.divisionRewardData = _divisionRewardData;
					if (_divisionRewardData.requirePoints <= Singleton<GameData>.Instance.userData.pvpRecord.point)
					{
						_pvpPrizeIcon.AddGetImage(false);
					}
					RectTransform _rt = _pvpPrizeIcon.GetComponent<RectTransform>();
					// Passing false keeps the prefab's local layout values so the grid layout
					// places the icon.
					_rt.SetParent(_rtGridLayout, false);
				}
			}

			foreach (PvpMatchPlayerData _pvpPlayerData in _pvpRecord.listPvpPlayer)
			{
				Transform _pvpMatchItemTransform = (Instantiate(Resources.Load<GameObject>("Prefab/Pvp/PvpMatchItem"))as GameObject).transform;
				PvpMatchItem _pvpMatchItem = _pvpMatchItemTransform.GetComponent<PvpMatchItem>();
				if (_pvpMatchItem != null)
				{
					// requireTp is set before pvpPlayer because the setter renders the row
					// immediately.
					_pvpMatchItem.requireTp = _pvpRecord.requireTp;
					_pvpMatchItem.pvpPlayer = _pvpPlayerData;
					// Only kCanPlay opponents get a click callback; finished ones show their result
					// and cannot be clicked.
					if (_pvpPlayerData.status == PvpMatchPlayerData.PvpPlayerStatus.kCanPlay)
					{
						_pvpMatchItem.clickCallback = MatchItemClickCallback;
					}
					RectTransform _rt = _pvpMatchItem.GetComponent<RectTransform>();
					_rt.SetParent(_rtVerticalLayout, false);
				}
			}

			// Below user level 5, detaching and re-attaching the lock image makes it the last
			// child, so it appears after the grid and all opponent rows in the vertical layout.
			if (Singleton<GameData>.Instance.userData.level < 5)
			{
				_lockPvpImage.transform.SetParent(null, false);
				_lockPvpImage.transform.SetParent(_rtVerticalLayout, false);
				_lockPvpImage.SetActive(true);
			}
			else
			{
				_lockPvpImage.SetActive(false);
			}
		}
		else if (_pvpRecord.status == PvpRecordData.PvpMatchStatus.kPlayoff)
		{
			// Playoff status hides the opponent list and shows the cost on the start button, e.g.
			// requireTp 10 gives "TP -10".
			_goScroll.SetActive(false);
			_textPlayoffTp.text = "TP -" + _pvpRecord.requireTp.ToString();
		}
	}

	private void MatchItemClickCallback(PvpMatchItem pvpMatchItem)
	{
		// Three outcomes, e.g. with requireTp 10: staminaMax 8 can never pay, so only a message
		// appears; stamina 12 starts the match against the opponent's user_id; stamina 5 with
		// staminaMax 20 opens recovery.
		if (Singleton<GameData>.Instance.userData.staminaMax < _pvpRecord.requireTp)
		{
			Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get("StaminaNotEnough"), string.Empty);
		}
		else if (Singleton<GameData>.Instance.userData.stamina >= _pvpRecord.requireTp)
		{
			Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
			Dictionary<string, string> dictParams = Singleton<GameData>.Instance.userData.GetSelectedTeamData().GetDictParams();
			dictParams.Add("oppo_id", pvpMatchItem.pvpPlayer.user_id.ToString());
			Singleton<Request>.Instance.CallAPI(Request.API_PVP_MATCH_START, dictParams, OnPvpStartCallback);
		}
		else
		{
			// Creates the "RecoverStamina" purchase record that the later popup and API callbacks
			// fetch with GetPurchaseData and complete.
			AnalyticsData_PurchaseData _purchaseData = AnalyticsData_PurchaseData.NewPurchaseData("RecoverStamina");

			// Recovery items are offered before gold; extraData starts as "ByItem" or "ByGold",
			// which OnRecoverStaminaCallback uses to tell which currency was spent.
			if (Singleton<GameData>.Instance.userData.numStaminaRecover > 0)
			{
				_purchaseData.extraData = "ByItem";
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"), K_Localization.Get("gachaMsg1") + K_Localization.Get("lblItemStaminaRecover") + K_Localization.Get("Recover_stamina_content")
																			+ Singleton<GameData>.Instance.userData.numStaminaRecover + K_Localization.Get("lblItemStaminaRecover"), RecoverStaminaByItemPopupCallback);
			}
			else
			{
				_purchaseData.extraData = "ByGold";
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("StaminaNotEnough"),
				                                           K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") +
				                                           K_Localization.Get("Recover_stamina_content") +
				                                           Singleton<GameData>.Instance.userData.realCoin +
				                                           K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
			}
		}
	}

	private void OnPvpStartCallback(JSONNode jsonNode)
    {
        // On a non-zero error_code nothing happens and the page stays. On success the stamina cost
        // is logged, this page's type is stored in pageCache, the mission is built from
        // data.mission, the selected team becomes the match team, friend data is cleared and the
        // pre-match scene loads.
        if (jsonNode["error_code"].AsInt == 0)
        {
            AnalyticsData_Resource.ResourceUpdate("MissionCost", AnalyticsData_ItemTypes.PvpMission, AnalyticsData_ResourceType.Stamina, _pvpRecord.requireTp);

            Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(GetType());
            Singleton<GameData>.Instance.matchMissionData = new MissionData(jsonNode["data"]["mission"], MissionData.Type.kPVPMission);
            Singleton<GameData>.Instance.matchTeamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
            Singleton<GameData>.Instance.matchFriendData = null;
            Singleton<GameData>.Instance.matchFriendFootballerData = null;
            Singleton<LoadLevelManager>.Instance.LoadLevel("PreMatchScene");
        }
    }

    // RecoverStamina By Item
    private void RecoverStaminaByItemPopupCallback(Popup popup, Button button)
    {
		// Fetches the record created in MatchItemClickCallback.
		AnalyticsData_PurchaseData _purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");

        if (button.name == "ButtonYes")
        {
            // Yes spends one recovery item, sent as use_item "1".
            BtnClickEvent(this, "RecoverStByItemPopupYes");

            Dictionary<string, string> dictParams2 = new Dictionary<string, string>();
            dictParams2.Add("use_item", "1");
			Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dictParams2, OnRecoverStaminaCallback);
        }
        else
        {
			UserData userData = Singleton<GameData>.Instance.userData;
			// Declining the item appends "_ByGold", giving "ByItem_ByGold"; it still contains
			// "ByGold", so a later success is counted as a real-coin cost. With no real coin the
			// purchase ends as Fail_NotEnough, otherwise the gold popup follows.
			_purchaseData.extraData += "_ByGold";

			if (userData.realCoin < 1)
			{
				_purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"),
				                                           K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") +
				                                           K_Localization.Get("Recover_stamina_content") +
				                                           Singleton<GameData>.Instance.userData.realCoin +
				                                           K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
			}
        }
    }

    // RecoverStamina
    private void RecoverStaminaPopupCallback(Popup popup, Button button)
    {
        // Reached from the item popup, from MatchItemClickCallback and from the playoff button.
        AnalyticsData_PurchaseData _purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");

        if (button.name == "ButtonYes")
        {
            UserData userData = Singleton<GameData>.Instance.userData;

            // Check RealCoin
            if (userData.realCoin < 1)
            {
                // With no real coin the API is not called and only a message is shown.
                BtnClickEvent(this, "RecoverStByRealCoinPopupYes");
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);
            }
            else
            {
                Dictionary<string, string> dictParams = new Dictionary<string, string>();
                // Gold recovery sends use_item "-1", where the item path sends "1".
                dictParams.Add("use_item", "-1");
                Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dictParams, OnRecoverStaminaCallback);
            }
        }
        else
        {
            BtnClickEvent(this, "RecoverStByRealCoinPopupNo");

            // Declining ends the purchase as Fail_Cancel and sends it.
            _purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
            AnalyticsData_PurchaseData.SendAll();
        }
    }

    private void OnRecoverStaminaCallback(JSONNode jsonNode)
    {
        AnalyticsData_PurchaseData _purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");

        if (jsonNode["error_code"].AsInt == 0)
        {
			_purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;

			// "ByGold" and "ByItem_ByGold" both count as real coin; plain "ByItem" counts as a
			// recovery coupon.
			Singleton<TapjoyController>.Instance.TrackEvent("Purchase", "RecoverStamina", _purchaseData.extraData.Contains("ByGold") ? "RealCoin" : "RecoverStaminaCoupon", "PvpMatch");

			// Stamina gained is read from userData.deltaStamina, and one unit of the spent
			// currency is logged as -1.
			Dictionary<AnalyticsData_ResourceType, int> _resourceDictionary = new Dictionary<AnalyticsData_ResourceType, int>();

			// RecoverStamina
			_resourceDictionary.Add(AnalyticsData_ResourceType.Stamina, Singleton<GameData>.Instance.userData.deltaStamina);

			// Cost RealCoin / RecoverStaminaCoupon
			if (_purchaseData.extraData.Contains("ByGold"))
			{
				_resourceDictionary.Add(AnalyticsData_ResourceType.RealCoin, -1);
			}
			else
			{
				_resourceDictionary.Add(AnalyticsData_ResourceType.RecoverStaminaCoupon, -1);
			}

			AnalyticsData_Resource.ResourceUpdate("RecoverStamina", AnalyticsData_ItemTypes.PvpMission, _resourceDictionary);

			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("recoveriedStamina"),
														 string.Empty);
		}
		else
		{
			_purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
		}

		// Sent for both success and failure, closing the purchase record.
		AnalyticsData_PurchaseData.SendAll();
	}
}
