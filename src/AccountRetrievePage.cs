/*
 * Lets a player recover an account on this device from a user id and a transfer id. Awake and
 * OnEndEdit enable the Confirm button based on the fields' text. Pressing it opens a yes/no popup,
 * and only a Yes answer sends both ids to the device-transfer API. RetrieveCallback then either
 * stores the returned user id, language and PVP unlock and loads the "Main" level, or shows an
 * error popup. The four Page methods slide the title's parent sideways with DOTween while
 * switching raycast blocking on or off.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

public class AccountRetrievePage : SubPage 
{
	private InputField _ifId;
	private InputField _ifTransferId;
	private Button _btnConfirm;
	
	protected override void Awake()
	{
		base.Awake();
		
		_ifId = transform.Find("VerticalLayout/ImageTextUserIdBg/InputField").GetComponent<InputField>();
		_ifTransferId = transform.Find("VerticalLayout/ImageTextTransferIdBg/InputField").GetComponent<InputField>();
		_btnConfirm = transform.Find("VerticalLayout/ButtonConfirm").GetComponent<Button>();		
		
		// At load only the user id field is checked; OnEndEdit later requires both fields to be
		// non-empty.
		if(_ifId.text.Length > 0)
		{
			_btnConfirm.interactable = true;
		}
		else
		{
			_btnConfirm.interactable = false;
		}
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public override void PageIn (float duration = 0.5F, float delay = 0) {	
		// Input is accepted from the start of the slide-in, while PageOut and PageOutForSubPage
		// turn it off before sliding away.
		_canvasGroup.blocksRaycasts = true;
		// From() makes the tween start one reference-resolution width to the right and end at the
		// current position, so the page slides in from the right edge.
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
	}
	
	public override void PageOut (float duration = 0.5F, float delay = 0) {
		_canvasGroup.blocksRaycasts = false;
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
	}
	
	public override void PageInForSubPage (float duration = 0.5F, float delay = 0) {
		_canvasGroup.blocksRaycasts = true;
		_rtTitle.parent.DOLocalMoveX(0f, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
	}
	
	public override void PageOutForSubPage (float duration = 0.5F, float delay = 0) {
		_canvasGroup.blocksRaycasts = false;
		// Slides one screen width to the left to make room for a child page and has no completion
		// callback; OnSubPageBackBtnClicked brings it back to x = 0.
		_rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}
	
	
	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked(button);
		if (button.name == "ButtonConfirm")
		{
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("notice"),K_Localization.Get("2dayMsg"),new System.Action<Popup, UnityEngine.UI.Button>(OnPopupCallback));
		}	
	}
	
	/// <summary>
	/// The passed text is ignored, and both fields are read directly, so the same handler serves
	/// either field.
	/// </summary>
	public void OnEndEdit(string inputText)
	{
		if(_ifId.text.Length > 0 && _ifTransferId.text.Length > 0)
		{
			_btnConfirm.interactable = true;
		}
		else
		{
			_btnConfirm.interactable = false;
		}
	}
	
	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		PageInForSubPage();
	}
	
	void OnPopupCallback(Popup popup, UnityEngine.UI.Button button)
	{
		// Any other button closes the popup without sending a request.
		if (button.name == "ButtonYes")
		{
			Dictionary<string, string>  parametters = new Dictionary<string, string>();
			parametters.Add("user_id", _ifId.text);
			parametters.Add("transfer_id", _ifTransferId.text);
			Singleton<Request>.Instance.CallAPI(Request.API_DEVICE_TRANSFER, parametters, new System.Action<JSONNode>(RetrieveCallback));
		}
	}
	
	void RetrieveCallback(JSONNode jsonNode)
	{
        // Success needs both a zero error code and no error description; anything else goes to the
        // error popups below.
        if (jsonNode["error_code"].AsInt == 0 && jsonNode["error_description"] == null)
		{
			// change language fit with string in user data from backend
			string language = (string)jsonNode["data"]["language"];
			
			// Only "en" and "zh-cn" map to named languages; any other code takes GameConfig's
			// default.
			if(language == "en")
			{
				K_Localization.language = "English";
			}
			else if(language == "zh-cn")
			{
				K_Localization.language = "Chinese";
			}
			else
			{
				K_Localization.language = GameConfig.GetDefaultLanguage();
			}
			
			string userId = (string)jsonNode["data"]["user"]["user_id"];
			PlayerPrefs.SetString("USER_ID_PREF", userId);
			int lv = jsonNode["data"]["user"]["level"].AsInt;
			// For example, level 12 stores UnlockedPVP = 1, while level 9 leaves whatever value is
			// already stored.
			if(lv >= 10)
			{
				PlayerPrefs.SetInt("UnlockedPVP",1);
			}
			// Writes the stored id and unlock flag to disk before the scene changes.
			PlayerPrefs.Save();
			
			Singleton<TutorialManager>.Instance.PassTutorial();
			Singleton<LoadLevelManager>.Instance.LoadLevel("Main");
	
		}
		else
		{
            switch ((Request.RequestError)jsonNode["error_code"].AsInt)
            {
                case Request.RequestError.ERROR_TRANSFER_ID_INVALID:
                    Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("retrieveTitleError"), K_Localization.Get("retrieveMsgError"), null);
                    break;
                // Only the transfer time-limit error gets its own message; the invalid-id case and
                // every other code show the same retrieve error.
                case Request.RequestError.ERROR_TRANSFER_TIME_LIMIT:
                    Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("retrieveTitleError"), K_Localization.Get("2dayError"), null);
                    break;
                default:
                    Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("retrieveTitleError"), K_Localization.Get("retrieveMsgError"), null);
                    break;
            }            
		}
	}
}
