/*
 * A Unity UI card for one gacha draw offer that also runs the purchase flow for it. Assigning
 * gachaData fills in the price, button label, sprites and banner. A click checks inventory room
 * and the balance of the currency named by the first required entry, then asks for confirmation.
 * On "ButtonYes" it calls the gacha API, and on success stores the drawn footballers in GameData,
 * reports analytics and loads LuckyDrawScene. One analytics purchase record, keyed by "GachaItem"
 * plus the instance id, is created on click and looked up again by that same key in both
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake must run before gachaData is assigned, because UpdateContent writes through the component
/// references that Awake caches.
/// </summary>
public class GachaItem : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned sprites. The coin gacha reuses the fpButton and fpBg pair that the friend
    /// gacha uses, while every coupon gacha reuses the gold set.
    /// </summary>
    public Sprite goldCoin;
    public Sprite sliverCoin;
    public Sprite fpButton;
    public Sprite goldButton;
    public Sprite goldBg;
    public Sprite fpBg;

    // Refs
    GachaData _gachaData;
    /// <summary>
    /// Filled once in Awake from fixed child paths under this transform.
    /// </summary>
    Text _textPrice;
    Text _textButtonText;
    Text _textFP;
    RawImage _rawImageBanner;
    Image _imageCoin;
    Image _imageButton;
    Image _imageBg;

    /// <summary>
    /// Optional owner hook, run only when the gold balance is too low and the player closes the
    /// resulting confirm popup.
    /// </summary>
    Action _noEnoughRealCoinCallback;

    Button _buttonDraw;

    public Action noEnoughRealCoinCallback
    {
        set { _noEnoughRealCoinCallback = value; }
    }

    /// <summary>
    /// Write-only, and each assignment immediately refreshes every visual through UpdateContent.
    /// </summary>
    public GachaData gachaData
    {
        set
        {
            _gachaData = value;
            UpdateContent();
        }
    }

    /// <summary>
    /// If a child path is missing, transform.Find returns null and the chained GetComponent throws,
    /// so the prefab hierarchy must match these names.
    /// </summary>
    void Awake()
    {
        _textPrice = transform.Find("TextPrice").GetComponent<Text>();
        _textButtonText = transform.Find("ButtonDraw/Text").GetComponent<Text>();
        _textFP = transform.Find("TextFP").GetComponent<Text>();
        _imageCoin = transform.Find("ImageCoin").GetComponent<Image>();
        // ButtonDraw is looked up twice, because its Image (for the sprite swap) and its Button
        // (for DisableButton) sit on the same object.
        _imageButton = transform.Find("ButtonDraw").GetComponent<Image>();
        // The background Image is on this root object itself, not on a child.
        _imageBg = transform.GetComponent<Image>();
        _rawImageBanner = transform.Find("RawImageBanner").GetComponent<RawImage>();
        _buttonDraw = transform.Find("ButtonDraw").GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The inventory test only blocks when the count already exceeds the size. With inventorySize
    /// 100, a player holding 100 footballers still proceeds, while 101 gets the full-inventory
    /// popup.
    /// </summary>
    public void OnBtnClicked(Button button)
    {
        if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize)
        {
            Singleton<PopupManager>.Instance.ShowPopupFullInventory();
            return;
        }
        // The record is created before the pay type is known. If payType matches no branch below,
        // it gets no result, is never sent, and no popup appears.
        AnalyticsData_PurchaseData purchase = AnalyticsData_PurchaseData.NewPurchaseData("GachaItem" + _gachaData.instanceId);
        // Only requiredDatas[0] decides the currency and the cost, both here and in UpdateContent
        // and OnGachaCallback.
        if(_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.COIN_GACHA)
        {
            purchase.extraData = "ByCoin";
            if(Singleton<GameData>.Instance.userData.coin >= _gachaData.requiredDatas[0].amount)
            {
                // The prompt is gachaMsg1, a space, the amount, a space, the currency name and
                // gachaMsg2. With amount 300 it reads "<gachaMsg1> 300 <sliverCoin><gachaMsg2>".
                // PopupCallback handles both buttons.
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("sliverCoin") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                // A shortfall is recorded and sent at once, so no later callback touches this
                // record.
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("SilverCoinsNotEnough"));
            }
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.REAL_COIN_GACHA)
        {
            purchase.extraData = "ByGold";
            if (Singleton<GameData>.Instance.userData.realCoin >= _gachaData.requiredDatas[0].amount)
            {
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("goldCoin") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                // Gold is the only shortfall that passes a callback, routing the confirm close to
                // the owner's _noEnoughRealCoinCallback.
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty, NotEnoughRealCoinCallback);
            }
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA)
        {
            purchase.extraData = "ByFP";
            if (Singleton<GameData>.Instance.userData.friendPoint >= _gachaData.requiredDatas[0].amount)
            {
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("fdPoint") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("FriendPointNotEnough"));
            }
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.RED_COUPON_GACHA)
        {
            purchase.extraData = "ByRedCoupon";
            if (Singleton<GameData>.Instance.userData.numRedCoupon >= _gachaData.requiredDatas[0].amount)
            {
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("lblItemRedCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                // The coupon label fills the format placeholder of the shared lbNotEnough
                // template, so one string serves all three coupon colours.
                Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemRedCoupon")));
            }
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA)
        {
            purchase.extraData = "ByYellowCoupon";
            if (Singleton<GameData>.Instance.userData.numYellowCoupon >= _gachaData.requiredDatas[0].amount)
            {
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("lblItemYellowCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemYellowCoupon")));
            }
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.GREEN_COUPON_GACHA)
        {
            purchase.extraData = "ByGreenCoupon";
            if (Singleton<GameData>.Instance.userData.numGreenCoupon >= _gachaData.requiredDatas[0].amount)
            {
                Singleton<PopupManager>.Instance.ShowYesNo(_gachaData.title, K_Localization.Get("gachaMsg1") + " " + _gachaData.requiredDatas[0].amount + " " + K_Localization.Get("lblItemGreenCoupon") + K_Localization.Get("gachaMsg2"), PopupCallback);
            }
            else
            {
                purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();

                Singleton<PopupManager>.Instance.ShowConfirm(string.Format(K_Localization.Get("lbNotEnough"), K_Localization.Get("lblItemGreenCoupon")));
            }
        }
    }

    /// <summary>
    /// Disabling the Button component stops it reacting to clicks, while its Image stays as it is.
    /// </summary>
    public void DisableButton()
    {
        _buttonDraw.enabled = false;
    }

    /// <summary>
    /// Runs from the gachaData setter. None of its branches re-enables objects it hides, so reusing
    /// this card for another pay type keeps earlier hidden objects hidden.
    /// </summary>
    void UpdateContent()
    {
        // The price text shows the raw amount regardless of currency.
        _textPrice.text = _gachaData.requiredDatas[0].amount.ToString();

        if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.COIN_GACHA)
        {
            _textButtonText.text = K_Localization.Get("SilverCoinsGacha");
            _imageCoin.sprite = sliverCoin;
            _imageButton.sprite = fpButton;
            _imageBg.sprite = fpBg;

            // Only the friend gacha leaves the FP text visible; each other branch hides it.
            _textFP.gameObject.SetActive(false);
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.REAL_COIN_GACHA)
        {
            _textButtonText.text = K_Localization.Get("CoinsGacha");
            _imageCoin.sprite = goldCoin;
            _imageButton.sprite = goldButton;
            _imageBg.sprite = goldBg;

            _textFP.gameObject.SetActive(false);
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.FRIEND_GACHA)
        {
            _textButtonText.text = K_Localization.Get("FPGacha");
            // The friend gacha hides the coin icon instead of swapping its sprite.
            _imageCoin.gameObject.SetActive(false);
            _imageButton.sprite = fpButton;
            _imageBg.sprite = fpBg;
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.RED_COUPON_GACHA)
        {
            // All three coupon types share the gold look and the CoinsGacha label; only the
            // confirm and shortfall texts in OnBtnClicked tell them apart.
            _textButtonText.text = K_Localization.Get("CoinsGacha");
            _imageCoin.sprite = goldCoin;
            _imageButton.sprite = goldButton;
            _imageBg.sprite = goldBg;

            _textFP.gameObject.SetActive(false);
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA)
        {
            _textButtonText.text = K_Localization.Get("CoinsGacha");
            _imageCoin.sprite = goldCoin;
            _imageButton.sprite = goldButton;
            _imageBg.sprite = goldBg;

            _textFP.gameObject.SetActive(false);
        }
        else if (_gachaData.requiredDatas[0].payType == GachaData.GACHA_TYPE.GREEN_COUPON_GACHA)
        {
            _textButtonText.text = K_Localization.Get("CoinsGacha");
            _imageCoin.sprite = goldCoin;
            _imageButton.sprite = goldButton;
            _imageBg.sprite = goldBg;

            _textFP.gameObject.SetActive(false);
        }

        // Load banner
        string[] args = { "://" };
        string[] temp = _gachaData.gachaBannerUrl.Split(args, System.StringSplitOptions.None);
        if (temp.Length > 0 && temp[0] == "file")
        {
            // RawImage shows the sprite's whole texture, not just the sprite's rectangle within
            // it.
            Sprite sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(temp[1], typeof(Sprite)) as Sprite;
            // Only this branch activates the banner object here; the URL branch leaves activation
            // to the request helper.
            _rawImageBanner.gameObject.SetActive(true);
            _rawImageBanner.texture = sprite.texture;
        }
        else if (_gachaData.gachaBannerUrl.Contains("http"))
        {
            // Any URL containing "http" (so "https" too) is fetched by a coroutine on this
            // MonoBehaviour, which Unity stops if this object is deactivated or destroyed. Other
            // schemes leave the banner untouched.
            StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(_rawImageBanner, _gachaData.gachaBannerUrl, null));
        }
    }

    /// <summary>
    /// The popup and button arguments are ignored, and nothing happens when no owner hook was set.
    /// </summary>
    void NotEnoughRealCoinCallback(Popup popup, Button button)
    {
        if (_noEnoughRealCoinCallback != null)
        {
            _noEnoughRealCoinCallback();
        }
    }

    /// <summary>
    /// Any button not named "ButtonYes" counts as a cancel.
    /// </summary>
    void PopupCallback(Popup popup, Button button)
    {
        // Fetched by the same key as in OnBtnClicked, so the cancel branch updates the record the
        // click created.
        AnalyticsData_PurchaseData purchase = AnalyticsData_PurchaseData.GetPurchaseData("GachaItem" + _gachaData.instanceId);
        if (button.name == "ButtonYes")
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("gacha_id", _gachaData.instanceId.ToString());
            // The draw index is always sent as "0", matching the use of only requiredDatas[0].
            data.Add("gacha_idx", "0");
            Singleton<Request>.Instance.CallAPI(Request.API_GACHA, data, OnGachaCallback, true, true, true, 0f);
        }
        else
        {
            purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
            AnalyticsData_PurchaseData.SendAll();
        }
    }

    /// <summary>
    /// Handles the API reply. error_code 0 is success, and any other value marks the purchase as
    /// failed without touching game data.
    /// </summary>
    void OnGachaCallback(JSONNode jsonNode)
    {
        AnalyticsData_PurchaseData purchase = AnalyticsData_PurchaseData.GetPurchaseData("GachaItem" + _gachaData.instanceId);
        if (jsonNode["error_code"].AsInt == 0)
        {
            // Cleared first so the list holds only this draw's results.
            Singleton<GameData>.Instance.listGachaFootballer.Clear();

            // Get gacha result
            Dictionary<AnalyticsData_ResourceType, int> resources = new Dictionary<AnalyticsData_ResourceType, int>();
            // The cost is logged as a negative delta. A coin gacha with amount 300 yields Coin:
            // -300.
            switch(_gachaData.requiredDatas[0].payType)
            {
                case GachaData.GACHA_TYPE.COIN_GACHA:
                    resources.Add(AnalyticsData_ResourceType.Coin, -_gachaData.requiredDatas[0].amount);
                    break;
                case GachaData.GACHA_TYPE.REAL_COIN_GACHA:
                    resources.Add(AnalyticsData_ResourceType.RealCoin, -_gachaData.requiredDatas[0].amount);
                    break;
                case GachaData.GACHA_TYPE.FRIEND_GACHA:
                    resources.Add(AnalyticsData_ResourceType.FriendPoint, -_gachaData.requiredDatas[0].amount);
                    break;
                case GachaData.GACHA_TYPE.RED_COUPON_GACHA:
                    resources.Add(AnalyticsData_ResourceType.RedCoupon, -_gachaData.requiredDatas[0].amount);
                    break;
                case GachaData.GACHA_TYPE.YELLOW_COUPON_GACHA:
                    resources.Add(AnalyticsData_ResourceType.YellowCoupon, -_gachaData.requiredDatas[0].amount);
                    break;
                case GachaData.GACHA_TYPE.GREEN_COUPON_GACHA:
                    resources.Add(AnalyticsData_ResourceType.GreenCoupon, -_gachaData.requiredDatas[0].amount);
                    break;
            }
            // Each entry becomes FootballerData and is tallied by display position. Three FW, one
            // EXP and one PARTS_B give Footballer 3, ExpItem 1 and Parts 1, beside the cost entry.
            foreach (JSONNode footballer in jsonNode["data"]["gacha_data"].AsArray)
            {
                FootballerData newFootballerData = new FootballerData(footballer);
                Singleton<GameData>.Instance.listGachaFootballer.Add(newFootballerData);

                // Positions not listed here are still added to listGachaFootballer but are not
                // counted in the analytics resources.
                switch(newFootballerData.displayPosition)
                {
                    case FootballerData.DisplayPosistion.FW:
                    case FootballerData.DisplayPosistion.MF:
                    case FootballerData.DisplayPosistion.DF:
                    case FootballerData.DisplayPosistion.GK:
                        // The first item of a category adds its key with 1, and later ones
                        // increment it, so Add never meets a duplicate key.
                        if (resources.ContainsKey(AnalyticsData_ResourceType.Footballer))
                        {
                            resources[AnalyticsData_ResourceType.Footballer]++;
                        }
                        else
                        {
                            resources.Add(AnalyticsData_ResourceType.Footballer, 1);
                        }
                        break;
                    case FootballerData.DisplayPosistion.EXP:
                        if (resources.ContainsKey(AnalyticsData_ResourceType.ExpItem))
                        {
                            resources[AnalyticsData_ResourceType.ExpItem]++;
                        }
                        else
                        {
                            resources.Add(AnalyticsData_ResourceType.ExpItem, 1);
                        }
                        break;
                    case FootballerData.DisplayPosistion.EVO:
                        if (resources.ContainsKey(AnalyticsData_ResourceType.EvoItem))
                        {
                            resources[AnalyticsData_ResourceType.EvoItem]++;
                        }
                        else
                        {
                            resources.Add(AnalyticsData_ResourceType.EvoItem, 1);
                        }
                        break;
                    case FootballerData.DisplayPosistion.PARTS_A:
                    case FootballerData.DisplayPosistion.PARTS_B:
                    case FootballerData.DisplayPosistion.PARTS_C:
                    case FootballerData.DisplayPosistion.PARTS_D:
                    case FootballerData.DisplayPosistion.PARTS_E:
                        if (resources.ContainsKey(AnalyticsData_ResourceType.Parts))
                        {
                            resources[AnalyticsData_ResourceType.Parts]++;
                        }
                        else
                        {
                            resources.Add(AnalyticsData_ResourceType.Parts, 1);
                        }
                        break;
                }
            }
            // Records this component's type in the page cache just before the scene change.
            Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(GetType(), string.Empty);

            // The resource deltas go out before the purchase result, and the scene load comes
            // last, after all analytics and game data are written.
            AnalyticsData_Resource.ResourceUpdate("GachaItem" + _gachaData.instanceId, AnalyticsData_ItemTypes.Shop, resources);

            purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;
            AnalyticsData_PurchaseData.SendAll();

            Singleton<LoadLevelManager>.Instance.LoadLevel("LuckyDrawScene");
        }
        else
        {
            // Only the analytics record changes on failure. listGachaFootballer keeps its earlier
            // contents, and no message is shown here.
            purchase.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
            AnalyticsData_PurchaseData.SendAll();
        }
    }
}
