/*
 * Wraps the Unity Ads API to check whether a video ad can play and to show it, reporting the
 * outcome through onShowVideoCallback as "success", "skipped" or "failed". Callers construct it
 * with a user id and a debug flag, check IsVideoReady, then call ShowVideoAds. Readiness is
 * checked again before showing; when no ad is ready, nothing is shown and no callback fires. Debug
 * mode raises the SDK's global debug level and also turns on local log lines.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAdvertisement  {
    bool    _debug = false;

    string  _userId = string.Empty;

    public event OnShowVideoCallback onShowVideoCallback;

    public delegate void OnShowVideoCallback(string msg);

    public VideoAdvertisement( string userId, bool debug = false)
    {
        _userId = userId;
        Setdebug(debug);
    }

    public void SetUserId( string userId )
    {
        _userId = userId;
    }

    public void Setdebug(bool debug)
    {
        // Advertisement.debugLevel is static, so this changes SDK logging for everything using it,
        // not just this instance.
        _debug = debug;

        if (_debug == true)
        {
            Advertisement.debugLevel = Advertisement.DebugLevel.DEBUG;
        }
        else
        {
            Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
        }
    }

    /// <summary>
    /// 디버그 로그 출력
    /// </summary>
    /// <param name="logMsg"></param>
    void DebugLog(string logMsg)
    {
        if (_debug == true)
        {
            Debug.Log("VideoAdvertisement: " + logMsg);
        }
    }

    public bool IsVideoReady()
    {
        return IsVideoReady(string.Empty);
    }

    public bool IsVideoReady(string zoneId)
    {
        // Only Unity Ads is consulted, so the result is the same as IsUnityAdsReady.
        if (IsUnityAdsReady(zoneId))
            return true;
        
        return false;
    }


    /// <summary>
    /// UnityAd의 지정된 zone이 준비된 상태인지(재생 가능)?
    /// </summary>
    /// <param name="zoneId"></param>
    /// <returns></returns>
    public bool IsUnityAdsReady(string zoneId)
    {
        // Returns false until the SDK is initialized and the platform is supported, whatever the
        // zone.
        if (Advertisement.isInitialized && Advertisement.isSupported)
        {
            // A null or empty zone checks the default placement; any other value checks that named
            // zone.
            if (string.IsNullOrEmpty(zoneId) || zoneId == string.Empty)
            {
                // ZoneId가 지정되지 않음 : Default
                if (Advertisement.IsReady())
                    return true;
            }
            else
            {
                // ZoneId가 지정됨 : zoneId
                if (Advertisement.IsReady(zoneId))
                    return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 비디오 광고 보이기
    /// </summary>
    public void ShowVideoAds()
    {
        ShowVideoAds(string.Empty);
    }

    /// <summary>
    /// 비디오 재생 준비가 되었는지에 따라 광고 표시
    /// </summary>
    public void ShowVideoAds(string zoneId)
    {
        DebugLog("ShowVideoAds");
        if (IsVideoReady(zoneId) == false)
            return;
        


        // UnityAds
        if (IsUnityAdsReady(zoneId))
        {
            DebugLog("ShowUnityVideoAds");
            
            // The user id is sent as gamerSid. The outcome is delivered to UnityShowResultHandler
            // rather than returned by Show.
            ShowOptions options = new ShowOptions
            {
                gamerSid = _userId,
                resultCallback = UnityShowResultHandler
            };

            Advertisement.Show(zoneId, options);
        }
    }

    private void UnityShowResultHandler(ShowResult result)
    {
        string msg = string.Empty;

        switch (result)
        {
            case ShowResult.Finished:
                msg = "success";
                DebugLog("ShowUnityVideoAds Finished");
                break;
            case ShowResult.Skipped:
                msg = "skipped";
                DebugLog("ShowUnityVideoAds Skipped");
                break;
            // default shares the Failed branch, so any unlisted result is reported as "failed".
            default:
            case ShowResult.Failed:
                msg = "failed";
                DebugLog("ShowUnityVideoAds Failed");
                break;
        }

        // Subscribers receive only the text. With no subscriber, the result is at most logged in
        // debug mode.
        if (onShowVideoCallback != null)
        {
            onShowVideoCallback(msg);
        }
    }
}
