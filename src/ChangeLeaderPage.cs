/*
 * Shows the user's footballers as icons in a scrolling grid and lets the user pick a new team
 * leader from them. Start loads the footballer list once and builds the icons in a coroutine.
 * Clicking any icon except the current leader's opens a select menu, and its confirm button calls
 * the team-leader change API. A successful reply refreshes the parent page (ListFriendPage or
 * HomePage), brings it back in and slides this page out. The sort popup re-sorts the same list,
 * and UpdateSorting reorders the existing icons instead of rebuilding them when it can.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChangeLeaderPage : SubPage
{
    /// <summary>
    /// Loaded once in Start; both UpdateContent and UpdateSorting walk this list, so its order
    /// decides the grid order.
    /// </summary>
    List<FootballerData> _footballerDataList;

    RectTransform _rtGridLayout;
    RectTransform _rtScroll;
    RectTransform _rtBg;

    protected override void Awake()
    {
        base.Awake();
        // If any of these child paths is missing, Find returns null and the GetComponent call on
        // it throws.
        _rtGridLayout = transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
        _rtScroll = transform.Find("Scroll").GetComponent<RectTransform>();
        _rtBg = transform.Find("ImageBG").GetComponent<RectTransform>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Content is built here only when the list has not been loaded yet.
        if (_footballerDataList == null)
        {
            // 抓取DF、MF、FW、GK等球員資料
            _footballerDataList = GameData.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.DF,
                                                                                  FootballerData.DisplayPosistion.MF,
                                                                                  FootballerData.DisplayPosistion.FW,
                                                                                  FootballerData.DisplayPosistion.GK);

            StartCoroutine(UpdateContent());
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void PageIn (float duration = 0.5f, float delay = 0.0f) 
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();
        // From() makes each element start one reference width to the right and slide back to where
        // it sits. Only the background tween reports OnPageInAniFinish, which works because all
        // three share the same duration and delay.
        _rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtScroll.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
        _rtBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOut (float duration = 0.5f, float delay = 0.0f) 
    {
        // Without From() the elements move out to the right edge, and here the title's tween is
        // the one that reports completion.
        _rtTitle.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
        _rtScroll.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
        _rtBg.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);
        if (button.name == "ButtonSort")
        {
            PopupManager.Instance.ShowSorting(OnSortBtnClickedCallback, null, null);
        }
    }

    void OnIconClicked (IconBase iconBase) 
    {
        FootballerData fd = null;
        // The exact type check means a subclass of FootballerData would not match, and fd would
        // stay null when passed to the popup.
        if (iconBase.iconData.GetType() == typeof(FootballerData)) 
        {
            fd = (FootballerData)iconBase.iconData;
        }
        
        PopupManager.Instance.showPopupSelectMenu(fd, name, OnSelectMenuBtnClickedCallback, null, null, string.Empty);

    }

    void OnSortBtnClickedCallback (Popup popup, Button button)
    {
        // The popup has saved the picked sort options in PlayerPrefs, which FootballerData's own
        // comparison reads.
        _footballerDataList.Sort();
        UpdateSorting();
    }

    void OnSelectMenuBtnClickedCallback (Popup popup, Button button)
    {
        // Confirm sends the chosen footballer's instance ID, and OnChangeLeader handles the reply.
        if (button.name == "ButtonConfirm")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("footballer_instance_id", psm.footballerData.instanceID.ToString());
                Request.Instance.CallAPI(Request.API_TEAMLEADER_CHANGE, parameters, OnChangeLeader, true, true, true);
            }
        }

        else if(button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;
                PopupManager.Instance.ShowFootballerDetail(psm.footballerData, 0, false, null, null, null);
            }
        }
    }

    void OnChangeLeader (SimpleJSON.JSONNode jsonNode) 
    {
        // A nonzero error code, or a parent of any other type, leaves this page on screen with
        // nothing changed.
        if (jsonNode ["error_code"].AsInt == 0) 
        {
            if (parentPage != null) 
            {
                if (parentPage.GetType () == typeof(ListFriendPage))
                {
                    ListFriendPage listFriendPage = (ListFriendPage)parentPage;
                    listFriendPage.ResetContent ();
                    listFriendPage.PageInForSubPage (0.5f, 0);
                    PageOut (0.5f, 0);
                }
                else if(parentPage.GetType() == typeof(HomePage))
                {
                    HomePage homePage = (HomePage)parentPage;
                    homePage.UpdatePreviewModel();
                    homePage.PageInForSubPage(0.5f, 0);
                    PageOut(0.5f, 0);
                }
            }
        }
    }

    IEnumerator UpdateContent() 
    {
        // 建立球員資料
        if (_footballerDataList != null) 
        {
            foreach (Transform t in _rtGridLayout)
            {
                Destroy(t.gameObject);
            }

            // Destroy takes effect at the end of the frame, so waiting one frame lets the old
            // icons leave the grid before the new ones are added.
            yield return 0;

            foreach (FootballerData fd in _footballerDataList)
            {
                // UpdateSorting later calls GetIcon(true) again and checks whether that icon is
                // already under the grid.
                IconBase icon = fd.GetIcon(true);
                icon.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);
                icon.canTriggerLongPress = true;
                icon.isDraggable = false;
                icon.ShowLv();

                // The current leader is shown dimmed to about 30% gray and gets no click callback,
                // so it cannot be picked again.
                if (GameData.Instance.userData.teamleader.instanceID == fd.instanceID)
                {
                    icon.clickCallback = null;
                    icon.color = new Color(0.3019608f, 0.3019608f, 0.3019608f, 1f);
                }
                else
                {
                    icon.color = new Color(1f, 1f, 1f, 1f);
                    icon.clickCallback = OnIconClicked;
                }
            }
        }
    }

    /// <summary>
    /// Each icon in turn is moved to the end of the grid, so after the loop the children follow
    /// list order. For list [C, A, B], C goes last, then A, then B, which gives C, A, B. If any
    /// icon is not under the grid, the whole grid is rebuilt and the loop stops.
    /// </summary>
    void UpdateSorting () 
    {
        foreach (FootballerData fd in _footballerDataList)
        {
            IconBase icon = fd.GetIcon(true);
            if(icon.GetComponent<RectTransform>().IsChildOf(_rtGridLayout))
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
