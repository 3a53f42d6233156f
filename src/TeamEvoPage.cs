/*
 * Shows every owned footballer of the DF, MF, FW and GK display positions as a grid of icons, and
 * lets the player pick one to open an evolution detail page. UpdateContent rebuilds the grid over
 * several frames: it clears the old icons, adds one icon per footballer with a reason badge, sizes
 * the scroll content, then loads sprites through UpdateIconSprite. Before any badge is chosen, it
 * loads _listEvoData, the pool that isFootballerCanEvo counts against each footballer's
 * evolutionResources. Tutorial state decides which icons can be clicked and whether buttons,
 * scrolling and long presses respond. Sorting reorders the existing icons in place and rebuilds
 * the grid only when an icon is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeamEvoPage : SubPage
{
	/// <summary>
	/// Footballers shown in the grid. It stays null until Start's first load, and PageInForSubPage
	/// reloads it only once it is non-null.
	/// </summary>
	private List<FootballerData> _footballerDataList;
	/// <summary>
	/// Footballers of the EVO display position, reloaded by each UpdateContent and counted by
	/// isFootballerCanEvo as available evolution material.
	/// </summary>
	private List<FootballerData> _listEvoData;
    private RectTransform _rtGridLayout;
    private RectTransform _rtScroll;
    private RectTransform _rtBottomBg;
    /// <summary>
    /// Layout element on the grid that UpdateContent enables with an explicit preferred height only
    /// when the grid is taller than the scroll viewport.
    /// </summary>
    private LayoutElement _leGrid;
    private Text _textAmount;

    protected override void Awake()
    {
        base.Awake();
        this._rtGridLayout = base.transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        this._rtScroll = base.transform.Find("Scroll").GetComponent<RectTransform>();
        this._rtBottomBg = base.transform.Find("ImageBottomBg").GetComponent<RectTransform>();
        this._leGrid = base.transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
        this._textAmount = base.transform.Find("ImageBottomBg/TextAmount").GetComponent<Text>();

		// While a tutorial runs, vertical scrolling and the scrollbar are switched off, and
		// nothing in this class turns them back on.
		if (Singleton<TutorialManager>.Instance.isTutorial())
		{
			this._rtScroll.gameObject.GetComponent<ScrollRect> ().vertical = false;
			this._rtScroll.transform.Find ("Scrollbar").GetComponent<Scrollbar> ().interactable = false;
		}
    }
    protected override void Start()
    {
        base.Start();
        // The first load happens only here; later visits reload the list in PageInForSubPage or
        // OnSubPageBackBtnClicked.
        if (_footballerDataList == null)
        {
			_footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF, FootballerData.DisplayPosistion.MF, FootballerData.DisplayPosistion.FW, FootballerData.DisplayPosistion.GK);
            StartCoroutine(UpdateContent());
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void PageIn(float duration = 0.5f, float delay = 0)
    {
		MainScene main = GameObject.FindObjectOfType<MainScene> ();
		main.OnFadeInPageAniStart ();
        this._canvasGroup.blocksRaycasts = true;
        // From() starts the tween one reference width to the right and ends it at the current
        // position, so the page slides in from the right; PageOut slides it back out the same way.
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay)
            .OnComplete(OnPageInAniFinish);
    }

    public override void PageOut(float duration = 0.5f, float delay = 0)
    {
        this._canvasGroup.blocksRaycasts = false;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay)
            .OnComplete(OnPageOutAniFinish);
    }

    /// <summary>
    /// Coming back from a deeper sub page slides the page to x = 0 from the left, where
    /// PageOutForSubPage parked it. The list and grid refresh only after Start has loaded them
    /// once.
    /// </summary>
    public override void PageInForSubPage(float duration = 0.5F, float delay = 0)
    {
		MainScene main = GameObject.FindObjectOfType<MainScene> ();
		main.OnFadeInPageAniStart ();
        this._canvasGroup.blocksRaycasts = true;
        _rtTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay)
            .OnComplete(OnPageInAniFinish);

		if (_footballerDataList != null) {
			_footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF, FootballerData.DisplayPosistion.MF, FootballerData.DisplayPosistion.FW, FootballerData.DisplayPosistion.GK);
			StartCoroutine (UpdateContent());

			// At tutorial index 8, the next tutorial step is shown and MainScene's _tutorialBlock
			// flag is cleared, if a MainScene exists.
			if (Singleton<TutorialManager>.Instance.tutorialIndex == 8) {
				Singleton<TutorialManager> .Instance.ShowTutorial();
				MainScene mainScene = GameObject.FindObjectOfType<MainScene> ();
				if (mainScene != null) {
					mainScene._tutorialBlock = false;
				}
			}
		}
    }

    public override void PageOutForSubPage(float duration = 0.5F, float delay = 0)
    {
        this._canvasGroup.blocksRaycasts = false;
        // Unlike PageOut, no completion callback runs after this slide to the left.
        _rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
		// All button handling, sorting included, is ignored during the tutorial.
		if (Singleton<TutorialManager>.Instance.isTutorial())
			return;

        base.OnBtnClicked(button);
        if (button.name == "ButtonSort")
        {
            Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback, null, null);
        }
    }

    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData footballerData = null;
        // Only an exact type match is used; any other icon data leaves footballerData null for the
        // popup.
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            footballerData = (FootballerData)iconBase.iconData;
        }

		// At tutorial index 7, the popup gets ButtonConfirm as its last argument, and the tutorial
		// is brought to the top and advanced.
		if (Singleton<TutorialManager>.Instance.tutorialIndex == 7) {
			Singleton<PopupManager>.Instance.showPopupSelectMenu (footballerData, name, OnSelectMenuBtnClickedCallback, null, null, "ButtonConfirm");
			Singleton<TutorialManager>.Instance.OrderToTop ();
			Singleton<TutorialManager>.Instance.TutorialNext ();
		} else
			Singleton<PopupManager>.Instance.showPopupSelectMenu(footballerData, name, OnSelectMenuBtnClickedCallback, null, null, string.Empty);
    }

    private void OnSortBtnClickedCallback(Popup popup, Button button)
    {
        // Sorts with FootballerData's default comparison, then UpdateSorting reorders the icons
        // already on screen.
        _footballerDataList.Sort();
        UpdateSorting();
    }

    private void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonConfirm")
        {
            // Confirm hides this page to the left and opens the evolution detail page for the
            // footballer the popup holds.
            PageOutForSubPage(0.5f, 0f);
            PopupSelectMenu popupSelectTime = (PopupSelectMenu)popup;
            EvoDetailPage evoDetailPage = (EvoDetailPage)AddSubPage("Prefab/Team/TeamEvo/EvoDetailPage", 0.5f, 0f);
            evoDetailPage.footballerData = popupSelectTime.footballerData;

			if (Singleton<TutorialManager>.Instance.tutorialIndex == 7) {
				Singleton<TutorialManager>.Instance.TutorialNext ();
			}
        }
        else if (button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu popupSelectMenu = (PopupSelectMenu)popup;
                Singleton<PopupManager>.Instance.ShowFootballerDetail(popupSelectMenu.footballerData, 0, false, null, null, null);
            }
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        if (_footballerDataList != null)
        {
            _footballerDataList = null;
			_footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF, FootballerData.DisplayPosistion.MF, FootballerData.DisplayPosistion.FW, FootballerData.DisplayPosistion.GK);
        }
        StartCoroutine(UpdateContent());
        PageInForSubPage(0.5f, 0f);
    }

    /// <summary>
    /// A footballer can evolve only at max level and only if, for each evolutionResources entry
    /// (footballer ID to required count), enough unlocked footballers with that ID are in
    /// _listEvoData. Example: with {5: 2} and two unlocked plus one locked footballer of ID 5, the
    /// count is 2 and the check passes; with only one unlocked it fails. An empty dictionary passes
    /// at max level. _listEvoData must be loaded first, as UpdateContent does.
    /// </summary>
    private bool isFootballerCanEvo(FootballerData footballer)
    {
        if (footballer.level < footballer.max_level)
        {
            return false;
        }

        Dictionary<int, int> dictionary = footballer.evolutionResources;

        foreach (KeyValuePair<int, int> item in dictionary)
        {
            int count = 0;
            foreach (FootballerData footballerData in _listEvoData)
            {
                if (footballerData.footballerID == item.Key && !footballerData.isLock)
                {
                    count++;
                }
            }
            if (count < item.Value)
            {
                return false;
            }
        }

        return true;
    }

    private IEnumerator UpdateContent()
    {
        // Shows the list size against the inventory capacity, for example 42/100.
        _textAmount.text = _footballerDataList.Count + "/" + Singleton<GameData>.Instance.userData.inventorySize;

        // Clear icon
        foreach (Transform trIcon in this._rtGridLayout)
        {
            GameObject.Destroy(trIcon.gameObject);
        }

        // Destroyed children are removed only at the end of the frame, so the layout element is
        // turned off and a frame is skipped before new icons are added and measured.
        this._leGrid.enabled = false;
        yield return 0;

		int tutorialIndex = Singleton<TutorialManager>.Instance.tutorialIndex;
		IconBase tutorialIconBase = null;

		List<TeamData> listTeam = Singleton<GameData>.Instance.userData.GetAllTeamData();
		_listEvoData = Singleton<GameData>.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.EVO);
        // Each footballer gets one icon. Badge priority is can-evolve first, then team leader,
        // then member of any team, then none.
        foreach (FootballerData footballerData in _footballerDataList)
        {
            bool isInTeam = false;
            foreach (TeamData teamData in listTeam)
            {
                if (teamData.IsInTeam(footballerData.instanceID))
                {
                    isInTeam = true;
                    break;
                }
            }

            IconBase iconBase = footballerData.GetIcon(false);
            iconBase.GetComponent<RectTransform>().SetParent(this._rtGridLayout.GetComponent<RectTransform>(), false);
			iconBase.canTriggerLongPress = true;
            iconBase.isDraggable = false;
            iconBase.ShowLv();
            iconBase.ShowLock(footballerData.isLock);
            if (isFootballerCanEvo(footballerData))
            {
                iconBase.ShowReason(IconBase.ReasonType.kCanEvo);
            }
            else if (footballerData.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID)
            {
                iconBase.ShowReason(IconBase.ReasonType.kTeamLeader);
            }
            else if (isInTeam)
            {
                iconBase.ShowReason(IconBase.ReasonType.kInTeam);
            }
            else
            {
                iconBase.ShowReason(IconBase.ReasonType.kNone);
            }

            // Footballers with no evolution resources are made unclickable and greyed to about 30
            // percent brightness. Outside the tutorial (index -1), every other icon is clickable.
            // During it, only footballer IDs 108 to 110 are clickable and moved to the front of
            // the grid, and long press is turned off for these icons.
            if (footballerData.evolutionResources.Count > 0)
            {
				if (tutorialIndex == -1)
	                iconBase.clickCallback = OnIconClicked;
				else {
					if (footballerData.footballerID >= 108 && footballerData.footballerID <= 110) {
						tutorialIconBase = iconBase;
						iconBase.clickCallback = OnIconClicked;
						iconBase.transform.SetAsFirstSibling ();
					}
					iconBase.canTriggerLongPress = false;
				}
            }
            else
            {
                iconBase.clickCallback = null;
                iconBase.color = new Color(77f / 255f, 77f / 255f, 77f / 255f);
            }
        }

        // Waiting a frame lets the grid layout place the new icons, so the anchored positions and
        // rect heights below are current.
        yield return 0;

		if (tutorialIconBase != null) {
			// Places the tutorial notice box 300 units left of and 210 units above the last
			// tutorial icon found.
			Singleton<TutorialManager> .Instance.SetNoticeBoxPosition(new Vector2(tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.x-300f, tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.y+210f));
		}

        // If the grid is taller than the viewport, its preferred height adds the bottom
        // background's height; for example, a 1200 grid and a 150 background give 1350. Otherwise
        // the element stays off.
        if (this._rtGridLayout.rect.height > this._rtScroll.rect.height)
        {
            this._leGrid.preferredHeight = this._rtGridLayout.rect.height + this._rtBottomBg.rect.height;
            this._leGrid.enabled = true;
        }
        else
        {
            this._leGrid.enabled = false;
        }

        yield return StartCoroutine(UpdateIconSprite());
    }

    private IEnumerator UpdateIconSprite()
    {
        // Begins a frame later, then loads sprites one footballer at a time, only for footballers
        // whose icon is loaded, waiting for each load to finish.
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
        // Moving each icon to the last sibling in list order leaves the grid in sorted order. If
        // any icon is not under the grid, the whole grid is rebuilt instead and the loop stops.
        foreach (FootballerData footballerData in _footballerDataList)
        {
            IconBase iconBase = footballerData.GetIcon(true);
            if (iconBase.GetComponent<RectTransform>().IsChildOf(_rtGridLayout))
            {
                iconBase.GetComponent<RectTransform>().SetAsLastSibling();
                continue;
            }
            else
            {
                StartCoroutine(UpdateContent());
                break;
            }
        }
    }
}
