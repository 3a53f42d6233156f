/*
 * Shows every footballer the user owns as a grid of icons, lets the user toggle each one's lock
 * through a select menu, and sends the collected lock changes to the server when the page is left.
 * Start loads and sorts the list once, then UpdateContent rebuilds the grid over several frames
 * and chains into UpdateIconSprite to load sprites one by one. An icon click stores that icon in
 * _tempIconBase so the select-menu callback can redraw its lock badge, and _lockList gathers
 * toggled instance IDs until OnLeave. While a tutorial runs, scrolling and the sort button are
 * disabled and only certain footballers receive a click callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TeamViewPage : SubPage
{
    /// <summary>
    /// Footballers shown in the grid, in display order. Start loads it only if nothing has set it
    /// yet, and the sort popup re-sorts it in place.
    /// </summary>
    private List<FootballerData> _footballerDataList;
    private RectTransform _rtGridLayout;
    private RectTransform _rtScroll;
    private RectTransform _rtBottomBg;
    private LayoutElement _leGrid;
    private Text _textAmount;
    /// <summary>
    /// Instance IDs whose lock flag was toggled here. Toggling the same footballer twice adds its
    /// ID and then removes it again.
    /// </summary>
    private List<int> _lockList = new List<int>();
    /// <summary>
    /// The icon last clicked, kept so OnSelectMenuBtnClickedCallback can update its lock badge. It
    /// is cleared after every select-menu button.
    /// </summary>
    private IconBase _tempIconBase;

    public TeamViewPage ()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        this._rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        this._rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        this._rtBottomBg = transform.Find("ImageBottomBg").GetComponent<RectTransform>();
        this._leGrid = transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
        this._textAmount = transform.Find("ImageBottomBg/TextAmount").GetComponent<Text>();

        // In tutorial mode, vertical scrolling and the scrollbar are disabled, so the grid stays
        // at its starting position.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            this.transform.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
            this.transform.Find("Scroll/Scrollbar").GetComponent<Scrollbar>().interactable = false;
        }
    }

    protected override void Start()
    {
        base.Start();
        if (this._footballerDataList == null)
        {
            // The list is sorted with FootballerData's own comparison, the same one the sort popup
            // uses later.
            this._footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData();
            this._footballerDataList.Sort();
        }
        // Shows the owned count over the capacity. For example, 12 footballers with an
        // inventorySize of 50 gives "12/50".
        this._textAmount.text = this._footballerDataList.Count + "/" + Singleton<GameData>.Instance.userData.inventorySize;
        StartCoroutine(this.UpdateContent());
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene ms = MainScene.FindObjectOfType<MainScene>();
        ms.OnFadeInPageAniStart();

        this._canvasGroup.blocksRaycasts = true;
        // From() makes the tween start at x equal to the reference width and end at the current
        // position, so the title's parent slides in from the right. OnPageInAniFinish runs when
        // the tween ends.
        this._rtTitle.parent.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(this.OnPageInAniFinish);

    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        // Raycasts are turned off before the slide-out, so the page takes no input while it moves
        // back to the right.
        this._canvasGroup.blocksRaycasts = false;
        this._rtTitle.parent.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(this.OnPageOutAniFinish);
    }

    public override void PageInForSubPage(float duration, float delay)
    {
        base.PageInForSubPage(duration, delay);
        // Setting x to 0 before the From() tween makes the slide come in from the left and end at
        // 0, even if an earlier PageOutForSubPage left the scroll off-screen.
        this._rtScroll.anchoredPosition = new Vector2(0, this._rtScroll.anchoredPosition.y);
        this._rtScroll.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
    }

    public override void PageOutForSubPage(float duration, float delay)
    {
        base.PageOutForSubPage(duration, delay);
        this._rtScroll.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnLeave()
    {
        base.OnLeave();

        // Nothing is sent when no lock was toggled. Otherwise the IDs are joined with commas and
        // the trailing comma is cut, so [5, 9] becomes "5,9".
        if(this._lockList.Count > 0)
        {
            string footballerIds = string.Empty;
            Dictionary<string, string> data = new Dictionary<string, string>();

            foreach (int footballerId in this._lockList)
            {
                footballerIds += footballerId + ",";
            }
            footballerIds = footballerIds.Substring(0, footballerIds.Length - 1);
            data.Add("footballer_ids", footballerIds);
            Singleton<Request>.Instance.CallAPI(Request.API_FOOTBALLER_LOCK, data, this.OnFootballerLockRequestComplete);
        }
    }

    public override void OnBtnClicked(Button button)
    {
        // Tutorial mode ignores every page button, including the base class handling.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            return;
        }
        base.OnBtnClicked(button);
        if (button.name == "ButtonSort")
        {
            Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback);
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        // Replays the sub-page slide-in over one second when a child sub page returns.
        this.PageInForSubPage(1f, 0f);
    }

    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData fd = null;
        this._tempIconBase = iconBase;
        // fd stays null when the icon holds a different data type, and the popup then receives
        // null.
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            fd = (FootballerData)iconBase.iconData;
        }
        // Any tutorial index other than -1 takes the tutorial path. The icon's callback is
        // removed, "ButtonDetail" is passed to the popup, and the tutorial advances and is brought
        // to the top.
        if (Singleton<TutorialManager>.Instance.tutorialIndex != -1)
        {
            iconBase.clickCallback = null;
            Singleton<PopupManager>.Instance.showPopupSelectMenu(fd, this.name, OnSelectMenuBtnClickedCallback, null, null, "ButtonDetail");
            Singleton<TutorialManager>.Instance.TutorialNext();
            Singleton<TutorialManager>.Instance.OrderToTop();
        }
        else
        {
            Singleton<PopupManager>.Instance.showPopupSelectMenu(fd, this.name, OnSelectMenuBtnClickedCallback);
        }
    }
    
    private void OnSortBtnClickedCallback(Popup popup, Button button)
    {
        // Re-sorts the shared list in place and then reorders the icons that already exist.
        this._footballerDataList.Sort();
        this.UpdateSorting();
    }

    private void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
    {
        if(button.name == "ButtonConfirm")
        {
            PopupSelectMenu psm = (PopupSelectMenu)popup;
            FootballerData psm_fd = psm.footballerData;
            // The lock flag flips locally at once. The server is only told about it in OnLeave.
            psm_fd.isLock = !psm_fd.isLock;
            // An ID already in the list is removed, otherwise it is added. In both cases the
            // clicked icon shows the new flag.
            if (this._lockList.Contains(psm_fd.instanceID))
            {
                this._lockList.Remove(psm_fd.instanceID);
                if (this._tempIconBase != null)
                {
                    this._tempIconBase.ShowLock(psm_fd.isLock);
                }
            }
            else
            {
                this._lockList.Add(psm_fd.instanceID);
                if(this._tempIconBase != null)
                {
                    this._tempIconBase.ShowLock(psm_fd.isLock);
                }
            }
        }
        else if (button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;

                // At tutorial steps 8 and 13, the detail opens with a hide callback that advances
                // the tutorial again when the detail closes.
                if(Singleton<TutorialManager>.Instance.tutorialIndex == 8 || Singleton<TutorialManager>.Instance.tutorialIndex == 13)
                {
                    Singleton<PopupManager>.Instance.ShowFootballerDetail(psm.footballerData, 0, false, null, this.OnTutorialFootballerDetailOnHide);
                    Singleton<TutorialManager>.Instance.TutorialNext();
                    Singleton<TutorialManager>.Instance.OrderToTop();
                }
                else
                {
                    Singleton<PopupManager>.Instance.ShowFootballerDetail(psm.footballerData);
                }
            }
        }
        // Cleared for every button, so a later callback cannot update an icon from an earlier
        // click.
        this._tempIconBase = null;
    }

    private void OnTutorialFootballerDetailOnHide(Popup popup, Button button)
    {
        // MainScene's _tutorialBlock is lifted only at step 8, but the tutorial advances in both
        // steps.
        if(Singleton<TutorialManager>.Instance.tutorialIndex == 8)
        {
            MainScene ms = MainScene.FindObjectOfType<MainScene>();
            if (ms != null)
            {
                ms._tutorialBlock = false;
            }
        }
        Singleton<TutorialManager>.Instance.TutorialNext();
    }

    private IEnumerator UpdateContent()
    {
        // Holds the last tutorial-target icon created, used after layout to place the tutorial
        // notice box.
        IconBase tutorialIconBase = null;
        if (this._footballerDataList != null)
        {
            // Destroy is deferred to the end of the frame. The grid is cleared and its
            // LayoutElement disabled, then one frame is yielded before new icons are parented.
            foreach (Transform child in this._rtGridLayout)
            {
                GameObject.Destroy(child.gameObject);
            }
            this._leGrid.enabled = false;
            yield return null;

            int tutorialIndex = Singleton<TutorialManager>.Instance.tutorialIndex;
            foreach (FootballerData fd in this._footballerDataList)
            {
                IconBase ib = fd.GetIcon(false);
                // Each footballer supplies its own icon, which is parented into the grid without
                // keeping its world position.
                ib.transform.SetParent(this._rtGridLayout.GetComponent<RectTransform>(), false);
                ib.canTriggerLongPress = true;
                ib.isDraggable = false;
                if (tutorialIndex == -1)
                {
                    ib.clickCallback = this.OnIconClicked;
                }
                else if (tutorialIndex != -1)
                {
                    ib.canTriggerLongPress = false;
                    // In the tutorial, only footballers with IDs 193 to 195 get the click callback
                    // and are moved to the front of the grid. Long press is off for every icon.
                    if (fd.footballerID >= 193 && fd.footballerID <= 195)
                    {
                        tutorialIconBase = ib;
                        ib.clickCallback = this.OnIconClicked;
                        ib.transform.SetAsFirstSibling();
                    }
                }
                ib.ShowLock(fd.isLock);
                ib.ShowLv();
                ib.ShowReason(IconBase.ReasonType.kNone);
                ib.color = Color.white;
            }
        }
        // One more frame lets the grid layout compute its size and the icon positions before they
        // are read below.
        yield return null;

        if (tutorialIconBase != null)
        {
            // The notice box is placed at the target icon's anchored position, shifted by -300 in
            // x and +210 in y.
            Singleton<TutorialManager>.Instance.SetNoticeBoxPosition(new Vector2(tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.x - 300, tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.y + 210));
        }

        // When the grid is taller than the viewport, its preferred height is its own height plus
        // the bottom bar's, for example 1200 + 150 = 1350. Otherwise the LayoutElement stays off.
        if (this._rtGridLayout.rect.height > this._rtScroll.rect.height)
        {
            this._leGrid.enabled = true;
            this._leGrid.preferredHeight = this._rtGridLayout.rect.height + this._rtBottomBg.rect.height;
        }
        else
        {
            this._leGrid.enabled = false;
        }
        // Sprite loading starts only after layout is done, and this coroutine waits for it to
        // finish.
        yield return this.StartCoroutine(this.UpdateIconSprite());
    }

    IEnumerator UpdateIconSprite()
    {
        // Waits a frame, then awaits GetSpriteAsync for each footballer whose icon is loaded, one
        // at a time in list order.
        yield return null;
        if (this._footballerDataList != null)
        {
            int i = 0;
            while (i < this._footballerDataList.Count)
            {
                if (this._footballerDataList[i].isIconBaseLoaded == true)
                {
                    yield return this.StartCoroutine(this._footballerDataList[i].GetSpriteAsync());
                }
                
                i++;
            }
        }
    }

    private void UpdateSorting()
    {
        // Moving each icon to last sibling in list order makes the grid match the sorted list. If
        // any icon is not under the grid, UpdateContent rebuilds the whole grid and the loop
        // stops.
        foreach (FootballerData footballerData in this._footballerDataList)
        {
            IconBase icon = footballerData.GetIcon();
            if (icon.GetComponent<RectTransform>().IsChildOf(this._rtGridLayout))
            {
                icon.GetComponent<RectTransform>().SetAsLastSibling();
            }
            else
            {
                StartCoroutine(this.UpdateContent());
                break;
            }
        }
    }

    private void OnFootballerLockRequestComplete(JSONNode jsonNode)
    {
        // The result is only logged. An error_code of 0 means success; any other code is logged
        // together with error_description.
        if (jsonNode == null)
        {
            Debug.Log("null");
        }
        else if (jsonNode["error_code"].AsInt == 0)
        {
            Debug.Log("lock footballer success");
        }
        else
        {
            Debug.Log("error " + jsonNode["error_code"].AsInt + " , error_description " + (string)jsonNode["error_description"]);
        }
    }
}
