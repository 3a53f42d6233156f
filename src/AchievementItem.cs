/*
 * Displays one achievement row and handles claiming its reward. Assigning achievementData redraws
 * the row through UpdateContent, which chooses the background, the reward icon and either the
 * progress counter or the completed badge from isCompleted and the progress/amount pair. GetReward
 * posts the achievement id to the server. On a zero error code, it logs each reward for analytics,
 * raises onGetReward and shows the reward popup. Closing that popup may offer a share prompt,
 * which shares at once or after a login. Awake must run before data is assigned, because
 * UpdateContent uses the child references it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System;
using Facebook.Unity;

public class AchievementItem : MonoBehaviour
{
    /// <summary>
    /// Read but never written in this class; when true, the row shows the claimed badge whatever
    /// the progress values are. Set it before assigning achievementData, or call UpdateContent
    /// again afterwards.
    /// </summary>
    public bool isCompleted;
    public Sprite normalBgSprite;
    public Sprite disableBgSprite;
    Image _spriteBg;
    Text _textTitle;
    Text _textDesc;
    GameObject _currProgressObj;
    GameObject _getRewardBtnObj;
    GameObject _incompleteObj;
    Text _textProgress;
    Image _imageRewardIcon;
    Text _textRewardAmount;
    public Sprite completeIconSprite;
    public Sprite completeIconSpriteZh;
    public Image _completeIcon;
    AchievementData _achievementData;

    /// <summary>
    /// Raised with this item only after the server confirms the claim with error_code 0, and before
    /// the reward popup opens.
    /// </summary>
    public System.Action<AchievementItem> onGetReward;

    public AchievementData achievementData
    {
        get
        {
            return _achievementData;
        }
        set
        {
            _achievementData = value;
            // Every assignment redraws, even when the same object is assigned again. A null value
            // is stored, but the old display stays because UpdateContent returns early.
            UpdateContent();
        }
    }

    void Awake()
    {
        // Children are looked up by path once. A missing child makes this method throw, and
        // UpdateContent depends on every reference being set here.
        _spriteBg = GetComponent<Image>();
        _textTitle = transform.Find("TextTitle").GetComponent<Text>();
        _textDesc = transform.Find("Text\u0010Desc").GetComponent<Text>();
        _currProgressObj = transform.Find("CurrProgress").gameObject;
        _getRewardBtnObj = transform.Find("CurrProgress/GetButton").gameObject;
        _incompleteObj = transform.Find("CurrProgress/Incomplete").gameObject;
        _textProgress = transform.Find("CurrProgress/TextProgress").GetComponent<Text>();
        _imageRewardIcon = transform.Find("Reward/ImageIcon").GetComponent<Image>();
        _textRewardAmount = transform.Find("Reward/Text").GetComponent<Text>();
    }

    public void UpdateContent()
    {
        if (_achievementData == null)
        {
            return;
        }

        _textTitle.text = AchievementData.languageData.GetText(_achievementData.titleKey, K_Localization.language);
        // The localized description is a format pattern whose {0} takes the target amount; for
        // example, a pattern "Win {0} matches" with amount 5 gives "Win 5 matches".
        _textDesc.text = string.Format(AchievementData.languageData.GetText(_achievementData.descKey, K_Localization.language), _achievementData.amount);
        // Only the first reward is shown. With an empty list, the icon and amount keep whatever
        // they showed before.
        if (_achievementData.listReward.Count > 0)
        {
            _imageRewardIcon.sprite = _achievementData.listReward[0].GetSprite(true);
            _textRewardAmount.text = "X " + _achievementData.listReward[0].amount;
        }

        if (isCompleted)
        {
            _spriteBg.sprite = disableBgSprite;
            // Only the exact language name "Chinese" selects the alternative badge. SetNativeSize
            // then resizes the image to whichever sprite was chosen.
            if (K_Localization.language == "Chinese")
            {
                _completeIcon.sprite = completeIconSpriteZh;
            }
            else
            {
                _completeIcon.sprite = completeIconSprite;
            }
            _completeIcon.SetNativeSize();
            _currProgressObj.SetActive(false);
            _completeIcon.gameObject.SetActive(true);
        }
        else
        {
            _currProgressObj.SetActive(true);
            // A reward can be claimed once progress reaches the amount. Progress 3 of 5 shows the
            // dimmed background and the incomplete marker; progress 5 or more shows the normal
            // background and the get button.
            if (_achievementData.progress < _achievementData.amount)
            {
                _spriteBg.sprite = disableBgSprite;
                _getRewardBtnObj.SetActive(false);
                _incompleteObj.SetActive(true);
            }
            else
            {
                _spriteBg.sprite = normalBgSprite;
                _getRewardBtnObj.SetActive(true);
                _incompleteObj.SetActive(false);
            }
            // The text is not clamped, so progress 7 of amount 5 reads "7/5".
            _textProgress.text = _achievementData.progress + "/" + _achievementData.amount;
            _completeIcon.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Does nothing without data. The reward is only requested here, not granted locally; the
    /// outcome arrives in OnGetAchievementReward.
    /// </summary>
    public void GetReward()
    {
        if (_achievementData != null)
        {
            var postData = new Dictionary<string, string>();
            postData.Add("achievement_id", _achievementData.id.ToString());
            Request.Instance.CallAPI(Request.API_ACHIEVEMENT_REWARD, postData, OnGetAchievementReward);
        }
    }

    void OnGetAchievementReward(JSONNode jsonNode)
    {
        // A null response or any nonzero error code ends silently, with no callback and no popup.
        if (jsonNode != null && jsonNode["error_code"].AsInt == 0)
        {
            foreach (RewardData reward in _achievementData.listReward)
            {
                AnalyticsData_Resource.ResourceUpdate("Achievement",
                    AnalyticsData_ItemTypes.Server,
                    AnalyticsData_Resource.GetResourceType(reward),
                    reward.amount);
            }

            if (onGetReward != null)
            {
                onGetReward(this);
            }
            PopupManager.Instance.ShowAchievementReward(_achievementData, null, OnShowAchievementRewardPopupHide);
        }
    }

    void OnShowAchievementRewardPopupHide(Popup popup, Button button)
    {
        // Sharing is offered only when the user token is non-empty and the Facebook wrapper
        // reports it is initialized; otherwise the flow ends when the reward popup closes.
        if (GameData.Instance.userData.userToken != string.Empty && FacebookManager.Instance.IsInitialized)
        {
            PopupManager.Instance.ShowYesNo(K_Localization.Get("lbSharePostTitle"), K_Localization.Get("lbSharePostMsg"), null, OnRequestSharePostPopupHide);
        }
    }

    void OnRequestSharePostPopupHide(Popup popup, Button button)
    {
        if (button.name == "ButtonYes")
        {
            if (FacebookManager.Instance.IsLoggedIn)
            {
                FbFeedShare();
            }
            else
            {
                // The handler is added just before the login and removed inside OnFbLoginCallback,
                // so it fires once per login attempt.
                FacebookManager.Instance.onLoginCallback += OnFbLoginCallback;
                FacebookManager.Instance.LogInWithReadPermissions();
            }
        }
    }

    void OnFbLoginCallback(ILoginResult result)
    {
        FacebookManager.Instance.onLoginCallback -= OnFbLoginCallback;
        // Cancelled and errored logins only close the loading popup or report the failure. A
        // result with no error that still leaves the user logged out is also reported as a
        // failure.
        if (result.Cancelled)
        {
            PopupManager.Instance.HideLoadingPopup();
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook:\n" + result.Error));
        }
        else if (FacebookManager.Instance.IsLoggedIn)
        {
            FbFeedShare();
        }
        else
        {
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook"));
        }
    }

    private void FbFeedShare()
    {
        // The localized share pattern takes the user id as {0}.
        var shareContent = string.Format(K_Localization.Get("lbShareAchievementMsg"), GameData.Instance.userData.userID);
        FacebookManager.Instance.FeedShare("", new Uri(GameData.Instance.facebookShareUrl), "", "", shareContent, null, "", FbFeedShareCallback);
    }

    private void FbFeedShareCallback(IShareResult result)
    {
        // A cancelled share shows nothing. An error shows the failure message, with the raw error
        // text appended only in debug builds.
        if (result.Cancelled)
        {

        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            if (Debug.isDebugBuild)
            {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg") + ": " + result.Error);
            }
            else
            {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg"));
            }
        }
        else
        {
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostSuccess"), string.Empty);
        }
    }
}
