/*
 * Second account creation step, where the player picks a team icon with an auto positioning scroll
 * list. The list reports the index it stops on, and that index is the icon id. Confirm slides this
 * page left and opens the suit page, handing on the name from the first step and the chosen icon
 * id.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using AssemblyCSharp;
using SimpleJSON;

public class CreateIconPage : SubPage
{
	private AutoPositionScrollRect _apScrollRect;

	private string _userName;
	/// <summary>
	/// Stays 1 until the scroll list first stops, so confirming without scrolling sends icon 1.
	/// </summary>
	private int iconId = 1;

	public string userName {
		set {
			this._userName = value;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		this._apScrollRect = transform.Find ("VerticalLayout/AutoPositionScrollRect").GetComponent<AutoPositionScrollRect> ();
	}

	protected override void Start ()
	{
		base.Start ();

		if (_apScrollRect != null) {

			// The list is set up in Start with this object's name and OnStopCallback, so every
			// stop updates iconId.
			_apScrollRect.SetContent (this.name, 35, 0, 150, 0.25f, OnStopCallback);
		}
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public override void PageIn (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = true;

		this._rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From ().SetDelay (delay).OnComplete (OnPageInAniFinish);
	}

	public override void PageOut (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = false;

		this._rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay (delay).OnComplete (OnPageOutAniFinish);
	}

	public override void PageInForSubPage (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = true;

		this._rtTitle.parent.DOLocalMoveX (0f, duration).SetDelay (delay).OnComplete (OnPageInAniFinish);
	}

	public override void PageOutForSubPage (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = false;

		// No completion callback here: the page stays alive off screen so the sub page's back
		// button can bring it back.
		this._rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration).SetDelay (delay);
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if (button.name == "ButtonConfirm") {
            this.PageOutForSubPage(0.5f, 0);

            // The values are set right after AddSubPage returns, through CreateSuitPage's
            // write-only properties.
            CreateSuitPage subPage = this.AddSubPage("Prefab/CreateAccount/CreateSuitPage", 0.5f, 0) as CreateSuitPage;
            subPage.userName = _userName;
            subPage.iconId = this.iconId;
		}
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		this.PageInForSubPage (0.5f, 0f);
	}

	private void OnStopCallback (int index)
	{
		this.iconId = index;
	}
}
