/*
 * Runs the main friends screen: a title with the friend count and a column of buttons. The buttons
 * open the friend list, request confirmation and add-friend sub pages, and one starts a Facebook
 * share invite. Friend lists are cached in Awake and reloaded whenever a sub page finishes sliding
 * out, then the notice badge and count are refreshed and the buttons slide back in. Opening a sub
 * page first slides the title up and the buttons left. The invite flow chains Facebook
 * initialization, login and feed share through event handlers that each unsubscribe after firing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;

public class FriendPage : Page
{
    RectTransform _rtTitle;
    List<Button> _buttons;
    List<FriendData> _listFriend;
    List<FriendData> _listFriendRequest;

    // 有新朋友邀請的數量提示
    GameObject _imageNotice;
    Text _textNotice;
    // 好友人數的數量提示
    Text _textFriendCount;

    bool tempUrl;

    protected override void Awake()
    {
        base.Awake();
        _rtTitle = transform.Find("Title").GetComponent<RectTransform>();
        _textFriendCount = _rtTitle.Find("TextSubTitle/TextFriendCount").GetComponent<Text>();
        _buttons = new List<Button>(transform.Find("VerticalLayout").GetComponentsInChildren<Button>());
        // The list page gets accepted friends, while the confirm page gets entries in either
        // REQUEST or WAIT_FOR_REPLY status.
        _listFriend = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.ACCEPT);
        _listFriendRequest = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.REQUEST, FriendData.FD_STATUS.WAIT_FOR_REPLY);

        _textNotice = transform.Find("VerticalLayout/ButtonConfirm/ImageNotice/TextNotice").GetComponent<Text>();
        _imageNotice = transform.Find("VerticalLayout/ButtonConfirm/ImageNotice").gameObject;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        UpdateContent();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void PageInForSubPage (float duration = 0.5f, float delay = 0.0f) 
    {
        // Input is turned back on here and off in PageOutForSubPage, so a hidden page cannot take
        // clicks.
        _canvasGroup.blocksRaycasts = true;
        // The title rests at y 252 when shown and y 400 when hidden.
        _rtTitle.DOLocalMoveY (252, duration);
        float delayTime = 0;
        foreach (Button b in _buttons) 
        {
            RectTransform rt = b.GetComponent<RectTransform> ();
            // Each button moves for 0.3 s, started 0.2 s after the one before, so three buttons
            // start at 0, 0.2 and 0.4 s. A duration of zero makes every move instant.
            rt.DOLocalMoveX (0, (duration == 0) ? 0 : 0.3f).SetDelay (delayTime);
            delayTime += 0.2f;
        }
    }

    public override void PageOutForSubPage (float duration = 0.5f, float delay = 0.0f) 
    {
        _canvasGroup.blocksRaycasts = false;
        _rtTitle.DOLocalMoveY (400, duration);
        float delayTime = 0;
        foreach (Button b in _buttons) 
        {
            RectTransform rt = b.GetComponent<RectTransform> ();
            if (duration == 0) {
                // With zero duration the button is placed off-screen at once, without waiting for
                // the tween to run.
                rt.anchoredPosition = new Vector2(-_canvasScaler.referenceResolution.x, rt.anchoredPosition.y);
            }
            rt.DOLocalMoveX (-_canvasScaler.referenceResolution.x, (duration == 0) ? 0 : 0.3f).SetDelay (delayTime);
            delayTime += 0.2f;
        }
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);
        switch (button.name)
        {
            case "ButtonList":
                OnListBtnClicked();
                break;
            case "ButtonConfirm":
                OnConfirmBtnClicked();
                break;
            case "ButtonAdd":
                OnAddBtnClicked();
                break;
            case "ButtonInvite":
                OnInviteBtnClick();
                break;
            default:
                break;
        }
    }

    public void OnListBtnClicked()
    {
        PageOutForSubPage(0.5f, 0);
        // The cast throws if the prefab's page is not a ListFriendPage; the list is handed over
        // only after AddSubPage returns.
        ListFriendPage listFriendPage = (ListFriendPage)AddSubPage("Prefab/Friend/ListFriend/ListFriendPage", 0.5f, 0.7f);
        listFriendPage.listFriendData = _listFriend;
    }

    public void OnConfirmBtnClicked()
    {
        // With no pending entries a message is shown instead of opening the sub page.
        if (_listFriendRequest != null && _listFriendRequest.Count > 0) 
        {
            PageOutForSubPage(0.5f, 0);
            ConfirmFriendPage confirmFriendPage = (ConfirmFriendPage)AddSubPage("Prefab/Friend/ConfirmFriend/ConfirmFriendPage", 0.5f, 0.7f);
            confirmFriendPage.listFriendData = _listFriendRequest;
        }
        else 
        {
            PopupManager.Instance.ShowConfirm(K_Localization.Get("noFriendRequest"), null, null);
        }
    }

    public void OnAddBtnClicked()
    {
        PageOutForSubPage(0.5f, 0);
        AddSubPage("Prefab/Friend/AddFriend/AddFriendPage", 0.5f, 0.7f);
    }

    public void OnInviteBtnClick()
    {
        PopupManager.Instance.ShowYesNo(K_Localization.Get("lbInviteFriendRequest"), string.Empty, null, OnRequestSharePostPopupHide, null);
    }

    private void OnRequestSharePostPopupHide(Popup popup, Button button) {
        // Any button other than ButtonYes ends the flow.
        if (button.name == "ButtonYes") {
            if (Debug.isDebugBuild) {
                Debug.Log("#### DebugTestLog: FriendPage OnRequestSharePostPopupHide");
            }
            // There are three paths. If the SDK is not initialized, it is initialized and the flow
            // goes on in OnFbManagerInitCallback. If the user is logged in, the post is shared
            // now. Otherwise the user logs in and the flow goes on in OnFbLoginCallback.
            if (!FacebookManager.Instance.IsInitialized) {
                // One handler serves both success and failure; it tells them apart by checking
                // IsInitialized.
                FacebookManager.Instance.onInitSuccess += OnFbManagerInitCallback;
                FacebookManager.Instance.onInitFailed += OnFbManagerInitCallback;

                FacebookManager.Instance.Init();
            }
            else if (FacebookManager.Instance.IsLoggedIn)
            {
                FbFeedShare();
            }
            else {
                FacebookManager.Instance.onLoginCallback += OnFbLoginCallback;
                FacebookManager.Instance.LogInWithReadPermissions();
            }
        }
    }

    private void FbFeedShare() {
        FacebookManager fbManager = FacebookManager.Instance;
        // The {0} in the localized message is filled with the user's ID.
        string shareMsg = string.Format(K_Localization.Get("lbInviteFriendMsg"), GameData.Instance.userData.userID.ToString());
        fbManager.FeedShare(
            string.Empty,
            new System.Uri(GameData.Instance.facebookShareUrl),
            string.Empty,
            string.Empty,
            shareMsg,
            null,
            string.Empty,
            FbFeedShareCallback
        );
    }

    private void FbFeedShareCallback(IShareResult result) {
        // A cancelled share shows nothing.
        if (result.Cancelled) {
        }
        // Error handling
        else if (!string.IsNullOrEmpty(result.Error)) {
            // Debug builds append the raw error text to the message.
            if (Debug.isDebugBuild) {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg") + ": " + result.Error, null);
            }
            else {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg"), null);
            }
        }
        else {
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostSuccess"), string.Empty, null);
        }
    }

    private void OnFbManagerInitCallback() {
        // Both events are removed because only one of them fires, and a later Init would otherwise
        // run this again.
        FacebookManager.Instance.onInitSuccess -= OnFbManagerInitCallback;
        FacebookManager.Instance.onInitFailed -= OnFbManagerInitCallback;

        if(FacebookManager.Instance.IsInitialized) 
        {
            if (FacebookManager.Instance.IsLoggedIn)
            {
                FbFeedShare();
            }
            else
            {
                FacebookManager.Instance.onLoginCallback += OnFbLoginCallback;
                FacebookManager.Instance.LogInWithReadPermissions();
            }
        }
        else
        {
            // Init failed, so any loading popup is closed and a failure message is shown.
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), "Can not connect to Facebook", null);
        }
    }

    private void OnFbLoginCallback(ILoginResult result)
    {
        // Removed first so that a later login elsewhere does not trigger a share.
        FacebookManager.Instance.onLoginCallback -= OnFbLoginCallback;
        if (result.Cancelled) 
        {
            PopupManager.Instance.HideLoadingPopup();
        }
        // Error handling
        else if (!string.IsNullOrEmpty(result.Error)) 
        {
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook:\n" + result.Error), null);
        }
        else if (FacebookManager.Instance.IsLoggedIn) 
        {
            FbFeedShare();
        }
        else 
        {
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook"), null);
        }
    }

    public override void OnSubPageOutAniFinished(SubPage subPage)
    {
        // Both lists are reloaded from userData rather than reused, so changes made in the sub
        // page reach the next sub page opened.
        _listFriend = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.ACCEPT);
        _listFriendRequest = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.REQUEST, FriendData.FD_STATUS.WAIT_FOR_REPLY);
        UpdateContent();
        PageInForSubPage(0.5f, 0);

    }

    public void UpdateContent() 
    {

        // 如果有新朋友邀請, 就顯示提示和數量
        List<FriendData> requestFriendData = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.REQUEST);
        // The badge counts only REQUEST entries, while the confirm page also lists WAIT_FOR_REPLY
        // ones.
        if (requestFriendData.Count > 0) 
        {
            _imageNotice.SetActive(true);
            _textNotice.text = requestFriendData.Count.ToString();
        }
        else 
        {
            _imageNotice.SetActive(false);
        }


        // 更新好友人數
        int currentFriendCount = GameData.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.ACCEPT).Count;
        int maxFriendCount = GameData.Instance.userData.friendSize;
        // For example, 12 accepted friends with a limit of 50 shows "(12/50)".
        _textFriendCount.text = string.Format("({0}/{1})", currentFriendCount, maxFriendCount);
    }
}
