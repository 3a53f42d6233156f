/*
 * Runs the title screen: it picks a background sprite for the current language, shows the app
 * version, pulses the start prompt and plays the title music. A tap on the background (OnBGClick)
 * sends one login request at a time, and onLoginRequest routes by the reply: to account creation,
 * into the tutorial match or the tutorial character pick, or to the main scene. _apiRequesting
 * links the two; it is set before the call and cleared after the reply is handled. Development
 * builds also show buttons that wipe saved prefs or the download cache.
 */
using System;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class LandingScene : MonoBehaviour
{
    public Sprite BG_en;

    public Sprite BG_zh;

    /// <summary>
    /// Blocks repeat login calls while one is pending; it is set in OnBGClick and cleared at the
    /// end of onLoginRequest.
    /// </summary>
    private bool _apiRequesting;

    private Image _imageClickToStart;

    private Image _imageBG;

    private Text _textVersion;

    /// <summary>
    /// Looks up children by exact name. If one is missing, Find returns null and GetComponent
    /// throws, so the scene hierarchy must keep these names.
    /// </summary>
    private void Awake()
    {
        _textVersion = base.transform.Find("TextVersion").GetComponent<Text>();
        _imageClickToStart = base.transform.Find("ImageClickToStart").GetComponent<Image>();
        _imageBG = base.transform.Find("BG").GetComponent<Image>();
    }

    private void Start()
    {
        _apiRequesting = false;
        string empty = string.Empty;
        // Any language other than Chinese, including an unset one, falls back to the English
        // background.
        if (K_Localization.language == "Chinese")
        {
            _imageBG.sprite = BG_zh;
        }
        else if (K_Localization.language == "English")
        {
            _imageBG.sprite = BG_en;
        }
        else
        {
            _imageBG.sprite = BG_en;
        }

        _textVersion.text = Util.GetAppVersion() + empty;
        // The prompt needs a CanvasGroup. PrependInterval puts a 1 s hold at the start of the
        // sequence, so each endless loop lasts 3 s: hold visible, fade to 0 over 1 s, then fade
        // back to 1 over 1 s.
        DOTween.Sequence().Append(_imageClickToStart.GetComponent<CanvasGroup>().DOFade(0f, 1f))
            .Append(_imageClickToStart.GetComponent<CanvasGroup>().DOFade(1f, 1f))
            .SetLoops(-1)
            .PrependInterval(1f);
        // Plays once rather than looping; OnDestroy stops it when the scene is torn down.
        Singleton<SoundManager>.Instance.PlayBGM("music_title_start", loop: false);

        Button btnClear = GameObject.Find("ButtonClearSave").GetComponent<Button>();
        // Outside development builds both debug buttons are hidden and get no listener.
        btnClear.gameObject.SetActive(Debug.isDebugBuild);
        if (Debug.isDebugBuild)
        {
            btnClear.onClick.AddListener(delegate
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            });
        }

        Button btnClearCache = GameObject.Find("ButtonClearCache").GetComponent<Button>();
        btnClearCache.gameObject.SetActive(Debug.isDebugBuild);
        if (Debug.isDebugBuild)
        {
            btnClearCache.onClick.AddListener(delegate
            {
                // CleanCache and CleanCachePopupHideAniFinish are handed to the confirm popup as
                // its callbacks.
                Singleton<PopupManager>.Instance.ShowConfirm("Clean Cache", "The App will Quit", this.CleanCache, this.CleanCachePopupHideAniFinish);
            });
        }
    }

    /// <summary>
    /// Clears the stored DATA_VERSION key together with Unity's cache of downloaded asset bundles.
    /// </summary>
    private void CleanCache(Popup popup, Button button)
    {
        if (PlayerPrefs.HasKey("DATA_VERSION"))
        {
            PlayerPrefs.DeleteKey("DATA_VERSION");
            PlayerPrefs.Save();
        }
        Caching.CleanCache();
    }

    private void CleanCachePopupHideAniFinish(Popup popup, Button button)
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    private void OpenFacebookPage()
    {
        if (Util.checkFacebookInstalled())
        {
            Application.OpenURL("fb://profile/" + "100000000000001");
        }else{
           Application.OpenURL("http://www.facebook.com/" + "100000000000001");
        }
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        // The null check lets the scene be torn down when the sound manager singleton is already
        // gone.
        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.StopBGM();
        }
    }

    public void OnBGClick()
    {
        if (!_apiRequesting)
        {
            _apiRequesting = true;
            Singleton<Request>.Instance.CallAPI(Request.API_USER_LOGIN, null, onLoginRequest);
        }
    }

    private void onLoginRequest(JSONNode jsonNode)
    {
        // An error_code of -1 wipes every local pref before the player is sent to account
        // creation.
        if (jsonNode["error_code"].AsInt == -1)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Singleton<PopupManager>.Instance.HideLoadingPopup();
            Singleton<LoadLevelManager>.Instance.LoadLevel("CreateAccountScene");
        }
        else
        {
            Singleton<JalnoRexTracking>.Instance.SendLoginEvent();

            // Facebook is initialised only when a user token is stored.
            if (Singleton<GameData>.Instance.userData.userToken != string.Empty)
            {
                Singleton<FacebookManager>.Instance.Init();
            }

            Singleton<IAPManager>.Instance.Init();
            // A non-empty tutorial list sends the player back into the opening tutorial.
            // TUTORIAL_STEP, which defaults to 1, picks where to resume.
            if (Singleton<GameData>.Instance.userData.GetTutorialList().Count > 0)
            {
                switch (PlayerPrefs.GetInt("TUTORIAL_STEP", 1))
                {
                    // Steps 1 and 2 both store 2 and start the scripted tutorial match. Only
                    // Chinese loads the base mission resource; every other language loads the _en
                    // one.
                    case 1:
                    case 2:
                        PlayerPrefs.SetInt("TUTORIAL_STEP", 2);
                        PlayerPrefs.Save();

                        string resourceName = string.Empty;
                        if (K_Localization.language == "Chinese")
                        {
                            resourceName = "TutorialMissionData";
                        }
                        else
                        {
                            resourceName = "TutorialMissionData_en";
                        }

                        TextAsset ta = Resources.Load<TextAsset>(resourceName);
                        JSONNode json = JSON.Parse(ta.text);

                        Singleton<GameData>.Instance.matchMissionData = new MissionData(json, MissionData.Type.kMisson);
                        TeamData td = new TeamData(true);
                        Singleton<GameData>.Instance.matchTeamData = td;

                        Singleton<GameData>.Instance.listRewardIndex.Clear();
                        // Resets listRewardIndex to exactly five zeros, [0,0,0,0,0], before
                        // MatchScene loads.
                        for (int i = 0; i < 5; i++)
                        {
                            Singleton<GameData>.Instance.listRewardIndex.Add(0);
                        }
                        Singleton<LoadLevelManager>.Instance.LoadLevel("MatchScene", true, true);
                        break;
                    case 3:
                        Singleton<LoadLevelManager>.Instance.LoadLevel("TutorialSelectChar");
                        break;
                }
            }
            else
            {
                if (Singleton<TutorialManager>.Instance.isTutorial())
                {
                    // Reads the manager's index and advances the stored step when that step's
                    // condition already holds. At index 6, not owning footballer 8005 sets the
                    // step to 7. At 10, owning any core data sets 11. At 11, having no unequipped
                    // cores sets 12. Index 3 always sets 4.
                    switch (Singleton<TutorialManager>.Instance.tutorialIndex)
                    {
                        case 6:
                            if (!Singleton<GameData>.Instance.userData.IsFootballerIdExist(8005))
                            {
                                PlayerPrefs.SetInt("TUTORIAL_STEP", 7);
                                PlayerPrefs.Save();
                            }
                            break;
                        case 7:
                            if (!Singleton<GameData>.Instance.userData.IsFootballerIdExist(9037))
                            {
                                PlayerPrefs.SetInt("TUTORIAL_STEP", 8);
                                PlayerPrefs.Save();
                            }
                            break;
                        case 10:
                            if (Singleton<GameData>.Instance.userData.GetAllCoreData().Count > 0)
                            {
                                PlayerPrefs.SetInt("TUTORIAL_STEP", 11);
                                PlayerPrefs.Save();
                            }
                            break;
                        case 11:
                            if (Singleton<GameData>.Instance.userData.GetNotEquipCoreData().Count == 0)
                            {
                                PlayerPrefs.SetInt("TUTORIAL_STEP", 12);
                                PlayerPrefs.Save();
                            }
                            break;
                        case 3:
                            PlayerPrefs.SetInt("TUTORIAL_STEP", 4);
                            PlayerPrefs.Save();
                            break;
                    }
                }
                // Main loads whether or not a tutorial step was changed.
                Singleton<LoadLevelManager>.Instance.LoadLevel("Main", true, true);
            }
        }
        // Cleared after the scene load is requested, so another tap can retry.
        _apiRequesting = false;
    }
}
