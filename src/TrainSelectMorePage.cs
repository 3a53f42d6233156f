/*
 * Lets the user choose up to five material footballers for a training target from a scrollable
 * inventory grid, then hands that choice to the parent TrainPage. Setting dicMaterial seeds the
 * working selection and puts numbered badges on icons. Setting selectedFootballer then loads the
 * inventory, rebuilds the grid in a coroutine and refreshes the totals. Icon clicks toggle entries
 * in the working selection, and confirm copies it into the committed map. The page-in and page-out
 * methods slide the side panels horizontally and the bottom bar vertically with DOTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TrainSelectMorePage : SubPage {

    private List<FootballerData> _footballerDataList;
    private FootballerData _selectedFootballer;
    /// <summary>
    /// Working selection, keyed by slot number 1 to 5. Each value's iconData is cast to
    /// FootballerData wherever it is read. Only the dicMaterial setter creates this map, so that
    /// setter has to run before anything that reads Count.
    /// </summary>
    private Dictionary<int, IconBase> _tempSelectedFootballer;
    /// <summary>
    /// Committed selection, slot number to footballer. It is replaced only on confirm, and only
    /// when the working selection differs from it.
    /// </summary>
    private Dictionary<int, FootballerData> _dicMaterial;

    private RectTransform _rtGridLayout;
    private RectTransform _rtScroll;
    private RectTransform _rtBg;
    private RectTransform _rtInventorySubBg;
    private RectTransform _rtSelectSubBg;
    private RectTransform _rtBottomBg;
    private LayoutElement _leGrid;
    private ScrollRect _scrollRect;
    private Text _textAmount;
    private Text _textSelectAmount;
    private Text _textTotalPrice;
    private Text _textTotalExp;
    private Button _confrimButton;
    private Button _clearButton;
    /// <summary>
    /// The slot loops below iterate 1 to 5 on their own and do not read this field; it is used only
    /// as the count limit and in the "n/5" label.
    /// </summary>
    private int maxSelectCount = 5;

    /// <summary>
    /// The value must be non-null because it is enumerated. The setter replaces the working
    /// selection with the incoming entries and gives each entry's icon a SelectedImage badge
    /// showing its slot key.
    /// </summary>
    public Dictionary<int, FootballerData> dicMaterial {
        get { return _dicMaterial; }
        set {
            _dicMaterial = value;
            _tempSelectedFootballer = new Dictionary<int, IconBase>();
            foreach (KeyValuePair<int, FootballerData> pair in _dicMaterial) {
                _tempSelectedFootballer.Add(pair.Key, pair.Value.GetIcon(true));
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/Common/SelectedImage"));
                go.GetComponent<RectTransform>().SetParent(pair.Value.GetIcon(true).GetComponent<RectTransform>(), false);
                SelectedImage selectedImage = go.GetComponent<SelectedImage>();
                selectedImage.SetNumber(pair.Key);
            }
        }
    }

    /// <summary>
    /// Write-only. It reloads the inventory for the listed positions and starts the grid rebuild.
    /// The coroutine runs synchronously up to its first yield, so the old icons are already
    /// destroyed when UpdateAllText runs.
    /// </summary>
    public FootballerData selectedFootballer {
        set {
            _selectedFootballer = value;
            _footballerDataList = GameData.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF, FootballerData.DisplayPosistion.MF, FootballerData.DisplayPosistion.FW, FootballerData.DisplayPosistion.EXP, FootballerData.DisplayPosistion.GK, FootballerData.DisplayPosistion.EQUPEMENT);
            StartCoroutine(UpdateContent());
            UpdateAllText();
        }
    }


    /// <summary>
    /// Caches children by hierarchy path. Each path must exist under this page, or the chained
    /// GetComponent call throws.
    /// </summary>
    protected override void Awake () {
        base.Awake();
        _rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        _rtBg = transform.Find("ImageBG").GetComponent<RectTransform>();
        _rtInventorySubBg = transform.Find("ImageInventorySubBg").GetComponent<RectTransform>();
        _rtSelectSubBg = transform.Find("ImageSelectSubBg").GetComponent<RectTransform>();
        _rtBottomBg = transform.Find("ImageBottomBg").GetComponent<RectTransform>();
        _leGrid = transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
        _textAmount = transform.Find("ImageInventorySubBg/TextAmount").GetComponent<Text>();
        _textSelectAmount = transform.Find("ImageSelectSubBg/TextSelectAmount").GetComponent<Text>();
        _textTotalPrice = transform.Find("ImageBottomBg/TextTotalPrice").GetComponent<Text>();
        _textTotalExp = transform.Find("ImageBottomBg/TextTotalExp").GetComponent<Text>();
        _scrollRect = transform.Find("Scroll").GetComponent<ScrollRect>();
        _confrimButton = transform.Find("ImageBottomBg/ButtonConfrim").GetComponent<Button>();
        _clearButton = transform.Find("ImageBottomBg/ButtonClearAll").GetComponent<Button>();
    }

    protected override void Start () {
        base.Start();
    }

    protected override void Update () {
        base.Update();
    }

    /// <summary>
    /// From() tweens each panel from an x offset of one reference width back to its current
    /// position, so panels enter from the right and the bottom bar rises from below. Only the
    /// bottom bar's tween reports completion; every tween shares the same duration and delay.
    /// </summary>
    public override void PageIn(float duration = 0.5f, float delay = 0f) {
        MainScene main = FindObjectOfType<MainScene>();
        main.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;

        _rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtScroll.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtInventorySubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtSelectSubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtBottomBg.DOLocalMoveY(-_canvasScaler.referenceResolution.y, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    /// <summary>
    /// Raycasts are blocked before the exit tweens start, so no clicks land mid-animation.
    /// Completion is reported from the title tween.
    /// </summary>
    public override void PageOut(float duration = 0.5f, float delay = 0f) {
        _canvasGroup.blocksRaycasts = false;

        _rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
        _rtScroll.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtInventorySubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtSelectSubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtBottomBg.DOLocalMoveY(-_canvasScaler.referenceResolution.y, duration).SetDelay(delay);
    }

    /// <summary>
    /// Runs on return from a child sub page. Each anchored position is reset to its resting value
    /// before From(), so the slide always ends in the same place even though PageOutForSubPage left
    /// the panels off-screen to the left.
    /// </summary>
    public override void PageInForSubPage(float duration, float delay) {
        base.PageInForSubPage(duration, delay);
        _rtScroll.anchoredPosition = new Vector2(0, _rtScroll.anchoredPosition.y);
        _rtScroll.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtBg.anchoredPosition = new Vector2(0, _rtBg.anchoredPosition.y);
        _rtBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtInventorySubBg.anchoredPosition = new Vector2(0, _rtInventorySubBg.anchoredPosition.y);
        _rtInventorySubBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtSelectSubBg.anchoredPosition = new Vector2(0, _rtSelectSubBg.anchoredPosition.y);
        _rtSelectSubBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtBottomBg.anchoredPosition = new Vector2(_rtBottomBg.anchoredPosition.x, -299);
        _rtBottomBg.DOLocalMoveY(-_canvasScaler.referenceResolution.y, duration).From().SetDelay(delay);
    }

    /// <summary>
    /// Moves the panels one reference width to the left and the bottom bar down. No completion
    /// callback is attached here.
    /// </summary>
    public override void PageOutForSubPage(float duration, float delay) {
        base.PageOutForSubPage(duration, delay);
        _rtScroll.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtInventorySubBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtSelectSubBg.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtBottomBg.DOLocalMoveY(-_canvasScaler.referenceResolution.y, duration).SetDelay(delay);
    }

    /// <summary>
    /// Dispatches on the GameObject name of the button. Clear All refreshes the text here, while
    /// icon clicks refresh it inside OnIconClicked.
    /// </summary>
    public override void OnBtnClicked(Button button) {
        base.OnBtnClicked(button);
        if (button.name == "ButtonSort") {
            PopupManager.Instance.ShowSorting(OnSortBtnClickedCallback);
        } else if (button.name == "ButtonConfrim") {
            OnConfrimBtnClicked();
        } else if (button.name == "ButtonClearAll") {
            OnClearBtnClicked();
            UpdateAllText();
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage) {
        PageInForSubPage(1f, 0);
    }

    /// <summary>
    /// Compares the working selection against the committed one slot by slot. Example: committed
    /// {1:A, 2:B} and working {1:A, 3:B} have equal counts, but slot 2 exists only in the committed
    /// map, so the result is true. When the committed map is not null, the working map is expected
    /// to be non-null too.
    /// </summary>
    private bool isSelectContentChanged {
        get {
            if (_dicMaterial == null) {
                if (_tempSelectedFootballer != null) {
                    return true;
                } else {
                    return false;
                }
            } else {
                if (_dicMaterial.Count != _tempSelectedFootballer.Count) {
                    return true;
                } else {
                    for (int i = 1; i <= 5; ++i) {
                        if (_dicMaterial.ContainsKey(i) && _tempSelectedFootballer.ContainsKey(i)) {
                            if (_dicMaterial[i].instanceID != ((FootballerData)_tempSelectedFootballer[i].iconData).instanceID) {
                                return true;
                            }
                        } else if (_dicMaterial.ContainsKey(i) || _tempSelectedFootballer.ContainsKey(i)) {
                            return true;
                        }
                    }
                    return false;
                }
            }

        }
    }

    /// <summary>
    /// When nothing changed, the existing committed dictionary is passed on unchanged. Otherwise it
    /// is rebuilt in slot order from the working icons.
    /// </summary>
    private void OnConfrimBtnClicked() {
        if (isSelectContentChanged) {
            _dicMaterial = new Dictionary<int, FootballerData>();
            for (int i = 1; i <= 5; ++i) {
                if (_tempSelectedFootballer.ContainsKey(i)) {
                    FootballerData footballer = (FootballerData)_tempSelectedFootballer[i].iconData;
                    _dicMaterial.Add(i, footballer);
                }
            }
        }
        // This is an exact type match, not a subclass check, so with any other parent the confirm
        // only updates _dicMaterial and the page stays open.
        if (parentPage.GetType() == typeof(TrainPage)) {
            TrainPage parent = (TrainPage)parentPage;
            parent.dicMaterial = dicMaterial;
            parent.PageInForSubPage(0.5f, 0f);
            PageOut();
        }
    }

    private void OnClearBtnClicked() {
        // Destroys only the SelectedImage badge of each selected icon. The icons
        // are kept, so they can still be clicked again afterwards.
        if (_tempSelectedFootballer != null && _tempSelectedFootballer.Count > 0) {
            foreach (IconBase iconBase in _tempSelectedFootballer.Values) {
                RectTransform rtIconBase = iconBase.GetComponent<RectTransform>();
                // Destroy is deferred to the end of the frame, so removing children while
                // iterating the transform does not disturb the enumeration.
                foreach (Transform t in rtIconBase) {
                    if (t.gameObject.name.Contains("SelectedImage")) {
                        Destroy(t.gameObject);
                    }
                }
            }
            // Emptying the map makes the following UpdateAllText show zero totals and disable
            // Clear. The committed selection keeps its entries until the next confirm.
            _tempSelectedFootballer.Clear();
        }
    }

    /// <summary>
    /// Toggles an icon. An already-selected icon frees its slot and loses its badge. A new icon
    /// takes the lowest free slot, so a freed number is reused: with slots 1, 2 and 3 taken and 2
    /// removed, the next pick gets badge 2. At the limit the click changes nothing, but the text is
    /// still refreshed.
    /// </summary>
    private void OnIconClicked(IconBase iconBase) {
        if (_tempSelectedFootballer.ContainsValue(iconBase)) {
            // The ContainsValue check above guarantees a match, so the default of 0 is always
            // overwritten before Remove.
            int index = 0;
            foreach (KeyValuePair<int, IconBase> pair in _tempSelectedFootballer) {
                if (pair.Value.Equals(iconBase)) {
                    index = pair.Key;
                    break;
                }
            }
            _tempSelectedFootballer.Remove(index);
            foreach (Transform trans in iconBase.GetComponent<RectTransform>()) {
                if (trans.gameObject.name.Contains("SelectedImage")) {
                    Destroy(trans.gameObject);
                }
            }
        } else {
            if (_tempSelectedFootballer.Count < maxSelectCount) {
                for (int i = 1; i <= 5; ++i) {
                    if (!_tempSelectedFootballer.ContainsKey(i)) {
                        _tempSelectedFootballer.Add(i, iconBase);
                        GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/Common/SelectedImage"));
                        go.GetComponent<RectTransform>().SetParent(iconBase.GetComponent<RectTransform>(), false);
                        SelectedImage selectedImage = go.GetComponent<SelectedImage>();
                        selectedImage.SetNumber(i);
                        break;
                    }
                }
            }
        }
        UpdateAllText();
    }

    /// <summary>
    /// When iconData is not exactly FootballerData, the detail popup receives null.
    /// </summary>
    private void OnIconLongPressed(IconBase iconBase) {
        FootballerData data = null;
        if (iconBase.iconData.GetType() == typeof(FootballerData)) {
            data = (FootballerData)iconBase.iconData;
        }
        PopupManager.Instance.ShowFootballerDetail(data);
    }

    /// <summary>
    /// The popup and button arguments are ignored. List.Sort with no comparer uses FootballerData's
    /// default ordering.
    /// </summary>
    private void OnSortBtnClickedCallback(Popup popup, Button button) {
        _footballerDataList.Sort();
        UpdateSorting();
    }

    /// <summary>
    /// Rebuilds the grid from _footballerDataList. The first yield lets the deferred Destroy calls
    /// finish so that the new icons are laid out alone.
    /// </summary>
    private IEnumerator UpdateContent() {
        if (_footballerDataList != null) {
            foreach (Transform child in _rtGridLayout) {
                GameObject.Destroy(child.gameObject);
            }
            _leGrid.enabled = false;
            yield return 0;
            _textAmount.text = _footballerDataList.Count + "/" + GameData.Instance.userData.inventorySize;
            List<TeamData> listTeam = GameData.Instance.userData.GetAllTeamData();
            foreach (FootballerData data in _footballerDataList) {
                bool isInTeam = false;
                // A footballer counts as in a team if any team contains its instance ID.
                foreach (TeamData td in listTeam) {
                    if (td.IsInTeam(data.instanceID)) {
                        isInTeam = true;
                        break;
                    }
                }
                // This value comes from the target's break-through entry for its own rarity, not
                // from the row, so it is the same for every icon.
                int duplicateCount = 0;
                if (_selectedFootballer.breakThroughData != null && _selectedFootballer.breakThroughData.ContainsKey(_selectedFootballer.rarity)) { 
                    duplicateCount = _selectedFootballer.breakThroughData[_selectedFootballer.rarity];
                }
                IconBase iconBase = data.GetIcon(true);
                iconBase.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);
                iconBase.canTriggerLongPress = true;
                iconBase.isDraggable = false;
                iconBase.longPressedCallback = OnIconLongPressed;
                iconBase.ShowLv();
                iconBase.ShowLock(data.isLock);
                // These icons are shown but cannot be picked. The possible reasons are: in a team,
                // the target itself, the team leader, an EVO or PARTS_A to PARTS_E position, or
                // locked. They are greyed to 77/255 and lose their click callback. The reason
                // shown is the first that applies, in the order target, team, leader, then
                // break-through.
                if (isInTeam || _selectedFootballer.instanceID == data.instanceID || data.instanceID == GameData.Instance.userData.teamleader.instanceID || data.displayPosition == FootballerData.DisplayPosistion.EVO || data.displayPosition == FootballerData.DisplayPosistion.PARTS_A || data.displayPosition == FootballerData.DisplayPosistion.PARTS_B || data.displayPosition == FootballerData.DisplayPosistion.PARTS_C || data.displayPosition == FootballerData.DisplayPosistion.PARTS_D || data.displayPosition == FootballerData.DisplayPosistion.PARTS_E || data.isLock) {
                    iconBase.clickCallback = null;
                    iconBase.color = new Color(77.0f / 255.0f, 77.0f / 255.0f, 77.0f / 255.0f, 1f);
                    if (_selectedFootballer.instanceID == data.instanceID) {
                        iconBase.ShowReason(IconBase.ReasonType.kSelected);
                    } else if (isInTeam) {
                        iconBase.ShowReason(IconBase.ReasonType.kInTeam);
                    } else if (data.instanceID == GameData.Instance.userData.teamleader.instanceID){
                        iconBase.ShowReason(IconBase.ReasonType.kTeamLeader);
                    } else if (data.duplicateID == _selectedFootballer.duplicateID && duplicateCount < 4) {
                        iconBase.ShowReason(IconBase.ReasonType.kCanBreakThrough);
                    }
                } else {
                    iconBase.color = Color.white;
                    iconBase.clickCallback = OnIconClicked;
                    // Selectable icons that share the target's duplicateID get the break-through
                    // hint while the target's count is below 4.
                    if (data.duplicateID == _selectedFootballer.duplicateID && duplicateCount < 4) {
                        iconBase.ShowReason(IconBase.ReasonType.kCanBreakThrough);
                    } else {
                        iconBase.ShowReason(IconBase.ReasonType.kNone);
                    }
                }
            }
        }
        // A second frame lets the grid layout compute its height. If the grid is taller than the
        // viewport, the preferred height adds the bottom bar's height so the last row can scroll
        // clear of it. Example: grid 1200, scroll 900, bar 300 gives a preferred height of 1500.
        yield return 0;
        if (_rtGridLayout.rect.height > _rtScroll.rect.height) {
            _leGrid.enabled = true;
            _leGrid.preferredHeight = _rtGridLayout.rect.height + _rtBottomBg.rect.height;
        } else {
            _leGrid.enabled = false;
        }
    }

    /// <summary>
    /// Each selected material adds 100 times the target's level to the price, and its own expValue
    /// times its own level to the EXP. Example: target level 10 with materials (50, lv3) and (20,
    /// lv1) gives a price of 2000 and 170 EXP.
    /// </summary>
    private void UpdateAllText() {
        _textAmount.text = _footballerDataList.Count + "/" + GameData.Instance.userData.inventorySize;
        // The selection label shows the working count against maxSelectCount.
        _textSelectAmount.text = _tempSelectedFootballer.Count + "/" + maxSelectCount;
        if (_tempSelectedFootballer.Count > 0) {
            _clearButton.interactable = true;
            int totalPrice = 0;
            int totalExp = 0;
            foreach (IconBase iconBase in _tempSelectedFootballer.Values) {
                totalPrice += 100 * _selectedFootballer.level;
                totalExp += ((FootballerData)iconBase.iconData).expValue * ((FootballerData)iconBase.iconData).level;
            }
            _textTotalPrice.text = string.Empty + totalPrice;
            _textTotalExp.text = string.Empty + totalExp;
        }
        else {
            // Without a selection the Clear button is disabled and both totals read 0.
            _clearButton.interactable = false;
            _textTotalPrice.text = "0";
            _textTotalExp.text = "0";
        }
    }

    /// <summary>
    /// Moving each icon to the end in list order leaves the sibling order equal to the sorted list
    /// without recreating anything.
    /// </summary>
    private void UpdateSorting() {
        foreach (FootballerData data in _footballerDataList) {
            IconBase iconBase = data.GetIcon(true);
            if (iconBase.GetComponent<RectTransform>().IsChildOf(_rtGridLayout)) {
                iconBase.GetComponent<RectTransform>().SetAsLastSibling();
            } else {
                // If an icon from GetIcon is not under the grid, the method stops reordering and
                // falls back to a full rebuild.
                StartCoroutine(UpdateContent());
                break;
            }
        }
    }
}
