/*
 * Shows one pending friend entry with the friend's icon, name, level and time since last login,
 * plus Yes/No buttons for incoming requests or a Cancel button otherwise. A button press sends a
 * reply to the server, and on success the entry destroys itself. Accepting or rejecting also
 * refreshes the main scene's bottom content and the owning FriendPage.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class ConfirmFriendItem : MonoBehaviour
{
	IconBase _iconBaseFootballerIcon;

	Text _textUserName;
	Text _textLastLoginTime;
	Text _textUserLevel;

	Button _btnYes;
	Button _btnNo;
	Button _btnCancel;

	FriendData _friendData;

	/// <summary>
	/// Set only by Yes or No, so a Cancel does not trigger the refreshes in OnRemove.
	/// </summary>
	bool updateMainContent = false;

	public FriendData friendData {
		get { return _friendData; }
		set {
			// Assigning the same reference again does not rebuild the row; any other value
			// rebuilds it with UpdateContent.
			if (_friendData != value) {
				_friendData = value;
				UpdateContent ();
			}
		}
	}

	FriendPage _friendPage;

	public FriendPage friendPage {
		set { _friendPage = value; }
	}

	private void Awake ()
	{
		_iconBaseFootballerIcon = transform.Find ("IconBaseFootballerIcon").GetComponent<IconBase> ();

		_textUserName = transform.Find ("TextUserName").GetComponent<Text> ();
		_textLastLoginTime = transform.Find ("TextLastLoginTime").GetComponent<Text> ();
		_textUserLevel = transform.Find ("TextUserLevel").GetComponent<Text> ();

		_btnYes = transform.Find ("ButtonContainer/ButtonYes").GetComponent<Button> ();
		_btnNo = transform.Find ("ButtonContainer/ButtonNo").GetComponent<Button> ();

		_btnCancel = transform.Find ("ButtonContainer/ButtonCancel").GetComponent<Button> ();
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	/// <summary>
	/// Depends on Awake having cached the child components. Unity runs Awake during Instantiate for
	/// an active prefab, before the caller can set friendData.
	/// </summary>
	private void UpdateContent ()
	{
		_iconBaseFootballerIcon.iconData = _friendData.teamleader;
		_iconBaseFootballerIcon.canTriggerLongPress = true;
		_iconBaseFootballerIcon.ShowLv ();

		_textUserName.text = _friendData.name;
		_textUserLevel.text = "<size=20>Lv</size> " + _friendData.level;

		_textLastLoginTime.text = Util.GetTimeBetweenLastLogin (_friendData.lastLoginTime);

		// A REQUEST entry keeps Yes/No and hides Cancel; every other state keeps only Cancel.
		if (_friendData.fdState == FriendData.FD_STATUS.REQUEST) {
			_btnCancel.gameObject.SetActive (false);
		} else {
			_btnYes.gameObject.SetActive (false);
			_btnNo.gameObject.SetActive (false);
		}
	}

	public void OnBtnClicked (Button button)
	{
		string action = string.Empty;
		if (button.name == "ButtonYes") {
			// Server action codes are "1" accept, "0" reject and "2" cancel. Any other button name
			// leaves action empty and sends nothing.
			action = "1";
			updateMainContent = true;
		} else if (button.name == "ButtonNo") {
			action = "0";
			updateMainContent = true;
		} else if (button.name == "ButtonCancel") {
			action = "2";
		}

		if (action.Length > 0) {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("friend_user_id", _friendData.id.ToString ());
			parameters.Add ("action", action);
			Singleton<Request>.Instance.CallAPI (Request.API_FRIEND_REPLY_REQUEST, parameters, OnRemove,true,true);
		}
	}

	private void OnRemove (SimpleJSON.JSONNode jsonNode)
	{
		// A null reply or any error code leaves the row in place.
		if (jsonNode != null) {
			if (jsonNode ["error_code"].AsInt == (int)Request.RequestError.SUCCESS) {
				if (updateMainContent) {
					MainScene mainScene = FindObjectOfType<MainScene> ();
					mainScene.UpdateBottomContent ();

					// _friendPage is set only when the parent page is a FriendPage, so this
					// refresh is skipped otherwise.
					if (_friendPage != null) {
						_friendPage.UpdateContent ();
					}
				}
				Destroy (gameObject);
			}
		}
	}


}
