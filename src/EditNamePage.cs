/*
 * Lets the user rename their team and save it through the user-edit API. The confirm button is
 * enabled only while the input has text, checked once in Awake and again whenever OnEndEdit
 * reports finished text. Confirm sends the typed name with emblem, shirt and colour taken from
 * GameData. On a success code the main title is refreshed, the parent page slides back in and this
 * page slides out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditNamePage : SubPage
{

	InputField _ifName;
	Button _btnConfirm;

	#region Override Methods
	protected override void Awake ()
	{
		base.Awake ();
		// Both lookups use fixed child paths under VerticalLayout; a renamed child makes
		// GetComponent fail here.
		_ifName = transform.Find ("VerticalLayout/ImageTextBg/InputField").GetComponent<InputField> ();
		_btnConfirm = transform.Find ("VerticalLayout/ButtonConfirm").GetComponent<Button> ();
		// Sets the starting button state from whatever text the field holds, so an empty field
		// starts disabled.
		if (_ifName.text.Length > 0) {
			_btnConfirm.interactable = true;
		} else {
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
	/// <summary>
	/// Slides in from one reference width to the right, with raycasts enabled before the tween
	/// starts.
	/// </summary>
	public override void PageIn (float duration = 0.5F, float delay = 0F)
	{
		MainScene ms = FindObjectOfType<MainScene> ();
		ms.OnFadeInPageAniStart ();
		_canvasGroup.blocksRaycasts = true;
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From (false).SetDelay (delay).OnComplete (OnPageInAniFinish);
	}
	public override void PageOut (float duration = 0.5F, float delay = 0F)
	{
		_canvasGroup.blocksRaycasts = false;
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration, false).SetDelay (delay).OnComplete (OnPageOutAniFinish);
	}
	public override void PageInForSubPage (float duration = 0.5F, float delay = 0F)
	{
		MainScene ms = FindObjectOfType<MainScene> ();
		ms.OnFadeInPageAniStart ();
		_canvasGroup.blocksRaycasts = true;
		_rtTitle.parent.DOLocalMoveX (0, duration, false).SetDelay (delay).OnComplete (OnPageInAniFinish);
	}
	public override void PageOutForSubPage (float duration = 0.5F, float delay = 0F)
	{
		_canvasGroup.blocksRaycasts = false;
		// Leaves the page one width to the left with no callback while a child sub page is shown.
		_rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration, false).SetDelay (delay);
	}
	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);
		// Only ButtonConfirm is handled here; every button still goes to the base handler first.
		if (button.name == "ButtonConfirm") {
			Dictionary<string, string> dic = new Dictionary<string, string> ();
			// The name is sent exactly as typed; the other fields come from GameData, so only the
			// name changes.
			dic.Add ("user_name", _ifName.text);
			dic.Add ("emblem_id", Singleton<GameData>.Instance.userData.teamIconData.id.ToString ());
			dic.Add ("shirt_id", Singleton<GameData>.Instance.userData.shirtID.ToString ());
			dic.Add ("shirt_color", Singleton<GameData>.Instance.userData.shirtColorID.ToString ());
			dic.Add ("language", K_Localization.language);
			Singleton<Request>.Instance.CallAPI (Request.API_USER_EDIT, dic, OnEditNameCallback, true, true, true, 0);
		}
	}
	#endregion
	#region Interface
	public void OnEndEdit (string inputText)
	{
		// The button state changes only when editing ends, not per keystroke; finishing with an
		// empty field disables it.
		if (inputText.Length > 0) {
			_btnConfirm.interactable = true;
		} else {
			_btnConfirm.interactable = false;
		}
	}
	#endregion
	#region Call Back
	void OnEditNameCallback (SimpleJSON.JSONNode jsonNode)
	{
		// A failed request leaves the page open and the field unchanged.
		if (jsonNode ["error_code"].AsInt == (int)CommonErrorCode.kSuccess) {
			MainScene ms = FindObjectOfType<MainScene> ();
			ms.UpdateTitleContent ();
			parentPage.PageInForSubPage ();
			PageOut ();
		}
	}
	#endregion
}
