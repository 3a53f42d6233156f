/*
 * Opens a payment web page inside the popup's web view. Start builds a POST form with app, user,
 * game, server, platform, version and signature fields and loads it through the base _webView.
 * When loading ends, the base handler makes the view visible and this class hides the loading
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 儲值會員專用流程
/// </summary>
public class PopupWebViewBrisavioPayment : PopupWebview
{
    public PopupWebViewBrisavioPayment() { }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // The loading indicator is shown before the request, and OnOpenWebViewLoadComplete hides
        // it again.
        Singleton<PopupManager>.Instance.ShowLoading(false);
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData["AppId"] = "YOUR_APP_ID";
        postData["UserID"] = Singleton<GameData>.Instance.userData.userID.ToString();
        postData["GameID"] = "YOUR_GAME_ID";
        postData["ServerID"] = "1";
        // Android sends SystemType "1". iPhone and every other platform send "2".
        if (Application.platform == RuntimePlatform.Android)
        {
            postData["SystemType"] = "1";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            postData["SystemType"] = "2";
        }
        else
        {
            postData["SystemType"] = "2";
        }
        postData["Version"] = Util.GetBuildVersion();
        // The signature is the MD5 of the app id, a constant 1, the user id and the game id joined
        // with "&".
        postData["Sign"] = Util.MD5("dpay_url=YOUR_APP_ID&1&" + Singleton<GameData>.Instance.userData.userID.ToString() + "&YOUR_GAME_ID");

        _webView.LoadPostURL(Request.BRISAVIO_PAYMENT_PATH, postData);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnOpenWebViewLoadComplete(WebView _webView)
    {
        // The base call is needed to make the web view visible before the loading popup is hidden.
        base.OnOpenWebViewLoadComplete(_webView);
        Singleton<PopupManager>.Instance.HideLoadingPopup();
    }
}
