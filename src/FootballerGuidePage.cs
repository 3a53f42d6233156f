/*
 * Shows a scrollable grid of icons for the footballer, experience item and equipment entries in
 * the serialized database, and offers sorting and a per-icon select menu with a detail view. Start
 * builds and sorts the data list once, then runs UpdateContent. That coroutine rebuilds the grid
 * children, waits for layout, and enables the grid's LayoutElement only if the grid is taller than
 * the scroll area. It then loads icon sprites one at a time. Re-sorting reorders the existing
 * icons, and it falls back to a full rebuild if any icon is not in the grid. All button clicks are
 * ignored while the tutorial runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;

public class FootballerGuidePage : SubPage
{
    List<FootballerData> _footballerDataList = null;
    RectTransform _rtGridLayout = null;
    RectTransform _rtScroll = null;
    LayoutElement _leGrid = null;
    /// <summary>
    /// This field holds the clicked icon between OnIconClicked and the select-menu callback, which
    /// clears it after any button.
    /// </summary>
    IconBase _tempIconBase = null;
    List<SerializableFootballerData> serializableFootballerDataBase = null;

    public FootballerGuidePage()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        _rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        _leGrid = transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
    }

    protected override void Start()
    {
        base.Start();
        // The list is built only when it is still null, so its contents persist if UpdateContent
        // runs again.
        if (_footballerDataList == null)
        {
            _footballerDataList = new List<FootballerData>();
            serializableFootballerDataBase = SerializableFootballerDataBase.Instance.footballerDatas;
            foreach (SerializableFootballerData sFootballerData in serializableFootballerDataBase)
            {
                // Database entries of any other item type are skipped.
                if (sFootballerData.itemType == InventoryItemData.DataType.Footballer ||
                    sFootballerData.itemType == InventoryItemData.DataType.Expitem ||
                    sFootballerData.itemType == InventoryItemData.DataType.Equpement)
                {
                    FootballerData footballerData = new FootballerData(sFootballerData);
                    _footballerDataList.Add(footballerData);
                }
            }
            // List.Sort() uses FootballerData's default comparison and throws
            // InvalidOperationException if none exists.
            _footballerDataList.Sort();
        }
        StartCoroutine(UpdateContent());
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void PageIn(float duration = 0.5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOut(float duration = 0.5f, float delay = 0)
    {
        _canvasGroup.blocksRaycasts = false;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnBtnClicked(Button button)
    {
        // The check comes before base.OnBtnClicked, so during the tutorial even the base button
        // handling is skipped.
        if (Singleton<TutorialManager>.Instance.isTutorial()) { return; }
        base.OnBtnClicked(button);
        if (button.name == "ButtonSort")
        {
            Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback);
        }
    }

    private void OnIconClicked(IconBase iconBase)
    {
        FootballerData footballerData = null;
        _tempIconBase = iconBase;
        // This is an exact type check; icon data of any other type reaches the popup as a null
        // footballerData.
        if (iconBase.iconData.GetType() == typeof(FootballerData))
        {
            footballerData = (FootballerData)iconBase.iconData;
        }
        
        Singleton<PopupManager>.Instance.showPopupSelectMenu(footballerData, this.name, OnSelectMenuBtnClickedCallback);
    }

    void OnSortBtnClickedCallback(Popup popup, Button button)
    {
        // Re-sorts with the same default comparison whichever popup button was pressed, then
        // reorders the icons to match.
        _footballerDataList.Sort();
        UpdateSorting();
    }

    void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
    {
        if (button.name == "ButtonConfirm")
        {
        }
        else if (button.name == "ButtonDetail")
        {
            // The detail view opens only when the popup is exactly a PopupSelectMenu.
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                var p = (PopupSelectMenu)popup;
                Singleton<PopupManager>.Instance.ShowFootballerDetail(p.footballerData, 0, false);
            }
        }
        _tempIconBase = null;
    }

    private IEnumerator UpdateContent()
    {
        if (_footballerDataList != null)
        {
            // Destroy is deferred until the end of the frame, so the yield below lets the old
            // icons disappear before new ones are added.
            foreach (Transform child in _rtGridLayout) { Destroy(child.gameObject); }
            _leGrid.enabled = false;
            yield return null;
            foreach (FootballerData data in _footballerDataList)
            {
                IconBase icon = data.GetIcon(false);
                // Appends a space and the footballer ID to the icon's name.
                icon.gameObject.name += " " + data.footballerID;
                // Passing false to SetParent keeps the icon's local values instead of preserving
                // its world position.
                icon.transform.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);
                icon.canTriggerLongPress = true;
                icon.isDraggable = false;
                icon.clickCallback = OnIconClicked;
                icon.ShowReason(IconBase.ReasonType.kNone);
                icon.color = Color.white;
            }
        }
        // Waiting one frame lets the grid's rect reflect the new children before its height is
        // compared.
        yield return null;
        // For example, if the grid is 1200 tall and the scroll area is 900, the LayoutElement is
        // enabled; if the grid is 600 tall, it stays disabled.
        if (_rtGridLayout.rect.height > _rtScroll.rect.height)
        {
            _leGrid.enabled = true;
        }
        else
        {
            _leGrid.enabled = false;
        }
        // Sprite loading starts only after the grid is built and sized.
        yield return StartCoroutine(UpdateIconSprite());
    }

    private IEnumerator UpdateIconSprite()
    {
        yield return null;
        if (_footballerDataList != null) 
        {
            for (int i = 0; i < _footballerDataList.Count; i++)
            {
                // Only entries whose icon is loaded fetch a sprite, and each fetch finishes before
                // the next begins.
                if (_footballerDataList[i].isIconBaseLoaded == true)
                {
                    yield return StartCoroutine(_footballerDataList[i].GetSpriteAsync());
                }
            }
        }
    }

    private void UpdateSorting()
    {
        foreach (FootballerData data in _footballerDataList)
        {
            IconBase icon = data.GetIcon(true);
            // Moving each icon to last in list order leaves the grid's children in the sorted
            // order.
            if (icon.GetComponent<RectTransform>().IsChildOf(_rtGridLayout) == true)
            {
                icon.GetComponent<RectTransform>().SetAsLastSibling();
            }
            else
            {
                // When any icon is not under the grid, a full rebuild replaces all icons, so the
                // loop stops here.
                StartCoroutine(UpdateContent());
                break;
            }
        }
    }
}
