using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.UI;

/// <summary>
/// A redeem code typed in and sent (redeem/redeemgift): its gift goes to the mail; a code the server refuses
/// shows the error popup.
/// </summary>
public class PopupRedeemCode : Popup
{
	private InputField _inputField;

	protected override void Awake()
	{
		base.Awake();

		_inputField = transform.Find("AnimationContent/InputField").GetComponent<InputField>();
	}

	public override void OnButtonClick(Button button)
	{
		if (button.name != "ButtonConfirm")
		{
			base.OnButtonClick(button);
			return;
		}
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("redeem_code", _inputField.text);
		Singleton<Request>.Instance.CallAPI(Request.API_REDEEM_CODE, parameters, OnRedeemCodeRequestComplete);
	}

	private void OnRedeemCodeRequestComplete(JSONNode jsonNode)
	{
		if (jsonNode["error_code"].AsInt == (int)Request.RequestError.SUCCESS)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblRedeemCodeReward"));
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("LbRequestError"), jsonNode["error_description"].Value);
		}
	}
}
