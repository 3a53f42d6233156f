/*
 * Drives the first step of account setup: the player either starts a new account or signs in with
 * Facebook, and a Facebook account the server already knows can be moved onto this device. A
 * Facebook tap goes through init, then login, then CheckAccount, whose server reply chooses
 * between NewAccountLogin and the transfer prompt. Each of these steps runs from a callback, so
 * handlers are added just before the async call and removed first thing in the callback. The
 * loading popup shown on the Facebook tap is hidden by whichever callback ends the chain.
 * tempUserId carries the server's user id from the account check, across the yes/no popup, to the
 * transfer request.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;
using AssemblyCSharp;

public class CreateAccountPage : Page
{
    /// <summary>
    /// Found in Awake; PageIn and PageOut slide this transform's parent, so the whole page moves
    /// with the title.
    /// </summary>
    private RectTransform _rtTitle = null;
    private RectTransform _rtVLayout = null;

    public FacebookManager fbManager;

    /// <summary>
    /// Server user id for an existing account, set by CheckAccountCallback and sent by
    /// TransferDevice; it stays empty until a check finds a match.
    /// </summary>
    private string tempUserId = string.Empty;

    protected override void Awake()
    {
        base.Awake();

        fbManager = Singleton<FacebookManager>.Instance;

        _rtTitle = transform.Find ("Title").GetComponent<RectTransform> ();

        _rtVLayout = transform.Find ("VerticalLayout").GetComponent<RectTransform> ();
    }

    protected override void Start ()
    {
        base.Start ();

        if (_rtVLayout != null) {
            // From() makes the layout start one reference width to the right and slide back to its
            // placed position, so the buttons enter from off screen.
            _rtVLayout.DOLocalMoveX (_canvasScaler.referenceResolution.x, 0.5f).From ();
        }

        _rtVLayout.Find ("ButtonGooglePlus").gameObject.SetActive (false);
    }

    protected override void Update ()
    {
        base.Update ();
    }

    public override void PageIn (float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = true;

        // Brings the page back to x = 0 after PageOut has pushed it one reference width to the
        // left.
        _rtTitle.parent.DOLocalMoveX (0f, duration).OnComplete (OnPageInAniFinish);
    }

    public override void PageOut (float duration = 0.5f, float delay = 0f)
    {
        // Turning off raycasts first stops taps on this page while it slides away and a sub page
        // covers it.
        _canvasGroup.blocksRaycasts = false;

        _rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration);
    }

    public override void OnBtnClicked (Button button)
    {
        base.OnBtnClicked (button);

        switch (button.name) {
        case "ButtonFacebook":
            // The loading popup stays up until one of the Facebook or server callbacks hides it.
            Singleton<PopupManager>.Instance.ShowLoading (true);
            FacebookButtonClicked ();
            break;
        case "ButtonGooglePlus":
            break;
        case "ButtonCreateAccount":
            NewAccountLogin ();
            break;
        case "ButtonRetrieveAccount":
            PageOut (0.5f, 0f);
            // PageOut runs first so this page slides left while the retrieve sub page comes in.
            AddSubPage ("Prefab/CreateAccount/AccountRetrievePage", 0.5f, 0f);
            break;
        case "ButtonBack":
            Singleton<LoadLevelManager>.Instance.LoadLevel ("LandingScene");
            break;
        }
    }

    /// <summary>
    /// Any sub page's back button brings this page back in.
    /// </summary>
    public override void OnSubPageBackBtnClicked (SubPage subPage)
    {
        PageIn (0.5f, 0f);
    }

    /// <summary>
    /// Walks the Facebook state one step at a time: an uninitialized SDK gets Init, a logged out
    /// one gets a login, and a logged in one goes to the server check. Each callback re-enters here
    /// or goes on, so one tap can run the whole chain.
    /// </summary>
    private void FacebookButtonClicked ()
    {
        if (!fbManager.IsInitialized) {
            fbManager.onInitSuccess += OnFbManagerInitCallback;
            fbManager.onInitFailed += OnFbManagerInitCallback;
            fbManager.Init ();
        } else {
            if (!fbManager.IsLoggedIn) {
                fbManager.onLoginCallback += OnFbLoginCallback;
                fbManager.LogInWithReadPermissions ();
            } else {
                CheckAccount ();
            }
        }
    }

    #region Facebook

    /// <summary>
    /// Used for both the success and the failure event, so IsInitialized, not the event, decides
    /// the branch; both handlers come off first so a later tap does not add a second subscription.
    /// </summary>
    private void OnFbManagerInitCallback ()
    {
        fbManager.onInitSuccess -= OnFbManagerInitCallback;
        fbManager.onInitFailed -= OnFbManagerInitCallback;

        if (fbManager.IsInitialized) {
            // Now initialized, so the re-entry goes on to login or the account check.
            FacebookButtonClicked ();
        } else {
            Singleton<PopupManager>.Instance.HideLoadingPopup ();
            Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lbLoginFailTitle"), "Can not connect to Facebook", null, null, null);
        }
    }

    /// <summary>
    /// Cancelled only hides the loading popup and shows no message; an error string is shown inside
    /// the localized failure text; a result with no error but no login gets the same text with just
    /// "Facebook".
    /// </summary>
    private void OnFbLoginCallback (ILoginResult result)
    {
        fbManager.onLoginCallback -= OnFbLoginCallback;

        if (result.Cancelled) {
            Singleton<PopupManager>.Instance.HideLoadingPopup ();
        } else if (!string.IsNullOrEmpty (result.Error)) {
            Singleton<PopupManager>.Instance.HideLoadingPopup ();
            Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lbLoginFailTitle"), string.Format (K_Localization.Get ("lbLoginFailMsg"), "Facebook:\n" + result.Error), null, null, null);
        } else {
            if (fbManager.IsLoggedIn) {
                CheckAccount ();
            } else {
                Singleton<PopupManager>.Instance.HideLoadingPopup ();
                Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lbLoginFailTitle"), string.Format (K_Localization.Get ("lbLoginFailMsg"), "Facebook"), null, null, null);
            }
        }
    }

    /// <summary>
    /// Asks the server whether this Facebook user id already has an account; "1" marks the token as
    /// a Facebook one.
    /// </summary>
    private void CheckAccount ()
    {
        AccessToken aToken = AccessToken.CurrentAccessToken;
        if (aToken == null) {
            Singleton<PopupManager>.Instance.HideLoadingPopup ();
            Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lbLoginFailTitle"), string.Format (K_Localization.Get ("lbLoginFailMsg"), "Facebook"), null, null, null);
            return;
        }

        Dictionary<string, string> dicParams = new Dictionary<string, string> ();
        dicParams.Add ("user_token", aToken.UserId);
        dicParams.Add ("user_token_type", "1");

		Singleton<Request>.Instance.CallAPI(Request.API_CHECK_USER_TOKEN, dicParams, CheckAccountCallback);
    }

    /// <summary>
    /// A result of 0 means no account uses this Facebook id, so a new one is made; any other value
    /// brings the existing user id and the transfer prompt. A nonzero error_code only hides the
    /// loading popup.
    /// </summary>
    private void CheckAccountCallback (JSONNode jsonNode)
    {
        Singleton<PopupManager>.Instance.HideLoadingPopup ();

        if (jsonNode ["error_code"].AsInt == 0) {
            if (jsonNode ["data"] ["result"].AsInt == 0) {
                NewAccountLogin ();
            } else {
                tempUserId = (string)jsonNode ["data"] ["user_id"];

                OldAccountLogin ();
            }
        }
    }

    #endregion Facebook

    #region New account

    /// <summary>
    /// When logged in to Facebook, the token is stored in PlayerPrefs under the TempLinkAccount
    /// keys for later linking; a guest from ButtonCreateAccount skips this and goes straight to
    /// name entry.
    /// </summary>
    private void NewAccountLogin ()
    {
        if (fbManager.IsLoggedIn) {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            PlayerPrefs.SetString ("TempLinkAccountUserId", aToken.UserId);
            PlayerPrefs.SetString ("TempLinkAccountAccessToken", aToken.TokenString);
            PlayerPrefs.SetString ("TempLinkAccountType", "1");
            PlayerPrefs.Save ();
        }

        PageOut (0.5f, 0f);

        AddSubPage ("Prefab/CreateAccount/CreateNamePage", 0.5f, 0f);
    }

    #endregion New Account

    #region Old Account

    private void OldAccountLogin ()
    {
        Singleton<PopupManager>.Instance.ShowYesNo (K_Localization.Get ("lbRepeatAccountTitle"), K_Localization.Get ("lbTransferOverwriteMsg"), null, OnRequestOldAccountLoginType, null);
    }

    /// <summary>
    /// ButtonYes moves the existing account here; any other button logs out of Facebook, so
    /// NewAccountLogin saves no link data and a fresh account is started.
    /// </summary>
    private void OnRequestOldAccountLoginType (Popup popup, Button button)
    {
        if (button.name == "ButtonYes") {
            TransferDevice ();
        } else {
            fbManager.Logout ();
            NewAccountLogin ();
        }
    }

    /// <summary>
    /// Asks the server to bind the account found by CheckAccount (tempUserId) to this device, with
    /// the Facebook id and token as proof; transfer type "2" goes with the Facebook path.
    /// </summary>
    private void TransferDevice ()
    {
        AccessToken aToken = AccessToken.CurrentAccessToken;

        Dictionary<string, string> dicParams = new Dictionary<string, string> ();
        dicParams.Add ("user_id", tempUserId);
        dicParams.Add ("transfer_id", aToken.UserId);
        dicParams.Add ("user_access_token", aToken.TokenString);
        dicParams.Add ("transfer_type", "2");

		Singleton<Request>.Instance.CallAPI(Request.API_DEVICE_TRANSFER, dicParams, RetrieveCallback);
    }

    /// <summary>
    /// Success needs error_code 0 and no error_description; a language other than "en" or "zh-cn"
    /// falls back to the game default.
    /// </summary>
    private void RetrieveCallback (JSONNode jsonNode)
    {
        if (jsonNode ["error_code"].AsInt == 0 && jsonNode ["error_description"] == null) {
            string lang = (string)jsonNode["data"]["language"];
            if (lang == "en") {
                K_Localization.language = "English";
            } else if (lang == "zh-cn") {
                K_Localization.language = "Chinese";
            } else {
                K_Localization.language = GameConfig.GetDefaultLanguage();
            }

            string userId = (string)jsonNode ["data"] ["user"] ["user_id"];
            PlayerPrefs.SetString ("USER_ID_PREF", userId);

            int level = jsonNode ["data"] ["user"] ["level"].AsInt;
            // Only sets the flag: a level 12 account unlocks PVP, and a level 9 one leaves any
            // earlier stored value alone.
            if (level >= 10) {
                PlayerPrefs.SetInt("UnlockedPVP", 1);
            }
            PlayerPrefs.Save ();

            // A moved account is past the tutorial, so it is marked done before the Main scene
            // loads.
            Singleton<TutorialManager>.Instance.PassTutorial();

            Singleton<LoadLevelManager>.Instance.LoadLevel ("Main", true, true);

        } else {
            // Only the time limit error gets its own message; an invalid id and every other code
            // share the generic retrieve error.
            switch ((Request.RequestError)jsonNode["error_code"].AsInt) {
            case Request.RequestError.ERROR_TRANSFER_ID_INVALID:
                Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("retrieveTitleError"), K_Localization.Get ("retrieveMsgError"), null, null, null);
                break;
            case Request.RequestError.ERROR_TRANSFER_TIME_LIMIT:
                Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("retrieveTitleError"), K_Localization.Get ("2dayError"), null, null, null);
                break;
            default:
                Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("retrieveTitleError"), K_Localization.Get ("retrieveMsgError"), null, null, null);
                break;
            }
        }
    }

    #endregion Old Account
}
