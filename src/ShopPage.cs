/*
 * Runs one page with three layouts: a gacha list, a shop menu and a real-coin purchase list. A
 * state integer picks the layout, and the change is animated with sliding DOTween tweens. On Start
 * the page asks the server for the gacha list and builds one item per entry. The real-coin rows
 * are built from the IAP manager's products. Clicks reach OnBtnClicked by button name and open
 * popups, call server APIs for inventory, stamina or friend size, or start the purchase and
 * rewarded-video flows. Some transitions turn _canvasGroup.blocksRaycasts off, and animation-end
 * callbacks turn it back on. _mainTitle.disablePauseUpdateUser stays raised while a purchase or an
 * ad is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using UnityEngine.Purchasing;

public class ShopPage : Page
{
	/// <summary>
	/// Found by GameObject name in Awake. Its disablePauseUpdateUser flag is raised for purchases
	/// and rewarded videos and lowered when they end.
	/// </summary>
	private MainTitle _mainTitle;


	/// <summary>
	/// Filled from the gacha list response. Each successful callback appends to it and nothing here
	/// clears it.
	/// </summary>
	private List<GachaData> _listGachaData = new List<GachaData>();

	/// <summary>
	/// The state.
	/// 0 : show gacha layout
	/// 1 : shop menu
	/// 2 : shop
	/// </summary>
	private int _pageState;
	/// <summary>
	/// The setter only stores the value and does not switch layouts. Set before Start, it picks the
	/// first layout, because Start calls ChangePageState(_pageState, false).
	/// </summary>
	public int pageState {
		get {
			return _pageState;
		}
		set {
			_pageState = value;
		}
	}

	/// <summary>
	/// When true, the gacha list shows only instanceId 1 and 2, item 2's button is disabled,
	/// scrolling is locked and the shop button is ignored.
	/// </summary>
	private bool tutorial = false;

	private RectTransform _layoutGacha;
	private ScrollRect _gachaScrollRect;
	private RectTransform _gachaItemContainer;

	private RectTransform _layoutShopMenu;
	private RectTransform _titleShop;
	private ScrollRect _shopMenuScrollRect;
	/// <summary>
	/// The rows of the shop menu that slide out and back in during state changes. They are captured
	/// once in Awake, so rows activated later are not animated.
	/// </summary>
	private List<RectTransform> shopContentElementList = new List<RectTransform>();

	private VideoAdvertisement _videoAds;

	private RectTransform _layoutRealCoinShop;
	private Image _shopDimBg;
	private Image _shopDimBgBorder;
	private RectTransform _rtTitleRealCoinShop;
	private RectTransform _rtRealCoinContent;
	private RectTransform _rtRealCoinContentScrollBar;
	private RectTransform _rtRealCoinScrollContentLayout;
	private Button _btnBrisavioPayment;

	/// <summary>
	/// Payment rows in display order. A row's index sets its y position and its stagger delay in
	/// the show and hide animations.
	/// </summary>
	private List<PaymentUIElement> paymentUiElementList = new List<PaymentUIElement>();

	/// <summary>
	/// Every reference is resolved by a fixed hierarchy path. A renamed or moved object makes Find
	/// return null and the following GetComponent or cast throw. Start relies on all of these
	/// fields.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		_mainTitle = GameObject.Find ("MainTitle").GetComponent<MainTitle>();

		// go gacha layout
		_layoutGacha = transform.Find("LayoutGacha").GetComponent<RectTransform>();
		_gachaScrollRect = transform.Find("LayoutGacha/Scroll").GetComponent<ScrollRect>();
		_gachaItemContainer = transform.Find("LayoutGacha/Scroll/VerticalLayout").GetComponent<RectTransform>();

		// go shop menu
		_layoutShopMenu = transform.Find("LayoutShopMenu").GetComponent<RectTransform>();
		_titleShop = (RectTransform)_layoutShopMenu.Find("TitleShop");

		_shopMenuScrollRect = _layoutShopMenu.Find("ScrollRect").GetComponent<ScrollRect>();
		Transform shopContent = _shopMenuScrollRect.transform.Find("ShopContent");
		// Inactive children are skipped, so hidden rows are never tweened.
		for(int i = 0; i < shopContent.childCount; i++) {
			RectTransform element = shopContent.GetChild(i) as RectTransform;
			if(element.gameObject.activeSelf) {
				shopContentElementList.Add(element);
			}
		}

		_layoutRealCoinShop = transform.Find("LayoutShop").GetComponent<RectTransform>();
		_shopDimBg = _layoutRealCoinShop.Find("DimBGImage").GetComponent<Image>();
		_shopDimBgBorder = _layoutRealCoinShop.Find("DimBGImage/BottomBorder").GetComponent<Image>();
		_rtTitleRealCoinShop = (RectTransform)_layoutRealCoinShop.Find("TitleRealCoinShop");
		_rtRealCoinContent = (RectTransform)_layoutRealCoinShop.Find("RealCoinContent");
		_rtRealCoinContentScrollBar = (RectTransform)_layoutRealCoinShop.Find("RealCoinContentScrollbar");
		_rtRealCoinScrollContentLayout = (RectTransform)_rtRealCoinContent.Find("ScrollContent");

		// Hidden here and again by CheckIsBrisavioPaymentEnable, so it never shows unless code
		// outside this class activates it.
		_btnBrisavioPayment = _rtTitleRealCoinShop.Find("ButtonBrisavioPayment").GetComponent<Button>();
		_btnBrisavioPayment.gameObject.SetActive(false);
	}

	/// <summary>
	/// The dim images start transparent and disabled, so they neither tint nor catch touches until
	/// the real-coin shop opens. The first layout is shown without animation before the gacha
	/// request goes out.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		_shopDimBgBorder.color = Color.clear;
		_shopDimBgBorder.enabled = false;
		_shopDimBg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		_shopDimBg.enabled = false;

		ChangePageState(_pageState, false);

		Singleton<Request>.Instance.CallAPI(Request.API_GACHA_LIST, null, OnGachaListCallback);

		// The ad helper gets the user ID as a string and the debug-build flag, and reports results
		// through onShowVideoCallback.
		_videoAds = new VideoAdvertisement(Singleton<GameData>.Instance.userData.userID.ToString(), Debug.isDebugBuild);
		_videoAds.onShowVideoCallback += OnShowVideoEnd;
	}

	#region ui callback
	
	/// <summary>
	/// Routes clicks by the button's GameObject name, so renaming a button in the scene silently
	/// stops its handling. Names not listed are ignored.
	/// </summary>
	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked(button);

		switch(button.name) {
			case "ButtonGacha":
				OnGachaBtnClicked();
				break;

			case "ButtonShop":
				OnShopBtnClicked();
				break;
			
			case "ButtonRechargeRealCoin":
				// While the IAP manager is still initializing, a loading popup is shown and both
				// result events are awaited. Each handler removes both subscriptions. If
				// initialization failed, closing the error popup runs the same back path as the
				// back button. In any other state the click does nothing.
				if(Singleton<IAPManager>.Instance.isInited) {
					OnRechargeRealCoinBtnClicked();
				}
				else {
					if(Singleton<IAPManager>.Instance.isInitializing) {
						Singleton<PopupManager>.Instance.ShowLoading(true);
						Singleton<IAPManager>.Instance.onIAPInitialized += WaitIAPManagerEnd;
						Singleton<IAPManager>.Instance.onIAPInitializeFailed += WaitIAPManagerFailed;
					}
					else if(Singleton<IAPManager>.Instance.isInitFailed) {
						Singleton<PopupManager>.Instance.HideLoadingPopup();
						Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("LbRequestError"), string.Empty, null, (Popup popup, Button btn) => { OnRealCoinShopBackBtnClicked(); });
					}
				}
				break;
			
			case "ButtonRealCoinShopBack":
				OnRealCoinShopBackBtnClicked();
				break;
			
			case "ButtonIncreaseInventory":
				OnIncreaseInventoryBtnClicked();
				break;
			
			case "ButtonRecoverStamina":
				OnRecoverStaminaBtnClicked();
				break;
			
			case "ButtonIncreaseFriendSize":
				OnIncreaseFriendSizeBtnClick();
				break;
			
			case "ButtonRedeemCode":
				Singleton<PopupManager>.Instance.ShowPopupRedeem(null);
				break;

			case "ButtonVideo":
				// The same placement string is used for the readiness check and for showing the
				// ad.
				if(_videoAds.IsVideoReady("rewardedVideo")) {
					// Input stays off while the ad plays. OnShowVideoEnd turns it back on and
					// clears disablePauseUpdateUser for any result but success, which
					// OnUpdateUnityAdsCallback clears.
					_canvasGroup.interactable = false;
					_mainTitle.disablePauseUpdateUser = true;
					_videoAds.ShowVideoAds("rewardedVideo");
				}
				else {
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbVideoNotReadyTitle"), K_Localization.Get("lbVideoNotReadyMsg"));
				}
				break;

			case "ButtonBrisavioPayment":
				Singleton<PopupManager>.Instance.ShowPopupBrisavioPayment(null);
				break;
		}
	}
	#endregion
	// end ui callback
	
	
	private void UpdateContent()
	{
		UpdateGachaContent();
	}
	
	
	#region MOTION
	/// <summary>
	/// Hides the layout of the previous state and shows the layout of targetState, which must be 0,
	/// 1 or 2, because any other value leaves showLayout null. Without animation the other layouts
	/// are deactivated at once. With animation the old layout slides left by the reference width
	/// and the new one slides in from the right. Leaving state 1 for state 2 first slides the menu
	/// rows out and pushes the layout slide back by the time they take.
	/// </summary>
	private void ChangePageState(int targetState, bool animation, float delayAni = 0.0f)
	{
		int lastState = _pageState;
		_pageState = targetState;

		RectTransform showLayout = null;
		RectTransform hideLayout = null;
		switch(lastState) {
			case 0:
				hideLayout = _layoutGacha;
				break;
			case 1:
				hideLayout = _layoutShopMenu;
				break;
			case 2:
				hideLayout = _layoutRealCoinShop;
				break;
		}
		switch(_pageState) {
			case 0:
				showLayout = _layoutGacha;
				break;
			case 1:
				showLayout = _layoutShopMenu;

				// Rows slide back in only on the return from the real-coin shop, where they were
				// pushed off screen.
				if(animation && lastState == 2) {
					VerticalLayoutGroup layoutGroup = null;
					for(int i = 0; i < shopContentElementList.Count; i++) {
						if(layoutGroup == null) {
							// The layout group is disabled so it does not overwrite the anchored
							// positions being tweened. The last row's OnComplete turns it back on.
							layoutGroup = shopContentElementList[i].transform.parent.GetComponent<VerticalLayoutGroup>();
							layoutGroup.enabled = false;
						}

						Vector2 move = shopContentElementList[i].anchoredPosition;
						// Rows return to x equal to half the reference width. With a reference
						// width of 720, x becomes 360.
						move.x = _canvasScaler.referenceResolution.x/2;
						if(i == shopContentElementList.Count - 1) {
							// Each row starts 0.1 s after the one before it. With delayAni 0.5
							// from the back button, rows 0 to 3 start at 0.6, 0.7, 0.8 and 0.9 s.
							shopContentElementList[i].DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.1f + delayAni).SetEase(Ease.OutBack).OnComplete(() => {
							layoutGroup.enabled = true;
							});
						}
						else {
							shopContentElementList[i].DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.1f + delayAni).SetEase(Ease.OutBack);
						}
					}
				}
				break;
			case 2:
				showLayout = _layoutRealCoinShop;

				if(animation && lastState == 1) {
					VerticalLayoutGroup layoutGroup = null;
					for(int i = 0; i < shopContentElementList.Count; i++) {
						if(layoutGroup == null) {
							layoutGroup = shopContentElementList[i].transform.parent.GetComponent<VerticalLayoutGroup>();
							// This group stays disabled while the rows are off screen. Only the
							// state 2 to 1 path above enables it again.
							layoutGroup.enabled = false;
						}

						Vector2 move = shopContentElementList[i].anchoredPosition;
						// Each row moves one full reference width to the left of its current x,
						// which takes it out of view.
						move.x = move.x - _canvasScaler.referenceResolution.x;
						if(i == shopContentElementList.Count - 1) {
							shopContentElementList[i].DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.1f + delayAni).SetEase(Ease.InBack).OnComplete(() => {
							});
							// The layout slide now waits until the last row finishes. With 4 rows
							// the last row starts at 0.4 s and ends at 0.9 s, so delayAni becomes
							// 0.9.
							delayAni = delayAni + (0.1f * i + 0.1f) + 0.5f;
						}
						else {
							shopContentElementList[i].DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.1f + delayAni).SetEase(Ease.InBack);
						}
					}
				}
				break;
		}

		if(!animation) {
			showLayout.gameObject.SetActive(true);
			showLayout.anchoredPosition = Vector2.zero;
			OnChangePageStateAniEnd();
		}
		else {
			// Because of From(), the new layout starts one reference width to the right and tweens
			// back to x 0, which was set just before.
			hideLayout.DOLocalMoveX(-_canvasScaler.referenceResolution.x, 0.5f).SetDelay(delayAni);
			showLayout.gameObject.SetActive(true);
			showLayout.anchoredPosition = Vector2.zero;
			showLayout.DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.5f).SetDelay(delayAni).From().OnComplete(() => {
				OnChangePageStateAniEnd();
			});
		}
	}
	
	
	/// <summary>
	/// Deactivates the two layouts that are not current, then lets the canvas take input again.
	/// </summary>
	private void OnChangePageStateAniEnd()
	{
		switch(_pageState) {
		case 0:
			_layoutShopMenu.gameObject.SetActive(false);
			_layoutRealCoinShop.gameObject.SetActive(false);
			break;
		case 1:
			_layoutGacha.gameObject.SetActive(false);
			_layoutRealCoinShop.gameObject.SetActive(false);
			break;
		case 2:
			_layoutGacha.gameObject.SetActive(false);
			_layoutShopMenu.gameObject.SetActive(false);
			break;
		}
		_canvasGroup.blocksRaycasts = true;
	}
	#endregion shop motion
	
	
	/// <summary>
	/// On error_code 0, every element of "data" becomes a GachaData and the gacha items are built.
	/// Any other code leaves the list unchanged and builds nothing.
	/// </summary>
	private void OnGachaListCallback(JSONNode jsonNode)
	{
		if (jsonNode["error_code"].AsInt == 0)
		{
			var gachaArray = jsonNode["data"].AsArray;
			foreach (JSONNode dataNode in gachaArray)
			{
				_listGachaData.Add(new GachaData(dataNode));
			}
			if(tutorial)
			{
				_gachaScrollRect.vertical = false;
				MainScene scene = (MainScene)GameObject.FindObjectOfType(typeof(MainScene));
				scene._tutorialBlock = true;
			}
			UpdateContent();

			// The real-coin title, content and layout are deactivated whatever the current page
			// state is.
			_rtTitleRealCoinShop.gameObject.SetActive(false);
			_rtRealCoinContent.gameObject.SetActive(false);
			_layoutRealCoinShop.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Makes one item per gacha entry under the container, choosing the friend prefab when the
	/// first required data's payType is FRIEND_GACHA. Each entry needs at least one requiredDatas
	/// element. Existing children are not removed, so each call appends.
	/// </summary>
	private void UpdateGachaContent()
	{
		if (_listGachaData.Count > 0)
		{
			GameObject prefab_nomal = null;
			GameObject prefab_friend = null;
			
			foreach (GachaData gachaData in _listGachaData)
			{
				if(tutorial && (gachaData.instanceId != 1 && gachaData.instanceId != 2))
					continue;
				
				if(gachaData.requiredDatas[0].payType != GachaData.GACHA_TYPE.FRIEND_GACHA)
				{
					if (prefab_nomal == null)
						prefab_nomal = Resources.Load("Prefab/Shop/GachaItem2") as GameObject;
					GameObject gachaItem = Instantiate(prefab_nomal) as GameObject;
					// SetParent with worldPositionStays false keeps the prefab's local layout
					// values under the container.
					gachaItem.transform.SetParent(_gachaItemContainer, false);
					GachaItem2 gachaItemCtrl = gachaItem.GetComponent<GachaItem2>();
					gachaItemCtrl.gachaData = gachaData;
					// When an item reports too few real coins, the page moves to the shop menu.
					gachaItemCtrl.noEnoughRealCoinCallback = NotEnoughRealCoinCallback;
					
					if(tutorial && gachaData.instanceId == 2)
					{
						gachaItemCtrl.DisableButton();
					}
				}
				else
				{
					if (prefab_friend == null)
						prefab_friend = Resources.Load("Prefab/Shop/GachaItemFP") as GameObject;
					GameObject gachaItem = Instantiate(prefab_friend) as GameObject;
					gachaItem.transform.SetParent(_gachaItemContainer, false);
					GachaItem2 gachaItemCtrl = gachaItem.GetComponent<GachaItem2>();
					gachaItemCtrl.gachaData = gachaData;
					gachaItemCtrl.noEnoughRealCoinCallback = NotEnoughRealCoinCallback;
					
					if(tutorial && gachaData.instanceId == 2)
					{
						gachaItemCtrl.DisableButton();
					}
				}
			}
		}
	}
	
	
	private void NotEnoughRealCoinCallback()
	{
		//今すぐショップで購入する
		OnShopBtnClicked();
	}
	
	
	/// <summary>
	/// Always animated. From the real-coin shop this brings the menu rows back as well.
	/// </summary>
	private void OnShopBtnClicked()
	{
		if(tutorial)
			return;
		ChangePageState(1, true);
	}
	
	
	private void OnGachaLayoutHideAniFinished()
	{
		_canvasGroup.blocksRaycasts = true;
		_layoutGacha.gameObject.SetActive(false);
	}

    /// <summary>
    /// Both subscriptions are removed before going on, so only one initialization result is handled
    /// per wait.
    /// </summary>
    void WaitIAPManagerEnd()
    {
		Singleton<IAPManager>.Instance.onIAPInitialized -= WaitIAPManagerEnd;
		Singleton<IAPManager>.Instance.onIAPInitializeFailed -= WaitIAPManagerFailed;
        Singleton<PopupManager>.Instance.HideLoadingPopup();
        OnRechargeRealCoinBtnClicked();
    }

	void WaitIAPManagerFailed(string error)
	{
		Singleton<IAPManager>.Instance.onIAPInitialized -= WaitIAPManagerEnd;
		Singleton<IAPManager>.Instance.onIAPInitializeFailed -= WaitIAPManagerFailed;
		Singleton<PopupManager>.Instance.HideLoadingPopup();
		// The error text from the IAP manager is shown as the popup message.
		Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("LbRequestError"), error);
	}
	
	
	
	#region REAL COIN SHOP
	/// <summary>
	/// Filters the IAP products, then rebuilds the rows if their count changed, or else gives the
	/// existing rows the filtered products in order. It returns early and leaves the rows as they
	/// are when IAP is not initialized or the manager returns null.
	/// </summary>
	private void UpdateRealCoinShopContent()
	{
		if(!Singleton<IAPManager>.Instance.isInited)
			return;
		
		var products = Singleton<IAPManager>.Instance.GetAllProducts();
		if(products == null)
			return;

		List<Product> productShowList = new List<Product>(products);
		// i only advances when a product is kept, because RemoveAt shifts the next product into
		// index i. With monthlyPack 0 the starter package stays and the monthly package is
		// removed. With 1 it is the other way round. Any other value removes both.
		for(int i = 0; i < productShowList.Count;) {
			switch(productShowList[i].definition.id) {
				case "com.dorretra.selnenor.package.starter":
					if(Singleton<GameData>.Instance.userData.monthlyPack == 0) {
						++i;
					}
					else {
						productShowList.RemoveAt(i);
					}
					break;
				case "com.dorretra.selnenor.package.monthly":
					if(Singleton<GameData>.Instance.userData.monthlyPack == 1) {
						++i;
					}
					else {
						productShowList.RemoveAt(i);
					}
					break;
				default:
					++i;
					break;
			}
		}

		// Only the counts are compared. The same number of different products takes the
		// reassignment branch below.
		if(paymentUiElementList.Count != productShowList.Count) {
			// clear all
			for(int i = 0; i < paymentUiElementList.Count; i++) {
				Destroy(paymentUiElementList[i].gameObject);
			}
			paymentUiElementList.Clear();

			// ready to add
			if(productShowList.Count > 0) {
				GameObject prefabElement = Resources.Load("Prefab/Shop/PaymentElement") as GameObject;
				VerticalLayoutGroup vLayoutGroup = _rtRealCoinScrollContentLayout.GetComponent<VerticalLayoutGroup>();

				for(int i = 0; i < productShowList.Count; i++) {
					bool show = true;
					switch(productShowList[i].definition.id) {
						// The filter above already removed these mismatches, so show stays true
						// for every remaining product.
						case "com.dorretra.selnenor.package.starter":
							if(Singleton<GameData>.Instance.userData.monthlyPack == 0) {}
							else {
								show = false;
							}
							break;
						case "com.dorretra.selnenor.package.monthly":
							if(Singleton<GameData>.Instance.userData.monthlyPack == 1) {}
							else {
								show = false;
							}
							break;
					}

					if(show) {
						GameObject element = GameObject.Instantiate<GameObject>(prefabElement);
						element.transform.SetParent(_rtRealCoinScrollContentLayout);
						element.transform.localPosition = Vector3.zero;
						element.transform.localScale = Vector3.one;

						PaymentUIElement pt = element.GetComponent<PaymentUIElement>();
						Vector2 pos = pt.transform.GetComponent<RectTransform>().anchoredPosition;
						// The y position is worked out by hand because the layout group may be
						// disabled. With padding.top 10, spacing 5 and a preferredHeight of 100,
						// the third row (two rows already added) gets -10 - 10 - 200 = -220.
						pos.y = - vLayoutGroup.padding.top - vLayoutGroup.spacing * paymentUiElementList.Count - pt.transform.GetComponent<LayoutElement>().preferredHeight * paymentUiElementList.Count;
						pt.transform.GetComponent<RectTransform>().anchoredPosition = pos;
						pt.product = productShowList[i];
						// Both events route back to this page. A confirm starts the store purchase
						// and a cancel clears the pending state.
						pt.onConfirmPurchasePayment += OnConfirmBuyRealCoinCallback;
						pt.onCancelPurchasePayment += OnCancelBuyRealCoinCallback;

						paymentUiElementList.Add(pt);
					}


					// The layout group and size fitter are switched on so they own the row
					// positions again once the rows are built.
					vLayoutGroup.enabled = true;
					_rtRealCoinScrollContentLayout.GetComponent<ContentSizeFitter>().enabled = true;
				}
			}
		}
		else {
			// just update
			for(int i = 0; i < paymentUiElementList.Count; i++) {
				// Assumes the rows and the filtered products share the same order.
				paymentUiElementList[i].product = productShowList[i];
			}
		}
	}
	
	/// <summary>
	/// Refreshes the rows, blocks input, fades the dim background to alpha 200/255 over 1 s and
	/// switches to state 2. The title drops in from y 370 after 0.5 s and the rows slide in from
	/// the right. Input comes back through OnRealCoinShopShowAniFinish.
	/// </summary>
	private void OnRechargeRealCoinBtnClicked()
    {
        UpdateRealCoinShopContent();
        _canvasGroup.blocksRaycasts = false;
        _shopDimBg.enabled = true;
        _shopDimBg.DOColor(new Color(0.0f, 0.0f, 0.0f, 200/255.0f), 1f);
        _shopDimBgBorder.enabled = true;
        _shopDimBgBorder.DOColor(Color.white, 1f);

        ChangePageState(2, true);

        _rtTitleRealCoinShop.gameObject.SetActive(true);
        // Whichever tween ends later carries the finish callback. With 3 rows, 0.2 + 0.5 = 0.7 <
        // 1, so the title's 1.0 s tween is used. With 6 rows, the last row starts at 1.0 s and
        // carries the callback.
        if((paymentUiElementList.Count - 1) * 0.1f + 0.5f < 1f) {
            _rtTitleRealCoinShop.DOAnchorPos(new Vector2(0, 370), 0.5f).From().SetDelay(0.5f).OnComplete(() => {
				OnRealCoinShopShowAniFinish();
			});
        }
        else {
            _rtTitleRealCoinShop.DOAnchorPos(new Vector2(0, 370), 0.5f).From().SetDelay(0.5f);
        }

        _rtRealCoinContent.gameObject.SetActive(true);

        // Both are turned off so the tweens, not the layout, control the row positions.
        // OnRealCoinShopShowAniFinish turns them back on.
        _rtRealCoinScrollContentLayout.GetComponent<VerticalLayoutGroup>().enabled = false;
		_rtRealCoinScrollContentLayout.GetComponent<ContentSizeFitter>().enabled = false;

        for(int i = 0; i < paymentUiElementList.Count; i++) {
            Vector2 move = paymentUiElementList[i].transform.GetComponent<RectTransform>().anchoredPosition;
			// Each row is placed one reference width to the right and then tweened to x 0 at its
			// current y.
			move.x = _canvasScaler.referenceResolution.x;
			paymentUiElementList[i].transform.GetComponent<RectTransform>().anchoredPosition = move;
			move.x = 0;

			if(i == paymentUiElementList.Count - 1 && 0.1f * i + 0.5f >= 1f) {
				paymentUiElementList[i].transform.GetComponent<RectTransform>().DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
					OnRealCoinShopShowAniFinish();
				});
			}
			else {
				paymentUiElementList[i].transform.GetComponent<RectTransform>().DOAnchorPos(move, 0.5f).SetDelay(0.1f * i + 0.5f).SetEase(Ease.OutBack);
			}
        }

		_rtRealCoinScrollContentLayout.anchoredPosition = new Vector2(60, 0);
		// The loading popup opened here is closed by OnRealCoinShopShowAniFinish.
		Singleton<PopupManager>.Instance.ShowLoading(false);
    }
	
	/// <summary>
	/// Fades the dim background out after 0.5 s, lifts the title to y 370, and slides the rows
	/// right with a 0.1 s stagger. The menu transition is delayed by 0.5 s so the menu rows enter
	/// after the shop rows start leaving.
	/// </summary>
	private void OnRealCoinShopBackBtnClicked()
	{
		_canvasGroup.blocksRaycasts = false;
		_shopDimBg.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), 1f).SetDelay(0.5f);
		_shopDimBgBorder.DOColor(Color.clear, 1f).SetDelay(0.5f);

		// This tween is not From(), so the title moves away to y 370. Its end callback resets and
		// hides the shop parts.
		_rtTitleRealCoinShop.DOAnchorPos(new Vector2(0, 370), 0.5f).OnComplete(() => {
			OnRealCoinShopHideAniFinish();
		});

		_rtRealCoinScrollContentLayout.GetComponent<VerticalLayoutGroup>().enabled = false;
		_rtRealCoinScrollContentLayout.GetComponent<ContentSizeFitter>().enabled = false;
		
		for(int i = 0; i < paymentUiElementList.Count; i++) {
            Vector2 move = paymentUiElementList[i].transform.GetComponent<RectTransform>().anchoredPosition;
			move.x = _canvasScaler.referenceResolution.x;
			paymentUiElementList[i].transform.GetComponent<RectTransform>().DOAnchorPos(move, 0.5f).SetDelay(0.1f * i).SetEase(Ease.OutBack);
        }

		ChangePageState(1, true, 0.5f);
	}
	
	
	private void OnRealCoinShopShowAniFinish()
	{
		_canvasGroup.blocksRaycasts = true;
		_rtRealCoinScrollContentLayout.GetComponent<VerticalLayoutGroup>().enabled = true;
		_rtRealCoinScrollContentLayout.GetComponent<ContentSizeFitter>().enabled = true;
		Singleton<PopupManager>.Instance.HideLoadingPopup();
	}
	
	
	/// <summary>
	/// Puts the shop back in its closed state for the next open.
	/// </summary>
	private void OnRealCoinShopHideAniFinish()
	{
		_canvasGroup.blocksRaycasts = true;

		_shopDimBg.enabled = false;
		_shopDimBgBorder.enabled = false;
		// y 260 is where the From() show tween brings the title back to next time.
		_rtTitleRealCoinShop.anchoredPosition = new Vector2(0, 260);
		_rtTitleRealCoinShop.gameObject.SetActive(false);
		_rtRealCoinContent.gameObject.SetActive(false);

		_rtRealCoinScrollContentLayout.GetComponent<VerticalLayoutGroup>().enabled = true;
		_rtRealCoinScrollContentLayout.GetComponent<ContentSizeFitter>().enabled = true;
	}

	#region buy process

	/// <summary>
	/// Key of the product being bought. Each confirm overwrites it.
	/// </summary>
	string tempProductKey = string.Empty;
	/// <summary>
	/// The store events are subscribed before PurchaseProduct is called, so a result that arrives
	/// at once is still handled.
	/// </summary>
	void OnConfirmBuyRealCoinCallback(string key)
	{
		tempProductKey = key;

		_mainTitle.disablePauseUpdateUser = true;
		if(Debug.isDebugBuild) Debug.Log("Begin Purchase:" + tempProductKey);
		Singleton<PopupManager>.Instance.ShowLoading(false);
		AddStoreEvents();
		Singleton<IAPManager>.Instance.PurchaseProduct(tempProductKey);
	}

	void OnCancelBuyRealCoinCallback()
	{
		_mainTitle.disablePauseUpdateUser = false;
		Singleton<PopupManager>.Instance.HideLoadingPopup();
	}

	void AddStoreEvents()
	{
		Singleton<IAPManager>.Instance.onPurchaseProductSuccess += OnPurchaseProductSuccess;
		Singleton<IAPManager>.Instance.onPurchaseProductFailed += OnPurchaseProductFailed;
	}

	/// <summary>
	/// Each result handler calls this first, so the handlers fire for one purchase only and do not
	/// pile up over repeated purchases.
	/// </summary>
	void ClearStoreEvent()
	{
		Singleton<IAPManager>.Instance.onPurchaseProductSuccess -= OnPurchaseProductSuccess;
		Singleton<IAPManager>.Instance.onPurchaseProductFailed -= OnPurchaseProductFailed;
	}

	void OnPurchaseProductSuccess(Product product)
	{
		ClearStoreEvent();
		// The rows are rebuilt because the package filter depends on userData.monthlyPack.
		UpdateRealCoinShopContent();
		Singleton<PopupManager>.Instance.ShowConfirm("Success");
		_mainTitle.disablePauseUpdateUser = false;
	}

	void OnPurchaseProductFailed(Product product, string error)
	{
		ClearStoreEvent();
		_mainTitle.disablePauseUpdateUser = false;
		Singleton<PopupManager>.Instance.HideLoadingPopup();

		// Cancellation is found by comparing the error string exactly. Any other error shows a
		// generic message, with the raw error added only in debug builds.
		if(error == "UserCancelled") {
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("LbCancel"));
		}
		else {
			string msg = K_Localization.Get("LbRequestErrorMsg");
			if(Debug.isDebugBuild) msg += "\nError: " + error;
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("LbRequestError"), msg);
		}
	}
	#endregion buy process


	/// <summary>
	/// Waits one frame, then hides the button again.
	/// </summary>
	IEnumerator CheckIsBrisavioPaymentEnable()
	{
		yield return 0;

		_btnBrisavioPayment.gameObject.SetActive(false);
	}

	#endregion real coin shop



	#region increase inventory
	
	/// <summary>
	/// Checks in this order: items first, then real coins below 1, then the coin offer. use_item
	/// "1" pays with an item and "-1" pays with real coins.
	/// </summary>
	void OnIncreaseInventoryBtnClicked()
	{
		UserData userData = Singleton<GameData>.Instance.userData;
		if(userData.numAddInventorySize > 0)
		{
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_inv_title"),
				K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("lblItemAddInventorySize") + K_Localization.Get("Expend_inv_content"),
				IncreaseInventoryByItemPopupCallback);
		}
		else if(userData.realCoin < 1)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_inv_title"),
				K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_inv_content"),
				IncreaseInventoryPopupCallback);
		}
	}
	
	/// <summary>
	/// Turning down the item offer moves on to the coin offer when at least 1 real coin is held.
	/// </summary>
	private void IncreaseInventoryByItemPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			BtnClickEvent(this, "AddInventoryByItemPopupYes");
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "1");
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_INV, dicParams, OnIncreaseInventoryCallback);
		}
		else
		{
			UserData userData = Singleton<GameData>.Instance.userData;
			if(userData.realCoin < 1)
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_inv_title"),
					K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_inv_content"),
					IncreaseInventoryPopupCallback);
			}
		}
	}
	
	private void IncreaseInventoryPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			BtnClickEvent(this, "AddInventoryByRealCoinPopupYes");
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "-1");
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_INV, dicParams, OnIncreaseInventoryCallback);
		}
		else
		{
			BtnClickEvent(this, "AddInventoryByRealCoinPopupNo");
		}
	}
	
	/// <summary>
	/// Only success shows a message. A non-zero error_code is not reported here.
	/// </summary>
	private void OnIncreaseInventoryCallback(JSONNode jsonNode)
	{
		if(jsonNode["error_code"].AsInt == 0)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("inventoryExpanded"));
		}
		else
		{
		}
	}
	
	#endregion increase inventory
	
	
	
	#region recover stamina
	
	/// <summary>
	/// A full stamina bar stops the flow before any item or coin offer.
	/// </summary>
	void OnRecoverStaminaBtnClicked()
	{
		UserData userData = Singleton<GameData>.Instance.userData;
		if(Singleton<GameData>.Instance.userData.stamina == Singleton<GameData>.Instance.userData.staminaMax)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("staminaFullMsg"));
		}
		else if(userData.numStaminaRecover > 0)
		{
			// The message includes the number of recovery items the user holds.
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"),
				K_Localization.Get("gachaMsg1") + K_Localization.Get("lblItemStaminaRecover") + K_Localization.Get("Recover_stamina_content")
				+ userData.numStaminaRecover + K_Localization.Get("lblItemStaminaRecover"),
				RecoverStaminaByItemPopupCallback);
		}
		else if(userData.realCoin < 1)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
		}
		else
		{
			// The message includes the user's current real-coin balance.
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"),
				K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Recover_stamina_content")
				+ userData.realCoin + K_Localization.Get("goldCoin"),
				RecoverStaminaPopupCallback);
		}
	}
	
	private void RecoverStaminaByItemPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			BtnClickEvent(this, "RecoverStByItemPopupYes");
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "1");
			Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dicParams, OnRecoverStaminaCallback);
		}
		else
		{
			UserData userData = Singleton<GameData>.Instance.userData;
			if(userData.realCoin < 1)
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"),
					K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Recover_stamina_content")
					+ userData.realCoin + K_Localization.Get("goldCoin"),
					RecoverStaminaPopupCallback);
			}
		}
	}
	
	private void RecoverStaminaPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			BtnClickEvent(this, "RecoverStByRealCoinPopupYes");
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "-1");
			Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dicParams, OnRecoverStaminaCallback);
		}
		else
		{
			BtnClickEvent(this, "RecoverStByRealCoinPopupNo");
		}
	}
	
	private void OnRecoverStaminaCallback(JSONNode jsonNode)
	{
		if(jsonNode["error_code"].AsInt == 0)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("recoveriedStamina"));
		}
		else
		{
		}
	}
	
	#endregion recover stamina
	
	
	
	
	
	private void OnGachaBtnClicked()
	{
		ChangePageState(0, true);
	}
	
	
	private void OnShopLayoutHideAniFinished()
	{
		_canvasGroup.blocksRaycasts = true;
		_layoutRealCoinShop.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Same order as the inventory flow, except the coin test is realCoin &gt; 0. Unlike the other
	/// two flows, failures here show a popup.
	/// </summary>
	private void OnIncreaseFriendSizeBtnClick()
	{
		UserData userData = Singleton<GameData>.Instance.userData;
		if(userData.numAddFriendSize > 0)
		{
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"),
				K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("lblItemAddFriendSize") + K_Localization.Get("Expend_friend_content"),
				IncreaseFriendSizeByItemPopupCallback);
		}
		else if(userData.realCoin > 0)
		{
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"),
				K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_friend_content"),
				IncreaseFriendSizeByGoldPopupCallback);
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
		}
	}
	
	/// <summary>
	/// Turning down the item offer falls back to the coin offer, as in the inventory flow.
	/// </summary>
	private void IncreaseFriendSizeByItemPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "1");
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_FRIEND_INV, dicParams, OnIncreaseFriendListCallback);
		}
		else
		{
			UserData userData = Singleton<GameData>.Instance.userData;
			if(userData.realCoin < 1)
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"));
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"),
					K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_friend_content"),
					IncreaseFriendSizeByGoldPopupCallback);
			}
		}
	}
	
	private void IncreaseFriendSizeByGoldPopupCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonYes")
		{
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			dicParams.Add("use_item", "-1");
			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_FRIEND_INV, dicParams, OnIncreaseFriendListCallback);
		}
		else
		{
			
		}
	}
	
	private void OnIncreaseFriendListCallback(JSONNode jsonNode)
	{
		if(jsonNode["error_code"].AsInt == 0)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("friendSizeExpanded"));
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowConfirm("Error");
		}
	}

	/// <summary>
	/// "success" reports the view to the server. "skipped" shows a popup. Any other result shows
	/// nothing. Input is turned back on for every result.
	/// </summary>
	void OnShowVideoEnd(string result)
	{
		switch(result) {
			case "success":
				Singleton<Request>.Instance.CallAPI(Request.API_UPDATE_UNITY_ADS, null, OnUpdateUnityAdsCallback);
				break;
			case "skipped":
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbBtnWatchVideo"), "Skipped");
				break;
		}
		if(result != "success") {
			_mainTitle.disablePauseUpdateUser = false;
		}
		_canvasGroup.interactable = true;
	}

	/// <summary>
	/// The flag is lowered whatever the response. The popup appears only when error_code is 0 and
	/// data.result is "success".
	/// </summary>
	void OnUpdateUnityAdsCallback(JSONNode jsonNode)
	{
		_mainTitle.disablePauseUpdateUser = false;
		if(jsonNode["error_code"].AsInt == 0) {
			if(jsonNode["data"]["result"] == "success") {
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbBtnWatchVideo"), "Success");
			}
		}
	}
}
