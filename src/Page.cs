/*
 * Base screen that adds itself to a shared list of loaded pages on Awake and removes itself when
 * destroyed. Pages slide in from the right edge of the canvas to x 0 and out to the left with
 * DOTween, turning input blocking on or off as they go. When a slide-out ends, the page calls
 * OnLeave, reports to its parent if it is a SubPage, and destroys itself. Sub-pages are loaded
 * from Resources, linked to this page through parentPage and childPage, and slid in. Button clicks
 * pass up the parent chain before this page's own event fires, then play a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasGroup))]
public class Page : MonoBehaviour
{
    protected CanvasScaler _canvasScaler;
    protected CanvasGroup _canvasGroup;
    public CanvasGroup canvasGroup { get { return _canvasGroup; } }
    protected RectTransform _rectTransform;
    public Page parentPage;
    public Page childPage;

    public delegate void OnBtnClickedDelegate(Page page, string btnName);
    public event OnBtnClickedDelegate onBtnClickedDelegate;

    protected virtual void Awake()
    {
        // Needs a scene object named "Canvas" with a CanvasScaler; its reference resolution width
        // is the slide distance for PageIn and PageOut.
        _canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        // RequireComponent normally guarantees a CanvasGroup, so this branch is only a fallback.
        if (_canvasGroup == null)
        {
            Debug.LogWarning("No Canvas Group found in this page auto add CanvasGroup: " + name);
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        // The Contains check keeps the same page from being listed twice.
        if (!Singleton<GameData>.Instance.loadedPages.Contains(this))
        {
            Singleton<GameData>.Instance.loadedPages.Add(this);
        }

    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }

    protected virtual void OnDestroy()
    {
        // Drops every subscriber so the destroyed page holds no handlers.
        onBtnClickedDelegate = null;

        // Each link is checked for null, so a missing singleton or list just skips the removal.
        if (Singleton<GameData>.Instance != null &&
            Singleton<GameData>.Instance.loadedPages != null &&
            Singleton<GameData>.Instance.loadedPages.Contains(this))
        {
            Singleton<GameData>.Instance.loadedPages.Remove(this);
        }
    }

    public virtual void OnLeave()
    {
        Debug.Log("Page OnLeave: " + name);
    }


    public virtual void PageIn(float duration = .5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        // Input is enabled before the slide starts.
        _canvasGroup.blocksRaycasts = true;
        // Snaps the page one reference width to the right, keeping its y, then eases local x to 0;
        // with a 1080 width and the defaults it moves from 1080 to 0 over 0.5 s.
        _rectTransform.anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x,
                                                           _rectTransform.anchoredPosition.y);

        _rectTransform.DOLocalMoveX(0, duration)
                           .SetDelay(delay)
                           .SetEase(Ease.InOutExpo)
                           .OnComplete(OnPageInAniFinish);
    }

    public virtual void PageOut(float duration = .5f, float delay = 0)
    {
        // Input is cut at once so the departing page can't be clicked while it slides.
        _canvasGroup.blocksRaycasts = false;


        // Moves left by one reference width; when it finishes, OnPageOutAniFinish destroys this
        // page.
        _rectTransform.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration)
                            .SetDelay(delay)
                            .SetEase(Ease.InOutExpo)
                            .OnComplete(OnPageOutAniFinish);
    }

    /// <summary>
    /// No movement here: duration and delay are ignored and the finish callback runs at once.
    /// </summary>
    public virtual void PageInForSubPage(float duration = .5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();

        _canvasGroup.blocksRaycasts = true;

        OnPageInAniFinish();
    }

    public virtual void PageOutForSubPage(float duration = .5f, float delay = 0)
    {
        // Only blocks input; with no tween, OnPageOutAniFinish and the destroy don't run.
        _canvasGroup.blocksRaycasts = false;
    }

    public SubPage AddSubPage(string path, float duration = .5f, float delay = 0)
    {
        GameObject subPageObject = (GameObject)Instantiate(Resources.Load(path));
        if (subPageObject != null)
        {
            RectTransform subPageRect = subPageObject.GetComponent<RectTransform>();
            SubPage subPage = subPageObject.GetComponent<SubPage>();
            // The sub-page becomes a sibling of this page; passing false keeps its prefab layout
            // values.
            subPageRect.SetParent(transform.parent.GetComponent<RectTransform>(), false);
            // Links both directions so clicks and finish calls can reach this page.
            childPage = subPage;
            subPage.parentPage = this;
            subPage.PageIn(duration, delay);
            return subPage;
        }
        return null;
    }

    protected virtual void OnPageInAniFinish()
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        if (mainScene != null)
            mainScene.OnFadeInPageAniFinish(gameObject);
    }

    protected virtual void OnPageOutAniFinish()
    {
        OnLeave();

        // Only SubPage subclasses report to the parent, and they do so before the object is
        // destroyed.
        if (parentPage != null && GetType().IsSubclassOf(typeof(SubPage)))
            parentPage.OnSubPageOutAniFinished((SubPage)this);

        Destroy(gameObject);
    }

    public virtual void OnBtnClicked(Button button)
    {
        BtnClickEvent(this, button.name);

        if (button.name == "ButtonBack")
        {
            Singleton<SoundManager>.Instance.PlaySoundEffect("cancel");
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
        }
    }

    public virtual void OnSubPageBackBtnClicked(SubPage subPage)
    {

    }

    public virtual void OnSubPageOutAniFinished(SubPage subPage)
    {

    }

    /// <summary>
    /// Recursion reaches the root first: for a chain A, B, C, a click on C fires A's event, then
    /// B's, then C's, each receiving C as the page.
    /// </summary>
    public virtual void BtnClickEvent(Page page, string btnName)
    {
        if (parentPage != null)
            parentPage.BtnClickEvent(page, btnName);

        if (onBtnClickedDelegate != null)
            onBtnClickedDelegate(page, btnName);
    }

}
