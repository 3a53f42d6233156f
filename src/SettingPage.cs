/*
 * Runs the settings screen: it loads three on/off choices from PlayerPrefs, shows each as a pair
 * of toggles, and writes any change straight back. The same page links the account to Facebook in
 * steps: initialize, then log in, then ask the server whether that Facebook user is already
 * linked, and then update the token, asking before it overwrites an existing link. It also shows a
 * transfer-ID popup, changes the language through the user-edit API and then re-localizes the UI,
 * and plays a rewarded video. During the video it shares _canvasGroup.interactable and
 * _mainTitle.disablePauseUpdateUser with the ad callbacks, which reset them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Facebook.Unity;
using SimpleJSON;

public class SettingPage : Page
{
    private Toggle _toggleSoundEffectOff;
    private Toggle _toggleSoundEffectOn;
    private Toggle _toggleBGMOff;
    private Toggle _toggleBGMOn;
    private Toggle _toggleNotificationOff;
    private Toggle _toggleNotificationOn;
    private RectTransform _rtSettingTitle;
    private Button _btnTransfer;

    public FacebookManager fbManager;

    /// <summary>
    /// Each value is 0 for off or 1 for on, and 1 is the default. UpdateContent compares against
    /// exactly 0 and 1, so any other stored value would leave both toggles of its pair off.
    /// </summary>
    private int _soundeffectOn = 1;
    private int _bgmOn = 1;
    private int _notificationOn = 1;

    private VideoAdvertisement _videoAds;
    private Button _btnVideoAds;
    /// <summary>
    /// Holds the language name sent with the most recent language-change request.
    /// </summary>
    private string tempString = string.Empty;

    private MainTitle _mainTitle;

	/// <summary>
	/// Every child is looked up by its hierarchy path, so renaming or moving one in the prefab
	/// makes Find return null and GetComponent throw here.
	/// </summary>
	protected override void Awake()
    {
        base.Awake();

        fbManager = Singleton<FacebookManager>.Instance;

        _toggleSoundEffectOff = transform.Find("VerticalLayout/ToggleGroupSoundEffect/ToggleOffSoundEffect").GetComponent<Toggle>();
        _toggleSoundEffectOn = transform.Find("VerticalLayout/ToggleGroupSoundEffect/ToggleOnSoundEffect").GetComponent<Toggle>();
        _toggleBGMOff = transform.Find("VerticalLayout/ToggleGroupBGM/ToggleOffBGM").GetComponent<Toggle>();
        _toggleBGMOn = transform.Find("VerticalLayout/ToggleGroupBGM/ToggleOnBGM").GetComponent<Toggle>();
        _toggleNotificationOff = transform.Find("VerticalLayout/ToggleGroupNotification/ToggleOffNotification").GetComponent<Toggle>();
        _toggleNotificationOn = transform.Find("VerticalLayout/ToggleGroupNotification/ToggleOnNotification").GetComponent<Toggle>();
        _rtSettingTitle = transform.Find("Title").GetComponent<RectTransform>();
        _btnTransfer = transform.Find("VerticalLayout/ButtonTransfer").GetComponent<Button>();
        _btnVideoAds = transform.Find("VerticalLayout/ButtonVideoReward").GetComponent<Button>();

        // Looked up by name across the whole scene, not under this page, so a GameObject named
        // "MainTitle" carrying MainTitle must exist when Awake runs.
        _mainTitle = GameObject.Find("MainTitle").GetComponent<MainTitle>();
    }

	protected override void Start()
    {
        base.Start();

        // Only the fields and toggles are set from these keys here; SoundManager volumes are
        // changed only by the toggle handlers below.
        _soundeffectOn = PlayerPrefs.GetInt("setting_sound_effect_on", 1);
        _bgmOn = PlayerPrefs.GetInt("setting_bgm_on", 1);
        _notificationOn = PlayerPrefs.GetInt("setting_notification_on", 1);

        // The ad object takes the user ID and the debug-build flag. Its end callback is attached
        // before any video can be shown from OnBtnClicked.
        _videoAds = new VideoAdvertisement(Singleton<GameData>.Instance.userData.userID.ToString(), Debug.isDebugBuild);
        _videoAds.onShowVideoCallback += OnShowVideoEnd;

        UpdateContent();
	}

	protected override void Update ()
    {
        base.Update();
	}

    public override void PageInForSubPage(float duration = 0.5F, float delay = 0)
    {
        // The base call always uses 0.5 s and no delay, while the title's parent tween below uses
        // the passed duration and delay.
        base.PageInForSubPage(0.5F, 0);
        _rtSettingTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay);
    }

    public override void PageOutForSubPage(float duration = 0.5F, float delay = 0)
    {
        base.PageOutForSubPage(0.5F, 0);
        // Slides the title's parent left by the full reference width, off screen. PageInForSubPage
        // moves it back to x = 0.
        _rtSettingTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    /// <summary>
    /// Returning from a sub-page (edit profile or footballer guide) slides this page back in.
    /// </summary>
    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        PageInForSubPage(0.5F, 0);
    }

    private void UpdateContent()
    {
        _toggleSoundEffectOff.isOn = _soundeffectOn == 0;
        _toggleSoundEffectOn.isOn = _soundeffectOn == 1;
        _toggleBGMOff.isOn = _bgmOn == 0;
        _toggleBGMOn.isOn = _bgmOn == 1;
        _toggleNotificationOff.isOn = _notificationOn == 0;
        _toggleNotificationOn.isOn = _notificationOn == 1;

        // The transfer (Facebook link) button is visible only while the stored user token is
        // empty.
        _btnTransfer.gameObject.SetActive(Singleton<GameData>.Instance.userData.userToken == string.Empty);
    }

    public void OnSoundEffectOffBtnClicked(bool isSelect)
    {
        // Each toggle handler acts only when its value is true, so the partner toggle being
        // switched off in the same pair does nothing and nothing is saved twice.
        if (isSelect)
        {
            _soundeffectOn = 0;
            Singleton<SoundManager>.Instance.soundVolume = 0;

            PlayerPrefs.SetInt("setting_sound_effect_on", 0);
            // Save writes the key to disk now, so the choice survives the app being killed.
            PlayerPrefs.Save();
        }
    }

    public void OnSoundEffectOnBtnClicked(bool isSelect)
    {
        if (isSelect)
        {
            _soundeffectOn = 1;
            Singleton<SoundManager>.Instance.soundVolume = 1;

            PlayerPrefs.SetInt("setting_sound_effect_on", 1);
            PlayerPrefs.Save();

            // The click sound plays after the volume is set back to 1, so it can be heard; the
            // sound-off handler plays none.
            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public void OnBGMOffBtnClicked(bool isSelect)
    {
        if (isSelect)
        {
            _bgmOn = 0;
            Singleton<SoundManager>.Instance.bgmVolume = 0;

            PlayerPrefs.SetInt("setting_bgm_on", 0);
            PlayerPrefs.Save();

            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public void OnBGMOnBtnClicked(bool isSelect)
    {
        if (isSelect)
        {
            _bgmOn = 1;
            Singleton<SoundManager>.Instance.bgmVolume = 1;

            PlayerPrefs.SetInt("setting_bgm_on", 1);
            PlayerPrefs.Save();

            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public void OnNotificationOffBtnClicked(bool isSelect)
    {
        if (isSelect)
        {
            // The notification choice is only stored here; nothing on this page acts on it.
            _notificationOn = 0;

            PlayerPrefs.SetInt("setting_notification_on", 0);
            PlayerPrefs.Save();

            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public void OnNotificationOnBtnClicked(bool isSelect)
    {
        if (isSelect)
        {
            _notificationOn = 1;

            PlayerPrefs.SetInt("setting_notification_on", 1);
            PlayerPrefs.Save();

            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);

        // Buttons are told apart by their GameObject names, so these strings must match the names
        // in the prefab.
        if (button.name == "ButtonTransfer")
        {
            FacebookButtonClicked();
        }
        else if (button.name == "ButtonTransferID")
        {
            // The id is shown as the message, to be typed on the retrieve page of another device.
            Singleton<PopupManager>.Instance.ShowTransferID(K_Localization.Get("lbTransferIDTitle"), Singleton<GameData>.Instance.userData.transferId, Singleton<GameData>.Instance.userData.transferId, PopupTransferIDCallback);
        }
        else if (button.name == "ButtonEdit")
        {
            PageOutForSubPage(0.5F, 0);
            AddSubPage("Prefab/Setting/EditProfilePage", 0.5F, 0);
        }
        else if (button.name == "ButtonLanguage")
        {
            Singleton<PopupManager>.Instance.ShowPopupLanguage(PopupLanguageCallback);
        }
        else if (button.name == "ButtonFootballerGuide")
        {
            PageOutForSubPage(0.5F, 0);
            AddSubPage("Prefab/Setting/FootballerGuidePage", 0.5F, 0);
        }
        else if (button.name == "ButtonVideoReward")
        {
            // The same placement name, "rewardedVideo", is used to check readiness and to show the
            // video.
            if (_videoAds.IsVideoReady("rewardedVideo"))
            {
                // Blocks all input on this page until OnShowVideoEnd turns it back on.
                _canvasGroup.interactable = false;
                // This flag is cleared in OnUpdateUnityAdsCallback after a "success" result has
                // reached the server, or in OnShowVideoEnd for any other result.
                _mainTitle.disablePauseUpdateUser = true;

                _videoAds.ShowVideoAds("rewardedVideo");
            }
            else
            {
                Singleton<PopupManager>.Instance.ShowConfirm("Video Not Ready", "The video is not ready to watch.\nPlease try again later.", null);
            }
        }
    }

    #region Facebook Link Account

    /// <summary>
    /// Moves one step at a time and is called again from the init callback, so a single click can
    /// go through init, then login, then CheckAccount.
    /// </summary>
    private void FacebookButtonClicked()
    {
        if (!fbManager.IsInitialized)
        {
            // One handler listens for both success and failure and checks IsInitialized itself.
            fbManager.onInitSuccess += OnFbManagerInitCallback;
            fbManager.onInitFailed += OnFbManagerInitCallback;
            fbManager.Init();
        }
        else if (!fbManager.IsLoggedIn)
        {
            fbManager.onLoginCallback += OnFbLoginCallback;
            fbManager.LogInWithReadPermissions();
        }
        else
        {
            CheckAccount();
        }
    }

    private void OnFbManagerInitCallback()
    {
        // Both subscriptions are removed first, so later clicks don't stack up duplicate handlers.
        fbManager.onInitSuccess -= OnFbManagerInitCallback;
        fbManager.onInitFailed -= OnFbManagerInitCallback;

        if (fbManager.IsInitialized)
        {
            // After a successful init this call reaches the login branch, or CheckAccount if a
            // session already exists.
            FacebookButtonClicked();
        }
        else
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), "Can not connect to Facebook");
        }
    }

    private void OnFbLoginCallback(ILoginResult result)
    {
        fbManager.onLoginCallback -= OnFbLoginCallback;

        // A cancelled login closes the loading popup without showing an error.
        if (result.Cancelled)
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook:\n" + result.Error));
        }
        else
        {
            if (fbManager.IsLoggedIn)
            {
                CheckAccount();
            }
            else
            {
                Singleton<PopupManager>.Instance.HideLoadingPopup();
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook"));
            }
        }
    }

    private void CheckAccount()
    {
        AccessToken accessToken = AccessToken.CurrentAccessToken;

        if (accessToken == null)
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook"));
        }
        else
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The Facebook user ID is sent as the token with type "1". Only the update calls below
            // also send the access-token string.
            param.Add("user_token", accessToken.UserId);
            param.Add("user_token_type", "1");

            Singleton<Request>.Instance.CallAPI(Request.API_CHECK_USER_TOKEN, param, CheckAccountCallback);
        }
    }

    private void CheckAccountCallback(JSONNode jsonNode)
    {
        Singleton<PopupManager>.Instance.HideLoadingPopup();

        // When error_code is not zero, nothing happens beyond closing the loading popup.
        int errorCode = jsonNode["error_code"].AsInt;
        if (errorCode == 0)
        {
            // A result of 0 means the Facebook user isn't linked yet, so the token is updated at
            // once. Any other value asks the player before overwriting.
            int isLinkedAccount = jsonNode["data"]["result"].AsInt;

            if (isLinkedAccount == 0)
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("user_token", accessToken.UserId);
                param.Add("user_token_type", "1");
                param.Add("user_access_token", accessToken.TokenString);

                Singleton<Request>.Instance.CallAPI(Request.API_UPDATE_USER_TOKEN, param, OnUpdateUserTokenCallback);
            }
            else
            {
                Singleton<PopupManager>.Instance.ShowYesNo("Link Account", "This Facebook already linked account. Do you want to overwrite?", PopupOverWriteAccountCallback);
            }
        }
    }

    private void PopupOverWriteAccountCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonYes")
        {
            // The current access token is read again here, so it must still exist when the player
            // answers the popup.
            AccessToken accessToken = AccessToken.CurrentAccessToken;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("user_token", accessToken.UserId);
            param.Add("user_token_type", "1");
            param.Add("user_access_token", accessToken.TokenString);

            Singleton<Request>.Instance.CallAPI(Request.API_UPDATE_USER_TOKEN, param, OnUpdateUserTokenCallback);;
        }
        else
        {
            // Declining logs out of Facebook, so the next click starts again at login.
            fbManager.Logout();
        }
    }

    private void OnUpdateUserTokenCallback(JSONNode jsonNode)
    {
        Debug.Log("Request API_UPDATE_USER_TOKEN Callback");

        int errorCode = jsonNode["error_code"].AsInt;
        if (errorCode == 0)
        {
            // The button is hidden at once. UpdateContent runs again when the login call returns,
            // with that call's error popup turned off.
            _btnTransfer.gameObject.SetActive(false);

            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLinkAccountSuccess"), null);

            Singleton<Request>.Instance.CallAPI(Request.API_USER_LOGIN, null, 
            (node)=>
            {
                UpdateContent();
            },
            showErrorPopup: false);
        }
        else
        {
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLinkAccountFailTitle"), K_Localization.Get("lbLinkAccountFailMsg"));
        }
    }

    private void PopupTransferIDCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonCopy")
        {
            // The popup is cast to PopupTransferID to read its transferID field.
            Util.CopyToClipboard(((PopupTransferID)popup).transferID);
        }

        // Forces a layout pass so the canvas reflects changes this frame.
        Canvas.ForceUpdateCanvases();
    }

    private void PopupLanguageCallback(Popup popup, Button button)
    {

        // Button names contain a language name. For example, if K_Localization.language is
        // "Vietnam" and "ButtonVietnam" is pressed, no request is sent.
        if(!button.name.Contains(K_Localization.language))
        {
            
            switch (button.name)
            {
                case "ButtonChinese": tempString = "Chinese"; break;
                case "ButtonVietnam": tempString = "Vietnam"; break;
                // Any button other than Chinese or Vietnam, including English, sends "English".
                default: tempString = "English"; break;
            }
            
            // The edit call resends the current name, emblem, shirt and shirt color unchanged,
            // along with the new language.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("user_name", Singleton<GameData>.Instance.userData.name);
            param.Add("emblem_id", Singleton<GameData>.Instance.userData.teamIconData.id.ToString());
            param.Add("shirt_id", Singleton<GameData>.Instance.userData.shirtID.ToString());
            param.Add("shirt_color", Singleton<GameData>.Instance.userData.shirtColorID.ToString());
            param.Add("language", tempString);

            Singleton<Request>.Instance.CallAPI(Request.API_USER_EDIT, param, OnChangeLanguageCallback);
        }

    }

    private void OnChangeLanguageCallback(JSONNode jsonNode)
    {
        int errorCode = jsonNode["error_code"].AsInt;

        if (errorCode == 0)
        {
            // FindObjectsOfType returns only active objects, so inactive localized labels aren't
            // refreshed here.
            UILocalizePlus[] allInstance = FindObjectsOfType<UILocalizePlus>();
            foreach (var item in allInstance)
            {
                item.OnLocalize();
            }
            Canvas.ForceUpdateCanvases();
        }
    }


    #endregion






    /// <summary>
    /// Unity Ads Part
    /// </summary>
    private void OnShowVideoEnd(string result)
    {
        // "success" goes on to the server and "skipped" shows a popup. Any other result only
        // restores the page state below.
        switch (result)
        {
            case "success":
                Singleton<Request>.Instance.CallAPI(Request.API_UPDATE_UNITY_ADS, null, OnUpdateUnityAdsCallback);
                break;

            case "skipped":
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbBtnWatchVideo"), "Skipped", null);
                break;
        }

        // After a success the pause flag stays set until OnUpdateUnityAdsCallback clears it, once
        // the server has answered.
        if (result != "success")
        {
            _mainTitle.disablePauseUpdateUser = false;
        }
        _canvasGroup.interactable = true;
        UpdateContent();
    }

    private void OnUpdateUnityAdsCallback(JSONNode jsonNode)
    {
        // Cleared before the error check, so pausing works again whatever the server replies.
        _mainTitle.disablePauseUpdateUser = false;

        int errorCode = jsonNode["error_code"].AsInt;

        if (errorCode == 0)
        {
            // The success popup appears only when data.result is the string "success"; any other
            // reply shows nothing.
            if (jsonNode["data"]["result"] == "success")
            {
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbBtnWatchVideo"), "Success", null);
            }
        }
    }
}
