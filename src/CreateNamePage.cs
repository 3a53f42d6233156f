/*
 * First account creation step, where the player types a team name. Confirm is only usable when the
 * field holds text; this is checked once in Awake and again on each OnEndEdit. Confirm slides this
 * page left and opens the icon page with the typed name.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CreateNamePage : SubPage
{
	private InputField _ifName;
	private Button _btnConfirm;

	protected override void Awake ()
	{
		base.Awake ();

		this._ifName = transform.Find ("VerticalLayout/ImageTextBg/InputField").GetComponent<InputField> ();
		this._btnConfirm = transform.Find ("VerticalLayout/ButtonConfirm").GetComponent<Button> ();

		// Sets the button for whatever text the field starts with, so an empty prefab field starts
		// with Confirm disabled.
		if (_ifName.text.Length > 0) {
			// Avtive button
			_btnConfirm.interactable = true;
		} else {
			// Deactive button
			_btnConfirm.interactable = false;
		}
	}

	protected override void Start ()
	{
		base.Start ();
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

		// Slides left with no completion callback, so the page stays loaded for the back path.
		this._rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration).SetDelay (delay);
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if (button.name == "ButtonConfirm") {
			PageOutForSubPage (0.5f, 0f);

			CreateIconPage subPage = this.AddSubPage ("Prefab/CreateAccount/CreateIconPage", 0.5f, 0f) as CreateIconPage;
			// The name is read at confirm time and passed to the icon page's write-only property.
			subPage.userName = _ifName.text;
		}
	}

	/// <summary>
	/// Runs with the edited text; an empty string disables Confirm and any other text enables it,
	/// with no trimming, so a name of only spaces is allowed.
	/// </summary>
	public void OnEndEdit (string inputText)
	{
		if (inputText.Length > 0) {
			// Avtive button
			_btnConfirm.interactable = true;
		} else {
			// Deactive button
			_btnConfirm.interactable = false;
		}
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		this.PageInForSubPage (0.5f, 0f);
	}
}
