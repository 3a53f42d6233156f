/*
 * Runs the match screen UI on top of MatchInfo, which holds the match state. Awake looks up every
 * widget by hierarchy path and hooks callbacks from the power bar, both sync bars, the message
 * animations and the side panels. Start then restores the saved speed and auto-skill settings,
 * applies per-tutorial lockouts and loads skill cut-in prefabs from the asset bundle. It fades a
 * black cover and tells MatchInfo it is ready for kickoff. Time.timeScale is shared state: 0
 * pauses, and most resume handlers rebuild it from the fast-forward toggle, so that toggle's isOn
 * is the lasting speed setting. While the sync start animation plays, a FeverMode call is parked
 * in _waitMatchSyncBarStartFever and fired later by the WaitSyncStartDelay coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class MatchScene : MonoBehaviour
{
    /// <summary>
    /// Time.timeScale value used while fast-forward is on. UpdateFastForwardBtn compares timeScale
    /// to it with exact equality, and the "match_time" preference defaults to the same 2, so a
    /// first run starts fast-forwarded with the toggle on.
    /// </summary>
    public const float kFastForwardSpeed = 2;

    /// <summary>
    /// PlayGoalAnimation picks one of these five sprites by reward rarity 1 to 5; any other rarity
    /// falls back to rareball1.
    /// </summary>
    public Sprite rareball1;
    public Sprite rareball2;
    public Sprite rareball3;
    public Sprite rareball4;
    public Sprite rareball5;

    /// <summary>
    /// Found by GameObject name in Awake; nearly every handler reads match state from it or reports
    /// back to it.
    /// </summary>
    MatchInfo matchInfo;

    Button _buttonShoot;
    Image _imageShootGlow;
    Toggle _toggleAutoSkill;
    Toggle _toggleFastForward;
    RectTransform _rtPanelHalfTime;
    Text _panelHalfTimeTimer;
    /// <summary>
    /// Seconds left on the half-time countdown: set to 45 by ShowHalfTimeLayout and counted down in
    /// Update only while the half-time panel is active.
    /// </summary>
    float _halfTimeTimer;
    RectTransform _rtPanelAutoSkillOverlay;
    /// <summary>
    /// Pulsed after a player goal; OnGoalMessageAniFninish and UpdateRewardCount chain their tweens
    /// on this transform before MatchInfo hears "goal".
    /// </summary>
    RectTransform _rtRewardCountImage;

    SkillCutInDataConfig _skillCutinConfig;

    /// <summary>
    /// The prefab cut-in now playing; OnSkillCutIn hides it only if the finishing instance is still
    /// this one.
    /// </summary>
    public SkillCutInUI currSkillCutInUI;
    Animator _skillCutinAnimator;
    Image _imageSkillCutIn;
    Image _imageStartCover;

    /// <summary>
    /// Maps a skill cut-in id to its instantiated prefab, filled once in Start. Dictionary.Add
    /// throws if GetCutinDataList returns the same id twice. An id missing here sends
    /// PlaySkillCutin to the sprite-and-animator path.
    /// </summary>
    public Dictionary<int, SkillCutInUI> dictSkillIdToSkillCutIn = new Dictionary<int, SkillCutInUI>();

    Image _imageSyncBarBg;

    Image _imageSyncBtnEffect;

    Image _imageScorer;

    Text _textSkillCutin;
    Text _textScorer;
    Text _textPlayerAttackValue;
    Text _textOppoAttackValue;
    Text _textPlayerDefenceValue;
    Text _textOppoDefenceValue;
    Text _textRewardCount;


    /// <summary>
    /// Filled in Start from IconContainer1..IconContainer5 in that order, so IconContainer1 is
    /// index 0. UpdateMatchIconContainers indexes this list by a character read from footballer
    /// names.
    /// </summary>
    public List<MatchIconContainer> matchIconContainers = new List<MatchIconContainer>();

    /// <summary>
    /// Reads the power bar's current result; OnPowBarPopupResultFinish treats a result of 2 as the
    /// one that ends the shoot tutorial.
    /// </summary>
    public int shootBarResult
    {
        get
        {
            return _chargePowBarEffect.GetResult();
        }
    }

    public ChargePowBarEffect chargePowBarEffect
    {
        get
        {
            return _chargePowBarEffect;
        }
    }

    IconBase _iconBasePlayerLogo;
    IconBase _iconBaseOppoLogo;

    HalfTimeSubsituteMenu _panelSubsitute;
    FootballerStatusPanel _panelfootballerStatus;

    Canvas _canvasBG;
    Canvas _canvasMG;
    Canvas _canvasFG;
    Canvas _canvasOverlay;

    CanvasGroup _cgScorer;
    ChargePowBarEffect _chargePowBarEffect;

    GameObject _goSyncStartAnimation;
    GameObject _goSyncBarLAnimation;
    GameObject _goSyncBarRAnimation;

    GameObject _goalAnimation;
    GameObject _emenyGoalAnimation;
    GameObject _kickoffAnimation;
    GameObject _halfTimeAnimation;
    GameObject _foulAnimation;
    GameObject _endGameAnimation;

    /// <summary>
    /// The same three handlers serve both bars and branch on the bar's GameObject name. The player
    /// bar is found at a path ending in "SyncBar", and the opponent bar at one ending in
    /// "SliderOppo".
    /// </summary>
    public MatchSyncBar matchSyncBarPlayer;
    public MatchSyncBar matchSyncBarOppo;

    bool _isPause = false;

    /// <summary>
    /// Copied from TutorialManager in Start. -1 means no tutorial, and only then is the auto-skill
    /// choice saved. Values 2, 5, 9 and 12 get special UI handling in Start.
    /// </summary>
    public int tutorialIndex = -1;

    /// <summary>
    /// Set only for tutorial 12; the first auto-skill toggle change then advances the tutorial and
    /// unpauses the game that Start paused.
    /// </summary>
    bool _isAutoTutorial = false;
    /// <summary>
    /// Set only for tutorial 9. OnMatchSyncBarMax pauses and shows the tutorial when the player bar
    /// fills, and the next sync press advances it and restores speed.
    /// </summary>
    bool _isSyncTutorial = false;

    /// <summary>
    /// Debounce clock for defend bar changes: -1 means idle. OnDefendBarValueChanged restarts it at
    /// 0, and Update calls ShowDefendBarNote once more than 0.2 scaled seconds pass with no further
    /// change.
    /// </summary>
    float _timePassValueChange;
    float _lastDefendBarValue;

    /// <summary>
    /// Single slot for a bar whose FeverMode must wait until the sync start animation ends. A
    /// second deferral before the coroutine runs replaces the first, and WaitSyncStartDelay clears
    /// the slot after firing it.
    /// </summary>
    MatchSyncBar _waitMatchSyncBarStartFever;

    Button _syncBtn;

    void Awake()
    {
        // GameObject.Find only returns an active object named "MatchInfo". The transform.Find
        // paths below return null if the hierarchy is renamed, and the chained GetComponent call
        // then throws.
        matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();
        _canvasBG = transform.Find("CanvasBG").GetComponent<Canvas>();
        _canvasMG = transform.Find("CanvasMG").GetComponent<Canvas>();
        _canvasFG = transform.Find("CanvasFG").GetComponent<Canvas>();
        _canvasOverlay = transform.Find("Canvas").GetComponent<Canvas>();

        _imageStartCover = _canvasOverlay.transform.Find("ImageStartCover").GetComponent<Image>();

        _toggleAutoSkill = _canvasMG.transform.Find("PanelTop/ToggleAutoSkill").GetComponent<Toggle>();
        _toggleFastForward = _canvasMG.transform.Find("PanelTop/ToggleFastForward").GetComponent<Toggle>();

        _buttonShoot = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/ButtonShoot").GetComponent<Button>();
        _imageShootGlow = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/ImageShootGlow").GetComponent<Image>();

        _chargePowBarEffect = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/ChargePowBar").GetComponent<ChargePowBarEffect>();
        // Fires when the power bar finishes showing its result; that handler resumes play or
        // steers the shoot tutorial.
        _chargePowBarEffect.onPopResultFinish += OnPowBarPopupResultFinish;

        _rtPanelHalfTime = _canvasOverlay.transform.Find("PanelHalfTime").GetComponent<RectTransform>();
        _panelHalfTimeTimer = _rtPanelHalfTime.Find("ButtonCountine/TimerText").GetComponent<Text>();

        _imageSyncBarBg = _canvasFG.transform.Find("SyncBarBG").GetComponent<Image>();

        _skillCutinAnimator = _canvasMG.transform.Find("PanelEvent/PanelCutIn").GetComponent<Animator>();
        _imageSkillCutIn = _skillCutinAnimator.transform.Find("ImageSkillCutIn").GetComponent<Image>();
        _textSkillCutin = _skillCutinAnimator.transform.Find("TextSkillName").GetComponent<Text>();

        _textScorer = _canvasMG.transform.Find("PanelEvent/PanelScorer/TextScorer").GetComponent<Text>();
        _imageScorer = _canvasMG.transform.Find("PanelEvent/PanelScorer/ImageScorer").GetComponent<Image>();

        _cgScorer = _canvasMG.transform.Find("PanelEvent/PanelScorer").GetComponent<CanvasGroup>();

        _iconBasePlayerLogo = _canvasMG.transform.Find("PanelTop/PanelMatchInfo/IconBasePlayerLogo").GetComponent<IconBase>();
        _iconBaseOppoLogo = _canvasMG.transform.Find("PanelTop/PanelMatchInfo/IconBaseOppoLogo").GetComponent<IconBase>();

        _panelSubsitute = _canvasOverlay.transform.Find("PanelSubsitute").GetComponent<HalfTimeSubsituteMenu>();
        // Both side panels resume at the toggle's speed when they close, which undoes the pause
        // set by the pause menu.
        _panelSubsitute.onHideCallback = OnHideAnimationCompleted;

        _panelfootballerStatus = _canvasOverlay.transform.Find("FootballerStatusPanel").GetComponent<FootballerStatusPanel>();
        _panelfootballerStatus.closeCallback = OnHideAnimationCompleted;

        _syncBtn = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/SyncBtn").GetComponent<Button>();

        _glowSyncBtnImage = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/SyncBtn/GlowSyncBtn").GetComponent<Image>();
        _imageSyncBtnEffect = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/SyncBtn/ImageEffect").GetComponent<Image>();

        _goSyncStartAnimation = _canvasMG.transform.Find("PanelEvent/SyncStartAnimation").gameObject;
        // The end callback only deactivates this object. Its activeSelf is the flag the sync
        // handlers check to decide whether to defer FeverMode.
        _goSyncStartAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = SyncStartAnimationComplete;

        // The sync bar side effects stay hidden until the player bar fills and are hidden again
        // when player fever ends.
        _goSyncBarRAnimation = _imageSyncBarBg.transform.Find("BGR").gameObject;
        _goSyncBarRAnimation.SetActive(false);

        _goSyncBarLAnimation = _imageSyncBarBg.transform.Find("BGL").gameObject;
        _goSyncBarLAnimation.SetActive(false);

        // The player-goal and opponent-goal animations share one finish callback, which tells them
        // apart by which one is still active.
        _goalAnimation = _canvasFG.transform.Find("goal3_ani").gameObject;
        _goalAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnGoalMessageAniFninish;
        _goalAnimation.SetActive(false);

        _emenyGoalAnimation = _canvasFG.transform.Find("goal_ani").gameObject;
        _emenyGoalAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnGoalMessageAniFninish;
        _emenyGoalAnimation.SetActive(false);

        _foulAnimation = _canvasFG.transform.Find("Foul").gameObject;
        _foulAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnFoulMessageAniFinish;
        _foulAnimation.SetActive(false);

        _kickoffAnimation = _canvasFG.transform.Find("KickOff").gameObject;
        _kickoffAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnKickOffMessageAniFinish;
        _kickoffAnimation.SetActive(false);

        _halfTimeAnimation = _canvasFG.transform.Find("Half").gameObject;
        _halfTimeAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnHalfTimeMessageAniFinish;
        _halfTimeAnimation.SetActive(false);

        _endGameAnimation = _canvasFG.transform.Find("End").gameObject;
        _endGameAnimation.GetComponent<AnimationCallBack>().onAniCompleteCallback = OnEndGameMessageAniFinish;
        _endGameAnimation.SetActive(false);


        matchSyncBarPlayer = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/SyncBar").GetComponent<MatchSyncBar>();
        matchSyncBarOppo = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/ImageBG/SliderOppo").GetComponent<MatchSyncBar>();

        // The max callback fires when a bar fills, the start callback when fever begins and the
        // end callback when it ends; each receives the bar so the handler can branch by name.
        matchSyncBarPlayer.onSliderMaxCallback = OnMatchSyncBarMax;
        matchSyncBarOppo.onSliderMaxCallback = OnMatchSyncBarMax;
        matchSyncBarPlayer.onFeverModeStartCallback = OnFeverModeStart;
        matchSyncBarOppo.onFeverModeStartCallback = OnFeverModeStart;
        matchSyncBarPlayer.onFeverModeEndCallback = OnFeverModeEnd;
        matchSyncBarOppo.onFeverModeEndCallback = OnFeverModeEnd;

        _textPlayerAttackValue = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/TextPlayerAttackValue").GetComponent<Text>();
        _textOppoAttackValue = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/TextOppoAttackValue").GetComponent<Text>();
        _textPlayerDefenceValue = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/TextPlayerDefenceValue").GetComponent<Text>();
        _textOppoDefenceValue = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/TextOppoDefenceValue").GetComponent<Text>();
        _textRewardCount = _canvasMG.transform.Find("PanelTop/PanelReward/TextRewardCount").GetComponent<Text>();
        _rtRewardCountImage = _canvasMG.transform.Find("PanelTop/PanelReward/Image").GetComponent<RectTransform>();

        Transform playerChemistryContainer = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/PlayerChemistryContainer");
        // Six icons per side, named ChemistryIcon1..ChemistryIcon6; the UpdateActivatedChemistry
        // methods fill them in order and hide the rest.
        _chemistryIconsPlayer = new ChemistryIcon[6];
        for (int i=0; i<6; i++)
        {
            _chemistryIconsPlayer[i] = playerChemistryContainer.Find("ChemistryIcon" + (i + 1)).GetComponent<ChemistryIcon>();
            _chemistryIconsPlayer[i].onPointerEnterIcon += PointerEnterChemistryIcon;
            _chemistryIconsPlayer[i].onPointerExitIcon += PointerExitChemistryIcon;
        }

        Transform oppoChemistryContainer = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/OppoChemistryContainer");
        _chemistryIconsOppo = new ChemistryIcon[6];
        for (int i=0; i<6; i++)
        {
            _chemistryIconsOppo[i] = oppoChemistryContainer.Find("ChemistryIcon" + (i + 1)).GetComponent<ChemistryIcon>();
            _chemistryIconsOppo[i].onPointerEnterIcon += PointerEnterChemistryIcon;
            _chemistryIconsOppo[i].onPointerExitIcon += PointerExitChemistryIcon;
        }

        // The details panel starts at zero scale, and step 0 marks it hidden; step stays -1 only
        // if the panel is absent, which turns the show and hide logic into no-ops.
        chemistryDetailsRt = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/ChemistryDetails").GetComponent<RectTransform>();
        if (chemistryDetailsRt != null)
        {
            _chemistryTitle = chemistryDetailsRt.Find("Title").GetComponent<Text>();
            _chemistryDetails = chemistryDetailsRt.Find("Details").GetComponent<Text>();
            chemistryDetailsRt.localScale = Vector3.zero;

            _currChemistryDetailsStep = 0;
        }

        _rtPanelAutoSkillOverlay = _canvasMG.transform.Find("PanelBottom/PanelMatchControl/PanelAutoSkillOverlay").GetComponent<RectTransform>();

        // The quick-win button is shown and wired only in debug builds, where it ends the match
        // through MatchInfo.
        Button buttonQuickWin = _canvasMG.transform.Find("PanelTop/ButtonQuickWin").GetComponent<Button>();
        buttonQuickWin.gameObject.SetActive(Debug.isDebugBuild);
        if (Debug.isDebugBuild)
        {
            buttonQuickWin.onClick.AddListener(() =>
            {
                matchInfo.DebugEndGame();
            });
        }

        System.GC.Collect();
    }

    //  New Chemistry UI
    private ChemistryIcon[] _chemistryIconsPlayer;
    private ChemistryIcon[] _chemistryIconsOppo;
    public RectTransform chemistryDetailsRt;
    private Text _chemistryTitle;
    private Text _chemistryDetails;

    /// <summary>
    /// Details panel state: 0 hidden, 1 shown, 2 hide pending. HideChemistryDetails moves 1 to 2,
    /// Update turns 2 into 0 after delayHideChemistryDetailTime unscaled seconds, and
    /// ShowChemistryDetails moves 2 back to 1 with no new animation.
    /// </summary>
    private int _currChemistryDetailsStep = -1;
    /// <summary>
    /// 0.3 s hide delay, also reused as the hide tween length and as the reward count pulse
    /// duration in OnGoalMessageAniFninish.
    /// </summary>
    private const float delayHideChemistryDetailTime = 0.3f;
    private float _currDelayHideChemistryDetailTime;


    void Start()
    {
        SoundManager.Instance.PlayBGM("music_match", false);

        // Read before the tutorial switch below, which depends on it.
        tutorialIndex = TutorialManager.Instance.tutorialIndex;

        _waitMatchSyncBarStartFever = null;

        // Builds "text_shoot_" plus a language suffix; any language other than the two named gets
        // the English sprite from Resources under UI/Match.
        string shootTextFilename = "text_shoot_";
        if (K_Localization.language == "Vietnam")
        {
            shootTextFilename += "Vietnam";
        }
        else if (K_Localization.language == "Chinese")
        {
            shootTextFilename += "Chinese";
        }
        else
        {
            shootTextFilename += "English";
        }
        _buttonShoot.transform.Find("ImageShootText").GetComponent<Image>().sprite = UnityEngine.Resources.Load<Sprite>("UI/Match/" + shootTextFilename);

        // Puts every overlay into its hidden state before play; ResetAll repeats most of these
        // steps for a restart.
        _chargePowBarEffect.HideChargePowBar();
        _skillCutinAnimator.gameObject.SetActive(false);
        _rtPanelHalfTime.gameObject.SetActive(false);
        _halfTimeTimer = 0f;

        _panelSubsitute.HideSubsituteMenu();
        _panelfootballerStatus.HideFootballerStatus();

        _canvasBG.gameObject.SetActive(false);
        _cgScorer.alpha = 0f;

        _goSyncStartAnimation.SetActive(false);

        // Containers are found by global name, so all five must exist and be active or
        // GetComponent on null throws.
        for (int i = 1; i <= 5; i++)
        {
            MatchIconContainer icon = GameObject.Find("IconContainer" + i).GetComponent<MatchIconContainer>();
            matchIconContainers.Add(icon);
        }


        if (GameObject.Find("PanelFootballerUI"))
        {
            foreach (FootballerBase fb in matchInfo.listAllFootballerBase)
            {
                // The UI prefab is created once per footballer and parented without keeping world
                // position. Its name suffix comes from this scene object's own name, so every
                // created UI object gets the same name.
                RectTransform parentRt = GameObject.Find("PanelFootballerUI").GetComponent<RectTransform>();

                fb.footballerUI = (Instantiate(Resources.Load("Prefab/Match/FootballerUI") as GameObject) as GameObject).GetComponent<FootballerUI>();
                fb.footballerUI.name = "FootballerUI (" + name + ")";
                fb.footballerUI.footballer = fb;
                fb.footballerUI.GetComponent<RectTransform>().SetParent(parentRt, false);
            }
        }

        // Restores the saved speed, 2 by default. Tutorial cases below may override it with 0, so
        // this must come before the switch.
        Time.timeScale = PlayerPrefs.GetFloat("match_time", 2);

        // Stored as 1 for on. While auto-skill is on, the shoot button is disabled and its glow
        // hidden, which also makes OnShootBtnDown return early.
        matchInfo.isAutoSkillEnabled = PlayerPrefs.GetInt("match_auto_skill", 0) == 1 ? true : false;
        _toggleAutoSkill.isOn = matchInfo.isAutoSkillEnabled;
        _buttonShoot.interactable = !_toggleAutoSkill.isOn;
        _imageShootGlow.enabled = !_toggleAutoSkill.isOn;

        // Must run after timeScale is set, because the toggle state is derived from it.
        UpdateFastForwardBtn();
        UpdateMatchIconContainers(matchInfo.listFootballerPlayer);
        UpdateDefendBarSlider();
        UpdateRewardCount(true);

        _iconBasePlayerLogo.iconData = GameData.Instance.userData.teamIconData;
        _iconBaseOppoLogo.iconData = GameData.Instance.matchMissionData.currTeamData.teamIconData;

        _isPause = false;
        foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
        {
            audioSource.volume = SoundManager.Instance.soundVolume;
        }
        // The sync button starts usable only if the player bar is already full; otherwise
        // OnMatchSyncBarMax enables it later.
        _syncBtn.interactable = matchSyncBarPlayer.isSyncBarFull;
        _glowSyncBtnImage.enabled = _syncBtn.interactable;
        _syncBtn.transform.Find("BtnImage").GetComponent<Image>().color = Color.white;

        _timePassValueChange = -1f;

        // Tutorial 2 pauses at once and locks pause, shoot and auto-skill. Tutorials 5 and 9 hide
        // auto-skill and lock pause, with 9 also arming the sync tutorial. Tutorial 12 pauses and
        // jumps to step 6 but leaves the auto-skill toggle visible, because toggling it is what
        // resumes play.
        switch (tutorialIndex)
        {
            case 2:
                {
                    Time.timeScale = 0f;
                    TutorialManager.Instance.ShowTutorial();
                    _canvasMG.transform.Find("PanelTop/ButtonPause").GetComponent<Button>().interactable = false;
                    _buttonShoot.interactable = false;
                    _toggleAutoSkill.enabled = false;
                    _toggleAutoSkill.gameObject.SetActive(false);

                    break;
                }

            case 5:
                {
                    _toggleAutoSkill.enabled = false;
                    _toggleAutoSkill.gameObject.SetActive(false);
                    _canvasMG.transform.Find("PanelTop/ButtonPause").GetComponent<Button>().interactable = false;
                    break;
                }
            case 9:
                {
                    _isSyncTutorial = true;

                    _toggleAutoSkill.enabled = false;
                    _toggleAutoSkill.gameObject.SetActive(false);
                    _canvasMG.transform.Find("PanelTop/ButtonPause").GetComponent<Button>().interactable = false;
                    break;
                }
            case 12:
                {
                    _isAutoTutorial = true;
                    Time.timeScale = 0f;
                    _canvasMG.transform.Find("PanelTop/ButtonPause").GetComponent<Button>().interactable = false;
                    TutorialManager.Instance.ShowTutorial();
                    TutorialManager.Instance.TutorialSetStep(6);
                    break;
                }
            default: break;

        }

        // The player side reads activated chemistry from team data, while the opponent side gets a
        // ready list.
        UpdateActivatedChemistryPlayer(matchInfo.teamDataPlayer);
        UpdateActivatedChemistryOppo(matchInfo.listOppoChemistryData);

        // Without this config no prefabs are loaded and every cut-in uses the sprite path in
        // PlaySkillCutin.
        _skillCutinConfig = Request.Instance.wwwAsset.assetBundle.LoadAsset("SkillCutInDataConfig", typeof(SkillCutInDataConfig)) as SkillCutInDataConfig;
        if (_skillCutinConfig != null)
        {
            // Ids from the player team come first, then the opponent team, passed as-is including
            // duplicates.
            List<int> skillIDList = new List<int>();

            List<TeamFootballerData> listTeamFootballerDataPlayer = matchInfo.teamDataPlayer.listFootballer;
            for (int i = 0; i < listTeamFootballerDataPlayer.Count; i++)
            {
                FootballerData footballerData = listTeamFootballerDataPlayer[i].footballerData;
                skillIDList.Add(footballerData.skillCutinID);
            }

            List<MissionFootballerData> listTeamFootballerDataOppo = matchInfo.teamDataOppo.listFootballer;
            for (int i = 0; i < listTeamFootballerDataOppo.Count; i++)
            {
                FootballerData footballerData = listTeamFootballerDataOppo[i].footballerData;
                skillIDList.Add(footballerData.skillCutinID);
            }

            List<SkillCutInAssetData> skillCutInAssetList = _skillCutinConfig.GetCutinDataList(skillIDList);
            if (skillCutInAssetList != null)
            {
                for (int i = 0; i < skillCutInAssetList.Count; i++)
                {
                    string assetName = skillCutInAssetList[i].assetName;
                    GameObject skillCutInTemplate = Request.Instance.wwwAsset.assetBundle.LoadAsset(assetName, typeof(GameObject)) as GameObject;
                    GameObject skillCutInObj = GameObject.Instantiate(skillCutInTemplate) as GameObject;
                    // SetParent without a second argument keeps the world transform, so scale and
                    // local position are reset right after to sit the cut-in on the panel.
                    skillCutInObj.transform.SetParent(_skillCutinAnimator.transform.parent);

                    skillCutInObj.transform.localScale = Vector3.one;
                    skillCutInObj.transform.localPosition = Vector3.zero;

                    SkillCutInUI skillCutInUI = skillCutInObj.GetComponent<SkillCutInUI>();
                    // When the prefab's animation ends, OnSkillCutIn hides it if it is still the
                    // current one.
                    skillCutInUI.onAnimationEnd += OnSkillCutIn;

                    dictSkillIdToSkillCutIn.Add(skillCutInAssetList[i].skillCutinID, skillCutInUI);

                    skillCutInObj.SetActive(false);
                }
            }
        }

        // The cover starts opaque and fades over 0.5 s after a 1 s delay. SetUpdate(true) runs the
        // sequence on unscaled time, so it still finishes when a tutorial has set timeScale to 0.
        // Kickoff waits for its completion.
        _imageStartCover.color = Color.black;

        DOTween.Sequence()
            .Append(_imageStartCover.DOFade(0f, 0.5f)
            .SetDelay(1f))
            .SetUpdate(true)
            .OnComplete(OnStartCoverFadeOutComplete);
    }

    void Update()
    {
        // Counts with unscaled time so a pending hide still completes while the game is paused.
        if (chemistryDetailsRt != null)
        {
            //  Show/Hide Chemistry Details Management
            switch (_currChemistryDetailsStep)
            {
                case 2: //  Chờ hiệu ứng ẩn panel
                    _currDelayHideChemistryDetailTime += Time.unscaledDeltaTime;
                    if (_currDelayHideChemistryDetailTime >= delayHideChemistryDetailTime)
                    {
                        _currChemistryDetailsStep = 0;

                        chemistryDetailsRt.DOScale(Vector3.zero, delayHideChemistryDetailTime).SetUpdate(true);
                    }
                    break;
            }
        }

        // A pending shot request is dropped as soon as the opponent side is attacking.
        if (matchInfo.isCallForShoot && matchInfo.IsFootballerTypeAttacking(typeof(FootballerOpponent)))
        {
            matchInfo.isCallForShoot = false;
        }

        // Example: changes at t=0 and t=0.15 give one ShowDefendBarNote call just after t=0.35
        // scaled time.
        if (_timePassValueChange != -1f)
        {
            _timePassValueChange += Time.deltaTime;
            if (_timePassValueChange > 0.2f)
            {
                _timePassValueChange = -1f;

                ShowDefendBarNote();
            }
        }

        // The timer > 0 guard stops the countdown once it has fired or if it was never set.
        // Example: at 44.6 seconds left the label shows 45. At 0 or below the label shows 0, and
        // OnContinueBtnClicked hides the panel, so this block does not fire again.
        if (_rtPanelHalfTime.gameObject.activeSelf && _halfTimeTimer > 0)
        {
            _halfTimeTimer -= RealTime.deltaTime;
            float displayTimer = 0f;
            if (_halfTimeTimer <= 0f)
            {
                OnContinueBtnClicked();
            }
            else
            {
                displayTimer = Mathf.Round(_halfTimeTimer);
            }
            _panelHalfTimeTimer.text = displayTimer.ToString();
        }
    }

    /// <summary>
    /// ResetAll also calls this after the cover is gone; the null check then skips the destroy and
    /// only signals kickoff again.
    /// </summary>
    void OnStartCoverFadeOutComplete()
    {
        if (_imageStartCover != null)
        {
            Destroy(_imageStartCover.gameObject);
            _imageStartCover = null;
        }
        matchInfo.OnReadyForKickOff();
    }

    /// <summary>
    /// Picks a container from the character at index 7 of each footballer's GameObject name: "G"
    /// gives container 0, and a digit gives that index. A name shorter than eight characters, a
    /// character other than G or a digit, or a digit of 5 or more throws. Example: a name with '3'
    /// at index 7 fills matchIconContainers[3].
    /// </summary>
    void UpdateMatchIconContainers(List<FootballerBase> listFootballerPlayer)
    {
        for (int i = 0; i < listFootballerPlayer.Count; i++)
        {
            FootballerBase fb = listFootballerPlayer[i];
            string tmpNum = fb.name.Substring(7, 1);
            int index = 0;
            if (tmpNum == "G")
            {
                index = 0;
            }
            else
            {
                index = int.Parse(tmpNum);
            }
            matchIconContainers[index].footballerPlayer = fb as FootballerPlayer;
        }

        // The auto-skill overlay visibility is refreshed here, so every caller also resyncs it
        // with the current auto-skill flag.
        _rtPanelAutoSkillOverlay.gameObject.SetActive(matchInfo.isAutoSkillEnabled);
    }

    /// <summary>
    /// Sums totalAttack and totalDefend per side and shows the sums. The typed foreach casts each
    /// element, so a list entry of another type throws. Example: player attacks 10, 20 and 30 show
    /// "60". It runs only in Start; after substitution the player totals come from TeamData
    /// instead.
    /// </summary>
    void UpdateDefendBarSlider()
    {
        int playerAttack = 0;
        int oppoAttack = 0;
        int playerDefence = 0;
        int oppoDefence = 0;

        foreach (FootballerPlayer fb in matchInfo.listFootballerPlayer)
        {
            playerAttack += fb.footballerData.totalAttack;
            playerDefence += fb.footballerData.totalDefend;
        }

        foreach (FootballerOpponent fb in matchInfo.listFootballerOppo)
        {
            oppoAttack += fb.footballerData.totalAttack;
            oppoDefence += fb.footballerData.totalDefend;
        }

        _textPlayerAttackValue.text = playerAttack.ToString();
        _textOppoAttackValue.text = oppoAttack.ToString();
        _textPlayerDefenceValue.text = playerDefence.ToString();
        _textOppoDefenceValue.text = oppoDefence.ToString();
    }

    /// <summary>
    /// Opening the panel starts the 45 s countdown that Update turns into an automatic second-half
    /// start.
    /// </summary>
    public void ShowHalfTimeLayout()
    {
        _rtPanelHalfTime.gameObject.SetActive(true);
        _halfTimeTimer = 45f;
    }

    /// <summary>
    /// Starts the power bar for a shot. It picks the ball carrier, or else the player-side receiver
    /// of a pass in flight, then pauses play for the meter. The shot is scaled by distance to the
    /// target goal before the bar starts.
    /// </summary>
    public void OnShootBtnDown()
    {
        // The button is non-interactable under auto-skill and in locked tutorial steps, so this
        // guard also covers presses routed here directly.
        if (!_buttonShoot.IsInteractable())
        {
            return;
        }
        if (matchInfo.isCallForShoot)
        {
            return;
        }

        FootballerBase fb = null;

        FootballerBase footballer = matchInfo.football.currAttachedTo;
        // A shot from the ball carrier needs the power bar idle, the carrier on the player's side,
        // not a goalkeeper, standing or moving only, and the match in the NORMAL state.
        if (_chargePowBarEffect.currstate == ChargePowBarEffect.State.NULL && footballer != null && footballer.GetType() == typeof(FootballerPlayer))
        {
            if (footballer.currAction.GetType() == typeof(FootballerActionNone)
            || footballer.currAction.GetType() == typeof(FootballerActionMove))
            {
                if (!footballer.isGK && matchInfo.currentMatchState == MatchInfo.MatchState.NORMAL)
                {
                    fb = footballer;
                }
            }
        }
        // IsSubclassOf is strict, so a ball action of exactly type FootballActionPass does not
        // qualify; only derived pass actions do.
        if (fb == null && matchInfo.football.currentAction.GetType().IsSubclassOf(typeof(FootballActionPass))
        && ((FootballActionPass)matchInfo.football.currentAction).toFootballer.GetType() == typeof(FootballerPlayer))
        {
            fb = ((FootballActionPass)matchInfo.football.currentAction).toFootballer;
        }

        if (fb != null && !matchInfo.isCallForShoot)
        {
            matchInfo.StartPauseForShootMeter();
            GameObject goalPos = matchInfo.GetTargetGoalPos(fb);
            // Horizontal distance from shooter to goal sets the multiplier. Up to 26 it is 1. From
            // 26 to 57 it falls linearly from (36.2-5.2)/31 = 1 to (36.2-11.4)/31 = 0.8. Beyond 57
            // it stays 0.8. Example: a distance of 40 gives 28.2/31, about 0.91.
            float smCondition = Vector3.Distance(Util.GetHPosition(goalPos.transform.position), Util.GetHPosition(fb.transform.position));
            float smIndex = 0.8f; // very bad
            if (smCondition <= 26f)
            {
                smIndex = 1f; // very good
            }
            else if (smCondition <= 57f)
            {
                smIndex = ((36.2f - 0.2f * smCondition) / 31f);
            }
            _chargePowBarEffect.SetChargePowBarValue(fb.footballerData, smIndex);
            _chargePowBarEffect.ShowChargePowBar();
            _chargePowBarEffect.ResetAndRun();
            if (tutorialIndex == 2 && matchInfo.shootTutorial && matchInfo._tutorialed)
            {
                TutorialManager.Instance.TutorialNext();
            }
        }
    }

    public void OnShootBtnUp()
    {
        // Releasing the button only stops a running bar; a release with no bar running does
        // nothing.
        if (_chargePowBarEffect.currstate != ChargePowBarEffect.State.NULL)
        {
            _chargePowBarEffect.Stop();
        }
    }

    public void ShowChargePowBar(bool show)
    {
        if (show)
        {
            _chargePowBarEffect.ShowChargePowBar();
        }
        else
        {
            _chargePowBarEffect.HideChargePowBar();
        }
    }

    /// <summary>
    /// Outside the shoot tutorial, the bar hides and play resumes. In the tutorial, a result other
    /// than 2 hides the bar, cancels the shot request and sends the tutorial to step 12 without
    /// ending the meter pause, so the player stays in the tutorial. A result of 2 ends the
    /// tutorial, resumes play and restores the toggle's speed.
    /// </summary>
    void OnPowBarPopupResultFinish()
    {
        if (!matchInfo.shootTutorial)
        {
            _chargePowBarEffect.HideChargePowBar();
            matchInfo.StopPauseForShootMeter();
        }
        else
        {
            if (matchInfo.shootTutorial && _chargePowBarEffect.GetResult() != 2)
            {
                _chargePowBarEffect.HideChargePowBar();
                matchInfo.isCallForShoot = false;
                TutorialManager.Instance.TutorialSetStep(12);
            }
            else
            {
                if (matchInfo.shootTutorial && _chargePowBarEffect.GetResult() == 2)
                {
                    matchInfo.shootTutorial = false;
                    _chargePowBarEffect.HideChargePowBar();
                    matchInfo.StopPauseForShootMeter();

                    Time.timeScale = (_toggleFastForward.isOn ? kFastForwardSpeed : 1f);
                }
            }
        }
    }


    // ---------------------------------------------------------------------------- //
    // Forward sped-up button

    void UpdateFastForwardBtn()
    {
        // Exact float comparison: only a timeScale of exactly kFastForwardSpeed shows the toggle
        // on, so 0 or 1 shows it off.
        _toggleFastForward.isOn = Time.timeScale == kFastForwardSpeed;
    }

    /// <summary>
    /// Applies auto-skill: it disables manual shooting, records analytics and saves the choice only
    /// outside tutorials. If the player bar is already full and not in fever, fever starts now, or
    /// waits for the sync start animation if it is playing.
    /// </summary>
    public void OnAutoSkillToggleValueChanged(bool isOn)
    {
        // Start paused tutorial 12, so the first toggle change both advances the tutorial and
        // restores the speed from the fast-forward toggle.
        if (_isAutoTutorial)
        {
            _isAutoTutorial = false;
            TutorialManager.Instance.TutorialNext();

            if (_toggleFastForward.isOn)
            {
                Time.timeScale = kFastForwardSpeed;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
        matchInfo.isAutoSkillEnabled = isOn;
        _buttonShoot.interactable = !isOn;
        _imageShootGlow.enabled = !isOn;

        if (matchInfo.analyticsData != null)
        {
            matchInfo.analyticsData.OnToggleAutoPlay(isOn);
        }

        if (tutorialIndex == -1)
        {
            PlayerPrefs.SetInt("match_auto_skill", isOn ? 1 : 0);
            PlayerPrefs.Save();
        }

        if (matchInfo.isAutoSkillEnabled && matchSyncBarPlayer.isSyncBarFull && !matchSyncBarPlayer.isInFeverMode)
        {
            if (_goSyncStartAnimation.activeSelf)
            {
                _waitMatchSyncBarStartFever = matchSyncBarPlayer;
            }
            else
            {
                matchSyncBarPlayer.FeverMode();
            }
        }

        SoundManager.Instance.PlaySoundEffect("onclick");
    }

    public void OnFastForwardToggleValueChanged(bool isOn)
    {
        // While paused, the speed is left at 0 but the toggle still changes, and every resume path
        // reads the toggle, so the new choice takes effect on resume.
        if (Time.timeScale == 0f) //  ignore
        {
            return;
        }

        Time.timeScale = isOn ? kFastForwardSpeed : 1f;
        // Tutorial 2 speed changes are not saved; every other case writes the value Start reads
        // back.
        if (tutorialIndex != 2)
        {
            PlayerPrefs.SetFloat("match_time", Time.timeScale);
            PlayerPrefs.Save();
        }

        SoundManager.Instance.PlaySoundEffect("onclick");
    }

    public void OnCloseAutoSkillBtnClicked()
    {
        // Turns auto-skill off in match state first, then clears the toggle so its visual matches.
        OnAutoSkillToggleValueChanged(false);
        _toggleAutoSkill.isOn = false;
    }

    public void OnPauseBtnClicked()
    {
        // Pausing is blocked in tutorial 2, which also disables the pause button in Start.
        if (tutorialIndex == 2)
        {
            return;
        }

        // The game stays at timeScale 0 until OnPauseMenuPopupHideAnimationCompleted sees Resume,
        // or a panel opened from the menu closes.
        Time.timeScale = 0f;

        PopupManager.Instance.ShowPopupPauseMenu(matchInfo.listRewardRarity, GameData.Instance.matchMissionData.listConditionData,
        OnPauseMenuButtonClick,
        OnPauseMenuPopupHideAnimationCompleted,
        null);

        SoundManager.Instance.PlaySoundEffect("onclick");
    }


    public void OnContinueBtnClicked()
    {
        // Starts the second half with no lineup change; it is also the automatic path when the
        // half-time countdown runs out.
        matchInfo.StartSecondHalf();
        _rtPanelHalfTime.gameObject.SetActive(false);

        SoundManager.Instance.PlaySoundEffect("onclick");
    }

    public void OnSubstitueBtnClicked()
    {
        // Hiding the half-time panel also stops its countdown, since Update checks the panel's
        // activeSelf.
        _rtPanelHalfTime.gameObject.SetActive(false);
        _panelSubsitute.ShowSubsituteMenu();

        SoundManager.Instance.PlaySoundEffect("onclick");

        // Runs at normal speed while the substitution menu is open; OnHalfTimeReadyBtnClicked
        // restores the toggle's speed after.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Builds the second-half lineup from the substitution menu. The first five field icons and
    /// three substitute icons each give an instance id plus their local position rounded to whole
    /// units; for example, x = 12.6 gives 13. The menu needs at least five field and three
    /// substitute entries or the indexing throws.
    /// </summary>
    public void OnHalfTimeReadyBtnClicked()
    {
        if (_toggleFastForward.isOn)
        {
            Time.timeScale = kFastForwardSpeed;
        }
        else
        {
            Time.timeScale = 1f;
        }
        HalfTimeSubsituteMenu panelSubsitute = _panelSubsitute;
        TeamData teamData = new TeamData();
        TeamFootballerData tfd_0 = new TeamFootballerData(((FootballerData)panelSubsitute.listIconInField[0].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconInField[0].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconInField[0].transform.localPosition.y));
        TeamFootballerData tfd_1 = new TeamFootballerData(((FootballerData)panelSubsitute.listIconInField[1].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconInField[1].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconInField[1].transform.localPosition.y));
        TeamFootballerData tfd_2 = new TeamFootballerData(((FootballerData)panelSubsitute.listIconInField[2].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconInField[2].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconInField[2].transform.localPosition.y));
        TeamFootballerData tfd_3 = new TeamFootballerData(((FootballerData)panelSubsitute.listIconInField[3].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconInField[3].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconInField[3].transform.localPosition.y));
        TeamFootballerData tfd_4 = new TeamFootballerData(((FootballerData)panelSubsitute.listIconInField[4].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconInField[4].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconInField[4].transform.localPosition.y));
        TeamFootballerData tfd_0s = new TeamFootballerData(((FootballerData)panelSubsitute.listIconMatchSubsitute[0].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[0].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[0].transform.localPosition.y));
        TeamFootballerData tfd_1s = new TeamFootballerData(((FootballerData)panelSubsitute.listIconMatchSubsitute[1].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[1].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[1].transform.localPosition.y));
        TeamFootballerData tfd_2s = new TeamFootballerData(((FootballerData)panelSubsitute.listIconMatchSubsitute[2].iconData).instanceID,
        Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[2].transform.localPosition.x), Mathf.RoundToInt(panelSubsitute.listIconMatchSubsitute[2].transform.localPosition.y));
        List<TeamFootballerData> listFootballer = new List<TeamFootballerData>();
        listFootballer.Add(tfd_0);
        listFootballer.Add(tfd_1);
        listFootballer.Add(tfd_2);
        listFootballer.Add(tfd_3);
        listFootballer.Add(tfd_4);
        listFootballer.Add(tfd_0s);
        listFootballer.Add(tfd_1s);
        listFootballer.Add(tfd_2s);

        List<FootballerBase> currlistFootballerPlayer = matchInfo.listFootballerPlayer;



        // Field icon i replaces the data and stamina of listFootballerPlayer[i], so the menu's
        // field order must match the match list order.
        for (int i = 0; i < 5; i++)
        {
            currlistFootballerPlayer[i].footballerData = (FootballerData)panelSubsitute.listIconInField[i].iconData;
            currlistFootballerPlayer[i].stamina = panelSubsitute.listIconInField[i].stamina;
        }

        // Run after the data swap above so the containers show the new footballers.
        UpdateMatchIconContainers(currlistFootballerPlayer);

        teamData.SetFootballerList(listFootballer);

        //  Recalculate teamData values
        matchInfo.StartSecondHalf(teamData);

        //  [Bug 35781] Update tổng Attack, Defend ở đây thì nó sẽ đúng.
        _textPlayerAttackValue.text = teamData.GetAttackValue().ToString();
        _textPlayerDefenceValue.text = teamData.GetDefenceValue().ToString();

        // Called after StartSecondHalf, so the icons read whatever player team data MatchInfo
        // holds once the second half starts.
        UpdateActivatedChemistryPlayer(matchInfo.teamDataPlayer);
        UpdateActivatedChemistryOppo(matchInfo.listOppoChemistryData);
        _panelSubsitute.HideSubsituteMenu();

        SoundManager.Instance.PlaySoundEffect("onclick");
    }

    /// <summary>
    /// Reacts by button GameObject name; the team and footballer panels both restore speed through
    /// OnHideAnimationCompleted when they close, and any other name does nothing here.
    /// </summary>
    void OnPauseMenuButtonClick(Popup popup, Button button)
    {
        if (button.name == "ButtonTeamInfo")
        {
            _panelSubsitute.ShowSubsituteMenu(true, true);
        }
        else if (button.name == "ButtonFootballerInfo")
        {
            _panelfootballerStatus.ShowFootballerStatus(true);
        }
        else if (button.name == "ButtonQuit")
        {
            PopupManager.Instance.ShowYesNo(
            K_Localization.Get("popup_sure_leave_match"),
            String.Empty,
            null,
            OnConfirmLeavePopupHideAnimationCompleted
            );
        }
    }

    void OnPauseMenuPopupHideAnimationCompleted(Popup popup, Button button)
    {
        // Only Resume restores speed here; for other buttons the game stays paused until the panel
        // they opened closes or the leave prompt is answered.
        if (button.name == "ButtonResume")
        {
            if (_toggleFastForward.isOn)
            {
                Time.timeScale = kFastForwardSpeed;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }

    /// <summary>
    /// Shared close callback for the substitution and footballer status panels; it resumes at the
    /// speed chosen by the fast-forward toggle.
    /// </summary>
    void OnHideAnimationCompleted()
    {
        if (_toggleFastForward.isOn)
        {
            Time.timeScale = kFastForwardSpeed;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    void OnConfirmLeavePopupHideAnimationCompleted(Popup popup, Button button)
    {
        if (button.name == "ButtonYes")
        {
            // Time.timeScale is global and survives scene loads, so it is reset to 1 before going
            // back to the Main scene.
            Time.timeScale = 1f;
            LoadLevelManager.Instance.LoadLevel("Main", true, true, true, false);
        }
        else
        {
            if (_toggleFastForward.isOn)
            {
                Time.timeScale = kFastForwardSpeed;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }

    public void OnSyncBtnClick(Button btn)
    {
        // Pressing during fever, half time, after either goal or at match end has no effect.
        if (matchSyncBarPlayer.isInFeverMode)
        {
            return;
        }

        if (matchInfo.currentMatchState == MatchInfo.MatchState.HALF_TIME || matchInfo.currentMatchState == MatchInfo.MatchState.GOAL_PLAYER
        || matchInfo.currentMatchState == MatchInfo.MatchState.GOAL_OPPO || matchInfo.currentMatchState == MatchInfo.MatchState.MATCH_END)
        {
            return;
        }

        // While the start animation is still showing, the request is parked and fired by
        // WaitSyncStartDelay; the analytics count goes up in both branches.
        if (_goSyncStartAnimation.activeSelf)
        {
            _waitMatchSyncBarStartFever = matchSyncBarPlayer;
            if (matchInfo.analyticsData != null)
            {
                matchInfo.analyticsData.playerTriggerSyncCount++;
            }
        }
        else
        {
            matchSyncBarPlayer.FeverMode();
            // OnMatchSyncBarMax paused the sync tutorial, so this first press advances it and
            // restores speed.
            if (_isSyncTutorial)
            {
                _isSyncTutorial = false;
                TutorialManager.Instance.TutorialNext();

                if (_toggleFastForward.isOn)
                {
                    Time.timeScale = kFastForwardSpeed;
                }
                else
                {
                    Time.timeScale = 1f;
                }
            }

            if (matchInfo.analyticsData != null)
            {
                matchInfo.analyticsData.playerTriggerSyncCount++;
            }
        }
    }

    Image _glowSyncBtnImage;

    /// <summary>
    /// The two glow tweens and the color tween loop forever, so they are created once, restarted on
    /// later fills and killed explicitly. The glow tweens are killed at player fever start, and the
    /// color tween at player fever end.
    /// </summary>
    Tween _tweenSyncBtnColor;
    Tween _tweenSyncBtnGlowScale;
    Tween _tweenSyncBtnGlowFade;
    Tween _tweenSyncEffect;

    /// <summary>
    /// Handles a full bar by name. For the player bar, manual mode enables the sync button, while
    /// auto-skill starts fever at once or defers it. It then tints the button and bar and starts
    /// the looping glow and color effects. For the opponent bar, fever always starts, or is
    /// deferred while the start animation plays.
    /// </summary>
    void OnMatchSyncBarMax(MatchSyncBar matchSyncBar)
    {
        switch (matchSyncBar.name)
        {
            case "SliderPlayer":
            case "SyncBar":
                if (!matchInfo.isAutoSkillEnabled)
                {
                    _syncBtn.interactable = true;
                }
                else
                {
                    if (_goSyncStartAnimation.activeSelf)
                    {
                        _waitMatchSyncBarStartFever = matchSyncBar;
                    }
                    else
                    {
                        matchSyncBar.FeverMode();
                    }
                }

                Image syncBtnImage = _syncBtn.transform.Find("BtnImage").GetComponent<Image>();

                syncBtnImage.color = new Color(1f, 0xee / 255f, 0);
                _imageSyncBarBg.color = new Color(1f, 0xe3 / 255f, 0f);

                _glowSyncBtnImage.enabled = true;
                _glowSyncBtnImage.color = new Color(1f, 1f, 0f);

                if (_tweenSyncBtnGlowScale == null)
                {
                    //  Hiệu ứng nổi nút Sync chạy liên tục; khi nào tắt thì tắt luôn nó =))
                    _tweenSyncBtnGlowScale = DOTween.Sequence()
                        .Append(_glowSyncBtnImage.GetComponent<RectTransform>().DOScale(1.3f, 0.7f)).SetEase(Ease.Linear)
                        .Append(_glowSyncBtnImage.GetComponent<RectTransform>().DOScale(0.8f, 0f)).SetEase(Ease.Linear)
                        .SetLoops(-1);
                }
                else
                {
                    _tweenSyncBtnGlowScale.Restart(true);
                }

                if (_tweenSyncBtnGlowFade == null)
                {
                    // Alpha falls to 0 over 0.7 s, snaps back to 1 and repeats, in step with the
                    // scale loop above.
                    _tweenSyncBtnGlowFade = DOTween.Sequence()
                        .Append(_glowSyncBtnImage.DOFade(0f, 0.7f)).SetEase(Ease.Linear)
                        .Append(_glowSyncBtnImage.DOFade(1f, 0f)).SetEase(Ease.Linear)
                        .SetLoops(-1);
                }
                else
                {
                    _tweenSyncBtnGlowFade.Restart(true);
                }

                _goSyncBarRAnimation.SetActive(true);
                _goSyncBarLAnimation.SetActive(true);

                if (_tweenSyncEffect == null)
                {
                    // Steps through six tints at 0.5 s each and back to the first, 3.5 s per pass,
                    // then plays in reverse with Yoyo loops.
                    _tweenSyncEffect = DOTween.Sequence()
                        .Append(_imageSyncBtnEffect.DOColor(new Color(1f, 0.7058824f, 0.7058824f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(1f, 1f, 0.7058824f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(0.7058824f, 1f, 0.7058824f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(0.7058824f, 1f, 1f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(0.7058824f, 0.7058824f, 1f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(1f, 0.7058824f, 1f), 0.5f))
                        .SetEase(Ease.Linear)
                        .Append(_imageSyncBtnEffect.DOColor(new Color(1f, 0.7058824f, 0.7058824f), 0.5f))
                        .SetEase(Ease.Linear)
                        .SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    _tweenSyncEffect.Restart(true);
                }

                // Tutorial 9 freezes the game on the first fill and shows step 6; OnSyncBtnClick
                // resumes it.
                if (_isSyncTutorial)
                {
                    Time.timeScale = 0f;

                    TutorialManager.Instance.ShowTutorial();
                    TutorialManager.Instance.TutorialSetStep(6);
                }
                break;
            case "SliderOppo":
                if (_goSyncStartAnimation.activeSelf)
                {
                    _waitMatchSyncBarStartFever = matchSyncBar;
                }
                else
                {
                    matchSyncBar.FeverMode();
                }
                break;
        }
    }

    /// <summary>
    /// Runs when a bar enters fever. If the start animation is already playing, the bar is parked
    /// for later. Otherwise this shows the background canvas and the start animation, and puts that
    /// side's footballers into skill mode with a shield effect. The coroutine then fires any bar
    /// that was parked meanwhile.
    /// </summary>
    void OnFeverModeStart(MatchSyncBar matchSyncBar)
    {
        if (_goSyncStartAnimation.activeSelf)
        {
            _waitMatchSyncBarStartFever = matchSyncBar;
        }
        else
        {
            _canvasBG.gameObject.SetActive(true);
            _goSyncStartAnimation.SetActive(true);


            if (matchSyncBar.name == "SliderPlayer" || matchSyncBar.name == "SyncBar")
            {
                // Copies the front effect position from the opposite bar, the same assignment
                // OnFeverModeEnd makes.
                matchSyncBar.matchSyncBarEffect.frontEffectPosition = matchSyncBarOppo.matchSyncBarEffect.frontEffectPosition;

                foreach (FootballerPlayer fb in matchInfo.listFootballerPlayer)
                {
                    fb.isTriggerSkill = true;
                    fb.AddSyncShieldEffect();
                }

                // Kill(true) completes each glow tween before killing it. Nulling the fields makes
                // the next fill build fresh tweens instead of restarting dead ones. The glow is
                // then reset to unit scale and zero alpha.
                _tweenSyncBtnGlowScale.Kill(true);
                _tweenSyncBtnGlowFade.Kill(true);
                _tweenSyncBtnGlowScale = null;
                _tweenSyncBtnGlowFade = null;

                _glowSyncBtnImage.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                _glowSyncBtnImage.color = new Color(1, 1, 1, 0f);

                // Counts only player-side sync activations.
                matchInfo.syncCount++;
            }
            else if (matchSyncBar.name == "SliderOppo")
            {
                matchSyncBar.matchSyncBarEffect.frontEffectPosition = matchSyncBarPlayer.matchSyncBarEffect.frontEffectPosition;

                foreach (FootballerOpponent fb in matchInfo.listFootballerOppo)
                {
                    fb.isTriggerSkill = true;
                    fb.AddSyncShieldEffect();
                }
            }
            StartCoroutine(WaitSyncStartDelay());
        }
    }

    void OnFeverModeEnd(MatchSyncBar matchSyncBar)
    {
        // Both sides can be in fever at once, so the background canvas hides only when neither bar
        // is still in fever.
        if (!matchSyncBarPlayer.isInFeverMode && !matchSyncBarOppo.isInFeverMode)
        {
            _canvasBG.gameObject.SetActive(false);
        }

        // The player side returns the bar and button to idle visuals, disables the button and
        // drops skill mode for its footballers.
        if (matchSyncBar.name == "SliderPlayer" || matchSyncBar.name == "SyncBar")
        {
            matchSyncBar.matchSyncBarEffect.frontEffectPosition = matchSyncBarOppo.matchSyncBarEffect.frontEffectPosition;

            foreach (FootballerPlayer fb in matchInfo.listFootballerPlayer)
            {
                fb.isTriggerSkill = false;
                fb.RemoveSyncShieldEffect();
            }
            _imageSyncBarBg.color = Color.white;
            _glowSyncBtnImage.color = Color.white;

            _syncBtn.interactable = false;
            _glowSyncBtnImage.enabled = false;

            _goSyncBarLAnimation.SetActive(false);
            _goSyncBarRAnimation.SetActive(false);

            _tweenSyncEffect.Kill(true);
            _tweenSyncEffect = null;
            _imageSyncBtnEffect.color = Color.white;
            _syncBtn.transform.Find("BtnImage").GetComponent<Image>().color = Color.white;
            _glowSyncBtnImage.color = Color.white;
        }
        else if (matchSyncBar.name == "SliderOppo")
        {
            //  Fever mode ended.
            matchSyncBarOppo.value = matchInfo.oppoSynicStartValue;

            matchSyncBar.matchSyncBarEffect.frontEffectPosition = matchSyncBarPlayer.matchSyncBarEffect.frontEffectPosition;

            foreach (FootballerOpponent fb in matchInfo.listFootballerOppo)
            {
                fb.isTriggerSkill = false;
                fb.RemoveSyncShieldEffect();
            }
        }
    }

    /// <summary>
    /// Waits out MatchInfo's start delay, then starts fever on any bar that was parked while the
    /// start animation played, and clears the slot.
    /// </summary>
    IEnumerator WaitSyncStartDelay()
    {
        yield return StartCoroutine(matchInfo.WaitSyncStartDelay());
        if (_waitMatchSyncBarStartFever != null)
        {
            _waitMatchSyncBarStartFever.FeverMode();
            _waitMatchSyncBarStartFever = null;
        }
    }

    #region Chemistry UI Management

    /// <summary>
    /// Fills the six player icons in order from the activated chemistry list. Entries past the
    /// sixth are not shown, and unused icons are cleared to null and hidden. Example: two activated
    /// entries show icons 0 and 1 and hide icons 2 to 5.
    /// </summary>
    public void UpdateActivatedChemistryPlayer(TeamData teamData)
    {
        List<ChemistryData> activatedChemistry = teamData.GetAllActivatedChemistry();
        for (int i = 0; i < _chemistryIconsPlayer.Length; i++)
        {
            if (i < activatedChemistry.Count)
            {
                _chemistryIconsPlayer[i].gameObject.SetActive(true);
                _chemistryIconsPlayer[i].UpdateIconContent(activatedChemistry[i]);
            }
            else
            {
                _chemistryIconsPlayer[i].UpdateIconContent(null);
                _chemistryIconsPlayer[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same fill rule as the player side, but the list comes from the caller, so a null list throws
    /// on Count.
    /// </summary>
    public void UpdateActivatedChemistryOppo(List<ChemistryData> activatedChemistry)
    {
        for (int i = 0; i < _chemistryIconsOppo.Length; i++)
        {
            if (i < activatedChemistry.Count)
            {
                _chemistryIconsOppo[i].gameObject.SetActive(true);
                _chemistryIconsOppo[i].UpdateIconContent(activatedChemistry[i]);
            }
            else
            {
                _chemistryIconsOppo[i].UpdateIconContent(null);
                _chemistryIconsOppo[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the details text and shows the panel. An icon with no chemistry data hides the panel
    /// instead, so an empty slot never shows stale text.
    /// </summary>
    public void PointerEnterChemistryIcon(ChemistryIcon icon)
    {
        Debug.Log("PointerEnterChemistryIcon: " + icon.name);
        if (icon.chemistryData != null)
        {
            if (chemistryDetailsRt != null)
            {
                _chemistryTitle.text = icon.chemistryData.name;
                _chemistryDetails.text = icon.details;
            }

            ShowChemistryDetails();
        }
        else
        {
            HideChemistryDetails();
        }
    }

    /// <summary>
    /// Starts the delayed hide rather than hiding at once, so moving straight to another icon keeps
    /// the panel up.
    /// </summary>
    public void PointerExitChemistryIcon(ChemistryIcon icon)
    {
        Debug.Log("PointerExitChemistryIcon: " + icon.name);
        HideChemistryDetails();
    }

    /// <summary>
    /// From hidden, pops the panel to 1.1 scale over 0.2 s and back to 1 over 0.1 s on unscaled
    /// time. From hide pending, cancels the hide while the panel is still full size. When already
    /// shown, or with no panel, nothing changes. Example: leaving one icon and entering the next
    /// within 0.3 s moves step 1 to 2 and back to 1 with no new pop.
    /// </summary>
    public void ShowChemistryDetails()
    {
        if (chemistryDetailsRt != null)
        {
            switch (_currChemistryDetailsStep)
            {
                case 0:
                    //  Hiệu ứng hiện Panel
                    _currChemistryDetailsStep = 1;

                    Sequence seq = DOTween.Sequence().SetUpdate(true);
                    seq.Append(chemistryDetailsRt.DOScale(Vector3.one * 1.1f, 0.2f).SetUpdate(true));
                    seq.Append(chemistryDetailsRt.DOScale(Vector3.one, 0.1f).SetUpdate(true));
                    break;
                case 2:
                    //  Có thể hiện ra luôn Panel
                    _currChemistryDetailsStep = 1;
                    _currDelayHideChemistryDetailTime = 0f;
                    break;
            }
        }
    }

    /// <summary>
    /// Only a shown panel moves to hide pending; Update finishes the hide after the delay.
    /// </summary>
    public void HideChemistryDetails()
    {
        if (chemistryDetailsRt != null)
        {
            if (_currChemistryDetailsStep == 1)
            {
                //  Hiệu ứng ẩn panel
                _currChemistryDetailsStep = 2;
                _currDelayHideChemistryDetailTime = 0f;
            }
        }
    }
    #endregion

    /// <summary>
    /// Shows one message animation with its whistle; unknown messages are ignored. Each animation's
    /// finish callback hides it and reports the matching name to MatchInfo.
    /// </summary>
    public void PlayMessage(string message)
    {
        switch (message)
        {
            case "kickoff":
                {
                    _kickoffAnimation.gameObject.SetActive(true);
                    SoundManager.Instance.PlaySoundEffect("whistle");
                    break;
                }
            case "HalfTime":
                {
                    _halfTimeAnimation.gameObject.SetActive(true);
                    SoundManager.Instance.PlaySoundEffect("whistle");
                    break;
                }
            case "EndGame":
                {
                    _endGameAnimation.gameObject.SetActive(true);
                    SoundManager.Instance.PlaySoundEffect("whistle_end");
                    break;
                }
            case "Foul":
                {
                    _foulAnimation.gameObject.SetActive(true);
                    SoundManager.Instance.PlaySoundEffect("whistle");
                    break;
                }
        }
    }

    /// <summary>
    /// Shows the scorer, the last footballer to hold the ball before the goal, and plays a goal
    /// animation. "Net_Player" plays the opponent-goal animation; anything else plays the
    /// player-goal one and sets up the reward ball. The reward is indexed by the player's score,
    /// 1-based. Example: teamScore1 = 2 with three stored reward indices uses listRewardIndex[1].
    /// </summary>
    public void PlayGoalAnimation(string message)
    {
        _textScorer.text = matchInfo.football.prevAttachedTo.footballerData.name;
        _imageScorer.sprite = matchInfo.football.prevAttachedTo.footballerData.GetIcon(true).sprite;

        _cgScorer.DOFade(1f, 0.5f);

        if (message == "Net_Player")
        {
            _emenyGoalAnimation.gameObject.SetActive(true);
        }
        else if (message != "Net_Player")
        {
            Sprite rareBall = null;

            _goalAnimation.gameObject.SetActive(true);

            if (GameData.Instance.listRewardIndex.Count >= matchInfo.teamScore1)
            {
                int rewardindex = GameData.Instance.listRewardIndex[matchInfo.teamScore1 - 1];
                var data = GameData.Instance.matchMissionData.getReward(rewardindex);
                var rewardItem = _goalAnimation.transform.Find("item").GetComponent<Image>();
                if (data != null)
                {
                    switch (data.rarity)
                    {
                        case 1:
                            rareBall = rareball1;
                            break;
                        case 2:
                            rareBall = rareball2;
                            break;
                        case 3:
                            rareBall = rareball3;
                            break;
                        case 4:
                            rareBall = rareball4;
                            break;
                        case 5:
                            rareBall = rareball5;
                            break;
                        default:
                            rareBall = rareball1;
                            break;
                    }
                    // The recorded rarity feeds the count UpdateRewardCount shows and the list the
                    // pause menu receives.
                    matchInfo.listRewardRarity.Add(data.rarity);
                }
                // When no reward data is found, the item sprite is left as it was.
                if (rareBall != null)
                {
                    rewardItem.sprite = rareBall;
                }
            }
        }
    }

    /// <summary>
    /// Fades the scorer out, then hides whichever goal animation is active. After a player goal,
    /// the reward count pulses to 1.2 over 0.3 s and back over 0.1 s on unscaled time, then
    /// UpdateRewardCount refreshes it and reports "goal". After an opponent goal, "goal" is
    /// reported at once.
    /// </summary>
    void OnGoalMessageAniFninish(AnimationCallBack animationCallBack)
    {
        _cgScorer.DOFade(0f, 0.5f);
        if (_goalAnimation.gameObject.activeSelf)
        {
            _goalAnimation.gameObject.SetActive(false);

            Sequence doShake = DOTween.Sequence();
            doShake.Append(_rtRewardCountImage.DOScale(Vector3.one * 1.2f, delayHideChemistryDetailTime));
            doShake.Append(_rtRewardCountImage.DOScale(Vector3.one, 0.1f));
            doShake.SetUpdate(true).OnComplete(() =>
            {
                UpdateRewardCount();
            });
        }
        else if (_emenyGoalAnimation.gameObject.activeSelf)
        {
            _emenyGoalAnimation.gameObject.SetActive(false);
            OnMessageOutAniFinish("goal");
        }
    }

    /// <summary>
    /// Each finish handler checks that its animation is still active, so a repeated callback after
    /// it was hidden does not report twice.
    /// </summary>
    void OnKickOffMessageAniFinish(AnimationCallBack animationCallBack)
    {
        if (_kickoffAnimation.gameObject.activeSelf)
        {
            _kickoffAnimation.gameObject.SetActive(false);
            OnMessageOutAniFinish("kickoff");
        }
    }

    void OnHalfTimeMessageAniFinish(AnimationCallBack animationCallBack)
    {
        if (_halfTimeAnimation.gameObject.activeSelf)
        {
            _halfTimeAnimation.gameObject.SetActive(false);
            OnMessageOutAniFinish("HalfTime");
        }
    }

    void OnEndGameMessageAniFinish(AnimationCallBack animationCallBack)
    {
        if (_endGameAnimation.gameObject.activeSelf)
        {
            _endGameAnimation.gameObject.SetActive(false);
            OnMessageOutAniFinish("EndGame");
        }
    }

    void OnFoulMessageAniFinish(AnimationCallBack animationCallBack)
    {
        if (_foulAnimation.gameObject.activeSelf)
        {
            _foulAnimation.gameObject.SetActive(false);
            OnMessageOutAniFinish("Foul");
        }
    }

    /// <summary>
    /// Shows "X " and the number of rewards earned. Unless only the value changes, as in Start, it
    /// waits on a 1 s scale tween to Vector3.one, which acts as a delay. That tween runs on scaled
    /// time, so at speed 2 it takes 0.5 s real time. It then reports "goal" to MatchInfo.
    /// </summary>
    void UpdateRewardCount(bool changeValueOnly = false)
    {
        _textRewardCount.text = "X " + matchInfo.listRewardRarity.Count;
        if (!changeValueOnly)
        {
            _rtRewardCountImage.DOScale(Vector3.one, 1f).OnComplete(() =>
            {
                OnMessageOutAniFinish("goal");
            });
        }
    }

    /// <summary>
    /// Reports to MatchInfo with "goal", "kickoff", "HalfTime", "EndGame" or "Foul", the names the
    /// finish handlers pass.
    /// </summary>
    public void OnMessageOutAniFinish(string message)
    {
        matchInfo.OnSpriteMessageAniFinish(message);
    }

    /// <summary>
    /// Any change restarts the 0.2 s debounce that Update checks.
    /// </summary>
    public void OnDefendBarValueChanged(float value)
    {
        _timePassValueChange = 0f;
    }

    void ShowDefendBarNote()
    {
    }

    /// <summary>
    /// Id 0 means no cut-in. A prefab loaded in Start plays with the skill name in this scene's
    /// font. Otherwise a sprite named "C_" plus the id is loaded from the asset bundle and shown
    /// through the shared animator. A missing sprite is logged and nothing plays.
    /// </summary>
    public void PlaySkillCutin(int skillCutinID, SkillData skillData)
    {
        if (skillCutinID == 0)
        {
            return;
        }

        if (dictSkillIdToSkillCutIn.ContainsKey(skillCutinID))
        {
            currSkillCutInUI = dictSkillIdToSkillCutIn[skillCutinID];
            currSkillCutInUI.gameObject.SetActive(true);
            currSkillCutInUI.SetSkillName(skillData.name, _textSkillCutin.font);
            currSkillCutInUI.PlayEffect();
        }
        else
        {
            Sprite skillCutinTexture = Request.Instance.wwwAsset.assetBundle.LoadAsset("C_" + skillCutinID, typeof(Sprite)) as Sprite;
            if (skillCutinTexture == null)
            {
                Debug.LogError("skillCutinTexture not found footballerID:" + skillCutinID);
                return;
            }
            _imageSkillCutIn.sprite = skillCutinTexture;
            _textSkillCutin.text = skillData.name;
            _skillCutinAnimator.gameObject.SetActive(true);
            _skillCutinAnimator.SetTrigger("Start");
        }
    }

    /// <summary>
    /// Hides only the shared animator cut-in; prefab cut-ins hide themselves through OnSkillCutIn.
    /// </summary>
    public void HideSkillCutin()
    {
        _skillCutinAnimator.gameObject.SetActive(false);
    }

    void OnSkillCutIn(SkillCutInUI skillCutInUI)
    {
        if (currSkillCutInUI == skillCutInUI)
        {
            currSkillCutInUI.gameObject.SetActive(false);
            currSkillCutInUI = null;
        }
    }

    /// <summary>
    /// Deactivating the start animation ends the window in which FeverMode calls are parked.
    /// </summary>
    void SyncStartAnimationComplete(AnimationCallBack animationCallBack)
    {
        animationCallBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the scene to its pre-kickoff state for a restart. It clears any parked fever, hides
    /// the panels and resets substitution data. It reloads the saved speed, refreshes icons,
    /// volumes and chemistry, and empties the player bar while setting the opponent bar to its
    /// start value. The cover is already gone, so kickoff is signalled directly.
    /// </summary>
    public void ResetAll()
    {
        _waitMatchSyncBarStartFever = null;
        _chargePowBarEffect.HideChargePowBar();
        _skillCutinAnimator.gameObject.SetActive(false);
        _rtPanelHalfTime.gameObject.SetActive(false);
        _panelSubsitute.HideSubsituteMenu();
        _panelSubsitute.ResetData(); // Reset all _panelSubsitute
        _canvasBG.gameObject.SetActive(false);

        _goSyncStartAnimation.SetActive(false);

        Time.timeScale = PlayerPrefs.GetFloat("match_time", 2);

        UpdateMatchIconContainers(matchInfo.listFootballerPlayer);

        foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
        {
            audioSource.volume = SoundManager.Instance.soundVolume;
        }

        // The player bar starts empty and the opponent bar at MatchInfo's start value, the same
        // value OnFeverModeEnd restores after opponent fever.
        matchSyncBarPlayer.value = 0f;
        matchSyncBarOppo.value = matchInfo.oppoSynicStartValue;

        _syncBtn.interactable = matchSyncBarPlayer.isSyncBarFull;
        _glowSyncBtnImage.enabled = _syncBtn.interactable;
        _syncBtn.transform.Find("BtnImage").GetComponent<Image>().color = Color.white;

        _timePassValueChange = -1f;

        UpdateActivatedChemistryPlayer(matchInfo.teamDataPlayer);
        UpdateActivatedChemistryOppo(matchInfo.listOppoChemistryData);

        OnStartCoverFadeOutComplete();
    }

    /// <summary>
    /// Tutorial 2 runs at timeScale 0, so the shoot button's animators are switched to unscaled
    /// time to keep animating before the tutorial advances.
    /// </summary>
    public void StartTutorialShootButton()
    {
        _buttonShoot.interactable = true;
        _buttonShoot.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        _buttonShoot.transform.Find("AniShoot").GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        TutorialManager.Instance.TutorialNext();
    }
}
