/*
 * Sends game server calls as form POSTs, waits for each reply in a coroutine, and turns the JSON
 * into shared game state or an error popup. CallAPI merges the caller's parameters with the
 * identity fields from GetBaseParam, remembers the whole call in the _last fields, and starts
 * WaitForRequest. A successful reply goes through UpdateGameData into GameData.Instance before the
 * caller's callback runs. Closing a generic error popup replays the remembered call, while server
 * code 9 wipes local preferences and returns to the landing scene. The class also caches remote
 * images in persistent storage and lazily downloads one asset bundle that supplies a fallback
 * image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.UI;
using SimpleJSON;

public class Request : Singleton<Request>
{
	/// <summary>
	/// Values the server can put in error_code. WaitForRequest raises popups only for positive
	/// codes, so zero and these negative members are not treated as failures there. A reply
	/// carrying, say, -2 still runs UpdateGameData and reaches the caller's callback, and the
	/// caller must compare error_code against these members itself.
	/// </summary>
	public enum RequestError
	{
		//Common
		SUCCESS = 0,
		ERROR_CREATE_ACCOUNT = -1,//已有帐号

		//Friend
		ERROR_FRIEND_SELF = -2,//不能加自己爲好友
		ERROR_FRIEND_ALREADY_FRIEND_INSTANCE = -3,//sv端回應好友已經存在
		ERROR_FRIEND_NOT_EXIST = -4,//好友不存在
		ERROR_TRANSFER_TIME_LIMIT = -5,//遊戲轉移次數過多
		ERROR_TRANSFER_ID_INVALID = -6,//遊戲轉移id不存在
		ERROR_FRIEND_LIST_FULL = -7,//好友列表已滿
		ERROR_TARGET_FRIEND_LIST_FULL = -8,//送禮的好友列表已滿,無法送禮
		ERROR_SEND_GIFT_TIME_LIMIT = -9,//送禮次數過多
	}

	public static string SITE_BASE_PATH = "https://api.game.example/";
	public static string RESOURCE_BASE_PATH = "http://publish.game.example/images/";
	public static string BRISAVIO_PAYMENT_CHECK_SHOW_PATH = "http://payment.publisher.example/dpay/chkshownotify";
    public static string BRISAVIO_PAYMENT_PATH = "http://payment.publisher.example/dpay/showNotify";

	/// <summary>
	/// Static initializers run in textual order, so this field must stay below SITE_BASE_PATH;
	/// every API_ field after it is built from it by plain concatenation.
	/// </summary>
	public static string API_BASE_PATH = SITE_BASE_PATH+"api/";

	//USER
	public static string API_USER_LOGIN = API_BASE_PATH+"user/login";
	public static string API_USER_CREATE = API_BASE_PATH+"user/create";
	public static string API_COMPLETE_TUTORIAL = API_BASE_PATH+"user/completetutor";
	public static string API_EXPAND_INV = API_BASE_PATH+"user/buyinventorysize";
    public static string API_EXPAND_FRIEND_INV = API_BASE_PATH + "user/buyfriendsize";
	public static string API_RECOVER_STAMINA = API_BASE_PATH+"user/buyrecoverstamina";
	public static string API_DEVICE_TRANSFER = API_BASE_PATH+"user/deviceTransfer";
	public static string API_USER_EDIT = API_BASE_PATH+"user/edit";
	public static string API_CHECK_VERSION = API_BASE_PATH+"user/checkVersion";
	public static string API_GET_ASSET_VERSION = API_BASE_PATH+"user/getAssetVersion";
	public static string API_UPDATE_NOTIFICATION_TOKEN = API_BASE_PATH+"user/updateNotificationToken";
    public static string API_CHECK_USER_TOKEN = API_BASE_PATH+"user/checkUserToken";
    public static string API_UPDATE_USER_TOKEN = API_BASE_PATH + "user/updateUserToken";

	//footballer
	public static string API_FOOTBALLER_TRAIN = API_BASE_PATH+"footballer/train";
	public static string API_FOOTBALLER_SELL = API_BASE_PATH+"footballer/sell";
	public static string API_FOOTBALLER_EVO = API_BASE_PATH+"footballer/evolution";
	public static string API_FOOTBALLER_LOCK = API_BASE_PATH+"footballer/lock";
	public static string API_SUPER_TRAIN_RANDOM = API_BASE_PATH+"footballer/superTrain";
	public static string API_SUPER_TRAIN_CONFIRM = API_BASE_PATH+"footballer/superTrainConfirm";

	//mission
	public static string API_MISSION_START = API_BASE_PATH+"mission/start";
	public static string API_MISSION_COMPLETE = API_BASE_PATH+"mission/complete";
	public static string API_MISSION_CONTINUE = API_BASE_PATH+"mission/continue";

	//hard mission
	public static string API_HARD_MISSION_START = API_BASE_PATH+"hardMission/start";
	public static string API_HARD_MISSION_COMPLETE = API_BASE_PATH+"hardMission/complete";
	public static string API_HARD_MISSION_CONTINUE= API_BASE_PATH+"hardMission/continue";

	//team
	public static string API_TEAM_POSITION_EDIT = API_BASE_PATH+"team/edit";

	//gacha
	public static string API_GACHA = API_BASE_PATH + "gacha/draw";
	public static string API_GACHA_LIST = API_BASE_PATH + "gacha/list";

	//gift
	public static string API_CLAIM_GIFT = API_BASE_PATH+"gift/claim";

	//core
	public static string API_CORE_CREATE = API_BASE_PATH+"core/create";
	public static string API_CORE_EQUIP = API_BASE_PATH+"core/equip";

    //payment
    public static string API_VERIFY_RECEIPT = API_BASE_PATH + "payment/verifyReceipt";

    //RedeemCode
    public static string API_REDEEM_CODE = API_BASE_PATH + "redeem/redeemgift";

    //friend
	public static string API_FRIEND_REQUEST = API_BASE_PATH +"friend/request";
	public static string API_FRIEND_REPLY_REQUEST = API_BASE_PATH +"friend/replyrequest";
	public static string API_FRIEND_REMOVE_REQUEST= API_BASE_PATH +"friend/remove";
	public static string API_FRIEND_SEARCH= API_BASE_PATH +"friend/search";
	public static string API_TEAMLEADER_CHANGE= API_BASE_PATH +"user/setteamleader";
	public static string API_FRIEND_SEND_GIFT= API_BASE_PATH +"friend/sendgift";
    //DailyMission
    public static string API_DAILY_MISSION_REWARD = API_BASE_PATH + "user/getDailyMissionReward";

    //UnityAds
    public static string API_UPDATE_UNITY_ADS = API_BASE_PATH + "user/updateUnityAds";

    //Achievement
    public static string API_ACHIEVEMENT_REWARD = API_BASE_PATH + "user/getachievementreward";

    //Event Mission
    public static string API_EVENT_MISSION_UNLOCK = API_BASE_PATH + "eventMission/unlock";
    public static string API_EVENT_MISSION_START = API_BASE_PATH + "eventMission/start";
    public static string API_EVENT_MISSION_COMPLETE = API_BASE_PATH + "eventMission/complete";
    public static string API_EVENT_MISSION_CONTINUE = API_BASE_PATH + "eventMission/continue";

    //PVP
    public static string API_PVP_MATCH_START = API_BASE_PATH + "pvp/start";
    public static string API_PVP_MATCH_COMPLETE = API_BASE_PATH + "pvp/complete";
    public static string API_PVP_PURCHASE_ITEM = API_BASE_PATH + "pvp/purchaseShopItem";

    public static string NEWS_IMAGE_URL = RESOURCE_BASE_PATH+"images/news/news.png";
    public static string PVP_BANNER_URL = RESOURCE_BASE_PATH + "images/pvpevent/banner.png";
    public static string PVP_REWARD_URL = RESOURCE_BASE_PATH + "images/pvpevent/reward.png";
    /// <summary>
    /// The wwwAsset getter appends a further suffix to this value before downloading, so this exact
    /// address is not fetched as it stands.
    /// </summary>
    public static string ASSETBUNDLE_URL = "https://s3-ap-southeast-1.amazonaws.com/game-assets/assetbundle/textureAsset_5_6_5.unity3d";
	public static string NEWS_PAGE_URL = SITE_BASE_PATH+"site/news";

    GameObject _errorPopupPrefab;

    /// <summary>
    /// Copy of the most recent CallAPI arguments, overwritten on every call so that closing an
    /// error popup can replay that call. With overlapping requests they hold only the latest call,
    /// and WaitForRequest reads _lastAutoCloseLoading from here rather than from its own call.
    /// </summary>
    string _lastUrl;
    Dictionary<string,string> _lastParameters;
    Action<JSONNode> _lastCallback;
    bool _lastShowLoading;
    bool _lastAutoCloseLoading;
    bool _lastShowErrorPopup;

    /// <summary>
    /// The image loaders read this field directly rather than through the getter, so the getter
    /// must already have run before they reach their fallback branch.
    /// </summary>
    WWW _wwwAsset;
    public WWW wwwAsset
    {
        get
        {
            // The download is created only on the first read and reused afterwards;
            // LoadFromCacheOrDownload with version 0 lets Unity serve the bundle from its cache
            // once it is stored for that URL and version.
            if (_wwwAsset == null)
            {
                var url = Request.ASSETBUNDLE_URL;
                // The same suffix is appended on every platform; it is not chosen per device.
                url += ".android.unity3d";
                _wwwAsset = WWW.LoadFromCacheOrDownload(url, 0);
            }
            return _wwwAsset;
        }
        set
        {
            _wwwAsset = value;
        }
    }

    void Awake()
    {
    }

	void Update () 
	{
    }

    /// <summary>
    /// Starts the request and returns at once; the reply arrives later through callback. When
    /// parameters is non-null, any base fields it lacks are added into that same dictionary, so the
    /// caller's object is changed, and a value the caller already set for a key such as user_id
    /// wins over the base value.
    /// </summary>
    public void CallAPI(
        string url, 
        Dictionary<string, string> parameters, 
        Action<JSONNode> callback,
        bool showLoading = true,
        bool showErrorPopup = true,
        bool autoCloseLoading = true,
        float delayTime = 0)
    {
        // Stored first so that OnCloseErrorPopupAniFinish can repeat this call. delayTime is not
        // stored, so a retry runs with no delay. When parameters is null, null is stored and a
        // retry rebuilds the base fields afresh; otherwise the stored dictionary already holds
        // this call's base fields, and a retry resends those same values.
        _lastUrl = url;
        _lastParameters = parameters;
        _lastCallback = callback;
        _lastShowLoading = showLoading;
        _lastAutoCloseLoading = autoCloseLoading;
        _lastShowErrorPopup = showErrorPopup;


        // The overlay is hidden later in WaitForRequest: before any error popup, before the code 9
        // confirm, or when the remembered autoCloseLoading flag is set.
        if (showLoading)
        {
            PopupManager.Instance.ShowLoading(true);
        }



        var form  = new WWWForm();

		// Each read of GetBaseParam builds a new dictionary, so this loop rebuilds it once for the
		// key list and again for each value lookup.
		if (parameters != null)
		{
			//通用參數
			foreach (var key in GetBaseParam.Keys)
			{
				if(!parameters.ContainsKey(key))
					parameters.Add(key, GetBaseParam[key]);
			}
		}
		else
		{
			parameters = new Dictionary<string, string>();
			foreach (var key in GetBaseParam.Keys)
			{
                parameters.Add(key, GetBaseParam[key]);
			}
		}
		
        if (parameters!= null)
        {
            foreach(var key in parameters.Keys)
            {
                form.AddField(key, parameters[key]);
            }
        }

        // Passing a form makes WWW send a POST, and the request starts here, so delayTime in
        // WaitForRequest only postpones reading the reply, not sending it.
        var www = new WWW(url, form);

        if(Debug.isDebugBuild)
        {
            var strParam = string.Empty;
            foreach(var key in parameters.Keys)
            {
                // The token is masked and every other field is printed as sent; for example,
                // user_id 42 logs as "{user_id,42} {token,***} ".
                strParam += "{" + key + "," + (key == "token" ? "***" : parameters[key]) + "} ";
            }
            Debug.Log("WWW Request: "+url+" param: "+strParam);
        }

        StartCoroutine(WaitForRequest(www, callback, showErrorPopup, delayTime));
    }

    protected IEnumerator WaitForRequest(WWW www, Action<JSONNode> callback, bool showErrorPopup, float delayTime)
    {
        if(delayTime > 0)
            yield return new WaitForSeconds(delayTime);

        yield return www;

        string errorStringTitle = string.Empty;
        string errorString = string.Empty;
        bool isPwInvalid = false;

        // A transport failure skips JSON parsing entirely and never reaches UpdateGameData or the
        // callback.
        if (www.error == null)
        {
            JSONNode jsonNode = JSON.Parse(www.text);

            int errorCode = jsonNode["error_code"].AsInt;
            if (errorCode > 0)
            {
                switch (errorCode)
                {
                // Codes 7 and 8 get a localized title with an empty message, and code 9 gets no
                // generic popup; it is handled after the branch.
                case 7:
                    errorStringTitle = K_Localization.Get("lblOldAppVersion");
                    errorString = string.Empty;
                    break;
                case 8:
                    errorStringTitle = K_Localization.Get("lblMaintenance");
                    errorString = string.Empty;
                    break;
                case 9:
                    isPwInvalid = true;
                    break;
                default:
                    errorStringTitle = K_Localization.Get("LbRequestError");
                    errorString = K_Localization.Get("LbRequestErrorMsg");
                    break;
                }
                   
                // Debug builds append the code and server description; for codes 7 and 8 this
                // makes the otherwise empty message non-empty, for example "(7): " followed by the
                // description.
                if(Debug.isDebugBuild)
                {
                    errorString += "("+errorCode+"): "+(string)jsonNode["error_description"];
                }
            }
            else
            {
                // Logs _lastUrl, which belongs to the most recent CallAPI and can differ from this
                // request's address when calls overlap.
                Debug.Log("WWW("+_lastUrl+") Ok!: "+jsonNode.ToString());

                // Game state is refreshed from the reply's data object before the callback runs,
                // so callbacks already see the updated GameData.
                UpdateGameData(jsonNode["data"]);

                if (callback != null)
                    callback(jsonNode);
            }
        }
        else
        {
            // A transport error uses the same generic title and message as a server error, so,
            // with showErrorPopup set, it offers the same retry on close.
            errorStringTitle = K_Localization.Get("LbRequestError");
            errorString = K_Localization.Get("LbRequestErrorMsg");

            if(Debug.isDebugBuild)
            {
                errorString += "("+www.error+")";
            }
        }

        //Show popup
        if(isPwInvalid)//密碼錯誤
        {
            // Code 9 ignores showErrorPopup. The overlay is closed, and a confirm is shown whose
            // close handler clears local data and loads the landing scene.
            PopupManager.Instance.HideLoadingPopup();
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lblAccountTransferred"), null, OnClosePwdErrorPopupAniFinish);
        }
        else if(errorStringTitle != string.Empty && showErrorPopup)
        {
            // Closing this confirm runs OnCloseErrorPopupAniFinish, which resends the last
            // remembered call.
            PopupManager.Instance.HideLoadingPopup();

            if(Debug.isDebugBuild)
            {
                Debug.Log("CallAPI " + errorStringTitle + "/  errorString:" + errorString);
            }
            PopupManager.Instance.ShowConfirm(errorStringTitle,
                errorString,
                OnCloseErrorPopupAniFinish);
        }
        else if(_lastAutoCloseLoading)
        {
            // Reached on success and on an error whose popup was suppressed. With the flag false,
            // the overlay stays up and the caller must hide it. A suppressed error also skips the
            // callback, so the caller is not notified.
            PopupManager.Instance.HideLoadingPopup();
        }
    }

    /// <summary>
    /// Copies each recognized section of a reply's data object into GameData.Instance. A present
    /// section replaces its whole list (Clear, then one entry per element), so an empty array
    /// empties the list, while an absent section leaves the list as it was. Sections are handled
    /// independently, in this fixed order.
    /// </summary>
    public void UpdateGameData(JSONNode jsonNode)
    {
        if(jsonNode["user"] != null)
        {
            // The first reply carrying a user builds UserData; later replies update that object in
            // place, so other holders of the reference see the change.
            if(GameData.Instance.userData == null)
            {
                GameData.Instance.userData = new UserData(jsonNode["user"]);
            }
            else
            {
                GameData.Instance.userData.Update(jsonNode["user"]);
            }

            // Refreshes the header only when an active object named MainTitle exists in the loaded
            // scene.
            var ui = GameObject.Find("MainTitle");
            if (ui)
            {
                var top = ui.GetComponent<MainTitle>();
                top.UpdateContent();
            }
        }

        if(jsonNode["login_reward"] != null)
        {
            if(GameData.Instance.dailyLoginData == null)
            {
                GameData.Instance.dailyLoginData = new DailyLoginData(jsonNode["login_reward"]);
            }
            else
            {
                GameData.Instance.dailyLoginData.Update(jsonNode["login_reward"]);
            }
        }

        if(jsonNode["news_arr"] != null)
        {
            GameData.Instance.newsDataList.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["news_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.newsDataList.Add(new NewsData(subObj));
            }
        }

        if(jsonNode["facebook_share_url"] != null)
        {
            GameData.Instance.facebookShareUrl = (string)jsonNode["facebook_share_url"];
        }

        if(jsonNode["friend_gift_arr"] != null)
        {
            GameData.Instance.listFriendGiftData.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["friend_gift_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listFriendGiftData.Add(new FriendGiftData(subObj));
            }
        }

        if(jsonNode["daily_mission_arr"] != null)
        {
            GameData.Instance.listDailyMission.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["daily_mission_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listDailyMission.Add(new DailyMissionData(subObj));
            }
        }

        // progress and complete are refreshed separately, so a reply can update one achievement
        // list and leave the other untouched.
        if(jsonNode["achievement_arr"] != null)
        {
            if (jsonNode["achievement_arr"]["progress"] != null)
            {
                GameData.Instance.listAchievement.Clear();
                JSONNode arrayObj = null;

                arrayObj = jsonNode["achievement_arr"]["progress"];
                foreach (JSONNode subObj in arrayObj.AsArray)
                {
                    GameData.Instance.listAchievement.Add(new AchievementData(subObj));
                }
            }

            if (jsonNode["achievement_arr"]["complete"] != null)
            {
                GameData.Instance.listCompleteAchievement.Clear();
                JSONNode arrayObj = null;

                arrayObj = jsonNode["achievement_arr"]["complete"];
                foreach (JSONNode subObj in arrayObj.AsArray)
                {
                    GameData.Instance.listCompleteAchievement.Add(new AchievementData(subObj));
                }
            }
        }

        if(jsonNode["banner_arr"] != null)
        {
            GameData.Instance.listBannerData.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["banner_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listBannerData.Add(new BannerData(subObj));
            }
        }

        // Needs GameData.Instance.userData to exist already, either from an earlier reply or from
        // the user section handled above in this same reply; the same holds for the next section.
        if(jsonNode["tutor_team_footballer_arr"] != null)
        {
            GameData.Instance.userData.ReplaceAllFootballerData(jsonNode["tutor_team_footballer_arr"]);
        }

        if(jsonNode["reward_list_footballer_arr"] != null)
        {
            GameData.Instance.userData.TutorialFootballerList(jsonNode["reward_list_footballer_arr"]);
        }

        if(jsonNode["pvp_shop_item_arr"] != null)
        {
            GameData.Instance.listPvpShopItem.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["pvp_shop_item_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listPvpShopItem.Add(new PvpShopItemData(subObj));
            }
        }

        if (jsonNode["chemistry_arr"] != null)
        {
            GameData.Instance.ClearChemistryData();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["chemistry_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.AddChimestryIDsFromFootballerID(new ChemistryData(subObj));
            }
        }

        // Stores bare integers; for example, [2,5] leaves listRewardIndex holding 2 then 5.
        if (jsonNode["reward_array"] != null)
        {
            GameData.Instance.listRewardIndex.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["reward_array"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listRewardIndex.Add(subObj.AsInt);
            }
        }

        if (jsonNode["league_register_arr"] != null)
        {
            GameData.Instance.listRegisterLeagueData.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["league_register_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listRegisterLeagueData.Add(new LeagueData(subObj));
            }
        }
        if (jsonNode["league_running_arr"] != null)
        {
            GameData.Instance.listRunningLeagueData.Clear();
            JSONNode arrayObj = null;

            arrayObj = jsonNode["league_running_arr"];
            foreach (JSONNode subObj in arrayObj.AsArray)
            {
                GameData.Instance.listRunningLeagueData.Add(new LeagueData(subObj));
            }
        }
    }

    /// <summary>
    /// Anything other than Android, including the editor and desktop players, reports "ios" as
    /// device_type.
    /// </summary>
    string GetAPIPlatformFromUnityPlatform()
    {
        if (Application.platform == RuntimePlatform.Android)
            return "android";
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "ios";
        else
            return "ios";
    }

    /// <summary>
    /// Destroys the stored popup object if there is one and clears the reference, so a second call
    /// does nothing.
    /// </summary>
    public void DestroyErrorPopup()
    {
        if(_errorPopupPrefab != null)
        {
            Destroy(_errorPopupPrefab);
            _errorPopupPrefab = null;
        }
    }

    /// <summary>
    /// Close handler for the generic error popup. It resends the remembered call with its stored
    /// flags and no delay, so a repeated failure raises the popup again.
    /// </summary>
    public void OnCloseErrorPopupAniFinish(Popup popup, Button button)
    {
        DestroyErrorPopup();
        CallAPI(
            _lastUrl, 
            _lastParameters, 
            _lastCallback, 
            _lastShowLoading, 
            _lastShowErrorPopup, 
            _lastAutoCloseLoading);
    }

    /// <summary>
    /// Close handler for the code 9 confirm. PlayerPrefs.DeleteAll removes the stored user id and
    /// password along with every other preference. After the landing scene loads, GetBaseParam
    /// therefore sends user_id "-1" and a token derived from "-1".
    /// </summary>
    public void OnClosePwdErrorPopupAniFinish(Popup popup, Button button)
    {
        DestroyErrorPopup();

        PlayerPrefs.DeleteAll();
        GameData.Instance.pageCache = null;

        LoadLevelManager.Instance.LoadLevel("LandingScene");
    }
    
    /// <summary>
    /// Identity fields sent with every CallAPI request, read fresh from PlayerPrefs and the device
    /// on each access. With no stored user, user_id is "-1" and token is the hash of the wrapped
    /// "-1".
    /// </summary>
    private Dictionary<string,string> GetBaseParam
    {
        get
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("user_id", PlayerPrefs.GetString("USER_ID_PREF", "-1"));
            param.Add("token", GetPassword());
            param.Add("device_type", GetAPIPlatformFromUnityPlatform());
            param.Add("device_id", SystemInfo.deviceUniqueIdentifier);
            param.Add("app_version", Util.GetAppVersion());

            return param;
        }
    }

    /// <summary>
    /// Coroutine the caller must start; it hands a texture to the callback. Images are cached in
    /// persistentDataPath under the URL's file name only, so a/b/news.png and c/news.png share
    /// news.png. A cached file is used without checking the server again. A failed download or an
    /// empty url falls back to the adError sprite's texture from the asset bundle.
    /// </summary>
    public IEnumerator LoadImageFromUrl(string url, Action<Texture2D> onFinishLoadImageCallback = null)
    {
        Texture2D image = null;
        if(url != null && url != string.Empty)
        {
            var justFilename = Path.GetFileName(url);
            var localName = Application.persistentDataPath + "/" + justFilename;

            if (File.Exists(localName))
            {
                var www = new WWW("file://" + localName);
                yield return www;
                image = www.texture;
            }
            else
            {
                var www = new WWW(url);
                yield return www;

                if (www.error == null)
                {
                    // Only successful downloads are written, so a failure leaves no cache file and
                    // the next call tries the network again.
                    File.WriteAllBytes(localName, www.bytes);
                    image = www.texture;
                }
                else
                {
                    Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
                    image = imageError.texture;
                }
            }
        }
        else
        {
            Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
            image = imageError.texture;
        }

        // The callback is skipped when no texture was obtained.
        if (image != null && onFinishLoadImageCallback != null)
        {
            onFinishLoadImageCallback(image);
        }
    }

    /// <summary>
    /// Same caching as the texture overload, but it writes straight into _rawImage and resizes it
    /// to the texture's native size. The callback runs in every branch, after the image is set, and
    /// a null url takes the fallback branch.
    /// </summary>
    public IEnumerator LoadImageFromUrl(UnityEngine.UI.RawImage _rawImage, string url, Action<RawImage> onFinishLoadImageCallback = null)
    {
        if(_rawImage != null && url != null)
        {
            var justFilename = Path.GetFileName(url);
            var localName = Application.persistentDataPath + "/" + justFilename;

            if (File.Exists(localName))
            {
                var www = new WWW("file://" + localName);
                yield return www;
                _rawImage.texture = www.texture;
                _rawImage.SetNativeSize();
            }
            else
            {
                var www = new WWW(url);
                yield return www;

                if (www.error == null)
                {
                    File.WriteAllBytes(localName, www.bytes);
                        _rawImage.texture = www.texture;
                        _rawImage.SetNativeSize();
                }
                else
                {
                    Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
                        _rawImage.texture = imageError.texture;
                        _rawImage.SetNativeSize();
                }
            }
        }
        else
        {
            Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
                _rawImage.texture = imageError.texture;
                _rawImage.SetNativeSize();
        }

        if (onFinishLoadImageCallback != null)
        {
            onFinishLoadImageCallback(_rawImage);
        }
    }

    /// <summary>
    /// Shows a cached copy at once, then downloads the URL again and overwrites the cache only when
    /// the byte count differs. For example, a cached 10240 bytes against a server 10240 bytes keeps
    /// the cached file even if its content changed. With no cached copy, it behaves like the
    /// RawImage overload of LoadImageFromUrl.
    /// </summary>
    public IEnumerator LoadImageFromUrlAutoUpdate(UnityEngine.UI.RawImage _rawImage, string url, Action<RawImage> onFinishLoadImageCallback = null)
    {
        if(_rawImage != null)
        {
            var justFilename = Path.GetFileName(url);
            var localName = Application.persistentDataPath + "/" + justFilename;

            if(File.Exists(localName))
            {
                var ioWWW = new WWW("file://" + localName);
                yield return ioWWW;
                _rawImage.texture = ioWWW.texture;
                _rawImage.SetNativeSize();

                var www = new WWW(url);
                yield return www;

                // A failed refresh keeps the cached image already shown; no fallback image is
                // applied in this branch.
                if (www.error == null && www.size != ioWWW.size)
                {
                    File.WriteAllBytes(localName, www.bytes);
                    _rawImage.texture = www.texture;
                    _rawImage.SetNativeSize();
                }
            }
            else
            {
                var www = new WWW(url);
                yield return www;

                if (www.error == null)
                {
                    File.WriteAllBytes(localName, www.bytes);
                    _rawImage.texture = www.texture;
                    _rawImage.SetNativeSize();
                }
                else
                {
                    Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
                    _rawImage.texture = imageError.texture;
                    _rawImage.SetNativeSize();
                }
            }
        }
        else
        {
            Sprite imageError = _wwwAsset.assetBundle.LoadAsset ("adError", typeof(Sprite)) as Sprite;
            _rawImage.texture = imageError.texture;
            _rawImage.SetNativeSize();
        }

        if (onFinishLoadImageCallback != null)
        {
            onFinishLoadImageCallback(_rawImage);
        }
    }

    /// <summary>
    /// Reading wwwAsset starts the bundle download on first use; the asset is then loaded
    /// synchronously from that bundle by name and type.
    /// </summary>
    public UnityEngine.Object LoadAssetFromAssetBundle(string _name, Type _type)
    {
        if(wwwAsset != null)
        {
            return wwwAsset.assetBundle.LoadAsset(_name, _type);
        }
        return null;
    }

    /// <summary>
    /// Returns Unity's AssetBundleRequest for the caller to yield on or poll, instead of the loaded
    /// object.
    /// </summary>
    public AssetBundleRequest LoadAssetFromAssetBundleAsync(string _name, Type _type)
    {
        if(wwwAsset != null)
        {
            return wwwAsset.assetBundle.LoadAssetAsync(_name, _type);
        }
        return null;
    }
    
    /// <summary>
    /// Wraps the stored password ("-1" when none is stored) in fixed text on both sides and passes
    /// it to Util.MD5. The result is what CallAPI sends as token, so the stored password itself
    /// never appears in the form.
    /// </summary>
    public string GetPassword()
    {
      string pw = "SALT_PREFIX" + PlayerPrefs.GetString("USER_PW_PREF", "-1") + "SALT_SUFFIX";
        return Util.MD5(pw);
    }
    
    public void UpdateNotificationToken(string token)
    {
        // Sends only once a user id is stored, meaning the preference holds something other than
        // the default "-1". The call shows no loading overlay and has no callback, but failures
        // still raise the retry popup.
        if(PlayerPrefs.GetString("USER_ID_PREF", "-1") != "-1")
        {
            Debug.Log("UpdateNotificationToken called");
            var parameters = new Dictionary<string, string>();
            parameters.Add("push_token", token);
            Request.Instance.CallAPI(API_UPDATE_NOTIFICATION_TOKEN, parameters, null,false,true,true);
        }
    }
}
