/*
 * Shows the footballers that fit one parts slot, A to E, and lets the user pick one for it. The
 * parent page must set dicParts and selectedParts before partsIndex, because the partsIndex setter
 * builds the grid at once. On confirm, the choice is written into the shared dictionary under the
 * slot key, the parent slides back in and this page slides out. Tutorial step 10 gets special
 * handling for the click and the confirm.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PartsSelectPage : SubPage
{
    private List<FootballerData> _footballerDataList;
    private FootballerData _selectedParts;
    private Dictionary<string, FootballerData> _dicParts;

    private RectTransform _rtGridLayout;
    private RectTransform _rtScroll;
    private RectTransform _rtBg;
    private string _partsIndex;

    // Property
    public string partsIndex {
        set {
            _partsIndex = value;

            // Any value other than "A" to "E" keeps the ALL position.
            FootballerData.DisplayPosistion position = FootballerData.DisplayPosistion.ALL;

            if (_partsIndex == "A") {
                position = FootballerData.DisplayPosistion.PARTS_A;
            } else if (_partsIndex == "B") {
                position = FootballerData.DisplayPosistion.PARTS_B;
            } else if (_partsIndex == "C") {
                position = FootballerData.DisplayPosistion.PARTS_C;
            } else if (_partsIndex == "D") {
                position = FootballerData.DisplayPosistion.PARTS_D;
            } else if (_partsIndex == "E") {
                position = FootballerData.DisplayPosistion.PARTS_E;
            }

            // The list is fetched only on the first set. UpdateContent still runs on every set and
            // adds icons without clearing earlier ones.
            if (_footballerDataList == null) {
                _footballerDataList = GameData.Instance.userData.GetAllFootballerData(position);
            }
            
            UpdateContent();
        }
    }

    public Dictionary<string, FootballerData> dicParts {
        set {
            // This stores the caller's dictionary reference, not a copy. Writes in
            // OnPopupPartsConfirm are therefore visible to whoever passed it in.
            _dicParts = value;
        }
    }

    public FootballerData selectedParts {
        set {
            _selectedParts = value;
        }
    }

    // Unity function
    protected override void Awake()
    {
        base.Awake();

        _rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        _rtBg = transform.Find("ImageBG").GetComponent<RectTransform>();

        if (TutorialManager.Instance.isTutorial()) {
            _rtScroll.gameObject.GetComponent<ScrollRect>().vertical = false;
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

    // Interface
    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;

        // Title, scroll and background each slide in from the right on their own tween. Only the
        // background tween calls OnPageInAniFinish.
        _rtTitle
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .From()
            .SetDelay(delay);

        _rtScroll
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .From()
            .SetDelay(delay);

        _rtBg
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .From()
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageInAniFinish));
    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;

        // Of the three tweens, only the title tween calls OnPageOutAniFinish.
        _rtTitle
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageOutAniFinish));

        _rtScroll
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay);

        _rtBg
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay);
    }

    // BtnClicked
    public override void OnBtnClicked(Button button)
    {
        // During the tutorial only buttons whose name contains "Back" are blocked. Other buttons
        // still reach the base handler.
        if (TutorialManager.Instance.isTutorial() && button.name.Contains("Back")) {
            return;
        }

        base.OnBtnClicked(button);
    }

    // Private function
    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData footballerData = null;
        if (iconBase.iconData.GetType() == typeof(FootballerData)) {
            footballerData = (FootballerData)iconBase.iconData;
        }

        if (TutorialManager.Instance.tutorialIndex == 10) {
            // At step 10 the icon loses its callback so it cannot reopen the popup. "ButtonYes" is
            // the same name that OnPopupPartsConfirm checks.
            iconBase.clickCallback = null;

            PopupManager.Instance.ShowParts(footballerData, OnPopupPartsConfirm, null, null, "ButtonYes");
            TutorialManager.Instance.TutorialNext();
            TutorialManager.Instance.OrderToTop();
        } else {
            PopupManager.Instance.ShowParts(footballerData, OnPopupPartsConfirm);
        }
    }

    private void OnPopupPartsConfirm(Popup popup, Button button)
    {
        if (button.name == "ButtonYes") {
            if (popup.GetType() == typeof(PopupParts)) {
                PopupParts popupParts = (PopupParts)popup;

                // Confirming replaces the footballer already held for this slot, or adds one if
                // the slot was empty. _dicParts must have been set, or this line throws.
                if (_dicParts.ContainsKey(_partsIndex)) {
                    _dicParts[_partsIndex] = popupParts.footballerData;
                } else {
                    _dicParts.Add(_partsIndex, popupParts.footballerData);
                }

                // This calls the parent's PageInForSubPage, so parentPage must be set when this
                // page was opened as a subpage.
                parentPage.PageInForSubPage(0.5f, 0f);
                PageOut(0.5f, 0f);
            }

            // This check runs for any ButtonYes press, even if the popup was not a PopupParts.
            if (TutorialManager.Instance.tutorialIndex == 10) {
                TutorialManager.Instance.TutorialNext();
            }
        }
    }

    private void UpdateContent()
    {
        if (_footballerDataList == null) {
            return;
        }
        
        foreach (FootballerData footballerData in _footballerDataList) {
            IconBase icon = footballerData.GetIcon(true);
            icon.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);

            icon.canTriggerLongPress = true;
            icon.isDraggable = false;
            icon.ShowLv();

            if (_selectedParts != null) {
                // The footballer already chosen for this slot is dimmed to 77/255 (about 0.30) on
                // each colour channel and gets no click callback. This keeps it from being picked
                // again.
                if (_selectedParts.instanceID != footballerData.instanceID) {
                    icon.clickCallback = OnIconClicked;
                } else {
                    icon.clickCallback = null;
                    icon.color = new Color(77f / 255f, 77f / 255f, 77f / 255f, 1f);
                }
            } else {
                icon.clickCallback = OnIconClicked;
            }

            if (TutorialManager.Instance.isTutorial()) {
                icon.canTriggerLongPress = false;
            }
        }
    }
}
