/*
 * Opens and closes the game's modal popups. It loads each popup prefab from Resources,
 * instantiates it, parents it under a UI canvas and hands its component the data and callbacks it
 * needs. There are two independent slots. One holds the single regular popup, which every Show
 * method except ShowLoading destroys and replaces. The other holds a loading overlay that survives
 * scene loads and is reused across calls. Each Show method follows the same order: discard the old
 * popup, instantiate the new prefab, pick a parent, attach it with its local layout kept, then
 * assign its fields.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Holds at most one regular popup and one loading overlay at a time. Opening another regular popup
/// destroys the current one, so callers cannot stack popups through this class.
/// </summary>
public class PopupManager : Singleton<PopupManager> {

    /// <summary>
    /// The regular popup currently shown, or null when none is open. Every Show method and
    /// HidePopup destroy it. It is parented under a scene canvas and not marked DontDestroyOnLoad,
    /// so a scene change also destroys it, after which Unity's overloaded null comparison reports
    /// it as null.
    /// </summary>
    GameObject _popupGO;
    /// <summary>
    /// The loading overlay instance, created on first use by ShowLoading and null while hidden. It
    /// is separate from _popupGO, so opening or replacing a popup leaves it in place unless
    /// HidePopup is called with hideLoading true.
    /// </summary>
    GameObject _popupLoading;


    /// <summary>
    /// Sets nothing; both slots start null, so no popup or overlay exists until a Show method runs.
    /// </summary>
    public PopupManager(){}

    //-------------------------------------------------------------------------
    public Boolean isShowLoading {
        get {
            // Reports whether the overlay exists, not whether it is on screen. It is true from the
            // first ShowLoading until HideLoadingPopup or HidePopup(true) destroys it, and the
            // dim-background flag does not affect it.
            return (_popupLoading != null);
        }
    }
    //-------------------------------------------------------------------------
    public void ShowLoading(Boolean showDimBg = true)
    {
        // The overlay is built only once; later calls reuse the same instance, so repeated
        // ShowLoading calls never stack overlays and only update the dim background.
        if (_popupLoading == null)
        {
            // Resources.Load looks the prefab up by path under a Resources folder. If the asset is
            // missing it returns null, Instantiate throws, and _popupLoading stays null.
            _popupLoading = Instantiate(Resources.Load("Prefab/Popup/PopupLoading")) as GameObject;
            // Keeps the overlay alive across scene loads, so a loading screen opened before a
            // scene switch stays up until HideLoadingPopup destroys it. DontDestroyOnLoad needs a
            // root object, and the instance was created without a parent.
            DontDestroyOnLoad(_popupLoading);
        }

        // Runs on every call, including reuse, so the latest call decides the dim layer. For
        // example, ShowLoading() followed by ShowLoading(false) leaves the overlay up with
        // ImageDimBG hidden. If the prefab lacks the child path Popup/ImageDimBG, Find returns
        // null and reading gameObject throws.
        _popupLoading.transform.Find("Popup/ImageDimBG").gameObject.SetActive(showDimBg);
    }

    //-------------------------------------------------------------------------
    public GameObject ShowConfirm(string title, string message = "", Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Destroying the previous popup first keeps only one on screen. Unity defers Destroy to
        // the end of the frame, so the field is nulled at once and nothing later in this call
        // reads the dying object.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        // The block above always leaves the field null, so this branch always runs and every call
        // gets a fresh instance with no state carried over from an earlier popup.
        if (_popupGO == null)
        {
            // Instantiate runs the prefab components' Awake and OnEnable before returning. Code in
            // those callbacks therefore sees default values, because title, message and callbacks
            // are assigned only further down.
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupConfirm")) as GameObject;
        }

        // Without a parent argument, the popup attaches to the first active object named Canvas
        // that GameObject.Find locates. If there is none, Find returns null and GetComponent
        // throws, so scenes without such a canvas need rtParent passed in.
        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        // worldPositionStays false keeps the prefab's local position, scale and anchors relative
        // to the new parent, so the popup lays out inside the canvas as authored.
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);


        // Expects a PopupConfirm on the prefab root. If it is missing, GetComponent returns null
        // and the next assignment throws after the instance is already in the canvas.
        PopupConfirm popup = _popupGO.GetComponent<PopupConfirm>();
        popup.title = title;
        popup.message = message;
        // Null defaults are stored as they are; nothing here substitutes an empty action.
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;

        // Returns the same GameObject held in _popupGO. The next Show call or HidePopup destroys
        // it, after which a caller's saved reference compares equal to null.
        return _popupGO;
    }

    //-------------------------------------------------------------------------
    public void ShowYesNo(string title, string message, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Same replace, instantiate, parent and assign order as ShowConfirm, with its own prefab
        // and component type. Nothing is returned, so callers reach this popup only through the
        // callbacks they pass.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupYesNo")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);


        PopupYesNo popup = _popupGO.GetComponent<PopupYesNo>();
        popup.title = title;
        popup.message = message;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowRetry(string title, string message, RectTransform rtParent = null)
    {
        // Takes no callbacks, so only the title and message are set on the retry popup and any
        // button behaviour comes from the prefab's own components.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupRetry")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);


        PopupRetry popup = _popupGO.GetComponent<PopupRetry>();
        popup.title = title;
        popup.message = message;
    }
    

    //-------------------------------------------------------------------------
    public void ShowTransferID(string title, string message, string transferID, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Besides title, message and both callbacks, the transfer ID string is passed to the popup
        // unchanged, with no validation of empty or null values.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupTransferID")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupTransferID popup = _popupGO.GetComponent<PopupTransferID>();
        popup.title = title;
        popup.message = message;
        popup.transferID = transferID;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowDailyLogin(RectTransform rtParent = null)
    {
        // Passes the popup no data and no callbacks. After parenting nothing is assigned, so
        // whatever this popup shows is not supplied by this method.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupDailyLogin")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }
    
    //-------------------------------------------------------------------------
    public void ShowSorting(Action<Popup, Button> onButtonClickCallback, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // The click callback has no default here, unlike most Show methods, so every caller names
        // one explicitly; a null argument is still stored unchecked.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupSorting")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupSorting popup = _popupGO.GetComponent<PopupSorting>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowFootballerDetail(FootballerData footballerData, int loadTabId = 0, bool showNoButton = false, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupFootballerDetail")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupFootballerDetail popup = _popupGO.GetComponent<PopupFootballerDetail>();
        // ActiveNoButton runs before beginTabId and footballerData are assigned, so inside that
        // call those fields still hold the fresh instance's defaults. When showNoButton is false
        // nothing is called and the prefab's default button state remains.
        if(showNoButton == true)
        {
            popup.ActiveNoButton();
        }
        // loadTabId defaults to 0 and is passed through without any range check, so an
        // out-of-range tab index reaches the popup as given.
        popup.beginTabId = loadTabId;
        popup.footballerData = footballerData;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowParts(FootballerData footballerData, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null, 
                          string onlyButtonName = "")
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupParts")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupParts popup = _popupGO.GetComponent<PopupParts>();
        popup.footballerData = footballerData;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        // onlyButtonName defaults to an empty string and is forwarded as is; this method attaches
        // no meaning to its value.
        popup.onlyButtonName = onlyButtonName;
    }

    //-------------------------------------------------------------------------
    public void showPopupSelectMenu(FootballerData footballerData, string pageName, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null, 
                          string onlyButtonName = "")
    {
        // Parameters match ShowParts plus a page name that drives the button labels. Only the
        // prefab, the component and the extra UpdateButtonText call differ.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupSelectMenu")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupSelectMenu popup = _popupGO.GetComponent<PopupSelectMenu>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        popup.footballerData = footballerData;
        // UpdateButtonText runs after footballerData is set but before onlyButtonName. During that
        // call footballerData holds the new value while onlyButtonName still holds the component's
        // default.
        popup.UpdateButtonText(pageName);
        popup.onlyButtonName = onlyButtonName;
    }

    //-------------------------------------------------------------------------
    public void ShowPopupEquipCoreDetail(FootballerData footballerData, CoreData coreData, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null, 
                          string onlyButtonName = "")
    {
        // Both footballerData and coreData are handed over without null checks, together with the
        // callbacks and the optional single-button name.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupEquipCoreDetail")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupEquipCoreDetail popup = _popupGO.GetComponent<PopupEquipCoreDetail>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        popup.footballerData = footballerData;
        popup.coreData = coreData;
        popup.onlyButtonName = onlyButtonName;
    }

    //-------------------------------------------------------------------------
    public void ShowLoginReward(RectTransform rtParent = null)
    {
        // Like the daily login popup, this one receives no data or callbacks; it only replaces the
        // current popup and attaches to the chosen canvas.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupLoginReward")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
    }

    //-------------------------------------------------------------------------
    public void ShowPopupSell(List<FootballerData> sellList, RectTransform rtParent = null, Action<Popup, Button> onHideAnimationCompletedCallback = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupSell")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupSell popup = _popupGO.GetComponent<PopupSell>();
        popup.sellList = sellList;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        
    }

    //-------------------------------------------------------------------------
    public void ShowGetPvpShopItem(PvpShopItemData pvpShopItemData, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            // Reuses the daily mission reward prefab to show a shop item. isClaimed is forced
            // true, and only pvpShopItemData is set, so dailyMissionData and achievementData keep
            // the fresh instance's defaults.
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupDailyMissionReward")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupDailyMissionReward popup = _popupGO.GetComponent<PopupDailyMissionReward>();

        // isClaimed is assigned before the data field, so any setter reacting to the data already
        // sees the claimed flag.
        popup.isClaimed = true;
        popup.pvpShopItemData = pvpShopItemData;
        
    }
    

    //-------------------------------------------------------------------------
    public void ShowDailyMissionReward(DailyMissionData dailyMissionData, Boolean isClaimed = false, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            // Second user of the shared reward prefab. Here only dailyMissionData is filled, and
            // no callbacks are wired.
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupDailyMissionReward")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupDailyMissionReward popup = _popupGO.GetComponent<PopupDailyMissionReward>();

        // isClaimed defaults to false, unlike the shop-item and achievement paths, which always
        // pass true. Within this class, this method is the only way to open the reward prefab
        // unclaimed.
        popup.isClaimed = isClaimed;
        popup.dailyMissionData = dailyMissionData;
        
    }

    //-------------------------------------------------------------------------
    public void ShowAchievementReward(AchievementData achievementData,RectTransform rtParent = null, Action<Popup, Button> onHideAnimationCompletedCallback = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            // Third user of the shared reward prefab. It fixes isClaimed to true and is the only
            // one of the three to wire a hide callback.
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupDailyMissionReward")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupDailyMissionReward popup = _popupGO.GetComponent<PopupDailyMissionReward>();

        popup.isClaimed = true;
        popup.achievementData = achievementData;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowPopupNews(RectTransform rtParent = null)
    {
        // News popup: no data or callbacks, only replacement and parenting.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupNews")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }
    

    //-------------------------------------------------------------------------
    public void ShowPopupBrisavioPayment(RectTransform rtParent = null)
    {
        // Payment popup opened with no data or callbacks; anything it needs is not passed by this
        // method.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupBrisavioPayment")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }
    
    //-------------------------------------------------------------------------
    public void ShowPopupFullInventory(RectTransform rtParent = null)
    {
        // Full-inventory notice, again with no data or callbacks passed in.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupFullInventory")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }
    
    //-------------------------------------------------------------------------
    public void ShowPopupLanguage(Action<Popup, Button> onButtonClickCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupLanguage")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupLanguage popup = _popupGO.GetComponent<PopupLanguage>();
        popup.btnClickCallback = onButtonClickCallback;
    }
    
    //-------------------------------------------------------------------------
    public void ShowPopupAddFriendDetail(JSONNode jsonNode, Action<Popup, Button> onButtonClickCallback = null, RectTransform rtParent = null)
    {
        // Both ShowPopupAddFriendDetail overloads open the same friend-detail prefab and differ
        // only in what they pass to SetFriendData: this one a parsed JSON node, the other a
        // FriendData object.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupFriendDetail")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupFriendDetail popup = _popupGO.GetComponent<PopupFriendDetail>();
        popup.btnClickCallback = onButtonClickCallback;
        // SetFriendData runs after the click callback is assigned, so the callback is already
        // present while the popup applies the data.
        popup.SetFriendData(jsonNode);
    }

    //-------------------------------------------------------------------------
    public void ShowPopupAddFriendDetail(FriendData friendData, Action<Popup, Button> onButtonClickCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupFriendDetail")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupFriendDetail popup = _popupGO.GetComponent<PopupFriendDetail>();
        popup.btnClickCallback = onButtonClickCallback;
        // Same prefab and order as the JSON overload, but SetFriendData receives a FriendData
        // instance instead.
        popup.SetFriendData(friendData);
    }

    //-------------------------------------------------------------------------
    public void ShowPopupSendFriendGift(Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Wires both callbacks and no data; the gift popup receives nothing else from this method.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupSendFriendGift")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupSendFriendGift popup = _popupGO.GetComponent<PopupSendFriendGift>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }
    //-------------------------------------------------------------------------
    public void ShowPopupReplaceCore(FootballerData footballerData, CoreData coreData, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupReplaceCore")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupReplaceCore popup = _popupGO.GetComponent<PopupReplaceCore>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        // coreData is assigned before footballerData, the reverse of ShowPopupEquipCoreDetail, so
        // setter logic that reads the other field sees different states in the two popups.
        popup.coreData = coreData;
        popup.footballerData = footballerData;
    }
    //-------------------------------------------------------------------------
    public void ShowPvpPrize(RectTransform rtParent = null)
    {
        // Prize popup with no data or callbacks.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupPvpPrize")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }

    //-------------------------------------------------------------------------
    public void ShowPopupEventUnlockKeyMenu(EventQuestListItem eventQuestItem, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupUnlockEventMission")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupUnlockEventMission popup = _popupGO.GetComponent<PopupUnlockEventMission>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        // The quest item is assigned last, after both callbacks, and is not checked for null.
        popup.eventQuestItem = eventQuestItem;
    }
    //-------------------------------------------------------------------------
    public void ShowPopupPauseMenu(List<int> listReward, List<HardQuestMissionData.ConditionData> listConditionData, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupPauseMenu")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupPauseMenu popup = _popupGO.GetComponent<PopupPauseMenu>();
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;

        // Conditions are assigned before rewards. Both lists are forwarded as given, so null or
        // empty lists reach the popup unchanged.
        popup.listConditionData = listConditionData;
        popup.listReward = listReward;
    }
    //-------------------------------------------------------------------------
    public void ShowPvpEvent(RectTransform rtParent = null)
    {
        // Event popup with no data or callbacks, following the shared replace and parent steps.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupPvpEvent")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }

    //-------------------------------------------------------------------------
    public void ShowImageDisplay(string url, float popupContentHeight = 524f, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Two ShowImageDisplay overloads share this prefab. This one sets url and the other sets
        // image, so on the fresh instance the unused field keeps its default.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupImageDisplay")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupImageDisplay popup = _popupGO.GetComponent<PopupImageDisplay>();
        // Height is applied before the URL or image is set. When omitted it is 524, passed through
        // without any range check.
        popup.SetPopupHeight(popupContentHeight);
        popup.url = url;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    //-------------------------------------------------------------------------
    public void ShowImageDisplay(Texture2D image, float popupContentHeight = 524f, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupImageDisplay")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);

        PopupImageDisplay popup = _popupGO.GetComponent<PopupImageDisplay>();
        popup.SetPopupHeight(popupContentHeight);
        // The texture overload follows the same order: height first, then the image, then both
        // callbacks.
        popup.image = image;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
    }

    /// <summary>
    /// Redeem-code popup: no data or callbacks, only replacement and parenting under the canvas.
    /// </summary>
    public void ShowPopupRedeem(RectTransform rtParent = null)
    {
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupRedeemCode")) as GameObject;
        }

        if (rtParent == null)
        {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
    }

    //-------------------------------------------------------------------------
    public PopupLinkAccount ShowLinkAccount(string pageName, Action<Popup, int, string> resultCallback, Action<Popup, Button> onButtonClickCallback = null, Action<Popup, Button> onHideAnimationCompletedCallback = null, RectTransform rtParent = null)
    {
        // Returns the PopupLinkAccount component instead of the GameObject. Besides the usual
        // button callbacks, it takes a resultCallback that receives the popup, an int and a
        // string.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }
        
        if (_popupGO == null)
        {
            _popupGO = Instantiate(Resources.Load("Prefab/Popup/PopupLinkAccount")) as GameObject;
        }

        if (rtParent == null) {
            rtParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
        _popupGO.GetComponent<RectTransform>().SetParent(rtParent, false);
        
        
        PopupLinkAccount popup = _popupGO.GetComponent<PopupLinkAccount>();
        popup.currPageName = pageName;
        popup.resultCallback = resultCallback;
        popup.btnClickCallback = onButtonClickCallback;
        popup.hideAnimationCompletedCallback = onHideAnimationCompletedCallback;
        
        // The returned component lives on _popupGO, so the next Show call or HidePopup destroys it
        // along with the popup.
        return popup;
    }

    //-------------------------------------------------------------------------
    public void HidePopup(Boolean hideLoading = true) {
        // Destroys the current popup directly instead of asking it to close. When no popup is open
        // this part does nothing.
        if (_popupGO != null)
        {
            GameObject.Destroy(_popupGO);
            _popupGO = null;
        }

        // hideLoading defaults to true, so a plain HidePopup() also removes the loading overlay;
        // pass false to close the popup while keeping the overlay up.
        if (hideLoading)
        {
            HideLoadingPopup();
        }
    }

    //-------------------------------------------------------------------------
    public void HideLoadingPopup() {
        // The null check makes repeated calls do nothing. Nulling the field right after Destroy
        // makes isShowLoading false at once, even though destruction completes at frame end, and
        // the next ShowLoading builds a new overlay.
        if (_popupLoading != null)
        {

            GameObject.Destroy(_popupLoading);
            _popupLoading = null;
        }
    }
}
