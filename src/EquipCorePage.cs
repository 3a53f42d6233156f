/*
 * Shows each core from GetNotEquipCoreData as a CoreDetail row, and opens CoreSelectFootballerPage
 * for the core whose equip button is pressed. The list is loaded lazily in Update. ResetAllContent
 * reloads it after CoreSelectFootballerPage reports a successful equip. Tutorial mode locks
 * scrolling and ignores page buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EquipCorePage : SubPage
{
    private RectTransform _rtVerticalLayoutLayout;

    private List<CoreData> _listCoreData;

    // Unity function
    protected override void Awake()
    {
        base.Awake();

        _rtVerticalLayoutLayout = transform.Find("Scroll/VerticalLayout").GetComponent<RectTransform>();

        if (TutorialManager.Instance.isTutorial()) {
            transform.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
            transform.Find("Scroll/Scrollbar").GetComponent<Scrollbar>().interactable = false;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // The list is loaded on the first Update instead of in Start. The null check keeps later
        // frames from reloading it.
        if (_listCoreData == null) {
            _listCoreData = GameData.Instance.userData.GetNotEquipCoreData();
            StartCoroutine(UpdateContent());
        }
    }

    // Interface
    public override void PageIn(float duration = 0.5f, float delay = 0f)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;

        _rtTitle.parent
            .DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
            .From()
            .SetDelay(delay)
            .OnComplete(new TweenCallback(OnPageInAniFinish));
    }

    public override void PageOut(float duration = 0.5f, float delay = 0f)
    {
        _canvasGroup.blocksRaycasts = false;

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

        _rtTitle.parent
            .DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration)
            .SetDelay(delay);
    }

    // BtnClicked
    public override void OnBtnClicked(Button button)
    {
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
    private IEnumerator UpdateContent()
    {
        if (_listCoreData != null) {
            // Destroy takes effect only at the end of the frame. Waiting one frame keeps old rows
            // and new rows from sharing the layout at the same time.
            foreach (Transform item in _rtVerticalLayoutLayout) {
                Destroy(item.gameObject);
            }

            yield return 0;

            foreach (CoreData coreData in _listCoreData) {
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/Team/TeamCore/CoreDetail"));
                go.GetComponent<RectTransform>().SetParent(_rtVerticalLayoutLayout, false);

                CoreDetail coreDetail = go.GetComponent<CoreDetail>();
                coreDetail.coreData = coreData;
                // The equip button on each row reports its own CoreData back to this page.
                coreDetail.onEquipCallback = OnCoreEuqipClickedCallback;
            }
        }
    }

    private void OnCoreEuqipClickedCallback(CoreData coreData)
    {
        // This page slides left and stays loaded, so OnSubPageBackBtnClicked can bring it back.
        // Setting coreData on the new page fills that page's core detail section straight away.
        PageOutForSubPage();
        CoreSelectFootballerPage page = (CoreSelectFootballerPage)AddSubPage("Prefab/Team/TeamCore/CoreSelectFootballerPage");
        page.coreData = coreData;

        if (TutorialManager.Instance.tutorialIndex == 11) {
            TutorialManager.Instance.TutorialNext();
        }
    }

    public void ResetAllContent()
    {
        // The list is reloaded only if it was loaded before. Setting it to null first has no
        // lasting effect, because the new list replaces it in the same call.
        if (_listCoreData != null) {
            _listCoreData = null;
            _listCoreData = GameData.Instance.userData.GetNotEquipCoreData();
            StartCoroutine(UpdateContent());
        }
    }
}
