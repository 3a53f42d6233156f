/*
 * Drives one event quest row in a list: Awake caches the child UI components and subscribes to the
 * lock animator's string callback, assigning eventQuestData fills the row, and clicks go out
 * through clickCallback. The lock overlay and the enter button always change together:
 * UpdateContent either hides the lock and enables the button or shows the idle lock and disables
 * it. The "End" string from the animation started by PlayUnlockAni hides the lock and enables the
 * button. Data should be assigned only after Awake, because the refresh reads the cached
 * components.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class EventQuestListItem : MonoBehaviour {
	
	#region public var
	/// <summary>
	/// OnClick invokes this with the row and the pressed button, and does nothing while it is null.
	/// </summary>
	public System.Action<EventQuestListItem, Button> clickCallback;
	#endregion
	
	#region private var
	// UI
	Text _textRemainTime = null;
	Text _textUnlockRemainTime = null;
	Text _textCompleteRatePercentage = null;
	IconBase _iconBaseComplete = null;
	IconBase _iconBaseClear = null;
	RawImage _rawImageBanner = null;
	Button _btnEnter = null;
	Animator _lockAnimator = null;
	/// <summary>
	/// Raises named events from the lock animation; OnAniStringCallBack is attached in Awake and
	/// detached in OnDestroy.
	/// </summary>
	AnimationCallBackDelegate _aniCallBack = null;
	// Data
	EventQuestData _eventQuestData = null;
	#endregion
	
	#region public method
	public EventQuestData eventQuestData {
		get {
			return _eventQuestData;
		}
		// Every assignment rebuilds the whole row, so reassigning the data is how the row
		// refreshes.
		set {
			_eventQuestData = value;
			UpdateContent();
		}
	}
	#endregion
	
	#region MonoBehaviour
	void Awake() {
		_textRemainTime = transform.Find("RemainTime/TextRemainTime").GetComponent<Text>();
		_textUnlockRemainTime = transform.Find("UnlockRemainTime/TextRemainTime").GetComponent<Text>();
		_textCompleteRatePercentage = transform.Find("TextCompleteRatePercentage").GetComponent<Text>();
		_iconBaseComplete = transform.Find("IconBaseComplete").GetComponent<IconBase>();
		_iconBaseClear = transform.Find("IconBaseClear").GetComponent<IconBase>();
		_rawImageBanner = transform.Find("RawImageBanner").GetComponent<RawImage>();
		_btnEnter = transform.Find("ButtonEnter").GetComponent<Button>();
		_lockAnimator = transform.Find("LockAnimation").GetComponent<Animator>();
		_aniCallBack = _lockAnimator.GetComponent<AnimationCallBackDelegate>();
		_aniCallBack.onStringCallBack += OnAniStringCallBack;

	}
	
	// Use this for initialization
	void Start () {

	}

	void OnDestroy() {
		// Removing the handler stops the animator's delegate from calling into this destroyed row.
		_aniCallBack.onStringCallBack -= OnAniStringCallBack;
	}
	
	// Update is called once per frame
	void Update () {
	}
	#endregion
	
	#region private method
	void UpdateContent() {
		name = "EventQuest_" + _eventQuestData.questID;
		_textRemainTime.text = K_Localization.Get("eventReaminTime") + "  " + Util.GetTimeBetweenLastLogin(_eventQuestData.timeRemaining);
		// The unlock countdown container shows only for a positive remaining time; zero, negative
		// values and -999 hide it.
		if (_eventQuestData.unlockTimeRemaining > 0) {
			_textUnlockRemainTime.transform.parent.gameObject.SetActive(true);
			_textUnlockRemainTime.text = Util.GetPvpEventReaminTime(_eventQuestData.unlockTimeRemaining);
		} else {
			_textUnlockRemainTime.transform.parent.gameObject.SetActive(false);
		}
		_textCompleteRatePercentage.text = _eventQuestData.completeRate + "%";
		_iconBaseComplete.iconData = _eventQuestData.rewardDataComplete;
		_iconBaseComplete.ShowAmount(_eventQuestData.rewardDataComplete.amount);
		_iconBaseClear.iconData = _eventQuestData.rewardDataClear;
		_iconBaseClear.ShowAmount(_eventQuestData.rewardDataClear.amount);
		// 已領取
		if (_eventQuestData.rewardDataComplete.isClaimed) {
			// A claimed reward icon is tinted grey and gets a new ImageGet marker parented under
			// it; passing false to SetParent keeps the marker's local layout.
			_iconBaseComplete.color = new Color(0.50196078431f, 0.50196078431f, 0.50196078431f);
			GameObject imageGet = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet")) as GameObject;
			imageGet.GetComponent<RectTransform>().SetParent(_iconBaseComplete.GetComponent<RectTransform>(), false);
		}
		// 已領取
		if (_eventQuestData.rewardDataClear.isClaimed) {
			_iconBaseClear.color = new Color(0.50196078431f, 0.50196078431f, 0.50196078431f);
			GameObject imageGet = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet")) as GameObject;
			imageGet.GetComponent<RectTransform>().SetParent(_iconBaseClear.GetComponent<RectTransform>(), false);
		}
		// Banner image
		StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(_rawImageBanner, _eventQuestData.bannerUrl));
		// 未進入時間或時間到
		if (_eventQuestData.unlockTimeRemaining == -999 || _eventQuestData.unlockTimeRemaining > 0) {
			_lockAnimator.gameObject.SetActive(false);
			_btnEnter.interactable = true;
		} else {
			_lockAnimator.gameObject.SetActive(true);
			_lockAnimator.CrossFade("Idle", 0);
			_btnEnter.interactable = false;
		}
	}

	void OnAniStringCallBack(string content) {
		if (content == "End") {
			_lockAnimator.gameObject.SetActive(false);
			_btnEnter.interactable = true;
		}
	}
	#endregion
	#region event method


	public void OnClick(Button btn) {
		if (clickCallback != null) clickCallback(this, btn);
	}

	// 開始播放鎖頭開啟動畫
	public void PlayUnlockAni() {
		// Starts the unlock animation at once; its End string reaches OnAniStringCallBack to open
		// the row.
		_lockAnimator.CrossFade("UnlockAnimation", 0);
		// 取得最新調整後的剩餘時間
		_eventQuestData = Singleton<GameData>.Instance.userData.GetEventQuestData(_eventQuestData.questID);
		// Only the countdown label is refreshed from the reloaded data; the rest of the row keeps
		// what the last UpdateContent drew.
		if (_eventQuestData.unlockTimeRemaining > 0) {
			_textUnlockRemainTime.transform.parent.gameObject.SetActive(true);
			_textUnlockRemainTime.text = Util.GetPvpEventReaminTime(_eventQuestData.unlockTimeRemaining);
		} else {
			_textUnlockRemainTime.transform.parent.gameObject.SetActive(false);
		}
	}
	#endregion
}
