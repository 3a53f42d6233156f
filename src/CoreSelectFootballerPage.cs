/*
 * Lists the user's footballers so one can be chosen to receive a core. EquipCorePage sets
 * coreData, which fills the core's icon and ability rows, while Start loads the footballer grid
 * once. Clicking an icon opens an equip-detail popup. Confirming sends the equip request directly,
 * or first asks to replace an existing core. A successful server response makes a parent
 * EquipCorePage rebuild its list and slide back, and this page slides out. Tutorial mode locks
 * scrolling, ignores page buttons and limits which icons respond.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class CoreSelectFootballerPage : SubPage
{
    private Image _imageCoreIcon;
    private RectTransform _rtGridLayoutCoreDetail;
    private RectTransform _rtGridLayoutFootballer;

    private List<FootballerData> _footballerDataList;
    private CoreData _coreData;

    private FootballerData _footballer;

    // Property
    public CoreData coreData {
        // This setter only has a setter and rebuilds the detail rows right away. It reads
        // _imageCoreIcon and _rtGridLayoutCoreDetail, so Awake must already have run when it is
        // called.
        set {
            _coreData = value;
            UpdateCoreDetailContent();
        }
    }

    // Unity function
    protected override void Awake()
    {
        base.Awake();

        _imageCoreIcon = transform.Find("CoreDetail/ImageIcon").GetComponent<Image>();
        _rtGridLayoutFootballer = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtGridLayoutCoreDetail = transform.Find("CoreDetail/GridLayout").GetComponent<RectTransform>();

        // With scrolling off, the tutorial icon cannot move away from the notice box that
        // UpdateFootballerContent places beside it from its anchored position.
        if (TutorialManager.Instance.isTutorial()) {
            transform.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
            transform.Find("Scroll/Scrollbar").GetComponent<Scrollbar>().interactable = false;
        }
    }

    protected override void Start()
    {
        base.Start();

        // The null check means the grid is built only once per page instance. The list draws on
        // the DF, MF, FW and GK positions together.
        if (_footballerDataList == null) {
            _footballerDataList = GameData.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF,
                FootballerData.DisplayPosistion.MF,
                FootballerData.DisplayPosistion.FW,
                FootballerData.DisplayPosistion.GK);
            UpdateFootballerContent();
        }
    }
    
    protected override void Update()
    {
        base.Update();
    }

    // Interface
    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;

        // From() makes the tween start one reference-resolution width to the right and end at the
        // current local X, so the page slides in from the right. OnPageInAniFinish runs when it
        // lands.
        _rtTitle.parent
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .From()
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageInAniFinish));
    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;

        // This slides the page out to the right. Unlike PageOutForSubPage, it calls
        // OnPageOutAniFinish when the tween completes.
        _rtTitle.parent
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageOutAniFinish));
    }

    public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;

        _rtTitle.parent
            .DOLocalMoveX(0, duration)
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageInAniFinish));
    }

    public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;

        // This moves the page one screen width to the left and has no completion callback, so the
        // page stays in place off-screen. PageInForSubPage later slides it back to X = 0.
        _rtTitle.parent
            .DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay);
    }

    // BtnClicked
    public override void OnBtnClicked(Button button)
    {
        // Every page button, Back included, is ignored during the tutorial.
        if (TutorialManager.Instance.isTutorial()) {
            return;
        }

        base.OnBtnClicked(button);
    }

    // SubPage
    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        PageInForSubPage(0.5f, 0f);
    }

    // Private function
    private void UpdateFootballerContent()
    {
        // If several icons match the tutorial ID range, this keeps the last one built.
        IconBase tuToIcon = null;

        if (_footballerDataList != null) {
            foreach (FootballerData footballerData in _footballerDataList) {
				IconBase icon = footballerData.GetIcon(true);
                icon.GetComponent<RectTransform>().SetParent(_rtGridLayoutFootballer.GetComponent<RectTransform>(), false);

				icon.canTriggerLongPress = true;
				icon.isDraggable = false;
                icon.ShowLv();
				icon.ShowLock(footballerData.isLock);

				if (!TutorialManager.Instance.isTutorial()) {
                    icon.clickCallback = OnIconClicked;
				} else {
                    // In the tutorial, only footballer IDs 193 to 195 (inclusive) get a click
                    // callback. Every other icon does nothing when tapped, and long press is
                    // turned off for all of them.
                    if (footballerData.footballerID >= 193 && footballerData.footballerID <= 195) {
                        icon.clickCallback = OnIconClicked;

                        tuToIcon = icon;
                    }

                    icon.canTriggerLongPress = false;
				}
            }
        }

        if (tuToIcon != null) {
            // Moving the icon to the first grid cell changes its position only after layout runs.
            // ForceUpdateCanvases runs layout now, so the anchoredPosition read below is the new
            // cell. For example, an icon at (150, -100) puts the notice box at (-150, 110).
            tuToIcon.transform.SetAsFirstSibling();
            Canvas.ForceUpdateCanvases();

            TutorialManager.Instance.SetNoticeBoxPosition(new Vector2(tuToIcon.GetComponent<RectTransform>().anchoredPosition.x - 300, 
                                                                      tuToIcon.GetComponent<RectTransform>().anchoredPosition.y + 210));
        }
    }

    private void UpdateCoreDetailContent()
    {
        // Rows are appended under the detail grid on every call. Nothing here removes rows from an
        // earlier call.
        _imageCoreIcon.sprite = _coreData.GetSprite();

        foreach (KeyValuePair<string, int> ability in _coreData.dictCoreDeatil) {
            GameObject item = Instantiate(Resources.Load("Prefab/Popup/PartsAbilityHLayout")) as GameObject;
            item.GetComponent<RectTransform>().SetParent(_rtGridLayoutCoreDetail, false);

            PartsAbilityHLayout partsAbility = item.GetComponent<PartsAbilityHLayout>();
            // Each entry of dictCoreDeatil becomes one row. The key is localized, and the integer
            // value is shown as it is.
            partsAbility.UpdateText(K_Localization.Get(ability.Key), ability.Value, name);
        }
    }

    private void OnIconClicked(IconBase iconBase)
    {
        // This is cleared first so that a click on an icon whose data is not a FootballerData does
        // not reuse the footballer from an earlier click.
        _footballer = null;

        if (iconBase.iconData.GetType() == typeof(FootballerData)) {
            _footballer = (FootballerData)iconBase.iconData;
        }

        if (TutorialManager.Instance.isTutorial()) {
            // Removing the callback stops the tutorial icon from opening a second popup. The
            // "ButtonConfirm" argument matches the button name that
            // OnEquipCoreDetailBtnClickedCallback checks.
            iconBase.clickCallback = null;

            PopupManager.Instance.ShowPopupEquipCoreDetail(_footballer, _coreData, OnEquipCoreDetailBtnClickedCallback, null, null, "ButtonConfirm");
            TutorialManager.Instance.TutorialNext();
            TutorialManager.Instance.OrderToTop();
        } else {
            PopupManager.Instance.ShowPopupEquipCoreDetail(_footballer, _coreData, OnEquipCoreDetailBtnClickedCallback, null, null, string.Empty);
        }
    }

    private void OnEquipCoreDetailBtnClickedCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonConfirm") {
            PopupEquipCoreDetail popupEquipCoreDetail = (PopupEquipCoreDetail)popup;
            // If core_instance_id is anything other than -1, the replace-confirm popup comes first
            // and its confirm sends the same request. A value of -1 sends the equip request
            // straight away.
            if (popupEquipCoreDetail.footballerData.core_instance_id != -1) {
                PopupManager.Instance.ShowPopupReplaceCore(popupEquipCoreDetail.footballerData, popupEquipCoreDetail.coreData, OnReplaceCoreBtnClickedCallback);
            } else {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("footballer_instance_id", popupEquipCoreDetail.footballerData.instanceID.ToString());
                args.Add("core_instance_id", popupEquipCoreDetail.coreData.instanceID.ToString());

                // The request carries both instance IDs as strings. OnEquipCoreCallback handles
                // the server's reply.
                Request.Instance.CallAPI(Request.API_CORE_EQUIP, args, OnEquipCoreCallback);
            }

            // This runs when the confirm is pressed, independently of the same index-11 check
            // after a successful equip.
            if (TutorialManager.Instance.tutorialIndex == 11) {
                TutorialManager.Instance.TutorialNext();
            }
        }
    }

    private void OnReplaceCoreBtnClickedCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonConfirm") {
            PopupReplaceCore popupReplaceCore = (PopupReplaceCore)popup;

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("footballer_instance_id", popupReplaceCore.footballerData.instanceID.ToString());
            args.Add("core_instance_id", popupReplaceCore.coreData.instanceID.ToString());

            Request.Instance.CallAPI(Request.API_CORE_EQUIP, args, OnEquipCoreCallback);
        }
    }

    private void OnEquipCoreCallback(SimpleJSON.JSONNode jsonNode)
    {
        // Only error_code 0 continues. Any other code leaves the page open with nothing shown
        // here.
        int errorCode = jsonNode["error_code"].AsInt;
        if (errorCode == 0) {
            // This uses _footballer as set by OnIconClicked, not the popup's footballerData.
            TapjoyController.Instance.TrackEvent("Core", "Core", "Equip", "footballerId_" + _footballer.footballerID);
            
            // A parent EquipCorePage reloads its core list and slides back in before this page
            // slides out. With any other parent, only the page-out happens.
            if (parentPage != null && parentPage.GetType() == typeof(EquipCorePage)) {
                EquipCorePage page = (EquipCorePage)parentPage;
                page.ResetAllContent();
                page.PageInForSubPage(0.5f, 0f);
            }

            if (TutorialManager.Instance.tutorialIndex == 11) {
                TutorialManager.Instance.TutorialNext();
            }

            PageOut(0.5f, 0f);
        }
    }
}
