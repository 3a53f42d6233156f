/*
 * Runs the add-friend popup: the player types another user's ID, the server is searched, and a
 * detail popup lets them send a friend request. The search result is kept in
 * _tempSearchFriendJsonNode so the request can be sent and the detail popup reopened later. When
 * the player's own friend list is full, a purchase flow expands it with an item or gold coin,
 * records the outcome in the "IncreaseFriendSize" purchase analytics record, and then reopens the
 * stored friend detail so the request can be retried.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

using UnityEngine.UI;

public class AddFriendPage : SubPage
{
	Text _textUserId;
	InputField _inputField;
	Button _btnConfirm;
	RectTransform _rtPopup;

	/// <summary>
	/// Friend detail node from the last successful search; both PopupCallback and
	/// OnIncreaseFriendListCallback read it, so it must be set before either runs.
	/// </summary>
	SimpleJSON.JSONNode _tempSearchFriendJsonNode;

	protected override void Awake ()
	{
		base.Awake ();

		_rtPopup = transform.Find ("Popup").GetComponent<RectTransform> ();
		_textUserId = transform.Find ("Popup/HorizontalLayout/TextUserID").GetComponent<Text> ();
		_inputField = transform.Find ("Popup/InputField").GetComponent<InputField> ();
		_btnConfirm = transform.Find ("Popup/ButtonContainer/ButtonConfirm").GetComponent<Button> ();
        // Confirm stays disabled until OnEndEdit accepts a non-empty ID.
        _btnConfirm.interactable = false;
	}

	protected override void Start ()
	{
		base.Start ();

		_textUserId.text = Singleton<GameData>.Instance.userData.userID.ToString ();
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public override void PageIn (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageIn (duration, delay);

		// With From(), the popup grows from zero scale up to its scale in the scene.
		_rtPopup.DOScale (new Vector3 (0.0f, 0.0f, 1.0f), duration).From ().SetDelay (delay);
	}

	public override void PageOut (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOut (duration, delay);

		// Without From(), the popup shrinks to zero.
		_rtPopup.DOScale (new Vector3 (0.0f, 0.0f, 1.0f), duration).SetDelay (delay);
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

		if (button.name == "ButtonConfirm") {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("friend_user_id", _inputField.text);
			// The typed text is sent as is; SearchFriendCallback receives the reply.
			Singleton<Request>.Instance.CallAPI (Request.API_FRIEND_SEARCH, parameters, SearchFriendCallback,true,true);
		}
	}


    public void OnEndEdit(string inputText) {
        // Blocks both an empty field and the player's own ID, so "123" is rejected when the
        // player's userID is 123.
        if (inputText.Length > 0 && inputText != Singleton<GameData>.Instance.userData.userID.ToString())
        {
            _btnConfirm.interactable = true;
        }
        else {
            _btnConfirm.interactable = false;
        }
    }
    



	private void SearchFriendCallback (SimpleJSON.JSONNode jsonNode)
	{
		if (jsonNode ["error_code"].AsInt == (int)Request.RequestError.SUCCESS) {
			// Stored so PopupCallback can read user_id once the player confirms in the detail
			// popup.
			_tempSearchFriendJsonNode = jsonNode ["data"] ["friend_detail"];
			Singleton<PopupManager>.Instance.ShowPopupAddFriendDetail (jsonNode ["data"] ["friend_detail"], PopupCallback); 
		} else {
			switch ((Request.RequestError)jsonNode ["error_code"].AsInt) {
			case Request.RequestError.ERROR_FRIEND_NOT_EXIST:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("idDontExist"), string.Empty);
				break;
			case Request.RequestError.ERROR_FRIEND_ALREADY_FRIEND_INSTANCE:
				// Looks up the typed ID in the local friend list to tell an accepted friend from a
				// pending request.
				FriendData friendData = Singleton<GameData>.Instance.userData.GetFriendData (int.Parse (_inputField.text));
				if (friendData.fdState == FriendData.FD_STATUS.ACCEPT) {
					Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("alreadyAddFriendMsg"), string.Empty);
				} else {
					Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("alreadySendRequest"), string.Empty);
				}
				break;
			case Request.RequestError.ERROR_FRIEND_SELF:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("friendSelfErrorMsg"), string.Empty);
				break;
			// Any unlisted error code gets the same "ID doesn't exist" message as
			// ERROR_FRIEND_NOT_EXIST.
			default:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("idDontExist"), string.Empty);
				break;
			}
		}
	}

	private void PopupCallback (Popup popup, Button button)
	{
		if (button.name == "ButtonYes") {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			// Uses the user_id from the server's search result, not the typed text.
			parameters.Add ("friend_user_id", (string)_tempSearchFriendJsonNode ["user_id"]);
			Singleton<Request>.Instance.CallAPI (Request.API_FRIEND_REQUEST, parameters, AddFriendCallback, true, true);
		}
	}

	private void AddFriendCallback (SimpleJSON.JSONNode jsonNode)
	{
		if (jsonNode ["error_code"].AsInt == (int)Request.RequestError.SUCCESS) {
			Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("addFriendMsg"), null);
		} else {
			switch ((Request.RequestError)jsonNode ["error_code"].AsInt) {
			case Request.RequestError.ERROR_FRIEND_NOT_EXIST:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("idDontExist"), string.Empty);
				break;
			case Request.RequestError.ERROR_FRIEND_ALREADY_FRIEND_INSTANCE:
				FriendData friendData = Singleton<GameData>.Instance.userData.GetFriendData (int.Parse (_inputField.text));
				if (friendData.fdState == FriendData.FD_STATUS.ACCEPT) {
					Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("alreadyAddFriendMsg"), string.Empty);
				} else {
					Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("alreadySendRequest"), string.Empty);
				}
				break;
			case Request.RequestError.ERROR_FRIEND_SELF:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("friendSelfErrorMsg"), string.Empty);
				break;
			case Request.RequestError.ERROR_FRIEND_LIST_FULL:
				// Passes RequestAddFriendSize as the confirm callback, so closing this message
				// starts the expand-friend-list flow.
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lblFriendSizeFull"), string.Empty, null, RequestAddFriendSize);
				break;
			case Request.RequestError.ERROR_TARGET_FRIEND_LIST_FULL:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("lblTargetFriendSizeFull"), string.Empty);
				break;
			default:
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("idDontExist"), string.Empty);
				break;
			}
		}

		// Clears the field after every reply, success or error; calling OnEndEdit with the empty
		// text disables Confirm again.
		_inputField.text = string.Empty;
        OnEndEdit(_inputField.text);
	}

	private void RequestAddFriendSize (Popup popup, Button button)
	{
		UserData userData = Singleton<GameData>.Instance.userData;

		// Creates the "IncreaseFriendSize" purchase record that the later callbacks fetch with
		// GetPurchaseData and finish with SendAll.
		AnalyticsData_PurchaseData purData = AnalyticsData_PurchaseData.NewPurchaseData ("IncreaseFriendSize");

		// An expansion item is offered before gold; gold is offered only when realCoin is above
		// zero. With neither, the failure is sent at once and no popup appears.
		if (userData.numAddFriendSize > 0) {
			purData.extraData = "ByItem";
			Singleton<PopupManager>.Instance.ShowYesNo (K_Localization.Get ("Expend_friend_title"), K_Localization.Get ("gachaMsg1") + " 1 " + K_Localization.Get ("lblItemAddFriendSize") + K_Localization.Get ("Expend_friend_content"), IncreaseFriendSizeByItemPopupCallback);
		} else if (userData.realCoin > 0) {
			purData.extraData = "ByGold";
			Singleton<PopupManager>.Instance.ShowYesNo (K_Localization.Get ("Expend_friend_title"), K_Localization.Get ("gachaMsg1") + " 1 " + K_Localization.Get ("goldCoin") + K_Localization.Get ("Expend_friend_content"), IncreaseFriendSizeByGoldPopupCallback);
		} else {
			purData.extraData = "ByGold";
			purData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
			AnalyticsData_PurchaseData.SendAll ();
		}
	}

	private void IncreaseFriendSizeByItemPopupCallback (Popup popup, Button button)
	{
		AnalyticsData_PurchaseData purData = AnalyticsData_PurchaseData.GetPurchaseData ("IncreaseFriendSize");

		if (button.name == "ButtonYes") {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("use_item", "1");
			Singleton<Request>.Instance.CallAPI (Request.API_EXPAND_FRIEND_INV, parameters, OnIncreaseFriendListCallback);
		} else {
			UserData userData = Singleton<GameData>.Instance.userData;
			// Declining the item switches to gold, so extraData becomes "ByItem_ByGold". Any later
			// check for "ByGold" then counts the cost as gold.
			purData.extraData += "_ByGold";
			if (userData.realCoin < 1) {
				purData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll ();
				Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get ("RealCoinsNotEnough"), string.Empty);
			} else {
				Singleton<PopupManager>.Instance.ShowYesNo (K_Localization.Get ("Expend_friend_title"), K_Localization.Get ("gachaMsg1") + " 1 " + K_Localization.Get ("goldCoin") + K_Localization.Get ("Expend_friend_content"), IncreaseFriendSizeByGoldPopupCallback);
			}
		}
	}

	private void IncreaseFriendSizeByGoldPopupCallback (Popup popup, Button button)
	{
		AnalyticsData_PurchaseData purData = AnalyticsData_PurchaseData.GetPurchaseData ("IncreaseFriendSize");

		if (button.name == "ButtonYes") {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			// "-1" asks the server to pay with gold, while "1" in the item path uses an item.
			parameters.Add ("use_item", "-1");

			Singleton<Request>.Instance.CallAPI (Request.API_EXPAND_FRIEND_INV, parameters, OnIncreaseFriendListCallback);
		} else {
			purData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
			AnalyticsData_PurchaseData.SendAll ();
		}
	}

	private void OnIncreaseFriendListCallback (SimpleJSON.JSONNode jsonNode)
	{
		AnalyticsData_PurchaseData purData = AnalyticsData_PurchaseData.GetPurchaseData ("IncreaseFriendSize");

		if (jsonNode ["error_code"].AsInt == (int)Request.RequestError.SUCCESS) {
			purData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;
			// The payment source comes from extraData: "ByGold" or "ByItem_ByGold" reports real
			// coin, and plain "ByItem" reports the coupon.
			Singleton<TapjoyController>.Instance.TrackEvent ("Purchase", "IncreaseFriendListCount", purData.extraData.Contains ("ByGold")?"RealCoin":"AddFriendCoupon", "AddFriendPage");

			Dictionary<AnalyticsData_ResourceType, int> dataResource = new Dictionary<AnalyticsData_ResourceType, int> ();
			// The friend-size delta is read from userData, which holds the server's updated value
			// here.
			dataResource.Add (AnalyticsData_ResourceType.FriendSize, Singleton<GameData>.Instance.userData.deltaFriendSize);

			if (purData.extraData.Contains ("ByGold")) {
				dataResource.Add (AnalyticsData_ResourceType.RealCoin, -1);
			} else {
				dataResource.Add (AnalyticsData_ResourceType.AddFriendCoupon, -1);
			}
			AnalyticsData_Resource.ResourceUpdate ("IncreaseFriendSize", AnalyticsData_ItemTypes.Shop, dataResource);

			// Reopens the detail popup for the friend found earlier, so the player can send the
			// request again now that there is room.
			Singleton<PopupManager>.Instance.ShowPopupAddFriendDetail (_tempSearchFriendJsonNode, PopupCallback);
		} else {
			purData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
			Singleton<PopupManager>.Instance.ShowConfirm ("Error", string.Empty);
		}
		// Runs on success and on failure alike, so the record set to Ok or Fail is always sent.
		AnalyticsData_PurchaseData.SendAll ();
	}
}
