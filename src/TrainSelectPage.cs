/*
 * Lets the user pick one owned footballer as training material for a selected footballer, filling
 * a numbered slot in a material dictionary that the caller supplies. The caller sets
 * selectedFootballer, which loads the candidate list and starts UpdateContent, and must set
 * materialIndex and dicMaterial before any confirm. UpdateContent builds the grid, greys out and
 * disables footballers that cannot be used, and marks those sharing the selected footballer's
 * duplicateID as break-through candidates. Confirming in the select menu writes the choice into
 * dicMaterial at materialIndex, brings the parent page back and slides this page out. During the
 * tutorial, scrolling and sorting are disabled and only one footballer gets a click callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrainSelectPage : SubPage
{
    /// <summary>
    /// Candidate footballers from the display positions listed in the selectedFootballer setter.
    /// The sort popup sorts this list in place.
    /// </summary>
    private List<FootballerData> _footballerDataList;
    /// <summary>
    /// The footballer being trained. UpdateContent reads it for every icon, and its setter assigns
    /// it before starting that coroutine.
    /// </summary>
    private FootballerData _selectedFootballer;
    /// <summary>
    /// The slot that the next confirmed choice is written to in _dicMaterial. It is -1 until the
    /// caller sets it.
    /// </summary>
    private int _materialIndex = -1;
    /// <summary>
    /// Maps slot number to chosen material. The caller's dictionary object is stored and edited in
    /// place, so the caller sees every change.
    /// </summary>
    private Dictionary<int, FootballerData> _dicMaterial;
    private RectTransform _rtGridLayout;
    private RectTransform _rtScroll;
    private RectTransform _rtBg;
    private RectTransform _rtBottomBg;
    private LayoutElement _leGrid;
    private Text _textAmount;

    public TrainSelectPage ()
    {

    }

    public int materialIndex
    {
        set { this._materialIndex = value; }
    }

    public Dictionary<int, FootballerData> dicMaterial
    {
        set
        {
            this._dicMaterial = value;
            // Each material already chosen gets a SelectedImage overlay on its icon, numbered with
            // its slot key, and that icon's click callback is cleared.
            foreach(KeyValuePair<int, FootballerData> pair in this._dicMaterial)
            {
                GameObject objectSelectedImage = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Common/SelectedImage", typeof(GameObject))) as GameObject;
                RectTransform rtSelectedImage = objectSelectedImage.GetComponent<RectTransform>();
                rtSelectedImage.SetParent(pair.Value.GetIcon().GetComponent<RectTransform>(), false);
                pair.Value.GetIcon().clickCallback = null;
                SelectedImage selectedImage = objectSelectedImage.GetComponent<SelectedImage>();
                selectedImage.SetNumber(pair.Key);
            }
        }
    }

    public FootballerData selectedFootballer
    {
        set
        {
            this._selectedFootballer = value;
            // Only these display positions are loaded. The setter then starts a grid rebuild, so
            // assigning this property is what fills the page.
            this._footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData(new FootballerData.DisplayPosistion[]
            {
                FootballerData.DisplayPosistion.DF,
                FootballerData.DisplayPosistion.MF,
                FootballerData.DisplayPosistion.FW,
                FootballerData.DisplayPosistion.EXP,
                FootballerData.DisplayPosistion.GK,
                FootballerData.DisplayPosistion.EQUPEMENT,
            });
            StartCoroutine(this.UpdateContent());
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this._rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        this._rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        this._rtBg = transform.Find("ImageBG").GetComponent<RectTransform>();
        this._rtBottomBg = transform.Find("ImageBottomBg").GetComponent<RectTransform>();
        this._leGrid = transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
        this._textAmount = transform.Find("ImageBottomBg/TextAmount").GetComponent<Text>();

        // In tutorial mode, vertical scrolling and the scrollbar are disabled.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            this._rtScroll.gameObject.GetComponent<ScrollRect>().vertical = false;
            (this._rtScroll.Find("Scrollbar").GetComponent<Scrollbar>()).interactable = false;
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

    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene ms = MainScene.FindObjectOfType<MainScene>();
        ms.OnFadeInPageAniStart();

        this._canvasGroup.blocksRaycasts = true;
        // All four parts slide in with From(). The title, scroll and background start from x at
        // the reference width, and the bottom bar starts from y at minus the reference height.
        // Only the bottom bar's tween calls OnPageInAniFinish.
        this._rtTitle.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        this._rtScroll.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        this._rtBg.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        this._rtBottomBg.DOLocalMoveY(-this._canvasScaler.referenceResolution.y, duration).From().SetDelay(delay).OnComplete(this.OnPageInAniFinish);

    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        this._canvasGroup.blocksRaycasts = false;
        // Moves the same targets out to the positions PageIn slides them in from.
        // OnPageOutAniFinish is attached to the title tween.
        this._rtTitle.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(this.OnPageOutAniFinish);
        this._rtScroll.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        this._rtBg.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        this._rtBottomBg.DOLocalMoveY(-this._canvasScaler.referenceResolution.y, duration).SetDelay(delay);
    }

    public override void PageInForSubPage(float duration, float delay)
    {
        base.PageInForSubPage(duration, delay);
        // Positions are reset before each From() tween so every slide ends at its resting place: x
        // 0 for the scroll and background, and y -316 for the bottom bar.
        this._rtScroll.anchoredPosition = new Vector2(0, this._rtScroll.anchoredPosition.y);
        this._rtScroll.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        this._rtBg.anchoredPosition = new Vector2(0, this._rtBg.anchoredPosition.y);
        this._rtBg.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        this._rtBottomBg.anchoredPosition = new Vector2(this._rtBottomBg.anchoredPosition.x, -316);
        this._rtBottomBg.DOLocalMoveY(-this._canvasScaler.referenceResolution.y, duration).From().SetDelay(delay);
    }

    public override void PageOutForSubPage(float duration, float delay)
    {
        base.PageOutForSubPage(duration, delay);
        // The scroll and background leave to the left, and the bottom bar leaves downwards.
        this._rtScroll.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        this._rtBg.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        this._rtBottomBg.DOLocalMoveY(-this._canvasScaler.referenceResolution.y, duration).SetDelay(delay);

    }

    public override void OnBtnClicked(Button button)
    {
        // Tutorial mode ignores every page button, including the base class handling.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            return;
        }
        base.OnBtnClicked(button);

        if(button.name == "ButtonSort")
        {
            Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback);
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        this.PageInForSubPage(1f, 0f);
    }

    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData fd = null;
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            fd = (FootballerData)iconBase.iconData;
        }
        // Only tutorial step 6 takes the scripted path. The callback is removed, "ButtonConfirm"
        // is passed to the popup, and the tutorial is brought to the top and advanced.
        if (Singleton<TutorialManager>.Instance.tutorialIndex == 6)
        {
            iconBase.clickCallback = null;
            Singleton<PopupManager>.Instance.showPopupSelectMenu(fd, this.name, OnSelectMenuBtnClickedCallback, null, null, "ButtonConfirm");
            Singleton<TutorialManager>.Instance.OrderToTop();
            Singleton<TutorialManager>.Instance.TutorialNext();
        }
        else
        {
            Singleton<PopupManager>.Instance.showPopupSelectMenu(fd, this.name, OnSelectMenuBtnClickedCallback);
        }
    }

    /// <summary>
    /// A long press opens the footballer detail directly, skipping the select menu. fd is null for
    /// data that is not a FootballerData.
    /// </summary>
    private void OnIconLongPressed(IconBase iconBase)
    {
        FootballerData fd = null;
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            fd = (FootballerData)iconBase.iconData;
        }
        Singleton<PopupManager>.Instance.ShowFootballerDetail(fd);
    }

    private void OnSortBtnClickedCallback(Popup popup, Button button)
    {
        // Sorts in place and reorders the icons. UpdateSorting falls back to a full rebuild if
        // needed.
        this._footballerDataList.Sort();
        this.UpdateSorting();
    }

    private void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
    {
        if(button.name == "ButtonConfirm")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;
                // A footballer holds at most one slot, so if it is already stored under another
                // key, that entry is removed first. For example, {1:A, 2:B} with _materialIndex 2
                // and A confirmed becomes {2:A}.
                if (this._dicMaterial.ContainsValue(psm.footballerData))
                {
                    int removeId = 0;
                    // Finds the first key whose value equals the chosen footballer.
                    foreach (KeyValuePair<int, FootballerData> pair in this._dicMaterial)
                    {
                        if (pair.Value.Equals(psm.footballerData))
                        {
                            removeId = pair.Key;
                            break;
                        }
                    }
                    this._dicMaterial.Remove(removeId);
                }
                // The slot is then overwritten or added, so the chosen footballer replaces whoever
                // held it before.
                if (this._dicMaterial.ContainsKey(this._materialIndex) == true)
                {
                    this._dicMaterial[this._materialIndex] = psm.footballerData;
                }
                else
                {
                    this._dicMaterial.Add(this._materialIndex, psm.footballerData);
                }
                // After a confirm, the parent page slides back in and this page leaves. At
                // tutorial step 6 the tutorial also advances.
                this.parentPage.PageInForSubPage();
                this.PageOut();
                if (Singleton<TutorialManager>.Instance.tutorialIndex == 6)
                {
                    Singleton<TutorialManager>.Instance.TutorialNext();
                }
            }
        }
        else if(button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;
                Singleton<PopupManager>.Instance.ShowFootballerDetail(psm.footballerData);
            }
        }
    }
    
    private IEnumerator UpdateContent()
    {
        IconBase tutorialIconBase = null;
        if (this._footballerDataList != null)
        {
            foreach (Transform child in this._rtGridLayout)
            {
                GameObject.Destroy(child.gameObject);
            }
            this._leGrid.enabled = false;
            // Yielding 0 waits one frame, like null, so the deferred Destroy calls run before
            // icons are parented.
            yield return 0;

            this._textAmount.text = this._footballerDataList.Count + "/" + Singleton<GameData>.Instance.userData.inventorySize;

            // Every team is checked for membership, and one match is enough.
            List<TeamData> listTeam = Singleton<GameData>.Instance.userData.GetAllTeamData();

            int tutorialIndex = Singleton<TutorialManager>.Instance.tutorialIndex;
            foreach (FootballerData fd in this._footballerDataList)
            {
                bool isInTeam = false;
                foreach (TeamData team in listTeam)
                {
                    if (team.IsInTeam(fd.instanceID))
                    {
                        isInTeam = true;
                        break;
                    }
                }
                // btCount is the value breakThroughData holds for the selected footballer's
                // rarity, or 0 when there is no such entry.
                int btCount = 0;
                if(_selectedFootballer.breakThroughData != null && _selectedFootballer.breakThroughData.ContainsKey(_selectedFootballer.rarity))
                {
                    btCount = _selectedFootballer.breakThroughData[_selectedFootballer.rarity];
                }
                IconBase ib = fd.GetIcon();
                ib.GetComponent<RectTransform>().SetParent(this._rtGridLayout.GetComponent<RectTransform>(), false);
                ib.canTriggerLongPress = true;
                ib.isDraggable = false;
                ib.longPressedCallback = this.OnIconLongPressed;
                ib.ShowLv();
                ib.ShowLock(fd.isLock);

                // A footballer is unusable if it is in a team, is the trained footballer itself,
                // is the team leader, has an EVO or PARTS_A to PARTS_E display position, or is
                // locked. Such icons lose their click callback and are tinted grey (77/255, about
                // 0.30 per channel).
                if (isInTeam || this._selectedFootballer.instanceID == fd.instanceID || fd.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID
                    || fd.displayPosition == FootballerData.DisplayPosistion.EVO
                    || fd.displayPosition == FootballerData.DisplayPosistion.PARTS_A
                    || fd.displayPosition == FootballerData.DisplayPosistion.PARTS_B
                    || fd.displayPosition == FootballerData.DisplayPosistion.PARTS_C
                    || fd.displayPosition == FootballerData.DisplayPosistion.PARTS_D
                    || fd.displayPosition == FootballerData.DisplayPosistion.PARTS_E
                    || fd.isLock)
                {
                    ib.clickCallback = null;
                    ib.color = new Color(77 / 255.0f, 77 / 255.0f, 77 / 255.0f, 1f);

                    // At most one reason is shown, checked in this order: selected, in team, team
                    // leader, then break-through. Other unusable icons get no ShowReason call
                    // here.
                    if (this._selectedFootballer.instanceID == fd.instanceID)
                    {
                        ib.ShowReason(IconBase.ReasonType.kSelected);
                    }
                    else if (isInTeam)
                    {
                        ib.ShowReason(IconBase.ReasonType.kInTeam);
                    }
                    else if (fd.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID)
                    {
                        ib.ShowReason(IconBase.ReasonType.kTeamLeader);
                    }
                    else if (fd.duplicateID == this._selectedFootballer.duplicateID && btCount < 4)
                    {
                        ib.ShowReason(IconBase.ReasonType.kCanBreakThrough);
                    }
                }
                else
                {
                    ib.color = Color.white;
                    // Usable footballers with the selected footballer's duplicateID are flagged
                    // for break-through while btCount is below 4. A btCount of 3 flags them; 4
                    // does not.
                    if (fd.duplicateID == this._selectedFootballer.duplicateID && btCount < 4)
                    {
                        ib.ShowReason(IconBase.ReasonType.kCanBreakThrough);
                    }
                    else
                    {
                        ib.ShowReason(IconBase.ReasonType.kNone);
                    }
                    // Outside the tutorial (index -1), every usable icon is clickable. In the
                    // tutorial, only the footballer with ID 8005 gets the callback and is moved
                    // first in the grid, and long press is turned off for usable icons.
                    if (tutorialIndex == -1)
                    {
                        ib.clickCallback = this.OnIconClicked;
                    }
                    else 
                    {
                        if (fd.footballerID == 8005)
                        {
                            tutorialIconBase = ib;
                            ib.clickCallback = this.OnIconClicked;
                            ib.transform.SetAsFirstSibling();
                        }
                        ib.canTriggerLongPress = false;
                    }
                }
            }
        }
        // Another frame lets layout run, so the icon position and grid height read below are
        // current.
        yield return 0;

        if (tutorialIconBase != null)
        {
            Singleton<TutorialManager>.Instance.SetNoticeBoxPosition(new Vector2(tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.x - 300, tutorialIconBase.GetComponent<RectTransform>().anchoredPosition.y + 210));
        }

        // When the grid is taller than the viewport, its preferred height is its own height plus
        // the bottom bar's height. Otherwise the LayoutElement stays off.
        if (this._rtGridLayout.rect.height > this._rtScroll.rect.height)
        {
            this._leGrid.enabled = true;
            this._leGrid.preferredHeight = this._rtGridLayout.rect.height + this._rtBottomBg.rect.height;
        }
        else
        {
            this._leGrid.enabled = false;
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
}
