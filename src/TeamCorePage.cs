/*
 * Serves as the hub page for cores, with buttons that open CoreCombinePage or EquipCorePage as
 * subpages. Opening a subpage first slides this page off to the left. OnSubPageBackBtnClicked
 * slides it back. During tutorial steps 10 and 11 only the matching button is let through.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeamCorePage : SubPage
{
    // Unity function
    protected override void Awake()
    {
        base.Awake();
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
        // When the tutorial is active at any index other than 10 or 11, every button still falls
        // through to the normal handling below.
        if (TutorialManager.Instance.isTutorial()) {
            // Step 10 allows only ButtonCoreCombine and step 11 only ButtonCoreEquip. TutorialNext
            // moves the open panel on; tutorialIndex stays 10 until the core is combined.
            if (TutorialManager.Instance.tutorialIndex == 10) {
                if (button.name != "ButtonCoreCombine") {
                    return;
                }

                TutorialManager.Instance.TutorialNext();
            }

            if (TutorialManager.Instance.tutorialIndex == 11) {
                if (button.name != "ButtonCoreEquip") {
                    return;
                }

                TutorialManager.Instance.TutorialNext();
            }
        }

        // The base handler runs before the subpage is opened, for every button that passes the
        // tutorial checks.
        base.OnBtnClicked(button);

        if (button.name == "ButtonCoreCombine") {
            PageOutForSubPage();
            AddSubPage("Prefab/Team/TeamCore/CoreCombinePage");
        } else if (button.name == "ButtonCoreEquip") {
            // EquipCorePage opens only if there is at least one core in GetNotEquipCoreData. With
            // none, a localized "dontHaveCore" message is shown and this page stays in place.
            if (GameData.Instance.userData.GetNotEquipCoreData().Count > 0) {
                PageOutForSubPage();
                AddSubPage("Prefab/Team/TeamCore/EquipCorePage");
            } else {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("dontHaveCore"));
            }
        }
    }

    // SubPage
    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        PageInForSubPage(0.5f, 0f);
    }
}
