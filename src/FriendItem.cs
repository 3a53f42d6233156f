/*
 * Shows one friend as a row with that friend's leader footballer icon, name, level and last-login
 * time. The row offers a gift button and a menu on the friend's leader. Assigning friendData
 * redraws the row from the child references cached in Awake, so Awake must have run first. A gift
 * goes through a gift-choice popup and then the send-gift API. The menu's confirm button asks the
 * server to remove the friend, and the row destroys itself when that succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendItem : MonoBehaviour
{
    IconBase _iconBaseFootballerIcon;

    Text _textUserName;
    Text _textLastLoginTime;
    Text _textUserLevel;

    Button _sendGiftBtn;

    FriendData _friendData;

    bool _isBtn = true;

    /// <summary>
    /// The setter updates Button.interactable only when set to true; setting false only stops
    /// OnBtnClicked from opening the menu.
    /// </summary>
    public bool isBtn {
        get {
            return _isBtn;
        }
        set {
            _isBtn = value;
            if (_isBtn) {
                GetComponent<Button> ().interactable = _isBtn;
            }
        }
    }

    public FriendData friendData
    {
        get 
        {
            return _friendData;
        }
        set
        {
            // Reassigning the same object skips the redraw, so changed fields on the current
            // object are not shown this way.
            if (_friendData != value)
            {
                _friendData = value;
                UpdateContent();
            }
        }
    }

    void Awake()
    {
        _iconBaseFootballerIcon = transform.Find("IconBaseFootballerIcon").GetComponent<IconBase>();
        _textUserName = transform.Find("TextUserName").GetComponent<Text>();
        _textLastLoginTime = transform.Find("TextLastLoginTime").GetComponent<Text>();
        _textUserLevel = transform.Find("TextUserLevel").GetComponent<Text>();
        Transform sendGiftBtnTransform = transform.Find("SendGiftBtn");
        // SendGiftBtn is optional; when it is absent, EnableSendGiftBtn does nothing.
        if (sendGiftBtnTransform != null)
        {
            _sendGiftBtn = sendGiftBtnTransform.GetComponent<Button>();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateContent()
    {
        _iconBaseFootballerIcon.iconData = _friendData.teamleader;
        _iconBaseFootballerIcon.canTriggerLongPress = true;
        _iconBaseFootballerIcon.ShowLv();

        _textUserName.text = _friendData.name;
        // The size tag shows "Lv" smaller than the number, for example level 12 becomes
        // "<size=20>Lv</size> 12".
        _textUserLevel.text = "<size=20>Lv</size> " + _friendData.level;
        _textLastLoginTime.text = Util.GetTimeBetweenLastLogin(_friendData.lastLoginTime);

        // The gift button shows only when the remaining time is exactly zero; any other value
        // hides it.
        if (_friendData.friendGiftRemainTime == 0) 
        {
            EnableSendGiftBtn(true);
        }
        else 
        {
            EnableSendGiftBtn(false);
        }
    }

    #region OnClick
    public void OnBtnClicked(Button button)
    {
        if (button.name == "SendGiftBtn")
        {
            PopupManager.Instance.ShowPopupSendFriendGift(null, OnPopupSendFriendGiftCallback, null);
        }
        else 
        {
            if (isBtn) {
                // The menu opens on the friend's leader footballer and is passed this row's
                // GameObject name.
                PopupManager.Instance.showPopupSelectMenu(friendData.teamLeaderData, name, OnSelectMenuCallback, null, null, string.Empty);
            }
        }

    }
    #endregion

    #region Alignment
    public void EnableSendGiftBtn(bool enable)
    {
        if (_sendGiftBtn != null)
        {
            _sendGiftBtn.gameObject.SetActive(enable);
        }
    }
    #endregion

    #region Popup Callback
    private void OnPopupSendFriendGiftCallback(Popup popup, Button button)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("friend_user_id", _friendData.id.ToString());
        // GiftBtn1 to GiftBtn3 pick entries 0 to 2, so the list needs at least three entries for
        // GiftBtn3. Any other button returns without calling the API.
        switch (button.name)
        {
            // Each gift button sends the matching gift entry in the list.
            case "GiftBtn1":
                parameters.Add("friend_gift_id", GameData.Instance.listFriendGiftData[0].id.ToString());
                break;
            case "GiftBtn2":
                parameters.Add("friend_gift_id", GameData.Instance.listFriendGiftData[1].id.ToString());
                break;
            case "GiftBtn3":
                parameters.Add("friend_gift_id", GameData.Instance.listFriendGiftData[2].id.ToString());
                break;
            default:
                return;
        }

        Request.Instance.CallAPI(Request.API_FRIEND_SEND_GIFT, parameters, OnSendGiftCallback, true, true, true);
    }

    void OnSendGiftCallback(SimpleJSON.JSONNode jsonNode)
    {
        if (jsonNode != null)
        {
            // 贈送成功
            if (jsonNode["error_code"].AsInt == 0)
            {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSentFriendGift"), string.Empty, null);
                // friendGiftRemainTime is not changed here, so a later UpdateContent shows the
                // button again if the stored value is still zero.
                EnableSendGiftBtn(false);
            }
            // 贈送失敗
            else
            {
                // Error codes other than these two show no message.
                switch ((Request.RequestError)jsonNode["error_code"].AsInt)
                {
                    case Request.RequestError.ERROR_FRIEND_NOT_EXIST:
                        PopupManager.Instance.ShowConfirm(K_Localization.Get("idDontExist"), string.Empty, null);
                        break;
                    case Request.RequestError.ERROR_SEND_GIFT_TIME_LIMIT:
                        PopupManager.Instance.ShowConfirm(K_Localization.Get("lbSendGiftTimeLimitErrorMsg"), string.Empty, null);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void OnSelectMenuCallback(Popup popup, Button button)
    {
        // In this menu Confirm removes the friend, not the leader shown in it.
        if (button.name == "ButtonConfirm")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("friend_user_id", _friendData.id.ToString());

                Request.Instance.CallAPI(Request.API_FRIEND_REMOVE_REQUEST, parameters, OnRemove, true, true, true);
            }
        }

        else if (button.name == "ButtonDetail")
        {
            if (popup.GetType() == typeof(PopupSelectMenu))
            {
                PopupSelectMenu psm = (PopupSelectMenu)popup;
                PopupManager.Instance.ShowFootballerDetail(psm.footballerData, 0, false, null, null, null);
            }
        }
    }

    void OnRemove(SimpleJSON.JSONNode jsonNode)
    {
        if (jsonNode != null)
        {
            // 刪除好友, 將item銷毀
            if (jsonNode["error_code"].AsInt == 0)
            {
                // Only this row is removed; the friend data it showed is not touched here.
                Destroy(gameObject);
            }
        }
    }
    #endregion
}
