/*
 * A football club's roster screen that shows every owned footballer as an icon in a scrollable
 * grid and opens a training sub-page for the one the player picks. Start loads the roster and
 * starts the UpdateContent coroutine, which rebuilds the grid, sizes the scroll area and then
 * loads icon sprites. Tapping an icon opens a select menu, and confirming it slides this page left
 * and pushes a TrainPage. Returning from that sub-page reloads the roster, rebuilds the grid and
 * slides the page back in. A tutorial step with index 6 narrows what can be tapped and moves the
 * tutorial notice box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TeamTrainPage : SubPage
{
    /// <summary>
    /// Roster shown in the grid. It is loaded in Start only if still null, sorted in place by the
    /// sort popup, and re-fetched on return from a sub-page; icons are built in this list's order.
    /// </summary>
    private List<FootballerData> _footballerDataList = null;

    private RectTransform _rtGridLayout = null;
    private RectTransform _rtScroll = null;
    private RectTransform _rtBottomBg = null;

    /// <summary>
    /// Layout element on the grid. UpdateContent turns it on only when the grid is taller than the
    /// scroll view, so the extra preferred height applies only when scrolling is needed.
    /// </summary>
    private LayoutElement _leGrid = null;
    private Text _textAmount = null;

    protected override void Awake()
    {
        base.Awake();

        // Each lookup depends on the prefab's child names; a missing path makes Find return null
        // and GetComponent throw.
        _rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        _rtBottomBg = transform.Find("ImageBottomBg").GetComponent<RectTransform>();

        _leGrid = transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
        _textAmount = transform.Find("ImageBottomBg/TextAmount").GetComponent<Text>();
    }

    protected override void Start()
    {
        base.Start();

        if (_footballerDataList == null)
        {
            _footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData();
        }

        // During tutorial step 6 vertical scrolling and the scrollbar are disabled, so the grid
        // stays where UpdateContent placed the tutorial icon.
        if (Singleton<TutorialManager>.Instance.tutorialIndex == 6)
        {
            _rtScroll.gameObject.GetComponent<ScrollRect>().vertical = false;
            _rtScroll.transform.Find("Scrollbar").GetComponent<Scrollbar>().interactable = false;
        }

        StartCoroutine(UpdateContent());
    }

    protected override void Update ()
    {
        base.Update();
    }

    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;
        // From() makes the title's parent start one reference-resolution width to the right and
        // slide back to its current position.
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
    }

    public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;
        // Slides back to x = 0, undoing PageOutForSubPage.
        _rtTitle.parent.DOLocalMoveX(0f, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;
        // Slides off to the left with no completion callback, so the page stays active while the
        // sub-page covers it.
        _rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
        // While any tutorial runs, all buttons are ignored, including the base class handling.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            return;
        }

        base.OnBtnClicked(button);

        if (button.name == "ButtonSort")
        {
            Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback, null, null);
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        // Re-fetches only if the list was already loaded. A null list is left for Start, because
        // UpdateContent would fail on it.
        if (_footballerDataList != null)
        {
            _footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData();
        }

        StartCoroutine(UpdateContent());

        PageInForSubPage();
    }

    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData footballerData = null;

        // An exact type match is required. Any other icon data passes a null footballer on to the
        // popup.
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            footballerData = (FootballerData)iconBase.iconData;
        }

        if (Singleton<TutorialManager>.Instance.tutorialIndex == 6)
        {
            // Clears the callback so the tutorial icon cannot open a second menu while the
            // tutorial advances.
            iconBase.clickCallback = null;
            Singleton<PopupManager>.Instance.showPopupSelectMenu(footballerData, name, OnSelectMenuBtnClickedCallback, null, null, "ButtonConfirm");

            Singleton<TutorialManager>.Instance.OrderToTop();
            Singleton<TutorialManager>.Instance.TutorialNext();
        }
        else
        {
            Singleton<PopupManager>.Instance.showPopupSelectMenu(footballerData, name, OnSelectMenuBtnClickedCallback, null, null, string.Empty);
        }
    }

    private void OnIconLongPressed(IconBase iconBase)
    {
        FootballerData footballerData = null;

        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            footballerData = (FootballerData)iconBase.iconData;
        }

        Singleton<PopupManager>.Instance.ShowFootballerDetail(footballerData);
    }

    private void OnSortBtnClickedCallback(Popup popup, Button button)
    {
        // Uses the default comparer of FootballerData. UpdateSorting then reorders the existing
        // icons to match.
        _footballerDataList.Sort();
        UpdateSorting();
    }

    private void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonConfirm")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PageOutForSubPage();

                PopupSelectMenu popupSelect = (PopupSelectMenu)popup;
                // This page slides out left first, then the TrainPage is added as a sub-page and
                // given the chosen footballer.
                TrainPage trainPage = (TrainPage)AddSubPage("Prefab/Team/TeamTrain/TrainPage");
                trainPage.selectedFootballer = popupSelect.footballerData;

                if (Singleton<TutorialManager>.Instance.tutorialIndex == 6)
                {
                    Singleton<TutorialManager>.Instance.TutorialNext();
                }
            }
        }
        else if (button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu popupSelect = (PopupSelectMenu)popup;
                Singleton<PopupManager>.Instance.ShowFootballerDetail(popupSelect.footballerData);
            }
        }
    }

    private IEnumerator UpdateContent()
    {
        //destroy all instantiated object
        foreach (Transform child in _rtGridLayout) { Destroy(child.gameObject); }
        _leGrid.enabled = false;
        yield return 0;

        // Shows owned count over capacity, for example 25 footballers with inventorySize 100 gives
        // "25/100".
        _textAmount.text = _footballerDataList.Count + "/" + Singleton<GameData>.Instance.userData.inventorySize;
        List<TeamData> listTeam = Singleton<GameData>.Instance.userData.GetAllTeamData();

        int tutorialIndex = Singleton<TutorialManager>.Instance.tutorialIndex;
        IconBase tutorialIconBase = null;

        foreach (FootballerData footballerData in _footballerDataList)
        {
            //check if footballer is registered in a team
            bool isLockDisplay = false;

            // A footballer counts as in a team if any team lists its instanceID; the loop stops at
            // the first match.
            foreach (TeamData ele in listTeam)
            {
                if (ele.IsInTeam(footballerData.instanceID))
                {
                    isLockDisplay = true;
                    break;
                }
            }

            IconBase icon = footballerData.GetIcon(false);
            icon.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);
            icon.canTriggerLongPress = true;
            icon.isDraggable = false;
            icon.longPressedCallback = OnIconLongPressed;
            icon.ShowLv();
            icon.color = Color.white;
            icon.ShowLock(footballerData.isLock);

            // Footballers whose display position is one of these eight values are greyed to 77/255
            // (about 0.30) and lose their click callback. They get no reason badge.
            if (footballerData.displayPosition == FootballerData.DisplayPosistion.EVO ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.EXP ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.EQUPEMENT ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_A ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_B ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_C ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_D ||
                footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_E)
            {
                icon.clickCallback = null;
                icon.color = new Color(77f / 255f, 77f / 255f, 77f / 255f);
            }
            else
            {
                // Index -1 means no tutorial, so every other icon is tappable. During any tutorial
                // long press is off, and only step 6 icons with footballerID 108 to 110 get a
                // click callback.
                if (tutorialIndex == -1)
                {
                    icon.clickCallback = OnIconClicked;
                }
                else
                {
                    if (tutorialIndex == 6 && (footballerData.footballerID >= 108 && footballerData.footballerID <= 110))
                    {
                        icon.clickCallback = OnIconClicked;
                        // Each matching icon moves to the front of the grid. With several matches,
                        // the last one ends up first and is also the one stored for the notice
                        // box.
                        icon.transform.SetAsFirstSibling();
                        tutorialIconBase = icon;
                    }

                    icon.canTriggerLongPress = false;
                }

                // The team leader badge takes priority over the in-team badge.
                if (footballerData.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID)
                {
                    icon.ShowReason(IconBase.ReasonType.kTeamLeader);
                }
                else if (isLockDisplay)
                {
                    icon.ShowReason(IconBase.ReasonType.kInTeam);
                }
                else
                {
                    icon.ShowReason(IconBase.ReasonType.kNone);
                }
            }
        }

        // Waits a frame so the grid layout has placed the icons before their positions and heights
        // are read.
        yield return 0;

        if (tutorialIconBase != null)
        {
            // Notice box goes 300 units left of and 210 units above the tutorial icon's anchored
            // position.
            Singleton<TutorialManager>.Instance.SetNoticeBoxPosition(new Vector2(tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.x - 300, tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.y + 210));
        }

        if (_rtGridLayout.rect.height > _rtScroll.rect.height)
        {
            // For example, a 1200-high grid with a 150-high bottom background gives a preferred
            // height of 1350.
            _leGrid.preferredHeight = _rtGridLayout.rect.height + _rtBottomBg.rect.height;
            _leGrid.enabled = true;
        }
        else
        {
            _leGrid.enabled = false;
        }

        yield return StartCoroutine(UpdateIconSprite());
    }

    private IEnumerator UpdateIconSprite()
    {
        // Waits a frame so the new icons exist before sprites load. Sprites load one at a time,
        // only for footballers whose icon has been loaded.
        yield return null;

        if (_footballerDataList != null)
        {
            for (int i = 0; i < _footballerDataList.Count; i++)
            {
                if (_footballerDataList[i].isIconBaseLoaded)
                {
                    yield return StartCoroutine(_footballerDataList[i].GetSpriteAsync());
                }
            }
        }
    }

    private void UpdateSorting()
    {
        // Moving each icon to last sibling in list order makes the grid match the sorted list. If
        // any icon is not in the grid, the whole grid is rebuilt and the loop stops.
        foreach (FootballerData footballerData in _footballerDataList)
        {
            IconBase icon = footballerData.GetIcon(true);

            if (icon.GetComponent<RectTransform>().IsChildOf(_rtGridLayout))
            {
                icon.GetComponent<RectTransform>().SetAsLastSibling();
            }
            else
            {
                StartCoroutine(UpdateContent());
                break;
            }
        }
    }
}
