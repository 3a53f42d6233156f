using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : Singleton<FacebookManager>
{
    public delegate void OnInitSuccess();
    public delegate void OnInitFailed();
    public delegate void OnLoginCallback(ILoginResult result);

    public event OnInitSuccess onInitSuccess;
    public event OnInitFailed onInitFailed;
    public event OnLoginCallback onLoginCallback;

    public List<String> ReadPermissions = new List<String>() { "public_profile", "email", "user_friends" };
    public List<String> PublishPermissions = new List<String>() { "publish_actions" };

    #region FB.API

    public bool IsInitialized { get { return FB.IsInitialized; } }
    public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

    private bool _isInitializing = false;

    public void Init()
    {
        if (!IsInitialized)
        {
            _isInitializing = true;
            // OnHideUnity pauses and resumes the game while the SDK overlay covers it.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialised: only logs an app activation, and neither init event fires
            // again.
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        // Cleared whether init succeeded or failed; nothing in this class reads it.
        _isInitializing = false;
        if (IsInitialized)
        {
            FB.ActivateApp();
            if (onInitSuccess != null)
            {
                onInitSuccess();
            }
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
            if (onInitFailed != null)
            {
                onInitFailed();
            }
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Setting timeScale to 0 stops scaled time, so physics and Time.deltaTime-driven
            // motion halt until the game is shown again.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void LogInWithReadPermissions()
    {
        // It is generally good behavior to split asking for read and publish
        // permissions rather than ask for them all at once.
        // 
        // In your own game, consider postponing this call until the moment
        // you actually need it.
        FB.LogInWithReadPermissions(ReadPermissions, AuthCallback);
    }

    public void LogInWithPublishPermissions()
    {
        // It is generally good behavior to split asking for read and publish
        // permissions rather than ask for them all at once.
        // 
        // In your own game, consider postponing this call until the moment
        // you actually need it.
        FB.LogInWithPublishPermissions(PublishPermissions, AuthCallback);
    }

    void AuthCallback(ILoginResult result)
    {
        // Read and publish logins share this callback, so subscribers cannot tell which request
        // the result answers.
        if (onLoginCallback != null)
        {
            onLoginCallback(result);
        }
    }


    public void Logout()
    {
        if (IsLoggedIn)
        {
            // Calls LogOut only when logged in; otherwise the call does nothing.
            FB.LogOut();
        }
    }


    #endregion

    #region FB.Feed

    public void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri pictureUri = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
    {
        // When logged out this returns without calling the callback, so callers waiting on it get
        // no result.
        if (!IsLoggedIn)
            return;

        FB.FeedShare(
        toId: toId,
        link: link,
        linkName: linkName,
        linkCaption: linkCaption,
        linkDescription: linkDescription,
        picture: pictureUri,
        mediaSource: mediaSource,
        callback: (IShareResult result) =>
        {
            string resultStr = "Facebook FeedShare Callback";
            // A cancelled share is reported as cancelled even if an error is also set.
            if (result.Cancelled)
            {
                resultStr += ": User Cancelled";
            }
            else if (!String.IsNullOrEmpty(result.Error))
            {
                resultStr += " Error: " + result.Error;
            }
            else
            {
                resultStr += " Success PostId: " + result.PostId;
            }
            Debug.Log(resultStr);

            // The caller's callback runs after logging for every outcome, including cancel and
            // error.
            if (callback != null)
            {
                callback(result);
            }
        });
    }
    #endregion
}
