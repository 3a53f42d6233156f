/*
 * Drives a quest's mission screen, which holds a normal mission list and a hard mission list that
 * slide and fade between each other, and sends a tapped mission through a stamina check before
 * opening a friend-selection subpage. UpdateContent rebuilds both lists from the quest data and
 * sets the starting mode and positions, then calls OnSwitchModeAniComplete to hide whichever list
 * is not shown. PageIn, PageOut and their subpage variants move the scroll views, banner,
 * backgrounds and mode line sideways by the canvas reference width. While a mode-switch tween
 * runs, _isFadeAni makes button clicks do nothing. When stamina is short, popups offer a recovery
 * whose callbacks call the recover API and fill in the shared "RecoverStamina" analytics purchase
 * record.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class MissionPage : SubPage
{
	/// <summary>
	/// Holds the normal mission items. Its parent is the "Scroll" view, and that parent is what the
	/// page tweens move and show or hide.
	/// </summary>
	private RectTransform _rtMissionItemContainer;
    private Text _textTitle;
    private RawImage _rawImageBanner;
	private Image _imageBG;
    private Image _hardImageBG;
    private RectTransform _rtHardModeBg;
    private Button _btnGameMode;
    private Text _textBtnGameMode;
    private RectTransform _rtGameModeLine;
    private Text _textTitleGameMode;
    /// <summary>
    /// Set by UpdateContent, which allows hard mode only when the hard list has missions, and
    /// flipped by SwitchGameMode. The page-out methods check it to decide whether to move the hard
    /// background.
    /// </summary>
    private bool _isHardMode;
	public Sprite normalModeIcon;
	public Sprite hardModeIcon;

    private RectTransform _rtHardMissionItemContainer;

    private QuestData _questData;
    private HardQuestData _hardQuestData;

    /// <summary>
    /// Goes true when a mode-switch tween starts and false in OnSwitchModeAniComplete. While it is
    /// true, OnBtnClicked ignores every button.
    /// </summary>
    private bool _isFadeAni;
    /// <summary>
    /// True from PageIn until the page-in animation finishes. UpdateContent reads it to decide
    /// whether the hard background slides up or snaps into place.
    /// </summary>
    private bool _isPagingIn;
    
	protected override void Awake()
	{
		base.Awake();

        // Every child is looked up by a fixed path. If a child is renamed, Find returns null and
        // the GetComponent call on it throws.
        _textTitle = transform.Find("RawImageBanner/TextSubTitle").GetComponent<Text>();
		_rtMissionItemContainer = transform.Find("Scroll/VerticalLayout").GetComponent<RectTransform>();
		_rawImageBanner = transform.Find("RawImageBanner").GetComponent<RawImage>();
		_imageBG = transform.Find("ImageBG").GetComponent<Image>();
        _hardImageBG = transform.Find("HardImageBG").GetComponent<Image>();
        // Find returns a Transform, so the cast is needed. Children of a UI canvas use
        // RectTransforms, which makes the cast valid.
        _rtHardModeBg = (RectTransform) transform.Find("ImageHardModeBg");
        _btnGameMode = transform.Find("Title/ButtonGameMode").GetComponent<Button>();
        _textBtnGameMode = _btnGameMode.transform.Find("Text").GetComponent<Text>();
        _rtGameModeLine = (RectTransform) transform.Find("ImageLine");
        _textTitleGameMode = _rtGameModeLine.Find("Text").GetComponent<Text>();

        _rtHardMissionItemContainer = (RectTransform) transform.Find("HardModeScroll/VerticalLayout");

        // While the tutorial is active, vertical scrolling and the scrollbar of the normal list
        // are turned off. The hard list's scroll view is not changed.
        if (Singleton<TutorialManager>.Instance.isTutorial()) {
            transform.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
            transform.Find("Scroll/Scrollbar").GetComponent<Scrollbar>().interactable = false;
        }
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void PageIn(float duration = 0.5f, float delay = 0.0f)
	{
        _isPagingIn = true;

		base.PageIn(duration, delay);

		// From() makes the tween start offset by the reference width and end at the current
		// position. With a width of 1280, for example, the view starts at local x 1280 and slides
		// back in from the right.
		_rtMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		
        // This is not a From() tween, so the hard scroll view moves to local x 0 from wherever it
        // was left.
        _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);

		_rawImageBanner.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		
        _imageBG.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);

		_hardImageBG.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);

        _rtGameModeLine.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
	}

    protected override void OnPageInAniFinish()
    {
        base.OnPageInAniFinish();

        _isPagingIn = false;
    }

	public override void PageOut(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOut(duration, delay);

		// This reverses PageIn: each element slides right by the reference width.
		_rtMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		
        _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

		_rawImageBanner.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		
        _imageBG.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

		_hardImageBG.GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

        _rtGameModeLine.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

        // The hard background only needs to drop when hard mode is on. In normal mode
        // UpdateContent and SwitchGameMode have already placed it at y -960.
        if (_isHardMode) {
            _rtHardModeBg.DOAnchorPos(new Vector2(0f, -960f), duration).SetDelay(delay);
        }
	}

	public override void PageInForSubPage(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageInForSubPage(duration, delay);

		// This brings the elements back to x 0 from the left, where PageOutForSubPage left them.
		_rtMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);

		_rawImageBanner.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);
		
        _imageBG.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);

		_hardImageBG.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);

        _rtGameModeLine.DOLocalMoveX(0f, duration).SetDelay(delay);

        // In normal mode the hard scroll view is left where PageOutForSubPage placed it.
        // OnSwitchModeAniComplete has already deactivated it in that mode.
        if (_isHardMode) {
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(0f, duration).SetDelay(delay);
        }
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOutForSubPage(duration, delay);

		// Elements slide left by the reference width while a subpage opens over this page.
		_rtMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		
        _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

		_rawImageBanner.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

		_imageBG.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

		_hardImageBG.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

        _rtGameModeLine.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);

        if (_isHardMode) {
            _rtHardModeBg.DOAnchorPos(new Vector2(0f, -960f), duration).SetDelay(delay);
        }
	}

	public override void OnBtnClicked(Button button)
	{
         // During the tutorial every button on this page is ignored, the back button included,
         // because the base handler is never reached.
         if (Singleton<TutorialManager>.Instance.isTutorial()) {
            return;
        }

        if (_isFadeAni) {
            return;
        }

		// Buttons are matched by GameObject name. Any name not listed here goes to the base page's
		// handler.
		switch (button.name)
		{
        case "ButtonGameMode":
            SwitchGameMode();
            break;           
		default:
			base.OnBtnClicked(button);
			break;
		}
	}

    /// <summary>
    /// Rebuilds both lists and sets the mode. It relies on the references cached in Awake. A
    /// request for hard mode is honoured only when the hard list has at least one mission.
    /// </summary>
    public void UpdateContent(QuestData questData, HardQuestData hardQuestData, bool isHardMode = false)
    {
        _questData = questData;
        _hardQuestData = hardQuestData;

        // The exact type comparison leaves out subclasses such as EventQuestData, so the banner
        // subtitle is set only for plain QuestData. The title text on the next line is set for
        // every type.
        if (_questData.GetType() == typeof(QuestData)) {
            _textTitle.text = _questData.title;
        }

        _rtTitle.Find("TextSubTitle").GetComponent<Text>().text = _questData.title;

        if (_questData.bannerURL.Split(new string[] {"://"}, StringSplitOptions.None) is string[] urlParts && urlParts.Length > 0 && urlParts[0] == "file") {
            var _object = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(urlParts[1], typeof(Sprite));
            if (_object != null) {
				_rawImageBanner.gameObject.SetActive(true);
			    _rawImageBanner.texture = ((Sprite)_object).texture;
                Debug.Log("wwwwwwww");
                _rawImageBanner.SetNativeSize();
            }
        } else if (_questData.bannerURL.Contains("http")) {
            StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(_rawImageBanner, _questData.bannerURL));
        } else {
            _rawImageBanner.gameObject.SetActive(false);
		}

        // Unity's Destroy is deferred to the end of the frame. Until then the old children stay in
        // the container, and the new items are added after them.
        foreach (Transform child in _rtMissionItemContainer) {
            Destroy(child.gameObject);
        }
        
        // firstUnlockRectTransform becomes the scroll target. currUnlockRectTransform is set only
        // while GameData.unlockMission is true, and it marks the newly unlocked mission.
        RectTransform firstUnlockRectTransform = null;
        RectTransform currUnlockRectTransform = null;
        // The list is built from the last mission to the first, so the last mission sits at the
        // top. An arrow goes before every item except the first one created, giving item2, arrow,
        // item1, arrow, item0 for three missions.
        for (int i = _questData.missionList.Count - 1; i >= 0; i--) {
            if (i < _questData.missionList.Count - 1) {
                var imageMissionArrowGo = Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/ImageMissionArrow"));
                imageMissionArrowGo.GetComponent<RectTransform>().SetParent(_rtMissionItemContainer, false);
            }

            QuestMissionData questMissionData = _questData.missionList[i];

            GameObject missionListItemGo = Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/MissionListItem"));
            RectTransform missionListItemRectTransform = missionListItemGo.GetComponent<RectTransform>();
            missionListItemRectTransform.SetParent(_rtMissionItemContainer, false);

            MissionListItem missionListItem = missionListItemGo.GetComponent<MissionListItem>();
            missionListItem.questMissionData = questMissionData;
            // Tracing missions 0 to 3 with 0 to 2 unlocked and no pending unlock: item 2 is met
            // first and becomes the scroll target. If an unlock is pending, item 2 is caught by
            // the check below, the flag clears, and item 1 is then recorded here.
            if (!Singleton<GameData>.Instance.unlockMission && firstUnlockRectTransform == null && questMissionData.isUnlocked) {
                firstUnlockRectTransform = missionListItemRectTransform;
            }
            // Clearing the flag means only the highest unlocked mission counts as newly unlocked,
            // and a later UpdateContent will not report it again.
            if (Singleton<GameData>.Instance.unlockMission && questMissionData.isUnlocked) {
                currUnlockRectTransform = missionListItemRectTransform;
                Singleton<GameData>.Instance.unlockMission = false;
            }

            // Locked items get no click callback, so tapping them does nothing.
            if (questMissionData.isUnlocked) {
                missionListItem.clickCallback = OnMissionListItemClick;
            }
        }

        // When no mission is unlocked, or when the only unlocked one is the newly unlocked
        // mission, firstUnlockRectTransform stays null and no scroll starts.
        if (firstUnlockRectTransform != null) {
            Util.ScrollTo(_rtMissionItemContainer, firstUnlockRectTransform, currUnlockRectTransform, OnUnlockScrollCompleted, 2f);
        }


        foreach (Transform child in _rtHardMissionItemContainer) {
            Destroy(child.gameObject);
        }
        
        RectTransform currHardUnlockRectTransform = null;
        // If the hard quest is null or has no missions, the mode button is disabled and the hard
        // container stays empty.
        if (_hardQuestData == null || _hardQuestData.missionList.Count == 0) {
            _btnGameMode.interactable = false;
        } else {
            _btnGameMode.interactable = true;

            // Uses the same reverse layout as the normal list. currHardUnlockRectTransform becomes
            // the first unlocked item met, which is the unlocked mission with the highest index.
            for (int i = _hardQuestData.missionList.Count - 1; i >= 0; i--) {
                if (i < _hardQuestData.missionList.Count - 1) {
                    var imageMissionArrowGo = Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/ImageMissionArrow"));
                    imageMissionArrowGo.GetComponent<RectTransform>().SetParent(_rtHardMissionItemContainer, false);
                }
                
                HardQuestMissionData data = _hardQuestData.missionList[i];

                GameObject missionListItemGo = Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/HardMissionListItem"));
                RectTransform missionListItemRectTransform = missionListItemGo.GetComponent<RectTransform>();
                missionListItemRectTransform.SetParent(_rtHardMissionItemContainer, false);

                HardMissionListItem missionListItem = missionListItemGo.GetComponent<HardMissionListItem>();
                missionListItem.hardQuestMissionData = data;
                if (data.isUnlocked) {
                    if (currHardUnlockRectTransform == null) {
                        currHardUnlockRectTransform = missionListItemRectTransform;
                    }
                    missionListItem.clickCallback = OnHardMissionListItemClick;
                }
            }
        }

        if (currHardUnlockRectTransform != null) {
            Util.ScrollTo(_rtHardMissionItemContainer, currHardUnlockRectTransform, null, null, 2f);
        }
        
        // When hard mode is requested but the hard list is empty, the page falls back to normal
        // mode.
        _isHardMode = isHardMode && _hardQuestData != null && _hardQuestData.missionList.Count > 0;
        if (_isHardMode) {
            _textBtnGameMode.text = K_Localization.Get("lbNormalModeBtn");
            // During page-in, the hard background starts at y -960 and slides up over 0.5 seconds.
            // Otherwise it snaps to its place.
            if (_isPagingIn) {
                _rtHardModeBg.anchoredPosition = new Vector2(0f, -960f);
                _rtHardModeBg.DOAnchorPos(Vector2.zero, 0.5f);
            } else {
                _rtHardModeBg.anchoredPosition = Vector2.zero;
            }

            _textTitleGameMode.text = K_Localization.Get("lbHardModeTitle");
            _rtHardMissionItemContainer.parent.gameObject.SetActive(true);

            _hardImageBG.color = Color.white;
            // The normal list is placed at x -640. OnSwitchModeAniComplete, called at the end of
            // this method, then moves it to x 640 and deactivates it.
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(640f, -45.1f);
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-640f, -45.1f);
        } else {
            _textBtnGameMode.text = K_Localization.Get("lbHardModeBtn");

            _rtHardModeBg.anchoredPosition = new Vector2(0f, -960f);

            _textTitleGameMode.text = K_Localization.Get("lbNormalModeTitle");
            _rtMissionItemContainer.parent.gameObject.SetActive(true);

            // The hard background's alpha is set to 0, so it is invisible in normal mode.
            // SwitchGameMode fades it in and out.
            _hardImageBG.color = new Color(1f, 1f, 1f, 0f);
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -45.1f);
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-640f, -45.1f);
        }

        // Called directly, with no tween, so that _isFadeAni is cleared and the list that is not
        // shown is parked and deactivated.
        OnSwitchModeAniComplete();
    }

    /// <summary>
    /// Flips the mode. The incoming list is activated at x 640 and slides to x 0 while the outgoing
    /// list slides to x -640, both over 0.5 seconds. Only the outgoing tween has the completion
    /// callback, which hides that list.
    /// </summary>
    private void SwitchGameMode()
    {
        _isHardMode = !_isHardMode;
        if (_isHardMode) {
            _textBtnGameMode.text = K_Localization.Get("lbNormalModeBtn");

            _rtHardModeBg.DOAnchorPos(Vector2.zero, 0.5f);

            _textTitleGameMode.text = K_Localization.Get("lbHardModeTitle");
            _rtHardMissionItemContainer.parent.gameObject.SetActive(true);

            // Set before the tweens start, so taps are ignored until OnSwitchModeAniComplete runs.
            _isFadeAni = true;
            _hardImageBG.DOColor(Color.white, 0.5f);
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(640f, -45.1f);
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, -45.1f), 0.5f);
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-640f, -45.1f), 0.5f).OnComplete(OnSwitchModeAniComplete);
        } else {
            _textBtnGameMode.text = K_Localization.Get("lbHardModeBtn");

            _rtHardModeBg.DOAnchorPos(new Vector2(0, -960f), 0.5f);

            _textTitleGameMode.text = K_Localization.Get("lbNormalModeTitle");
            _rtMissionItemContainer.parent.gameObject.SetActive(true);

            _isFadeAni = true;
            _hardImageBG.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(640f, -45.1f);
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, -45.1f), 0.5f);
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-640f, -45.1f), 0.5f).OnComplete(OnSwitchModeAniComplete);
        }
    }

    /// <summary>
    /// Moves the list that is not shown to x 640 and deactivates it. The list on screen is not
    /// touched.
    /// </summary>
    private void OnSwitchModeAniComplete()
    {
        _isFadeAni = false;
        if (_isHardMode) {
            _rtMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(640f, -45.1f);
            _rtMissionItemContainer.parent.gameObject.SetActive(false);
        } else {
            _rtHardMissionItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(640f, -45.1f);
            _rtHardMissionItemContainer.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds an UnlockAni prefab as a child of the given transform, then plays the unlock sound 0.5
    /// seconds later.
    /// </summary>
    private void OnUnlockScrollCompleted(RectTransform rectTransform)
    {
        var imageMissionArrowGo = Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/UnlockAni"));
        imageMissionArrowGo.GetComponent<RectTransform>().SetParent(rectTransform, false);

        // Invoke finds the method by its name string, so PlayUnlockSound must keep exactly this
        // name.
        Invoke("PlayUnlockSound", 0.5f);
    }

    private void PlayUnlockSound()
    {
        Singleton<SoundManager>.Instance.PlaySoundEffect("unlock");
    }

    /// <summary>
    /// When a subpage's back button is pressed, this page's elements slide back in from the left
    /// over 0.5 seconds.
    /// </summary>
    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        PageInForSubPage(0.5f, 0f);
    }

    /// <summary>
    /// There are three outcomes. With staminaMax 50 and requiredTP 60 the mission can never be
    /// afforded, so only a notice is shown. With stamina 10, requiredTP 20 and staminaMax 50 a
    /// recovery is offered. Otherwise the mission opens.
    /// </summary>
    private void OnMissionListItemClick(MissionListItem missionListItem)
    {
        UserData userData = Singleton<GameData>.Instance.userData;
        if (userData.staminaMax < missionListItem.questMissionData.requiredTP) {
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("StaminaNotEnough"), string.Empty);
        } else if (userData.stamina < missionListItem.questMissionData.requiredTP) {
            // Fills in the "RecoverStamina" purchase record that the popup and API callbacks read
            // back with GetPurchaseData. extraData records whether the recovery offered uses an
            // item or gold.
            AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.NewPurchaseData("RecoverStamina");
            if (userData.numStaminaRecover > 0) {
                purchaseData.extraData = "ByItem";
                Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"), K_Localization.Get("gachaMsg1") + K_Localization.Get("lblItemStaminaRecover") + K_Localization.Get("Recover_stamina_content") + userData.numStaminaRecover.ToString() + K_Localization.Get("lblItemStaminaRecover"), RecoverStaminaByItemPopupCallback);
            } else {
                purchaseData.extraData = "ByGold";
                Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("StaminaNotEnough"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Recover_stamina_content") + userData.realCoin.ToString() + K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
            }
        } else {
            // At tutorial steps 5, 9 and 12, only mission IDs 1, 2 and 3 respectively go on; other
            // taps return. Any tap that is accepted advances the tutorial, and no page cache is
            // stored.
            if (Singleton<TutorialManager>.Instance.isTutorial()) {
                if (Singleton<TutorialManager>.Instance.tutorialIndex == 5 && missionListItem.questMissionData.missionID != 1) {
                    return;
                }
                if (Singleton<TutorialManager>.Instance.tutorialIndex == 9 && missionListItem.questMissionData.missionID != 2) {
                    return;
                }
                if (Singleton<TutorialManager>.Instance.tutorialIndex == 12 && missionListItem.questMissionData.missionID != 3) {
                    return;
                }
                Singleton<TutorialManager>.Instance.TutorialNext();
            } else {
                // The cache key is "eventQuest_" plus questID for event quests, and "quest_" plus
                // instanceID for any other type. An instanceID of 7, for example, gives "quest_7".
                if (_questData.GetType() == typeof(EventQuestData)) {
                    EventQuestData eqd = (EventQuestData) _questData;
                    Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(GetType(), "eventQuest_" + eqd.questID.ToString());
                } else {
                    Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(GetType(), "quest_" + _questData.instanceID.ToString());
                }
            }
            
            // The click is reported first, then this page slides left, and then the
            // friend-selection subpage is created and given the mission.
            BtnClickEvent(this, missionListItem.GetComponent<Button>().name);
            PageOutForSubPage();
            PrematchSelectFriendPage subPage = (PrematchSelectFriendPage) AddSubPage("Prefab/Home/Quest/PrematchSelectFriendPage");
            subPage.questMissionData = missionListItem.questMissionData;
        }
    }

    /// <summary>
    /// Works like OnMissionListItemClick but has no tutorial gate. Its cache key is "hardQuest_"
    /// plus the hard quest's instanceID, and the subpage receives hardQuestMissionData.
    /// </summary>
    private void OnHardMissionListItemClick(HardMissionListItem hardMissionListItem)
    {
        UserData userData = Singleton<GameData>.Instance.userData;
        if (userData.staminaMax < hardMissionListItem.hardQuestMissionData.requiredTP) {
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("StaminaNotEnough"), string.Empty);
        } else if (userData.stamina < hardMissionListItem.hardQuestMissionData.requiredTP) {
            AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.NewPurchaseData("RecoverStamina");
            if (userData.numStaminaRecover > 0) {
                purchaseData.extraData = "ByItem";
                Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"), K_Localization.Get("gachaMsg1") + K_Localization.Get("lblItemStaminaRecover") + K_Localization.Get("Recover_stamina_content") + userData.numStaminaRecover.ToString() + K_Localization.Get("lblItemStaminaRecover"), RecoverStaminaByItemPopupCallback);
            } else {
                purchaseData.extraData = "ByGold";
                Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("StaminaNotEnough"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Recover_stamina_content") + userData.realCoin.ToString() + K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
            }
        } else {
            Singleton<GameData>.Instance.pageCache = new GameData.PageCacheData(GetType(), "hardQuest_" + _hardQuestData.instanceID.ToString());
            BtnClickEvent(this, hardMissionListItem.GetComponent<Button>().name);
            PageOutForSubPage();
            PrematchSelectFriendPage subPage = (PrematchSelectFriendPage) AddSubPage("Prefab/Home/Quest/PrematchSelectFriendPage");
            subPage.hardQuestMissionData = hardMissionListItem.hardQuestMissionData;
        }
    }

    /// <summary>
    /// Yes calls the recover API with use_item "1". No falls back to a gold offer and appends
    /// "_ByGold", giving "ByItem_ByGold", which OnRecoverStaminaCallback still treats as a gold
    /// purchase.
    /// </summary>
    private void RecoverStaminaByItemPopupCallback(Popup popup, Button button)
    {
        AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");
        if (button.name == "ButtonYes") {
            BtnClickEvent(this, "RecoverStByItemPopupYes");
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("use_item", "1");
            Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dict, OnRecoverStaminaCallback);
        } else {
            UserData userData = Singleton<GameData>.Instance.userData;
            purchaseData.extraData += "_ByGold";
            // With less than one real coin, the gold offer is skipped. The purchase is recorded as
            // Fail_NotEnough and sent right away.
            if (userData.realCoin < 1) {
                purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
                AnalyticsData_PurchaseData.SendAll();
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);
            } else {
                Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("LbShopTpRecover"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Recover_stamina_content") + userData.realCoin.ToString() + K_Localization.Get("goldCoin"), RecoverStaminaPopupCallback);
            }
        }
    }

    /// <summary>
    /// Yes with at least one real coin calls the recover API with use_item "-1". Yes without coins
    /// only shows a notice and does not set a result here. No records Fail_Cancel and sends it.
    /// </summary>
    private void RecoverStaminaPopupCallback(Popup popup, Button button)
    {
        AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");
        if (button.name == "ButtonYes") {
            UserData userData = Singleton<GameData>.Instance.userData;
            if (userData.realCoin < 1) {
                BtnClickEvent(this, "RecoverStByRealCoinPopupYes");
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty);
            } else {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("use_item", "-1");
                Singleton<Request>.Instance.CallAPI(Request.API_RECOVER_STAMINA, dict, OnRecoverStaminaCallback);
            }
        } else {
            BtnClickEvent(this, "RecoverStByRealCoinPopupNo");
            purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
            AnalyticsData_PurchaseData.SendAll();
        }
    }

    /// <summary>
    /// An error_code of 0 counts as success and any other value as Fail. The record is sent in both
    /// cases.
    /// </summary>
    private void OnRecoverStaminaCallback(JSONNode jsonNode)
    {
        AnalyticsData_PurchaseData purchaseData = AnalyticsData_PurchaseData.GetPurchaseData("RecoverStamina");
        if (jsonNode["error_code"].AsInt == 0) {
            purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;
            string pageType = string.Empty;
            if (_questData.GetType() == typeof(EventQuestData)) {
                pageType = "Event";
            } else {
                pageType = "Quest";
            }
            // The tracked currency is RealCoin whenever extraData contains "ByGold", so both
            // "ByGold" and "ByItem_ByGold" count as gold. Anything else counts as the recovery
            // coupon.
            Singleton<TapjoyController>.Instance.TrackEvent("Purchase", "RecoverStamina", (purchaseData.extraData.Contains("ByGold")) ? "RealCoin" : "RecoverStaminaCoupon", pageType, 0);
            
            // The resource change adds deltaStamina to stamina and subtracts 1 of whichever
            // currency was spent.
            Dictionary<AnalyticsData_ResourceType, int> resourceDict = new Dictionary<AnalyticsData_ResourceType, int>();
            resourceDict.Add(AnalyticsData_ResourceType.Stamina, Singleton<GameData>.Instance.userData.deltaStamina);
            if (purchaseData.extraData.Contains("ByGold")) {
                resourceDict.Add(AnalyticsData_ResourceType.RealCoin, -1);
            } else {
                resourceDict.Add(AnalyticsData_ResourceType.RecoverStaminaCoupon, -1);
            }
            // The analytics category comes from the exact type of _questData, even when the
            // mission tapped came from the hard list.
            if (_questData.GetType() == typeof(EventQuestData)) {
                AnalyticsData_Resource.ResourceUpdate("RecoverStamina", AnalyticsData_ItemTypes.EventMission, resourceDict);
            } else {
                AnalyticsData_Resource.ResourceUpdate("RecoverStamina", AnalyticsData_ItemTypes.QuestMission, resourceDict);
            }

            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("recoveriedStamina"), string.Empty);
        } else {
            purchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
        }
        AnalyticsData_PurchaseData.SendAll();
    }
}
