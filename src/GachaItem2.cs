/*
 * Shows one gacha (random draw) offer as a list entry and runs a draw from button click to result
 * scene. Assigning gachaData, or enabling the object later, builds the banner, the friend-point
 * label and up to two draw buttons from the offer's cost entries. A click checks inventory space
 * and the player's balance, then asks for confirmation. On Yes it calls the gacha API, and
 * OnGachaCallback stores the drawn items, logs analytics and loads the result scene. An analytics
 * purchase record keyed "GachaItem"+instanceId is opened in DrawGacha and looked up again in
 * PopupCallback and OnGachaCallback, and _currDrawGahcaIndex carries the chosen button across
 * those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class GachaItem2 : MonoBehaviour
{
	GachaData _gachaData;
	/// <summary>
	/// Builds the content at once only when the object is active in the hierarchy; otherwise
	/// OnEnable builds it the first time the object becomes active.
	/// </summary>
	public GachaData gachaData { set {
			_gachaData = value;
			if (_gachaData != null && gameObject.activeInHierarchy)
				UpdateContent();
		} }

	public Button drawBtnA;
	public Button drawBtnB;
	
	public Button infoBtn;
	
	public Text fpText;
	
	public RawImage imageBanner;
	
	public Sprite goldCoin;
	public Sprite sliverCoin;
	public Sprite redCoupon;
	public Sprite yellowCoupon;
	public Sprite greenCoupon;
	/// <summary>
	/// Invoked when the player confirms the "not enough gold" notice, so the owner can react, for
	/// example by opening a shop.
	/// </summary>
	Action _noEnoughRealCoinCallback;
	public Action noEnoughRealCoinCallback {
		set {
			_noEnoughRealCoinCallback = value;
		}
	}
	
	[SerializeField]
	bool _isFriendGachaItem;
	[SerializeField]
	float _dynamicHeightOffset;
	LayoutElement _layoutElement;
	/// <summary>
	/// Which draw button is in progress: 0 for A, 1 for B, and -1 for none. It is set on click and
	/// reset to -1 after the API reply.
	/// </summary>
	int _currDrawGahcaIndex = -1;
	/// <summary>
	/// Set once the content has been built, so re-enabling the object does not rebuild it.
	/// </summary>
	bool _isUpdatedContent;
	void Awake()
	{
		// May be null. OnBannerImageFinishLoad then resizes the RectTransform directly.
		_layoutElement = GetComponent<LayoutElement>();
	}
	
	void OnEnable()
	{
		if (_gachaData != null && !_isUpdatedContent) {
			UpdateContent();
		}
	}
	
	void UpdateContent()
	{
		string[] urlSplitage = _gachaData.gachaBannerUrl.Split(new string[] { "://" }, System.StringSplitOptions.None);
		if (urlSplitage.Length > 0 && urlSplitage[0] == "file") {
			Sprite imageSp = (Sprite)Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(urlSplitage[1], typeof(Sprite));
			
			imageBanner.gameObject.SetActive(true);
			imageBanner.texture = imageSp.texture;
			imageBanner.SetNativeSize();
			// Bundle sprites are available at once, so the height callback runs here directly. For
			// downloads, the coroutine calls it when loading finishes.
			OnBannerImageFinishLoad(imageBanner);
		} else if (_gachaData.gachaBannerUrl.Contains("http")) {
			StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(imageBanner, _gachaData.gachaBannerUrl, OnBannerImageFinishLoad));
		}
		if (infoBtn != null) {
			// The info button is shown only when a detail URL is present.
			infoBtn.gameObject.SetActive(_gachaData.detailUrl != null && _gachaData.detailUrl != string.Empty);
		}
		UpdateUserData();
		_isUpdatedContent = true;
		// The number of cost entries decides the buttons. With 0 entries, only the banner and
		// friend-point label are set. With 1 entry, button A is filled and button B is hidden,
		// except for friend items. With 2 or more entries, A and B use entries 0 and 1, and any
		// further entries are ignored.
		switch (_gachaData.requiredDatas.Count) {
		case 0:
			return;
		case 1:
			if (!_isFriendGachaItem) {
				Text frontText = drawBtnA.transform.Find("BtnTextFront").GetComponent<Text>();
				// The label is split around a currency icon: the front text ends with "(", the
				// icon shows the currency, and the back text reads "x<amount> )".
				frontText.text = string.Format(K_Localization.Get("lbGachaBtnFront"), _gachaData.requiredDatas[0].gachaNum) + "(";
				Text backText = drawBtnA.transform.Find("BtnTextBack").GetComponent<Text>();
				backText.text = "x" + _gachaData.requiredDatas[0].amount + " )";
				Image imageCurrancy = drawBtnA.transform.Find("ImageCurrancy").GetComponent<Image>();
				// Picks the icon by pay type. A pay type not listed here leaves the prefab's
				// sprite in place.
				switch (_gachaData.requiredDatas[0].payType) {
				case GachaData.GACHA_TYPE.COIN_GACHA:
					imageCurrancy.sprite = sliverCoin;
					break;
				case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
					imageCurrancy.sprite = goldCoin;
					break;
				case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
					imageCurrancy.sprite = redCoupon;
					break;
				case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
					imageCurrancy.sprite = yellowCoupon;
					break;
				case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
					imageCurrancy.sprite = greenCoupon;
					break;
				}
				if (drawBtnB != null) {
					drawBtnB.gameObject.SetActive(false);
				}
			} else {
				Text drawBtnA_Text = drawBtnA.transform.Find("BtnText").GetComponent<Text>();
				// Friend button A shows the offer's base draw count. Button B shows the largest
				// affordable batch, capped at 10.
				drawBtnA_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), _gachaData.requiredDatas[0].gachaNum);
				
				Text drawBtnB_Text = drawBtnB.transform.Find("BtnText").GetComponent<Text>();
				// For example, 250 friend points with a single cost of 20 gives 12, which is
				// capped to 10. With fewer points than one single cost the result is 0, both
				// buttons are disabled, and B still shows 10.
				int drawAmount = MaxDrawFP();
				if (drawAmount > 0) {
					drawBtnB_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), drawAmount);
				} else {
					drawBtnA.interactable = false;
					drawBtnB_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), 10);
					drawBtnB.interactable = false;
				}
			} 
			break;
		default:
			// Same layout as the single-entry case, plus button B built from the second cost
			// entry.
			if (!_isFriendGachaItem) {
				Text frontText = drawBtnA.transform.Find("BtnTextFront").GetComponent<Text>();
				frontText.text = string.Format(K_Localization.Get("lbGachaBtnFront"), _gachaData.requiredDatas[0].gachaNum) + "(";
				Text backText = drawBtnA.transform.Find("BtnTextBack").GetComponent<Text>();
				backText.text = "x" + _gachaData.requiredDatas[0].amount + " )";
				Image imageCurrancy = drawBtnA.transform.Find("ImageCurrancy").GetComponent<Image>();
				switch (_gachaData.requiredDatas[0].payType) {
				case GachaData.GACHA_TYPE.COIN_GACHA:
					imageCurrancy.sprite = sliverCoin;
					break;
				case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
					imageCurrancy.sprite = goldCoin;
					break;
				case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
					imageCurrancy.sprite = redCoupon;
					break;
				case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
					imageCurrancy.sprite = yellowCoupon;
					break;
				case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
					imageCurrancy.sprite = greenCoupon;
					break;
				}
				
				Text drawBtnBfrontText = drawBtnB.transform.Find("BtnTextFront").GetComponent<Text>();
				drawBtnBfrontText.text = string.Format(K_Localization.Get("lbGachaBtnFront"), _gachaData.requiredDatas[1].gachaNum) + "(";
				Text drawBtnBbackText = drawBtnB.transform.Find("BtnTextBack").GetComponent<Text>();
				drawBtnBbackText.text = "x" + _gachaData.requiredDatas[1].amount + " )";
				Image drawBtnBimageCurrancy = drawBtnB.transform.Find("ImageCurrancy").GetComponent<Image>();
				switch (_gachaData.requiredDatas[1].payType) {
				case GachaData.GACHA_TYPE.COIN_GACHA:
					drawBtnBimageCurrancy.sprite = sliverCoin;
					break;
				case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
					drawBtnBimageCurrancy.sprite = goldCoin;
					break;
				case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
					drawBtnBimageCurrancy.sprite = redCoupon;
					break;
				case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
					drawBtnBimageCurrancy.sprite = yellowCoupon;
					break;
				case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
					drawBtnBimageCurrancy.sprite = greenCoupon;
					break;
				}
			} else {
				// Friend items use the same layout whether they have one cost entry or several.
				// Only entry 0 is read.
				Text drawBtnA_Text = drawBtnA.transform.Find("BtnText").GetComponent<Text>();
				drawBtnA_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), _gachaData.requiredDatas[0].gachaNum);
				
				Text drawBtnB_Text = drawBtnB.transform.Find("BtnText").GetComponent<Text>();
				int drawAmount = MaxDrawFP();
				if (drawAmount > 0) {
					drawBtnB_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), drawAmount);
				} else {
					drawBtnA.interactable = false;
					drawBtnB_Text.text = string.Format(K_Localization.Get("lbFriendGachaBtn"), 10);
					drawBtnB.interactable = false;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Sizes the entry to the banner. For example, a banner 300 high with a 40 offset gives 340.
	/// Under a layout group, minHeight is set so the layout reserves this height; without a
	/// LayoutElement, the RectTransform height is set directly.
	/// </summary>
	void OnBannerImageFinishLoad(RawImage _rawImage)
	{
		if (_layoutElement != null)
			_layoutElement.minHeight = _rawImage.transform.GetComponent<RectTransform>().sizeDelta.y + _dynamicHeightOffset;
		else {
			Vector2 _selfSizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
			_selfSizeDelta.y = _rawImage.transform.GetComponent<RectTransform>().sizeDelta.y + _dynamicHeightOffset;
			transform.GetComponent<RectTransform>().sizeDelta = _selfSizeDelta;
		}
	}
	
	/// <summary>
	/// Returns the number of draws button B offers: the player's friend points divided by entry 0's
	/// single cost, rounded down by integer division and capped at 10. Returns 0 when entry 0 is
	/// not paid in friend points.
	/// </summary>
	int MaxDrawFP()
	{
		if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA) {
			int maxDrawAmount = Singleton<GameData>.Instance.userData.friendPoint / _gachaData.requiredDatas[0].singleCost;
			if (maxDrawAmount > 10)
				return 10;
			return maxDrawAmount;
		}
		return 0;
	}
	
	/// <summary>
	/// Total friend points spent by a button B draw, for example 10 draws × 20 = 200. Returns 0 for
	/// other pay types.
	/// </summary>
	int MaxDrawCostFP()
	{
		if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA)
			return MaxDrawFP() * _gachaData.requiredDatas[0].singleCost;
		return 0;
	}
	
	/// <summary>
	/// Refreshes the friend-point label from the current user data. It is public so callers can
	/// refresh it after balances change.
	/// </summary>
	public void UpdateUserData()
	{
		if (fpText != null) {
			fpText.text = Singleton<GameData>.Instance.userData.friendPoint.ToString();
		}
	}
	
	/// <summary>
	/// Turns off the Button components themselves, not their interactable flags, so clicks stop
	/// without the disabled visual state.
	/// </summary>
	public void DisableButton()
	{
		drawBtnA.enabled = false;
		drawBtnB.enabled = false;
		if (infoBtn != null)
			infoBtn.enabled = false;
	}
	
	/// <summary>
	/// Dispatches on the clicked button's GameObject name, so the buttons in the prefab must keep
	/// the names "ButtonDrawA", "ButtonDrawB" and "ButtonInfo". The inventory check runs first, so
	/// a full inventory blocks the info button as well.
	/// </summary>
	public void OnBtnClicked(Button button)
	{
		if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize) {
			Singleton<PopupManager>.Instance.ShowPopupFullInventory(null);
			return;
		}
		
		switch (button.name) {
		case "ButtonDrawA":
			_currDrawGahcaIndex = 0;
			DrawGacha();
			break;
		case "ButtonDrawB":
			_currDrawGahcaIndex = 1;
			DrawGacha();
			break;
		case "ButtonInfo":
			if (_gachaData.detailUrl != null && _gachaData.detailUrl != string.Empty)
			{
				Singleton<PopupManager>.Instance.ShowImageDisplay(_gachaData.detailUrl);
			}
			break;
		}
	}
	
	void DrawGacha()
	{
		// Guards against a draw with no button chosen, since the index is used to read the cost
		// list.
		if (_currDrawGahcaIndex < 0)
			return;
		
		// Opens the analytics record. It is finished here on a failed balance check, in
		// PopupCallback on cancel, or in OnGachaCallback after the API reply.
		AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.NewPurchaseData("GachaItem" + _gachaData.instanceId);

		// Friend-point offers are detected from entry 0's pay type, not from _isFriendGachaItem.
		// Button A costs entry 0's amount, and button B costs MaxDrawCostFP.
		if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA) {
			purchaseData.extraData = "ByFP";
			int drawCost = _gachaData.requiredDatas[0].amount;

			if (_currDrawGahcaIndex == 1) {
				drawCost = MaxDrawCostFP();
			}
			// The balance is checked on the client only to choose between the confirmation dialog
			// and the shortage notice. The actual charge happens in the API call made after Yes.
			if (Singleton<GameData>.Instance.userData.friendPoint >= drawCost) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + drawCost + " " + K_Localization.Get("fdPoint") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("FriendPointNotEnough"), string.Empty);
			}
			return;
		}
		
		// For other currencies, the chosen button's cost entry sets both the balance checked and
		// the label in the dialog.
		switch (_gachaData.requiredDatas[_currDrawGahcaIndex].payType) {
		case GachaData.GACHA_TYPE.COIN_GACHA:
			purchaseData.extraData = "ByCoin";
			if (Singleton<GameData>.Instance.userData.coin >= _gachaData.requiredDatas[_currDrawGahcaIndex].amount) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[_currDrawGahcaIndex].amount + " " + K_Localization.Get("sliverCoin") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("SilverCoinsNotEnough"), string.Empty);
			}
			break;
		case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
			purchaseData.extraData = "ByGold";
			if (Singleton<GameData>.Instance.userData.realCoin >= _gachaData.requiredDatas[_currDrawGahcaIndex].amount) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[_currDrawGahcaIndex].amount + " " + K_Localization.Get("goldCoin") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				// Only the gold shortage notice passes a callback, which forwards to the owner's
				// noEnoughRealCoinCallback.
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty, NotEnoughRealCoinCallback);
			}
			break;
		case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
			purchaseData.extraData = "ByRedCoupon";
			
			if (Singleton<GameData>.Instance.userData.numRedCoupon >= _gachaData.requiredDatas[_currDrawGahcaIndex].amount) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[_currDrawGahcaIndex].amount + " " + K_Localization.Get("lblItemRedCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemRedCoupon")), string.Empty);
			}
			break;
		case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
			purchaseData.extraData = "ByYellowCoupon";
			
			if (Singleton<GameData>.Instance.userData.numYellowCoupon >= _gachaData.requiredDatas[_currDrawGahcaIndex].amount) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[_currDrawGahcaIndex].amount + " " + K_Localization.Get("lblItemYellowCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemYellowCoupon")), string.Empty);
			}
			break;
		case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
			purchaseData.extraData = "ByGreenCoupon";
			
			if (Singleton<GameData>.Instance.userData.numGreenCoupon >= _gachaData.requiredDatas[_currDrawGahcaIndex].amount) {
				Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[_currDrawGahcaIndex].amount + " " + K_Localization.Get("lblItemGreenCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
			} else {
				purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();

				Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemGreenCoupon")), string.Empty);
			}
			break;
		// A pay type not handled here shows nothing and leaves the analytics record open.
		default:
			break;
		}
	}
	
	void NotEnoughRealCoinCallback(Popup popup, Button button)
	{
		if (_noEnoughRealCoinCallback != null) {
			_noEnoughRealCoinCallback();
		}
	}
	
	/// <summary>
	/// On Yes, sends the draw request. A friend item's button B has no cost entry of its own, so it
	/// sends index 0 with an explicit draw count. Any other button sends its own index. Any other
	/// answer records a cancel.
	/// </summary>
	void PopupCallback(Popup popup, Button button)
	{
		AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("GachaItem" + _gachaData.instanceId);
		if (button.name == "ButtonYes") {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("gacha_id", _gachaData.instanceId.ToString());

			if (_isFriendGachaItem && _currDrawGahcaIndex == 1) {
				parameters.Add("gacha_idx", "0");
				parameters.Add("no_of_draw", MaxDrawFP().ToString());
			} else {
				parameters.Add("gacha_idx", _currDrawGahcaIndex.ToString());
			}

			Singleton<Request>.Instance.CallAPI(Request.API_GACHA, parameters, OnGachaCallback);
		} else {
			purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
			AnalyticsData_PurchaseData.SendAll();
		}
	}
	
	void OnGachaCallback(JSONNode jsonNode)
	{
		AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("GachaItem" + _gachaData.instanceId);
		// An error_code of 0 means success. Any other value only records a failure, and in both
		// cases the draw index is reset at the end.
		if (jsonNode["error_code"].AsInt == 0) {
			// Cleared before the new results are added, so the result scene shows only this draw.
			Singleton<GameData>.Instance.listGachaFootballer.Clear();
			
			Dictionary<AnalyticsData_ResourceType, int> resourceUpdate = new Dictionary<AnalyticsData_ResourceType, int>();
			// Builds the analytics deltas, with the spent currency as a negative amount. A friend
			// button B logs the batch cost from MaxDrawCostFP, which is computed again here from
			// the current friend points.
			if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA){
				if(_currDrawGahcaIndex == 1){
					resourceUpdate.Add(AnalyticsData_ResourceType.FriendPoint, -MaxDrawCostFP());
				}else{
					resourceUpdate.Add(AnalyticsData_ResourceType.FriendPoint, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
				}
			}else{
				switch(_gachaData.requiredDatas[_currDrawGahcaIndex].payType){
				case GachaData.GACHA_TYPE.COIN_GACHA: 
					resourceUpdate.Add(AnalyticsData_ResourceType.Coin, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;
				case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
					resourceUpdate.Add(AnalyticsData_ResourceType.RealCoin, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;
				case GachaData.GACHA_TYPE.FRIEND_GACHA:
					resourceUpdate.Add(AnalyticsData_ResourceType.FriendPoint, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;
				case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
					resourceUpdate.Add(AnalyticsData_ResourceType.RedCoupon, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;
				case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
					resourceUpdate.Add(AnalyticsData_ResourceType.YellowCoupon, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;
				case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
					resourceUpdate.Add(AnalyticsData_ResourceType.GreenCoupon, -_gachaData.requiredDatas[_currDrawGahcaIndex].amount);
					break;		
				default:
					break;
				}
			}
			
			Debug.Log("gacha_data.count: " + jsonNode["data"]["gacha_data"].AsArray.Count);
			// Each returned entry becomes a FootballerData in the shared result list. Its display
			// position is tallied into one of four counters: footballers, exp items, evo items or
			// parts. Positions not listed are stored in the list but not counted.
			foreach (JSONNode data in jsonNode["data"]["gacha_data"].AsArray) {
				FootballerData footballer = new FootballerData(data);
				Singleton<GameData>.Instance.listGachaFootballer.Add(footballer);
				
				switch (footballer.displayPosition){
				case FootballerData.DisplayPosistion.FW:
				case FootballerData.DisplayPosistion.MF:
				case FootballerData.DisplayPosistion.DF:
				case FootballerData.DisplayPosistion.GK:
					if(resourceUpdate.ContainsKey(AnalyticsData_ResourceType.Footballer)){
						resourceUpdate[AnalyticsData_ResourceType.Footballer]++;
					}else{
						resourceUpdate.Add(AnalyticsData_ResourceType.Footballer, 1);
					}
					break;
				case FootballerData.DisplayPosistion.EXP:
					if(resourceUpdate.ContainsKey(AnalyticsData_ResourceType.ExpItem)){
						resourceUpdate[AnalyticsData_ResourceType.ExpItem]++;
					}else{
						resourceUpdate.Add(AnalyticsData_ResourceType.ExpItem, 1);
					}
					break;
				case FootballerData.DisplayPosistion.EVO:
					if(resourceUpdate.ContainsKey(AnalyticsData_ResourceType.EvoItem)){
						resourceUpdate[AnalyticsData_ResourceType.EvoItem]++;
					}else{
						resourceUpdate.Add(AnalyticsData_ResourceType.EvoItem, 1);
					}
					break;
				case FootballerData.DisplayPosistion.PARTS_A:
				case FootballerData.DisplayPosistion.PARTS_B:
				case FootballerData.DisplayPosistion.PARTS_C:
				case FootballerData.DisplayPosistion.PARTS_D:
				case FootballerData.DisplayPosistion.PARTS_E:
					if(resourceUpdate.ContainsKey(AnalyticsData_ResourceType.Parts)){
						resourceUpdate[AnalyticsData_ResourceType.Parts]++;
					}else{
						resourceUpdate.Add(AnalyticsData_ResourceType.Parts, 1);
					}
					break;
				}
			}
			
			// Records this component's type as the page to come back to; the empty string is
			// passed as the second field.
			Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(this.GetType(), string.Empty);

			AnalyticsData_Resource.ResourceUpdate("GachaItem" + _gachaData.instanceId, AnalyticsData_ItemTypes.Shop, resourceUpdate);
			
			purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;
			AnalyticsData_PurchaseData.SendAll();

			// Friend draws always report entry 0's pay type, because button B has no cost entry of
			// its own.
			int payIndex = _gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA ? 0 : _currDrawGahcaIndex;
			//Tapjoy event track
            Singleton<TapjoyController>.Instance.TrackEvent("Gacha", "GachaDraw", "gachaId_" + _gachaData.instanceId, _gachaData.requiredDatas[payIndex].payType.ToString(), (long)Singleton<GameData>.Instance.listGachaFootballer.Count);
            foreach (var footballer in Singleton<GameData>.Instance.listGachaFootballer)
            {
                Singleton<TapjoyController>.Instance.TrackEvent("Footballer", "footballerCount", footballer.footballerID.ToString(), _gachaData.requiredDatas[payIndex].payType.ToString());
            }
			
			// The result scene is expected to read listGachaFootballer, filled above.
			Singleton<LoadLevelManager>.Instance.LoadLevel("LuckyDrawScene");
		} else {
			purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
			AnalyticsData_PurchaseData.SendAll();
		}
		
		_currDrawGahcaIndex = -1;
	}
}
