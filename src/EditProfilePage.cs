/*
 * Shows a profile settings page that slides in and out horizontally and opens separate editing
 * sub-pages for name, icon and suit. Pressing an edit button pushes this page off to the left and
 * adds the matching prefab as a sub-page. When that sub-page's back button is pressed, the page
 * slides back to x 0. Only the suit editor also moves the scene's main title and bottom menu
 * off-screen vertically, and they are brought back only when returning from that editor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;

public class EditProfilePage : SubPage
{
    RectTransform _rtMainTitle = null;
    RectTransform _rtBottomMenu = null;
    public EditProfilePage()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // GameObject.Find searches the whole scene by name, so both objects must be active in the
        // scene when Awake runs; otherwise GetComponent is called on null and throws.
        _rtMainTitle = GameObject.Find("MainTitle").GetComponent<RectTransform>();
        _rtBottomMenu = GameObject.Find("BottomMenu").GetComponent<RectTransform>();
    }

    protected override void Start()
    {
        base.Start();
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
        // From() makes the tween start at the reference width and end at the current x, so the
        // page enters from the right edge; OnPageInAniFinish fires after delay plus duration.
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOut(float duration = 0.5f, float delay = 0)
    {
        _canvasGroup.blocksRaycasts = false;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
    }

    public override void PageInForSubPage(float duration = 0.5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;
        // Undoes PageOutForSubPage by returning from minus the reference width to x 0.
        _rtTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOutForSubPage(float duration = 0.5f, float delay = 0)
    {
        _canvasGroup.blocksRaycasts = false;
        // There is no completion callback, so the page stays alive, parked one screen width to the
        // left, while the sub-page is shown.
        _rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);
        // Buttons are matched by GameObject name; any other name gets only the base handling
        // above.
        if (button.name == "ButtonEditName")
        {
            this.PageOutForSubPage(0.5f, 0.0f);
            this.AddSubPage("Prefab/Setting/EditNamePage", 0.5f, 0.0f);
        }
        else if ( button.name == "ButtonEditIcon")
        {
            this.PageOutForSubPage(0.5f, 0.0f);
            this.AddSubPage("Prefab/Setting/EditIconPage", 0.5f, 0.0f);
        }
        else if (button.name == "ButtonEditShirt")
        {
            // Only the suit editor hides the title and menu, which is paired with the type check
            // in OnSubPageBackBtnClicked.
            this.TitleAndMenuOut();
            this.PageOutForSubPage(0.5f, 0.0f);
            this.AddSubPage("Prefab/Setting/EditSuitPage", 0.5f, 0.0f);
        }
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        this.PageInForSubPage(0.5f, 0.0f);
        // This is an exact type match, so only an EditSuitPage triggers it, not a subclass.
        if (subPage.GetType() == typeof(EditSuitPage))
        {
            this.TitleAndMenuIn();
        }
    }

    public void TitleAndMenuIn()
    {
        // These targets are fixed positions and are not derived from the canvas reference
        // resolution used by TitleAndMenuOut.
        _rtMainTitle.DOLocalMoveY(480, 0.5f).SetDelay(0);
        _rtBottomMenu.DOLocalMoveY(-480, 0.5f).SetDelay(0.0f);
    }

    public void TitleAndMenuOut()
    {
        _rtMainTitle.DOLocalMoveY(_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0);
        _rtBottomMenu.DOLocalMoveY(-_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0.0f);
    }
}
