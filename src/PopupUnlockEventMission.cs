/*
 * A title and message popup that offers ways to unlock an event quest. Awake finds four key
 * buttons and sets their hour labels. Setting eventQuestItem, which must happen after Awake,
 * builds the message from the quest title and shows, hides or disables the buttons based on the
 * user's key counts.
 */
using UnityEngine.UI;

/// <summary>
/// 開啟活動任務的彈窗提示
/// </summary>
public class PopupUnlockEventMission : PopupTitleMessage
{
	private Button _btnFreeKey;
	private Button _btn1Key;
	private Button _btn3Key;
	private Button _btn5Key;

	private EventQuestListItem _eventQuestItem;
	public EventQuestListItem eventQuestItem
	{
		get
		{
			return _eventQuestItem;
		}
		set
		{
			_eventQuestItem = value;
			// The localized format string gets the quest title as its first argument.
			message = string.Format(K_Localization.Get("lbUnlockEventQuestMsg"), _eventQuestItem.eventQuestData.title);
			
			UserData userData = Singleton<GameData>.Instance.userData;
			int numNumFreeLimitMissionKey = userData.numFreeLimitMissionKey;
			int numMissionKey = userData.numLimitMissionKey;
			// With free keys, the free button is used in place of the one-key button. Without
			// them, the free button is hidden and the one-key button is disabled when the user has
			// no keys.
			if (numNumFreeLimitMissionKey > 0)
			{
				_btn1Key.gameObject.SetActive(false);
			}
			else
			{
				if (numMissionKey < 1)
				{
					_btn1Key.interactable = false;
				}
				_btnFreeKey.gameObject.SetActive(false);
			}
			
			// For example, with 4 keys and no free keys: the free button is hidden, the one-key
			// and three-key buttons stay usable, and the five-key button is disabled.
			if (numMissionKey < 3)
			{
				_btn3Key.interactable = false;
			}
			
			if (numMissionKey < 5)
			{
				_btn5Key.interactable = false;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Each label is the button's first child Text: 1, 1, 5 and 9 followed by the localized
		// word for hours.
		_btnFreeKey = transform.Find("AnimationContent/ButtonContainer/ButtonFree").GetComponent<Button>();
		_btnFreeKey.transform.GetChild(0).GetComponent<Text>().text
			= "1 " + K_Localization.Get("hours");
		
		_btn1Key = transform.Find("AnimationContent/ButtonContainer/Button1Key").GetComponent<Button>();
		_btn1Key.transform.GetChild(0).GetComponent<Text>().text
			= "1 " + K_Localization.Get("hours");

		_btn3Key = transform.Find("AnimationContent/ButtonContainer/Button3Key").GetComponent<Button>();
		_btn3Key.transform.GetChild(0).GetComponent<Text>().text
			= "5 " + K_Localization.Get("hours");

		_btn5Key = transform.Find("AnimationContent/ButtonContainer/Button5Key").GetComponent<Button>();
		_btn5Key.transform.GetChild(0).GetComponent<Text>().text
			= "9 " + K_Localization.Get("hours");
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}
}
