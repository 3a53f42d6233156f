/*
 * Last step of account creation: it shows the chosen name, team icon, shirt and shirt color, and
 * sends them to the server to create the user. The previous page sets the four values through
 * write-only properties, and each setter stores the value and refreshes its widget when that
 * widget exists. On success the user id goes into PlayerPrefs and the page slides left, and when
 * that slide ends the tutorial starts.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using AssemblyCSharp;
using SimpleJSON;

public class CreateConfirmPage : SubPage
{
	private Text _textName = null;
	private Image _imageTeamIcon = null;
	private Image _imageSuitIcon = null;
	private Image _imageColorIcon = null;

	private string _userName;
	private int _iconId;
	private int _suitId;
	private int _colorId;

	/// <summary>
	/// Stores the name for the create request; the label is only updated if Awake has already found
	/// it, because Awake does not reapply stored values.
	/// </summary>
	public string userName {
		set {
			this._userName = value;

			if (this._textName != null) {
				this._textName.text = this._userName;
			}
		}
	}

	public int iconId {
		set {
			this._iconId = value;

			if (this._imageTeamIcon != null && this._imageTeamIcon != null) {
                // The id is padded to four digits, so 7 loads the sprite "teamicon0007" from the
                // shared asset bundle.
                this._imageTeamIcon.sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("teamicon" + this._iconId.ToString("0000"), typeof(Sprite)) as Sprite;
			}
		}
	}

	public int suitId {
		set {
			this._suitId = value;

			if (this._imageSuitIcon != null) {
                // No padding here: shirt 3 loads "icon_shirt_3".
                this._imageSuitIcon.sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("icon_shirt_" + this._suitId.ToString(), typeof(Sprite)) as Sprite;
			}
		}
	}

	public int colorId {
		set {
			this._colorId = value;

			if (this._imageColorIcon != null) {
				// The color id is turned into a Color by UserData and tints the overlay image on
				// the shirt icon.
				this._imageColorIcon.color = UserData.GetColorFromSuitCode (this._colorId);
			}
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		this._textName = transform.Find ("VerticalLayout/ImageTextBg/Text").GetComponent<Text> ();
		this._imageTeamIcon = transform.Find ("VerticalLayout/HorizontalLayout/IconVerticalLayout/ImageIcon").GetComponent<Image> ();
		this._imageSuitIcon = transform.Find ("VerticalLayout/HorizontalLayout/SuitVerticalLayout/ImageIcon").GetComponent<Image> ();
		this._imageColorIcon = transform.Find ("VerticalLayout/HorizontalLayout/SuitVerticalLayout/ImageIcon/ImageColor").GetComponent<Image> ();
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

		// From() starts the page one reference width to the right and slides it to its placed
		// position.
		this._rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From ().SetDelay (delay).OnComplete (OnPageInAniFinish);
	}

	public override void PageOut (float duration = 0.5f, float delay = 0f)
	{
		this._canvasGroup.blocksRaycasts = false;

		// Slides back out to the right, the way it came, and then runs the base page out handling.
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

		// This slide runs after a successful create, so its end starts the tutorial instead of
		// finishing a page change.
		this._rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration).SetDelay (delay).OnComplete (delegate {
			Singleton<TutorialManager>.Instance.ShowTutorial();
		});
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if (button.name == "ButtonConfirm") {
			Dictionary<string, string> dicParams = new Dictionary<string, string> ();
			dicParams.Add ("user_name", this._userName);
			dicParams.Add ("emblem_id", this._iconId.ToString());
			dicParams.Add ("shirt_id", this._suitId.ToString());
			dicParams.Add ("shirt_color", this._colorId.ToString());
            // A "Vietnam" language setting goes to the server as "English"; any other value is
            // sent unchanged.
            if (K_Localization.language == "Vietnam") {
                dicParams.Add("language", "English");
            } else {
                dicParams.Add("language", K_Localization.language);
            }
			Singleton<Request>.Instance.CallAPI(Request.API_USER_CREATE, dicParams, OnCreateAccountCallback);
		}
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		this.PageInForSubPage (0.5f, 0f);
	}

	private void OnCreateAccountCallback (JSONNode jsonNode)
	{
		// On success only the user id is kept and the page slides away; on failure the page stays
		// so the player can press Confirm again.
		if (jsonNode ["error_code"].AsInt == 0) {
			string userId = (string)jsonNode ["data"] ["user"] ["user_id"];
            PlayerPrefs.SetString ("USER_ID_PREF", userId);
            PlayerPrefs.Save();

            PageOutForSubPage(0.5f ,0);
		} else {
			Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("createAccountError"), null, null, null, null);
		}
	}

	private void OnCompleteTutorial (JSONNode jsonNode)
	{
		if (jsonNode ["error_code"].AsInt == 0) {
            Singleton<TutorialManager>.Instance.PassTutorial();
            Singleton<LoadLevelManager>.Instance.LoadLevel ("Main",true, true);
		}
	}
}
