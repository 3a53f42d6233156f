/*
 * Third account creation step, where the player picks a shirt style and color on a 3D preview
 * model and can turn the model by dragging. A scroll list picks the shirt id, the ButtonColor
 * buttons pick the color, and each choice is applied to the preview right away. Drag events set a
 * direction that Update turns into rotation each frame. Confirm passes the name, icon, shirt and
 * color on to the confirm page, and the preview model is destroyed when this page finishes sliding
 * out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using AssemblyCSharp;
using SimpleJSON;

public class CreateSuitPage : SubPage
{
	private AutoPositionScrollRect _apScrollRect;
	private PreviewModelSetup _pmSetup;
	private EventDragListener _dragListener;
	/// <summary>
	/// -1, 0 or 1; 0 means no drag, so Update leaves the model still.
	/// </summary>
	private int _dragDir;

	private int _iconId;
	private string _userName;

	private int shirtId = 1;
	private int shirtColor = 1;

	public string userName {
		set {
			this._userName = value;
		}
	}

	public int iconId {
		set {
			this._iconId = value;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		this._apScrollRect = transform.Find ("AutoPositionScrollRect").GetComponent<AutoPositionScrollRect> ();

		// Builds a preview from a new, empty FootballerData and starts it on shirt 1 to match the
		// shirtId default.
		this._pmSetup = Util.SetupPreviewModel (new FootballerData(), false, true);
		this._pmSetup.SetShirtId (1);

		this._dragListener = transform.Find ("RawImage").GetComponent<EventDragListener> ();
		this._dragListener.onEventDrag += OnPreviewImageDrag;
		this._dragListener.onEventEndDrag += OnPreviewImageEndDrag;
		this._dragDir = 0;
	}

	protected override void Start ()
	{
		base.Start ();

		if (_apScrollRect != null) {
			_apScrollRect.SetContent (this.name, 6, 0, 150, 0.25f, OnStopCallback);
		}
	}

	protected override void Update ()
	{
		base.Update ();

		if (_dragDir != 0) {
			// Scaling by deltaTime keeps the turn rate the same at any frame rate.
			_pmSetup.RotateModel (_dragDir, 90 * Time.deltaTime);
		}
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

	protected override void OnPageOutAniFinish ()
	{
		if (_pmSetup != null) {
			// The preview model is a separate object, so it is destroyed here or it would outlive
			// the page.
			Destroy (_pmSetup.gameObject);
		}

		base.OnPageOutAniFinish ();
	}

	public override void PageInForSubPage (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = true;

		this._rtTitle.parent.DOLocalMoveX (0f, duration).SetDelay (delay);
	}

	public override void PageOutForSubPage (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = false;

		this._rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration).SetDelay (delay);
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if (button.name == "ButtonConfirm") {
			PageOutForSubPage (0.5f, 0f);

			CreateConfirmPage subPage = this.AddSubPage ("Prefab/CreateAccount/CreateConfirmPage", 0.5f, 0f) as CreateConfirmPage;
			subPage.userName = _userName;
			subPage.iconId = _iconId;
			subPage.colorId = this.shirtColor;
			subPage.suitId = this.shirtId;

		} else if (button.name.Contains ("ButtonColor")) {
			// The color id is the digits after the prefix, so "ButtonColor3" gives 3; a name with
			// no number after the prefix makes int.Parse throw.
			this.shirtColor = int.Parse (button.name.Substring ("ButtonColor".Length, button.name.Length - "ButtonColor".Length));

			if (_pmSetup != null) {
				_pmSetup.SetShirtColor (this.shirtColor);
			}
		}
	}

	private void OnPreviewImageDrag (EventDragListener listener, Vector2 deltaPos)
	{
		// Dragging right gives -1 and dragging left gives 1; a drag frame with no horizontal
		// motion keeps the last direction.
		float delta = listener.DeltaDragPos.x;
		if (delta > 0) {
			_dragDir = -1;
		} else if (delta < 0) {
			_dragDir = 1;
		}
	}

	/// <summary>
	/// Rotation stops only when the drag ends, not when the finger stops moving.
	/// </summary>
	private void OnPreviewImageEndDrag (EventDragListener listener, Vector2 displacement)
	{
		_dragDir = 0;
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		this.PageInForSubPage (0.5f, 0f);
	}

	/// <summary>
	/// Stores the stopped index as the shirt id and shows it on the preview right away.
	/// </summary>
	private void OnStopCallback (int index)
	{
		this.shirtId = index;

		if (_pmSetup != null) {
			_pmSetup.SetShirtId (this.shirtId);
		}
	}
}
