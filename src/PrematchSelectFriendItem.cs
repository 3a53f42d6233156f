/*
 * One row in the friend picker: it shows a friend's team leader icon, name, level and FP label,
 * and reports clicks to its owner through clickCallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrematchSelectFriendItem : MonoBehaviour {
	public System.Action<PrematchSelectFriendItem> clickCallback;
	private IconBase _iconBaseFootballerIcon;
	private Text _textUserName;
	private Text _textUserLevel;
	private Text _textFP;
	private FriendData _friendData;

	/// <summary>
	/// The setter redraws only when a different object is assigned, and it needs the Text
	/// references found in Awake.
	/// </summary>
	public FriendData friendData {
		get { return _friendData; }
		set {
			if (_friendData != value)
			{
				_friendData = value;
				UpdateContent();
			}
		}
	}

	/// <summary>
	/// Write-only label; for example, 10 shows "FP 10".
	/// </summary>
	public int fp {
		set {
			_textFP.text = "FP " + value;
		}
	}

	void Awake () 
	{
		_iconBaseFootballerIcon = transform.Find("IconBaseFootballerIcon").GetComponent<IconBase>();
		_textUserName = transform.Find("TextUserName").GetComponent<Text>();
		_textFP = transform.Find("TextFP").GetComponent<Text>();
		_textUserLevel = transform.Find("TextUserLevel").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	private void UpdateContent()
	{
		_iconBaseFootballerIcon.iconData = _friendData.teamLeaderData;
		_iconBaseFootballerIcon.canTriggerLongPress = true;
		_iconBaseFootballerIcon.ShowLv();
		_textUserName.text = _friendData.name;
		_textUserLevel.text = "Lv. " + _friendData.level;
	}

	public void OnClicked()
	{
		// With no callback set, the click does nothing and plays no sound.
		if (clickCallback != null)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
			clickCallback(this);			
		}
	}
}
