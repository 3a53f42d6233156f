/*
 * Plays a footballer's evolution animation and shows the stats before and after it side by side.
 * SetupEvoDetail builds two FootballerData objects from JSON nodes and fills up to four columns of
 * Text labels. Each label picks its stat row from the last digit of its own name. It then starts a
 * coroutine that reveals the effects, the stat panel and one star per rarity point of the evolved
 * footballer. Taps on the background do nothing until the awaken animation reports completion.
 * After that, a tap closes the page, or first offers a Facebook share whose login and share
 * callbacks lead back to ClosePage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Facebook.Unity;

public class EvoPage : SubPage
{
    /// <summary>
    /// Built in SetupEvoDetail and read by every Update method below, so SetupEvoDetail must run
    /// before any of them.
    /// </summary>
    FootballerData _beforeEvoData;
    FootballerData _afterEvoData;
    RectTransform _rtBG;
    RectTransform _rtStarHLayout;
    /// <summary>
    /// Label lists filled in Awake from GetComponentsInChildren. The last character of each label's
    /// name must be a digit, because int.Parse throws on anything else. Digits outside 1 to 7 match
    /// no case, so that label gets an empty title or a 0 value.
    /// </summary>
    List<Text> _listTextTitle;
    List<Text> _listTextAbility;
    List<Text> _listTextAddAbility;
    List<Text> _listTextEvoAbility;
    List<Text> _listTextEvoAddAbility;
    GameObject _addAbilityGO;
    GameObject _evoAddAbilityGO;
    GameObject _evoAbilityGO;
    GameObject _borderBGGO;
    /// <summary>
    /// The three awakening effect objects; StartAnimation switches all of them on at the same
    /// moment.
    /// </summary>
    GameObject _awakenAEffect;
    GameObject _awakenBEffect;
    GameObject _awakenCEffect;
    /// <summary>
    /// Language-specific animation whose completion callback is the only place canLeave becomes
    /// true.
    /// </summary>
    AnimationCallBack _awakenEffect;
    /// <summary>
    /// Starts false and gates OnBtnClicked, so the page cannot be closed while the awaken animation
    /// is still playing.
    /// </summary>
    bool canLeave;
    protected override void Awake()
    {
        base.Awake();
        _rtBG = transform.Find("ImageBG").GetComponent<RectTransform>();
        _rtStarHLayout = transform.Find("ImageBG/StarHLayout").GetComponent<RectTransform>();

        _listTextTitle = new List<Text>(transform.Find("ImageBG/ImageBorderBg/AbilityTitleVLayout").GetComponentsInChildren<Text>());

        _listTextAbility = new List<Text>(transform.Find("ImageBG/ImageBorderBg/AbilityHLayout/AbilityVLayout").GetComponentsInChildren<Text>());
        _listTextAddAbility = new List<Text>(transform.Find("ImageBG/ImageBorderBg/AbilityHLayout/AddAbilityVLayout").GetComponentsInChildren<Text>());
        _listTextEvoAbility = new List<Text>(transform.Find("ImageBG/ImageBorderBg/EvoAbilityHLayout/EvoAbilityVLayout").GetComponentsInChildren<Text>());
        _listTextEvoAddAbility = new List<Text>(transform.Find("ImageBG/ImageBorderBg/EvoAbilityHLayout/EvoAddAbilityVLayout").GetComponentsInChildren<Text>());

        _addAbilityGO = transform.Find("ImageBG/ImageBorderBg/AbilityHLayout/AddAbilityVLayout").gameObject;
        _evoAddAbilityGO = transform.Find("ImageBG/ImageBorderBg/EvoAbilityHLayout/EvoAddAbilityVLayout").gameObject;
        _evoAbilityGO = transform.Find("ImageBG/ImageBorderBg/EvoAbilityHLayout/EvoAbilityVLayout").gameObject;
        _awakenAEffect = transform.Find("ImageBG/Awakening_A").gameObject;
        _awakenBEffect = transform.Find("ImageBG/Awakening_B").gameObject;
        _awakenCEffect = transform.Find("ImageBG/Awakening_C").gameObject;
        // The Chinese language uses the "Awaken" child; every other language uses "Awaken_en".
        if(K_Localization.language == "Chinese")
        {
            _awakenEffect = transform.Find("ImageBG/Awaken").GetComponent<AnimationCallBack>();
        }
        else
        {
            _awakenEffect = transform.Find("ImageBG/Awaken_en").GetComponent<AnimationCallBack>();
        }
        // Hooked here so the completion of whichever animation was chosen unlocks leaving the
        // page.
        _awakenEffect.onAniCompleteCallback = AwakenEffectComplete;
        _borderBGGO = transform.Find("ImageBG/ImageBorderBg").gameObject;
        // Kept hidden so the stats only appear when StartAnimation reveals them 2.2 seconds after
        // the effects start.
        _borderBGGO.SetActive(false);
        // Background music stops while this page is open; OnLeave starts the title loop again.
        Singleton<SoundManager>.Instance.StopBGM(false);
    }
    /// <summary>
    /// Compares exact types, so only a parent whose type is exactly EvoDetailPage has its title and
    /// menu hidden. ClosePage brings them back for the same parent.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if(parentPage.GetType() == typeof(EvoDetailPage))
        {
            EvoDetailPage evoDetailPage = (EvoDetailPage)parentPage;
            evoDetailPage.TitleAndMenuOut();
        }
    }
    protected override void Update()
    {
        base.Update();
    }
    public override void PageIn(float duration = 0.5f, float delay = 0)
    {
        // Tells the scene that a page fade-in animation is starting before the tween begins.
        MainScene _mainScene = GameObject.FindObjectOfType<MainScene>();
        _mainScene.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;
        // From() makes the tween start offset by the reference width and end at the current
        // position. With a reference width of 1080, the background starts 1080 units to the right
        // and slides in to its layout position.
        DG.Tweening.Tweener t = _rtBG.DOLocalMoveX(_canvasScaler.referenceResolution.x,duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }
    public override void PageOut(float duration = 0.5f, float delay = 0)
    {
        // Raycasts are blocked before the slide so taps cannot reach the page while it leaves.
        _canvasGroup.blocksRaycasts = false;
        // Slides the background out to the right by the reference width, then runs the page-out
        // finish handler.
        DG.Tweening.Tweener t = _rtBG.DOLocalMoveX(_canvasScaler.referenceResolution.x,duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
    }

    public override void PageInForSubPage(float duration = 0.5f, float delay = 0)
    {
        MainScene _mainScene = GameObject.FindObjectOfType<MainScene>();
        _mainScene.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;
        // Slides back to x = 0, the position it returns to after PageOutForSubPage moved it left.
        DG.Tweening.Tweener t = _rtBG.DOLocalMoveX(0,duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
    }
    public override void PageOutForSubPage(float duration = 0.5f, float delay = 0)
    {
        _canvasGroup.blocksRaycasts = false;
        // Moves the page off to the left, making room for a child page. No completion callback is
        // attached.
        DG.Tweening.Tweener t = _rtBG.DOLocalMoveX(-_canvasScaler.referenceResolution.x,duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);
        // Only taps on the background object named "ImageBG" are handled; every other button falls
        // through to the base handling only.
        if(button.name == "ImageBG")
        {
            if(canLeave)
            {
                // The share prompt appears only when all three hold: the tutorial list is empty, a
                // user token exists and Facebook is initialized. Otherwise the tap closes the page
                // directly.
                if (Singleton<GameData>.Instance.userData.GetTutorialList().Count == 0 && Singleton<GameData>.Instance.userData.userToken != string.Empty && Singleton<FacebookManager>.Instance.IsInitialized)
                {
                    // The player's answer to this yes/no popup is handled in
                    // OnRequestSharePostPopupCallback.
                    Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("lbSharePostTitle"),K_Localization.Get("lbSharePostMsg"),null,OnRequestSharePostPopupCallback,null);
                }
                else
                {
                    ClosePage();
                }
            }
        }
    }

    public override void OnLeave()
    {
        base.OnLeave();
        Singleton<SoundManager>.Instance.PlayBGM("music_title_loop",false);
    }

    /// <summary>
    /// Fills all labels from the two JSON nodes, then starts the reveal animation.
    /// </summary>
    public void SetupEvoDetail(JSONNode beforeDataNode,JSONNode afterDataNode)
    {
        _beforeEvoData = new FootballerData(beforeDataNode);
        _afterEvoData = new FootballerData(afterDataNode);

        UpdateAbilityTtitle();
        UpdateAbilityText();
        UpdateAbilityEvoText();
        // Both bonus columns depend only on the before data's staminaAdd. When it is 0 or less,
        // both columns are hidden whatever the other bonus values are.
        if(_beforeEvoData.staminaAdd > 0)
        {
            UpdateAbilityAddText();
            UpdateAbilityEvoAddText();
        }
        else
        {
            _addAbilityGO.SetActive(false);
            _evoAddAbilityGO.SetActive(false);
        }

        // Hidden again here, so a repeated setup still reveals the panel only through the
        // animation.
        _borderBGGO.SetActive(false);
        // The ids are prefixed with "id", so footballer ids 12 and 13 are sent as "id12" and
        // "id13".
        Singleton<TapjoyController>.Instance.TrackEvent("Footballer","EvoFootballer","id"+_beforeEvoData.footballerID,"id"+_afterEvoData.footballerID);

        StartCoroutine(StartAnimation());
    }

    /// <summary>
    /// Timeline: the effects and the "evolution" sound start after 1 second. The stat panel and
    /// stars follow 2.2 seconds later, 3.2 seconds after setup.
    /// </summary>
    private IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(1f);
        _awakenAEffect.SetActive(true);
        _awakenBEffect.SetActive(true);
        _awakenCEffect.SetActive(true);
        _awakenEffect.gameObject.SetActive(true);
        Singleton<SoundManager>.Instance.PlaySoundEffect("evolution");
        yield return new WaitForSeconds(2.2f);
        _borderBGGO.SetActive(true);
        // One star per rarity point of the evolved footballer; a rarity of 4 adds four ImageStar
        // prefabs to the horizontal layout.
        for(int i = 0; i < _afterEvoData.rarity; i ++)
        {
            GameObject PageGO =   Instantiate(Resources.Load("Prefab/Team/TeamEvo/ImageStar")) as GameObject;
            // Passing false as the second argument keeps the prefab's local layout values rather
            // than its world position, so the layout group places each star.
            PageGO.GetComponent<RectTransform>().SetParent(_rtStarHLayout,false);

        }

    }
    /// <summary>
    /// The callback argument is ignored; completion only unlocks leaving the page.
    /// </summary>
    private void AwakenEffectComplete(AnimationCallBack callback)
    {
        canLeave = true;
    }
    // Close this page and the parent page
    private void ClosePage()
    {
        // This page always slides out. The parent is restored and closed only when its type is
        // exactly EvoDetailPage.
        PageOut();
        if(parentPage.GetType() == typeof(EvoDetailPage))
        {
            EvoDetailPage evoDetailPage = (EvoDetailPage)parentPage;
            // The parent's title and menu come back before it starts its own page-out, undoing
            // what Start hid.
            evoDetailPage.TitleAndMenuIn();
            evoDetailPage.PageOut();
        }
    }
    private void OnRequestSharePostPopupCallback(Popup popup,Button button)
    {
        // Any button other than "ButtonYes" skips sharing and closes both pages.
        if(button.name == "ButtonYes")
        {
            if(Singleton<FacebookManager>.Instance.IsLoggedIn)
            {
                FbFeedShare();
            }
            else
            {
                // The handler is subscribed before the login starts, so the login result is
                // delivered to OnFbLoginCallback.
                Singleton<FacebookManager>.Instance.onLoginCallback += OnFbLoginCallback;
                Singleton<FacebookManager>.Instance.LogInWithReadPermissions();
            }
        }
        else
        {
            ClosePage();
        }
    }
    private void OnFbLoginCallback(ILoginResult result)
    {
        // Unsubscribed first so each login attempt is handled once and later logins elsewhere do
        // not trigger a share from this page.
        Singleton<FacebookManager>.Instance.onLoginCallback -= OnFbLoginCallback;
        // A cancelled login only hides the loading popup. The page stays open with canLeave still
        // true, so another tap shows the prompt again.
        if (result.Cancelled)
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Singleton<PopupManager>.Instance.HideLoadingPopup();
            // The login error text is appended after "Facebook:" and a line break inside the
            // localized failure message.
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"),"Facebook:\n"+result.Error)
            ,null
            ,null,null);

        }
        else
        {
            // No error reported, yet the manager may still not be logged in. In that case a
            // generic failure message naming only "Facebook" is shown.
            if (Singleton<FacebookManager>.Instance.IsLoggedIn)
            {
                FbFeedShare();
            }
            else
            {
                Singleton<PopupManager>.Instance.HideLoadingPopup();
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"),"Facebook")
                ,null
                ,null,null);


            }

        }
    }
    private void FbFeedShare()
    {
        FacebookManager facebook = Singleton<FacebookManager>.Instance;
        // The localized share message is formatted with the player's user id.
        string message = string.Format(K_Localization.Get("lbShareEvoFootballerMsg"),Singleton<GameData>.Instance.userData.userID.ToString());

        // Shares the link held in GameData with the formatted message and empty values for the
        // other fields. The result goes to FbFeedShareCallback.
        facebook.FeedShare(string.Empty,new System.Uri(Singleton<GameData>.Instance.facebookShareUrl),string.Empty,string.Empty
        ,message,
        null,string.Empty,FbFeedShareCallback);
    }
    private void FbFeedShareCallback(IShareResult result)
    {
        // A cancelled share does nothing, so the page stays open.
        if (result.Cancelled)
        {
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            // Debug builds append the raw share error after ": "; release builds show only the
            // localized failure message.
            if(Debug.isDebugBuild)
            {
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"),K_Localization.Get("lbSharePostFailMsg")+": "+result.Error,null,null,null);
            }
            else
            {
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"),K_Localization.Get("lbSharePostFailMsg"),null,null,null);
            }
        }
        else
        {
            // After a successful share, pressing the confirm popup's button closes both pages.
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostSuccess"),string.Empty,null,(popup,button)=>{ClosePage();},null);
        }
    }
    private void OnPopupChainEndCallback(Popup popup,Button button)
    {
        // Closes both pages regardless of which popup or button triggered it.
        ClosePage();
    }

    #region UI
    /// <summary>
    /// Rows 1 to 3 are stamina, power and speed for every position. Rows 4 to 7 switch to
    /// goalkeeper titles when the before data's display position is GK. A label ending in 5 reads
    /// "dribbling", or "save" for a goalkeeper.
    /// </summary>
    private void UpdateAbilityTtitle()
    {
        foreach(Text t in _listTextTitle)
        {
            // Only the final character is parsed, so a label name ending in "12" is treated as row
            // 2.
            int i = int.Parse(t.name.Substring(t.name.Length -1,1));
            string str = string.Empty;
            switch(i)
            {
                case 1:
                str = K_Localization.Get("stamina_text");
                break;
                case 2:
                str = K_Localization.Get("power_text");
                break;
                case 3:
                str = K_Localization.Get("speed_text");
                break;
                case 4:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    str = K_Localization.Get("tackle_text");
                }
                else
                {
                    str = K_Localization.Get("savepk_text");
                }
                break;
                case 5:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    str = K_Localization.Get("dribbling_text");
                }
                else
                {
                    str = K_Localization.Get("save_text");
                }
                break;
                case 6:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    str = K_Localization.Get("pass_text");
                }
                else
                {
                    str = K_Localization.Get("kick_text");
                }
                break;
                case 7:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    str = K_Localization.Get("shot_text");
                }
                else
                {
                    str = K_Localization.Get("response_text");
                }
                break;




            }
            t.text = str;
        }
    }
    /// <summary>
    /// Writes the before-evolution stats as plain numbers, using the same row numbering as the
    /// titles.
    /// </summary>
    private void UpdateAbilityText()
    {
        foreach(Text t in _listTextAbility)
        {
            int i = int.Parse(t.name.Substring(t.name.Length -1,1));
            int val = 0;
            switch(i)
            {
                case 1:
                val = _beforeEvoData.stamina;
                break;
                case 2:
                val = _beforeEvoData.power;
                break;
                case 3:
                val = _beforeEvoData.speed;
                break;
                case 4:
                // Goalkeepers show PK saving here instead of blocking, keeping the number in line
                // with the row-4 title.
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.blocking;
                }
                else
                {
                    val = _beforeEvoData.gkPKSaving;
                }
                break;
                case 5:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.dribbling;
                }
                else
                {
                    val = _beforeEvoData.gkSaving;
                }
                break;
                case 6:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.passing;
                }
                else
                {
                    val = _beforeEvoData.gkPass;
                }
                break;
                case 7:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.shooting;
                }
                else
                {
                    val = _beforeEvoData.gkRespone;
                }
                break;
            }
            // Concatenating with an empty string turns the number into text; a stamina of 85 shows
            // as "85".
            t.text = string.Empty + val;
        }
    }

    /// <summary>
    /// Runs only when the before data's staminaAdd is positive, filling the bonus column beside the
    /// base stats.
    /// </summary>
    private void UpdateAbilityAddText()
    {
        foreach(Text t in _listTextAddAbility)
        {
            int i = int.Parse(t.name.Substring(t.name.Length -1,1));
            int val = 0;
            switch(i)
            {
                case 1:
                val = _beforeEvoData.staminaAdd;
                break;
                case 2:
                val = _beforeEvoData.powerAdd;
                break;
                case 3:
                val = _beforeEvoData.speedAdd;
                break;
                case 4:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.blockingAdd;
                }
                else
                {
                    val = _beforeEvoData.gkPKSavingAdd;
                }
                break;
                case 5:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.dribblingAdd;
                }
                else
                {
                    val = _beforeEvoData.gkSavingAdd;
                }
                break;
                case 6:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.passingAdd;
                }
                else
                {
                    val = _beforeEvoData.gkPassAdd;
                }
                break;
                case 7:
                if(_beforeEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _beforeEvoData.shootingAdd;
                }
                else
                {
                    val = _beforeEvoData.gkResponeAdd;
                }
                break;
            }
            // Each bonus gets a leading plus sign, so a value of 5 shows as "+5".
            t.text = "+" + val;
        }
    }
    /// <summary>
    /// Same row mapping for the evolved stats. The GK check here uses the after data's position,
    /// while the titles use the before data's.
    /// </summary>
    private void UpdateAbilityEvoText()
    {
        foreach(Text t in _listTextEvoAbility)
        {
            int i = int.Parse(t.name.Substring(t.name.Length -1,1));
            int val = 0;
            switch(i)
            {
                case 1:
                val = _afterEvoData.stamina;
                break;
                case 2:
                val = _afterEvoData.power;
                break;
                case 3:
                val = _afterEvoData.speed;
                break;
                case 4:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.blocking;
                }
                else
                {
                    val = _afterEvoData.gkPKSaving;
                }
                break;
                case 5:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.dribbling;
                }
                else
                {
                    val = _afterEvoData.gkSaving;
                }
                break;
                case 6:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.passing;
                }
                else
                {
                    val = _afterEvoData.gkPass;
                }
                break;
                case 7:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.shooting;
                }
                else
                {
                    val = _afterEvoData.gkRespone;
                }
                break;
            }
            t.text = string.Empty + val;
        }
    }
    /// <summary>
    /// Fills the evolved footballer's bonus column; runs under the same staminaAdd condition as
    /// UpdateAbilityAddText.
    /// </summary>
    private void UpdateAbilityEvoAddText()
    {
        foreach(Text t in _listTextEvoAddAbility)
        {
            int i = int.Parse(t.name.Substring(t.name.Length -1,1));
            int val = 0;
            switch(i)
            {
                case 1:
                val = _afterEvoData.staminaAdd;
                break;
                case 2:
                val = _afterEvoData.powerAdd;
                break;
                case 3:
                val = _afterEvoData.speedAdd;
                break;
                case 4:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.blockingAdd;
                }
                else
                {
                    val = _afterEvoData.gkPKSavingAdd;
                }
                break;
                case 5:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.dribblingAdd;
                }
                else
                {
                    val = _afterEvoData.gkSavingAdd;
                }
                break;
                case 6:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.passingAdd;
                }
                else
                {
                    val = _afterEvoData.gkPassAdd;
                }
                break;
                case 7:
                if(_afterEvoData.displayPosition != FootballerData.DisplayPosistion.GK)
                {
                    val = _afterEvoData.shootingAdd;
                }
                else
                {
                    val = _afterEvoData.gkResponeAdd;
                }
                break;
            }
            // Evolved bonuses get the same "+" prefix as the before column, so the two columns
            // line up in format.
            t.text = "+" + val;
        }
    }

    #endregion
}
