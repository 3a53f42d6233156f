/*
 * Shows the player's pending gifts as mail rows and, on a second tab, ten inventory counts as item
 * rows, and lets the player claim all item gifts or all footballer gifts in one request. Start
 * reads the gift list and calls UpdateContent, which destroys and rebuilds both lists and decides
 * whether each claim button is clickable. A claim sends the gift instance IDs as one
 * comma-separated gift_id to Request.API_CLAIM_GIFT, and OnGetGift reports analytics and rebuilds
 * on success. The analytics tallies in _getAllNewGiftList are replaced by whichever ID builder
 * last scanned gifts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;

public class MailPage : SubPage {

	// paging
	RectTransform _rtMailItemContainer = null;
	RectTransform _rtItemContainer = null;
	/// <summary>
	/// The two tab panels; a switch starts only when the target panel is inactive, and the panel
	/// being left deactivates once its tween ends.
	/// </summary>
	GameObject _mailGO = null;
	GameObject _itemGO = null;

	// Gift System
	List<GiftData> _listGiftData = null;
	Button _btnGetItem = null;
	Button _btnGetFootballer = null;
	/// <summary>
	/// Per-resource amounts gathered while building a gift ID list; OnGetGift sends them as
	/// analytics after a successful claim.
	/// </summary>
	Dictionary<AnalyticsData_ResourceType, int> _getAllNewGiftList = new Dictionary<AnalyticsData_ResourceType, int>();

	#region MonoBehaviour

	protected override void Awake() {
		base.Awake();
		_rtMailItemContainer = transform.Find("MailContainer/MailScroll/VerticalLayout").GetComponent<RectTransform>();
		_rtItemContainer = transform.Find("GiftScroll/VerticalLayout").GetComponent<RectTransform>();
		_mailGO = transform.Find("MailContainer").gameObject;
		_itemGO = transform.Find("GiftScroll").gameObject;

		// Hiding the gift panel here makes the mail tab the one shown first.
		_itemGO.SetActive(false);

		_btnGetItem = transform.Find("MailContainer/ButtonGetItem").GetComponent<Button>();
		_btnGetFootballer = transform.Find("MailContainer/ButtonGetFootballer").GetComponent<Button>();
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// The list is read only here; UpdateContent and the claim checks all work from this
		// reference.
		_listGiftData = Singleton<GameData>.Instance.userData.GetAllGiftData();
		UpdateContent();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	#endregion

	#region SubPage

	public override void PageIn(float duration = 0.5f, float delay = 0f) {
		// 載入動畫開始
		MainScene mainScene = GameObject.FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart(); //控制背景的淡入動畫

		// Raycasts are enabled before the tween, so the page takes input while it slides in from
		// one reference width to the right.
		_canvasGroup.blocksRaycasts = true;
		GetComponent<RectTransform>()
		.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
			.From()
			.SetDelay(delay)
			.OnComplete(new TweenCallback(OnPageInAniFinish));
	}
	
	public override void PageOut(float duration = 0.5f, float delay = 0f) {
		// Input is cut before the slide-out starts, so nothing on the page can be pressed while it
		// leaves to the right.
		_canvasGroup.blocksRaycasts = false;
		GetComponent<RectTransform>()
		.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
			.OnComplete(new TweenCallback(OnPageOutAniFinish));
	}

	#endregion

	#region Public Method

	public void UpdateContent() {
		// Clean children object
		foreach (Transform child in _rtMailItemContainer) {
			// Destroy takes effect at the end of the frame, so the old rows are removed only after
			// this call returns.
			GameObject.Destroy(child.gameObject);
		}
		foreach (Transform child in _rtItemContainer) {
			GameObject.Destroy(child.gameObject);
		}

		Canvas.ForceUpdateCanvases();
		// Add Mail items
		foreach (GiftData gift in _listGiftData) {
			GameObject giftGO =	GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Home/Mail/MailItem")) as GameObject;
			RectTransform giftRT = giftGO.GetComponent<RectTransform>();
			giftRT.SetParent(_rtMailItemContainer, false);
			MailItem item = giftGO.GetComponent<MailItem>();
			item.giftData = gift;
			item.mailPage = this;
		}
		// Add Gift Items
		for (int i = 0; i <= 9; i++) {
			string titleStr = string.Empty;
			string spriteName = string.Empty;
			int amount = 0;
			switch (i) {
			case 0:
				titleStr = K_Localization.Get("lblItemPartsCoupon");
				spriteName = "item_0005";
				amount = Singleton<GameData>.Instance.userData.numPartsCoupon;
				break;
			case 1:
				titleStr = K_Localization.Get("lblItemStaminaRecover");
				spriteName = "item_0006";
				amount = Singleton<GameData>.Instance.userData.numStaminaRecover;
				break;
			case 2:
				titleStr = K_Localization.Get("lblItemAddInventorySize");
				spriteName = "item_0007";
				amount = Singleton<GameData>.Instance.userData.numAddInventorySize;
				break;
			case 3:
				titleStr = K_Localization.Get("lblItemAddFriendSize");
				spriteName = "item_0008";
				amount = Singleton<GameData>.Instance.userData.numAddFriendSize;
				break;
			case 4:
				titleStr = K_Localization.Get("lblItemRedCoupon");
				spriteName = "item_0009";
				amount = Singleton<GameData>.Instance.userData.numRedCoupon;
				break;
			case 5:
				titleStr = K_Localization.Get("lblItemYellowCoupon");
				spriteName = "item_0010";
				amount = Singleton<GameData>.Instance.userData.numYellowCoupon;
				break;
			case 6:
				titleStr = K_Localization.Get("lblItemGreenCoupon");
				spriteName = "item_0011";
				amount = Singleton<GameData>.Instance.userData.numGreenCoupon;
				break;
			case 7:
				titleStr = K_Localization.Get("lblMetal");
				spriteName = "item_0001";
				amount = Singleton<GameData>.Instance.userData.numMetal;
				break;
			case 8:
				titleStr = K_Localization.Get("lblItemContinueCoupon");
				spriteName = "item_0012";
				amount = Singleton<GameData>.Instance.userData.numContinueCoupon;
				break;
			case 9:
				titleStr = K_Localization.Get("lblItemLimitMissionKey");
				spriteName = "item_0013";
				amount = Singleton<GameData>.Instance.userData.numLimitMissionKey;
				break;
			default:
				break;
			}
			GameObject itemGO =	GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Home/Mail/GiftItem")) as GameObject;
			RectTransform itemRT = itemGO.GetComponent<RectTransform>();
			itemRT.SetParent(_rtItemContainer, false);
			
			Text title = itemGO.transform.Find("TextTitle").GetComponent<Text>();
			title.text = titleStr;
			Text amountText = itemGO.transform.Find("TextAmount").GetComponent<Text>();
			amountText.text = "X " + amount;
			// A zero count keeps the prefab's text colour; only owned items turn white.
			if (amount > 0) {
				amountText.color = Color.white;
			}
			Sprite image = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(spriteName, typeof(Sprite)) as Sprite;
			// If the bundle has no sprite under that name, the icon keeps what the prefab shows.
			if (image != null) {
				Image icon = itemGO.transform.Find("Icon").GetComponent<Image>();
				icon.sprite = image;
			}
		}

		// 按鈕是否可點
		if (_listGiftData.Count <= 0 || GetAllItemGiftId().Length == 0) {
			_btnGetItem.interactable = false;
		}
		else if (GetAllItemGiftId().Length > 0 && _listGiftData.Count > 0) {
			_btnGetItem.interactable = true;
		}

		// The footballer button depends only on whether a footballer gift exists; inventory space
		// is checked on click.
		if (_listGiftData.Count <= 0 || !HaveFootballerGift()) {
			_btnGetFootballer.interactable = false;
		}
		else if (HaveFootballerGift() == true && _listGiftData.Count > 0) {
			_btnGetFootballer.interactable = true;
		}
	}

	public override void OnBtnClicked (Button button) {
		base.OnBtnClicked(button);
		// Switch btn event
		if (button.name.Contains("ButtonMail")) {
			if (!_mailGO.activeSelf) {
				_mailGO.SetActive(true);
				_itemGO.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, 0.5f)
					.OnComplete(new TweenCallback(OnItemLayoutHideAniFinished));
				_mailGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,  _mailGO.GetComponent<RectTransform>().anchoredPosition.y);
				_mailGO.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.5f).From();
			}
		} else if (button.name.Contains("ButtonItem")) {
			if (!_itemGO.activeSelf) {
				_itemGO.SetActive(true);
				_mailGO.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, 0.5f)
					.OnComplete(new TweenCallback(OnMailLayoutHideAniFinished));
				_itemGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,  _itemGO.GetComponent<RectTransform>().anchoredPosition.y);
				_itemGO.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.5f).From();
			}
		} else if (button.name.Contains("ButtonGetItem")) {
			// Building the IDs here refreshes the tallies to the item gifts just before the
			// request.
			if (_listGiftData.Count > 0 && GetAllItemGiftId().Length > 0) {
				Dictionary<string, string> info = new Dictionary<string, string>();
				info.Add("gift_id", GetAllItemGiftId());
				Singleton<Request>.Instance.CallAPI(Request.API_CLAIM_GIFT, info, OnGetGift, true, true, true);
			}
		} else if (button.name.Contains("ButtonGetFootballer")) {
			// 背包滿的話顯示Popup
			if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize)  {
				Singleton<PopupManager>.Instance.ShowPopupFullInventory();
			} else {
				Dictionary<string, string> info = new Dictionary<string, string>();
				info.Add("gift_id", GetAllFootballerGiftId());
				Singleton<Request>.Instance.CallAPI(Request.API_CLAIM_GIFT, info, OnGetGift, true, true, true);
			}
		}
	}


	#endregion

	#region Private Method

	/// <summary>
	/// Joins the instance IDs of every item gift and tallies amounts per analytics resource type
	/// for quest, event quest, system and redeem code reasons. PvP reward gifts are sent but not
	/// tallied, and unlisted reasons fall through uncounted. A null or empty list returns an empty
	/// string and leaves the tallies untouched.
	/// </summary>
	string GetAllItemGiftId() {
		string idList = string.Empty;
		if (_listGiftData != null && _listGiftData.Count > 0) { //無禮物時不用詢問伺服器
			_getAllNewGiftList = new Dictionary<AnalyticsData_ResourceType, int>();
			foreach (GiftData gift in _listGiftData) {
				if (gift.type == GiftData.GiftType.kItem) {
					idList += gift.instanceID + ",";
					switch (gift.reason) {
					case GiftData.ReasonType.kPvpMissionReward:
					case GiftData.ReasonType.kPvpDivisionReward:
						break;
					case GiftData.ReasonType.kQuestComplete:
					case GiftData.ReasonType.kQuestClear:
					case GiftData.ReasonType.kSystem:
					case GiftData.ReasonType.kEventQuestComplete:
					case GiftData.ReasonType.kEventQuestClear:
					case GiftData.ReasonType.kRedeemCode:
						AnalyticsData_ResourceType key = AnalyticsData_Resource.GetResourceType(ItemData.IDToType(gift.giftID));
						if (_getAllNewGiftList.ContainsKey(key)) {
							_getAllNewGiftList[key] += gift.amount;
						} else {
							_getAllNewGiftList.Add(key, gift.amount);
						}
						break;
					}
				}
			}
			if (idList.Length > 0) {
				// Drops the trailing comma, e.g. "12,15," becomes "12,15".
				idList = idList.Substring(0, idList.Length - 1);
			}
			return idList;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Builds the same list for footballer gifts, but takes the analytics key straight from giftID
	/// instead of through ItemData.IDToType, and returns empty without touching the tallies when
	/// inventory is already over its size.
	/// </summary>
	string GetAllFootballerGiftId() {
		string idList = string.Empty;
		List<FootballerData> listFootballer = Singleton<GameData>.Instance.userData.GetAllFootballerData();
		int inventory = listFootballer.Count;
		int inventoryLimit = Singleton<GameData>.Instance.userData.inventorySize;
		// 未達最大兵力時才執行禮物列表取ID
		if (_listGiftData != null && _listGiftData.Count > 0 && inventory <= inventoryLimit) {
			_getAllNewGiftList = new Dictionary<AnalyticsData_ResourceType, int>();
			foreach (GiftData gift in _listGiftData) {
				// The running count is checked before each gift's amount is added: with 49 of 50
				// and gifts of 1, the first (to 50) and second (to 51) are taken and the third is
				// skipped.
				if (gift.type == GiftData.GiftType.kFootballer && inventory <= inventoryLimit) {
					idList += gift.instanceID + ",";
					inventory += gift.amount;
					switch (gift.reason) {
					case GiftData.ReasonType.kPvpMissionReward:
					case GiftData.ReasonType.kPvpDivisionReward:
						break;
					case GiftData.ReasonType.kQuestComplete:
					case GiftData.ReasonType.kQuestClear:
					case GiftData.ReasonType.kSystem:
					case GiftData.ReasonType.kEventQuestComplete:
					case GiftData.ReasonType.kEventQuestClear:
					case GiftData.ReasonType.kRedeemCode:
						AnalyticsData_ResourceType key = AnalyticsData_Resource.GetResourceType(gift.giftID);
						if (_getAllNewGiftList.ContainsKey(key)) {
							_getAllNewGiftList[key] += gift.amount;
						} else {
							_getAllNewGiftList.Add(key, gift.amount);
						}
						break;
					}
				}
			}
			if (idList.Length > 0) {
				idList = idList.Substring(0, idList.Length - 1);
			}
			return idList;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Stops at the first footballer gift; an empty list gives false.
	/// </summary>
	bool HaveFootballerGift() {
		foreach (GiftData gift in _listGiftData) {
			if (gift.type == GiftData.GiftType.kFootballer) {
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Event Method

	/// <summary>
	/// Deactivates only after the slide-out ends, so the panel stays visible during the tween.
	/// </summary>
	void OnItemLayoutHideAniFinished() {
		_itemGO.SetActive(false);
	}

	/// <summary>
	/// Same as above for the mail panel when the item tab takes over.
	/// </summary>
	void OnMailLayoutHideAniFinished() {
		_mailGO.SetActive(false);
	}

    void OnGetGift(JSONNode jsonNode) {
        // A null reply or a non-zero error_code changes nothing.
        if (jsonNode != null && jsonNode["error_code"].AsInt == 0) {
			#region Analytics
			if (_getAllNewGiftList.Count > 0) {
				AnalyticsData_Resource.ResourceUpdate("Mail", AnalyticsData_ItemTypes.Server, _getAllNewGiftList);
			}
			#endregion

			// Rebuilds from the list reference taken in Start.
			UpdateContent();
		}
	}

	#endregion
}
