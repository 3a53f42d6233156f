/*
 * Lets the user pick a team emblem from a scrolling list and save it through the user-edit API.
 * Start reads the current emblem id from GameData and opens the scroll there, and each time
 * scrolling stops, iconId is replaced. Confirm sends the whole profile with only emblem_id taken
 * from this page. On a success code it refreshes the main title, brings the parent page back and
 * slides itself out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditIconPage : SubPage
{
	AutoPositionScrollRect _apScrollRect;
	/// <summary>
	/// Starts on the user's own emblem and holds the scroll index reported by OnStopCallback, which
	/// is sent unchanged as emblem_id.
	/// </summary>
	int iconId = 1;

	#region Override Methods
	protected override void Awake ()
	{
		base.Awake ();
		// The scroll rect is found by a fixed child path, so renaming or moving that child breaks
		// this lookup; Start skips SetContent if the component is missing.
		_apScrollRect = transform.Find ("VerticalLayout/AutoPositionScrollRect").GetComponent<AutoPositionScrollRect> ();
	}
	protected override void Start ()
	{
		base.Start ();
		// Seeding iconId here means Confirm resubmits the current emblem if no stop callback has
		// arrived yet.
		iconId = Singleton<GameData>.Instance.userData.teamIconData.id;
		// The start argument is the emblem id minus one, so emblem 3 opens at 2; OnStopCallback is
		// the stop handler that feeds iconId.
		if (_apScrollRect != null)
			_apScrollRect.SetContent (name, 35, Singleton<GameData>.Instance.userData.teamIconData.id - 1, 150, 0.25f, OnStopCallback, null);
	}
	protected override void Update ()
	{
		base.Update ();
	}
	public override void PageIn (float duration = 0.5F, float delay = 0F)
	{
		MainScene ms = FindObjectOfType<MainScene> ();
		ms.OnFadeInPageAniStart ();
		_canvasGroup.blocksRaycasts = true;
		// From slides the title's parent in from one reference width to the right back to where it
		// sits; raycasts are enabled up front so the page takes touches during the slide.
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From (false).SetDelay (delay).OnComplete (OnPageInAniFinish);
	}
	public override void PageOut (float duration = 0.5F, float delay = 0F)
	{
		_canvasGroup.blocksRaycasts = false;
		// Raycasts are cut before the slide to the right so nothing can be tapped mid-slide;
		// OnPageOutAniFinish runs when it ends.
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration, false).SetDelay (delay).OnComplete (OnPageOutAniFinish);
	}
	public override void PageInForSubPage (float duration = 0.5F, float delay = 0F)
	{
		MainScene ms = FindObjectOfType<MainScene> ();
		ms.OnFadeInPageAniStart ();
		_canvasGroup.blocksRaycasts = true;
		// Returns the page to x 0; OnSubPageBackBtnClicked uses this when a child sub page closes.
		_rtTitle.parent.DOLocalMoveX (0, duration, false).SetDelay (delay).OnComplete (OnPageInAniFinish);
	}
	public override void PageOutForSubPage (float duration = 0.5F, float delay = 0F)
	{
		_canvasGroup.blocksRaycasts = false;
		// Pushes the page one width to the left with no completion callback, leaving it in place
		// to slide back later.
		_rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration, false).SetDelay (delay);
	}
	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);
		if (button.name == "ButtonConfirm") {
			Dictionary<string, string> dic = new Dictionary<string, string> ();
			dic.Add ("user_name", Singleton<GameData>.Instance.userData.name);
			// Name, shirt and colour are copied from GameData, so this request changes only the
			// emblem.
			dic.Add ("emblem_id", iconId.ToString ());
			dic.Add ("shirt_id", Singleton<GameData>.Instance.userData.shirtID.ToString ());
			dic.Add ("shirt_color", Singleton<GameData>.Instance.userData.shirtColorID.ToString ());
			dic.Add ("language", K_Localization.language);
			Singleton<Request>.Instance.CallAPI (Request.API_USER_EDIT, dic, OnEditIconCallback, true, true, true, 0);
		}
	}
	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		PageInForSubPage ();
	}
	#endregion
	#region Call Back
	void OnStopCallback (int index)
	{
		iconId = index;
	}
	void OnEditIconCallback (SimpleJSON.JSONNode jsonNode)
	{
		// Any other error code leaves the page open with nothing changed.
		if (jsonNode ["error_code"].AsInt == (int)CommonErrorCode.kSuccess) {
			MainScene ms = FindObjectOfType<MainScene> ();
			ms.UpdateTitleContent ();
			// The parent slides back in before this page slides out to the right.
			parentPage.PageInForSubPage ();
			PageOut ();
		}
	}
	#endregion
}
