/*
 * Runs the gacha reveal scene for the footballers in GameData.Instance.listGachaFootballer, moving
 * _step from 0 (start) through 1 (waiting for the swipe) and 2 (reveal) to 3 (result page). The
 * box animation calls OnReadyForDrag, which freezes time and enables the swipe panel. OnPanelDrag
 * moves the card along a slanted line; once the card drops below a threshold height, it restores
 * time and starts the open-box effect. Animation callbacks then show each footballer's detail
 * popup in order through currentIndex, with a skip button when more than one was drawn. The flow
 * ends on the result page or in an optional share prompt, after which the Main level loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.EventSystems;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public class GachaScene : MonoBehaviour
{
    ScGachaAnim _lightAniControl;
    Transform _tranCard;
    CanvasGroup _canvasGroupDrag;
    RectTransform _rtImageSlideArrow;
    GachaAnimationCallback _gachaAnimationCallback;
    GachaAnimationCallback _footballerAnimationCallback;
    FootballerGacha _footballerGacha;
    /// <summary>
    /// Index into listGachaFootballer of the footballer being revealed. It starts at 0 and advances
    /// each time a detail popup closes.
    /// </summary>
    int currentIndex;

    int _step;
    // state: 0 start; 1 slide; 2 show detail; 3 result page
    bool _canSkip;
    Button _skipBtn;
    /// <summary>
    /// -1 marks that no frame has been timed yet, so the first arrow update uses a zero delta.
    /// </summary>
    float _lastTime = -1;
    GameObject _resultPage;
    GridLayoutGroup _gridLayout;
    /// <summary>
    /// Share text prepared just before the share prompt opens. FbFeedShare formats it once more
    /// with the user id.
    /// </summary>
    string shareMessage = string.Empty;

    void Awake()
    {
        _footballerGacha = GameObject.Find("model").GetComponent<FootballerGacha>();
        _tranCard = GameObject.Find("card").transform;
        _canvasGroupDrag = GameObject.Find("PanelDrag").GetComponent<CanvasGroup>();
        _rtImageSlideArrow = GameObject.Find("ImageSlideArrow").GetComponent<RectTransform>();
        _gachaAnimationCallback = GameObject.Find("boxbg_field").GetComponent<GachaAnimationCallback>();
        _lightAniControl = GameObject.Find("Light Anim Control").GetComponent<ScGachaAnim>();
        _footballerAnimationCallback = _footballerGacha.GetComponent<GachaAnimationCallback>();
        _skipBtn = GameObject.Find("SkipButton").GetComponent<Button>();
        _resultPage = GameObject.Find("ResultPage");
        _gridLayout = GameObject.Find("GridLayout").GetComponent<GridLayoutGroup>();
        _step = 0;
    }

    void Start()
    {
        _gachaAnimationCallback.readyForSlideCallback = OnReadyForDrag;
        _footballerAnimationCallback.footballerAnimationStartRunCallback = OnFootballerAnimationStartRun;
        _footballerAnimationCallback.footballerAnimationCompleteCallback = OnFootballerAnimationComplete;
        _canvasGroupDrag.blocksRaycasts = false;
        // The coroutine fills the result grid ahead of time. The page is hidden right after, so
        // the grid is ready when a skip or the last popup shows it.
        StartCoroutine(UpdateContent());
        _resultPage.SetActive(false);
        _rtImageSlideArrow.gameObject.SetActive(false);
        _canvasGroupDrag.gameObject.SetActive(false);
        // Loads the first drawn footballer into the model before any reveal animation runs.
        _footballerGacha.footballerData = GameData.Instance.listGachaFootballer[currentIndex];

        _canSkip = false;
        _skipBtn.interactable = false;
        _skipBtn.gameObject.SetActive(false);
        // Invoke counts scaled time, so the drop sound plays 0.2 seconds in, before the swipe
        // freezes time.
        Invoke("PlayDropSound", 0.2f);
    }

    void Update()
    {
        switch (_step)
        {
            case 1:
                // The arrow uses real time because OnReadyForDrag sets Time.timeScale to 0, which
                // stops scaled time.
                if (_canvasGroupDrag.blocksRaycasts)
                {
                    if (_lastTime == -1)
                    {
                        _lastTime = Time.realtimeSinceStartup;
                    }
                    float delta = Time.realtimeSinceStartup - _lastTime;
                    _lastTime = Time.realtimeSinceStartup;
                    // The arrow grows 300 units per real second and wraps back to width 45 at 590.
                    // Starting from 45, it reaches 590 after about 1.8 seconds and restarts.
                    _rtImageSlideArrow.sizeDelta = new Vector2(_rtImageSlideArrow.sizeDelta.x + 300 * delta, _rtImageSlideArrow.sizeDelta.y);
                    if (_rtImageSlideArrow.sizeDelta.x >= 590)
                    {
                        _rtImageSlideArrow.sizeDelta = new Vector2(45, _rtImageSlideArrow.sizeDelta.y);
                    }
                }
                break;
        }
    }

    System.Collections.IEnumerator UpdateContent()
    {
        if (GameData.Instance.listGachaFootballer != null)
        {
            // Destroy takes effect only at the end of the frame. The layout is disabled and the
            // coroutine yields once, so the old icons are gone before the new ones are added.
            foreach (Transform c in _gridLayout.transform)
            {
                Destroy(c.gameObject);
            }
            _gridLayout.enabled = false;
            yield return 0;
            foreach (FootballerData footballerData in GameData.Instance.listGachaFootballer)
            {
                IconBase icon = footballerData.GetIcon(true);
                icon.GetComponent<RectTransform>().SetParent(_gridLayout.transform, false);
                icon.canTriggerLongPress = true;
                icon.isDraggable = false;
                icon.ShowLv();
                icon.ShowReason(IconBase.ReasonType.kNone);
            }
        }
        // One more frame passes before the layout is re-enabled, so it arranges the new icons
        // together.
        yield return 0;
        _gridLayout.enabled = true;
    }

    void OnReadyForDrag()
    {
        // A time scale of 0 pauses the box animation until the swipe completes; OnPanelDrag
        // restores it.
        Time.timeScale = 0;
        _canvasGroupDrag.blocksRaycasts = true;
        _rtImageSlideArrow.gameObject.SetActive(true);
        _canvasGroupDrag.gameObject.SetActive(true);
        _step = 1;
    }

    public void OnPanelDrag(BaseEventData eventData)
    {
        PointerEventData data = (PointerEventData)eventData;
        Vector2 diff = data.delta;

        if (_tranCard != null)
        {
            // Turning off the card's animator lets the drag set its position directly.
            _tranCard.transform.GetComponent<Animator>().enabled = false;
            if (diff.x == 0) return;
            // The card moves along a fixed line, y = 7 + x / tan(atan2(2.79, 0.878)), which is
            // about 7 + 0.315x. Each 40 pixels dragged right moves x 1 unit left. y uses the
            // card's x from before this frame's move, and falls below 6.86 once x is below about
            // -0.445.
            float angle = Mathf.Atan2(2.79f, 0.878f);
            float x = _tranCard.localPosition.x - diff.x / 40;
            float y = 7 + _tranCard.localPosition.x / Mathf.Tan(angle);
            // x must stay below 1.755717, so dragging left cannot push the card further up the
            // line.
            if (x < 1.755717)
            {
                _tranCard.transform.localPosition = new Vector3(x, y, 0.1f);
                // Alpha is the distance of y from 6.86 divided by 0.68383884. Near the x limit, y
                // is about 7.55 and alpha is about 1; at x 0, alpha is about 0.2, so the panel
                // fades as the card nears the opening height.
                _canvasGroupDrag.alpha = Mathf.Abs(_tranCard.localPosition.y - 6.86f) / Mathf.Abs(0.68383884f);

                // Crossing 6.86 opens the box once. The panel is disabled so no further drags
                // arrive, time resumes, and the card tweens 4 units further on unscaled time. The
                // rarity sound is invoked 10 scaled seconds later.
                if (y < 6.86f)
                {
                    _canvasGroupDrag.blocksRaycasts = false;
                    _rtImageSlideArrow.gameObject.SetActive(false);
                    _canvasGroupDrag.gameObject.SetActive(false);
                    Time.timeScale = 1;
                    _tranCard.DOMove(new Vector3(x - 4, 6.86f, _tranCard.localPosition.z), 0.1f).SetUpdate(true);
                    Invoke("PlayOpenSound", 0);
                    Invoke("PlayRaritySound", 10);
                    _lightAniControl.PlayOpenBoxEffect();
                    _step = 2;
                }
            }
        }
    }

    public void OnFootballerAnimationStartRun()
    {
        // The tunnel effect follows the rarity of the footballer at currentIndex.
        _lightAniControl.PlayTunnelEffect(GameData.Instance.listGachaFootballer[currentIndex].rarity);
        // Skipping is offered only for multi-draws; a single draw always plays through to its
        // detail popup.
        if (GameData.Instance.listGachaFootballer.Count > 1)
        {
            _canSkip = true;
            _skipBtn.gameObject.SetActive(true);
            _skipBtn.interactable = true;
        }
        else
        {
            _canSkip = false;
        }
    }

    public void OnFootballerAnimationComplete()
    {
        _canSkip = false;
        _skipBtn.interactable = false;
        // Skipping is blocked while the detail popup is open; closing the popup continues in
        // OnDetailPopupClosed.
        PopupManager.Instance.ShowFootballerDetail(GameData.Instance.listGachaFootballer[currentIndex], 0, false, null, OnDetailPopupClosed);
    }

    public void OnDetailPopupClosed(Popup popup, Button button)
    {
        // The index advances before the bounds check, so after the last popup closes it equals the
        // list count.
        ++currentIndex;
        if (GameData.Instance.listGachaFootballer.Count > currentIndex)
        {
            _canSkip = true;
            _skipBtn.interactable = true;
            _footballerGacha.footballerData = GameData.Instance.listGachaFootballer[currentIndex];
            // Later footballers replay through the ReplayShort trigger, not the opening sequence.
            _footballerGacha.GetComponent<Animator>().SetTrigger("ReplayShort");
            _lightAniControl.PlayTunnelEffect(_footballerGacha.footballerData.rarity);
        }
        else
        {
            // A single draw ends in the share prompt, or goes straight to Main without a token or
            // an initialized Facebook wrapper. A multi-draw stops the animations and shows the
            // result page, where OnNextBtnClick takes over.
            if (GameData.Instance.listGachaFootballer.Count <= 1)
            {
                if (GameData.Instance.userData.userToken != string.Empty && FacebookManager.Instance.IsInitialized)
                {
                    // The pattern's {0} takes the single footballer's rarity.
                    shareMessage = string.Format(K_Localization.Get("lbShareDrawGachaMsg"), GameData.Instance.listGachaFootballer[0].rarity);
                    PopupManager.Instance.ShowYesNo(K_Localization.Get("lbSharePostTitle"), K_Localization.Get("lbSharePostMsg"), null, OnRequestSharePostPopupHide);
                }
                else
                {
                    LoadLevelManager.Instance.LoadLevel("Main", true, true, true, false);
                }
            }
            else
            {
                _footballerGacha.GetComponent<Animator>().enabled = false;
                _lightAniControl.StopAll();
                _resultPage.SetActive(true);
                _step = 3;
            }
        }
    }

    public void OnSkipBtnClick()
    {
        if (_canSkip)
        {
            // Ends the reveal early, the same way the last popup of a multi-draw does.
            _footballerGacha.GetComponent<Animator>().enabled = false;
            _lightAniControl.StopAll();
            _resultPage.SetActive(true);
            _skipBtn.interactable = false;
            _skipBtn.gameObject.SetActive(false);
            _step = 3;
        }
    }

    public void OnNextBtnClick()
    {
        if (GameData.Instance.userData.userToken != string.Empty && FacebookManager.Instance.IsInitialized)
        {
            // Counts drawn footballers per rarity; for example, rarities 3, 3 and 5 give {3:2,
            // 5:1}.
            var dict = new Dictionary<int, int>();
            foreach (var data in GameData.Instance.listGachaFootballer)
            {
                if (dict.ContainsKey(data.rarity))
                {
                    dict[data.rarity]++;
                }
                else
                {
                    dict.Add(data.rarity, 1);
                }
            }
            // Scans from 7 down to 0 for the highest rarity present. In the example above, max
            // becomes 5 and dict[max] is 1.
            var max = 7;
            for (var i = 7; i >= 0; i--)
            {
                if (dict.ContainsKey(i) && dict[i] > 0)
                {
                    max = i;
                    break;
                }
            }

            // The pattern receives the count at the top rarity, that rarity, and the total number
            // drawn.
            shareMessage = string.Format(K_Localization.Get("lbShareDrawGachaX10Msg"), dict[max], max, GameData.Instance.listGachaFootballer.Count);
            PopupManager.Instance.ShowYesNo(K_Localization.Get("lbSharePostTitle"), K_Localization.Get("lbSharePostMsg"), null, OnRequestSharePostPopupHide);
        }
        else
        {
            LoadLevelManager.Instance.LoadLevel("Main", true, true, true, false);
        }
    }

    void OnRequestSharePostPopupHide(Popup popup, Button button)
    {
        // Accepting shares at once, or after a login. Any other button declines and returns to
        // Main.
        if (button.name == "ButtonYes")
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
            LoadLevelManager.Instance.LoadLevel("Main", true, true, true, false);
        }
    }

    void OnFbLoginCallback(ILoginResult result)
    {
        // Removed first, so the handler runs once per login attempt.
        FacebookManager.Instance.onLoginCallback -= OnFbLoginCallback;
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
        // shareMessage was set by whichever path opened the prompt; here its {0} takes the user
        // id.
        var shareContent = string.Format(shareMessage, GameData.Instance.userData.userID);
        FacebookManager.Instance.FeedShare("", new System.Uri(GameData.Instance.facebookShareUrl), "", "", shareContent, null, "", FbFeedShareCallback);
    }

    private void FbFeedShareCallback(IShareResult result)
    {
        // Only a successful share loads Main, after its confirmation closes. A cancelled or failed
        // share stays in this scene.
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
            PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSharePostSuccess"), string.Empty, null, (popup, button) =>
            {
                LoadLevelManager.Instance.LoadLevel("Main", true, true, true, false);
            });
        }
    }

    void PlayDropSound()
    {
        SoundManager.Instance.PlaySoundEffect("drop");
    }

    void PlayOpenSound()
    {
        SoundManager.Instance.PlaySoundEffect("openbox");
    }

    void PlayRaritySound()
    {
        // The sound follows only the first drawn footballer. Rarities 5 and 4 have their own
        // clips; every other rarity, including 6 and 7, uses the three-star clip.
        switch (GameData.Instance.listGachaFootballer[0].rarity)
        {
            case 5:
                SoundManager.Instance.PlaySoundEffect("getchar_5s_ver2");
                break;
            case 4:
                SoundManager.Instance.PlaySoundEffect("getchar_4s");
                break;
            default:
                SoundManager.Instance.PlaySoundEffect("getchar_3s_ver2");
                break;
        }
    }
}
