using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Shows a player found by id or met in a match: leader footballer, name and level. ButtonYes
/// asks to become friends.
/// </summary>
public class PopupFriendDetail : Popup
{
	private IconBase _iconBaseFootballerIcon;
	private Text _textUserName;
	private Text _textUserLevel;
	private FriendData _friendData;

	protected override void Awake()
	{
		base.Awake();
		_iconBaseFootballerIcon = transform.Find("AnimationContent/IconBaseFootballerIcon").GetComponent<IconBase>();
		_textUserName = transform.Find("AnimationContent/TextUserName").GetComponent<Text>();
		_textUserLevel = transform.Find("AnimationContent/TextUserLevel").GetComponent<Text>();
	}

	/// <summary>
	/// From a server "user" object.
	/// </summary>
	public void SetFriendData(JSONNode jsonNode)
	{
		SetFriendData(new FriendData(jsonNode));
	}

	public void SetFriendData(FriendData friendData)
	{
		_friendData = friendData;
		if (_friendData == null)
		{
			return;
		}

		if (_friendData.teamleader != null)
		{
			_iconBaseFootballerIcon.iconData = _friendData.teamleader;
			_iconBaseFootballerIcon.ShowLv();
		}
		_textUserName.text = _friendData.name;
		_textUserLevel.text = "<size=20>Lv</size> " + _friendData.level;
	}
}
