/*
 * Runs the shared show and hide animations for a titled page that is opened from a parent page.
 * Awake caches an optional "Title" child and its resting anchored position, and the page methods
 * slide that title 400 units above it or back down. While the page is hidden, the canvas group
 * stops taking raycasts. PageIn also tells the scene's MainScene that a page is fading in. The
 * back button tells the parent page first and then starts PageOut.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

[RequireComponent(typeof (RectTransform))]
public class SubPage : Page
{	
	/// <summary>
	/// Resting position read once in Awake; every title tween measures its offset from this value.
	/// </summary>
	protected Vector2 _originalTitlePos;
	protected RectTransform _rtTitle;

	//----------------------------------------------------------------
	// Unity callback methods
	//----------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake ();

		// The title is optional. Without it _rtTitle stays null, and PageIn uses a timer in place
		// of the tween's completion callback.
		if(transform.Find("Title") != null)
		{
			_rtTitle = transform.Find("Title").GetComponent<RectTransform>();
			_originalTitlePos = _rtTitle.anchoredPosition;
		}
	}

	protected override void Start()
	{
		base.Start ();
	}

	protected override void Update()
	{
		base.Update ();
	}

	public override void OnLeave ()
	{
		base.OnLeave ();
	}

	//----------------------------------------------------------------
	// implementing Page methods
	//----------------------------------------------------------------

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		_canvasGroup.blocksRaycasts = true;

		if(_rtTitle != null)
		{
			// The position is reset first, so From() always ends the slide at the resting spot,
			// even after an earlier PageOut.
			_rtTitle.anchoredPosition = _originalTitlePos;
			_rtTitle.DOLocalMoveY(_originalTitlePos.y + 400, duration).From().SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(OnPageInAniFinish);
		}
		else
		{
			// Invoke by method name, so OnPageInAniFinish still fires after the same total time as
			// the tween.
			Invoke("OnPageInAniFinish", duration + delay);
		}
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;

		if(_rtTitle != null)
		{
			_rtTitle.DOLocalMoveY(_originalTitlePos.y + 400, duration).SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(OnPageOutAniFinish);
		}
	}

	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = true;

		if(_rtTitle != null)
		{
			_rtTitle.DOLocalMoveY(_originalTitlePos.y, duration).SetDelay(delay).SetEase(Ease.InOutExpo);
		}
	}
	
	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;

		if(_rtTitle != null)
		{
			_rtTitle.DOLocalMoveY(_originalTitlePos.y + 400, duration).SetDelay(delay).SetEase(Ease.InOutExpo);
		}
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if(button.name == "ButtonBack")
		{
			if(parentPage != null)
			{
				// The parent is notified before this page starts its own exit animation.
				parentPage.OnSubPageBackBtnClicked(this);
			}

			// Under a TeamPage parent the exit runs for 1 second; other parents use the 0.5 second
			// default.
			if(parentPage != null && parentPage.GetType() == typeof(TeamPage))
			{
				PageOut(1f);
			}
			else
			{
				PageOut();
			}
		}
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		base.OnSubPageBackBtnClicked (subPage);
	}

	public override void OnSubPageOutAniFinished (SubPage subPage)
	{
		base.OnSubPageOutAniFinished (subPage);
	}
}
