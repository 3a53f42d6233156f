/*
 * A quest page that builds rows into three scroll views (normal, hard and event) and shows one at
 * a time. The others are parked a reference-resolution width away and slid in and out with
 * DOTween. InitAsQuest or InitAsEvent must be called to choose the mode and fill the lists. In
 * quest mode, InitQuestList marks the first stage past the saved unlock index, and the unlock
 * animation plays once the PageIn slide finishes. PlayerPrefs holds the unlock index and the last
 * story seen. Clicking a row opens a story sub page first when its story has not been seen,
 * otherwise a mission page. Locked event quests go through a popup and an unlock API call.
 */
using DG.Tweening;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class QuestPage : SubPage
{
	private RectTransform _rtMainTitle;
	private RectTransform _rtBottomMenu;
	
	private List<QuestData> _listQuestData;
	private RectTransform _rtQuestItemContainer;
    
    private RectTransform _rtHardQuestItemContainer;
    /// <summary>
    /// The row of the first stage past the saved unlock index. InitQuestList sets it only while it
    /// is null, UnlockAnimationStart animates it, and DestoryUnlock clears it.
    /// </summary>
    private RectTransform rtUnlockQuestListItem;
	
	private RectTransform _rtEventQuestItemContainer;
	private List<EventQuestData> _listEventQuestData;
	
	private RectTransform _rtScrollLayout;

    private Button _btnMission;
    private Text _textBtn;
    private Text _textTitle;
    
    private bool _isEvent;
	private bool _isHardMode;
	
	protected override void Awake()
	{
		base.Awake();
		
		this._rtMainTitle = GameObject.Find("MainTitle").GetComponent<RectTransform>();
		this._rtBottomMenu = GameObject.Find("BottomMenu").GetComponent<RectTransform>();

		this._rtQuestItemContainer = this.transform.Find("ScrollLayout/QuestScroll/VerticalLayout").GetComponent<RectTransform>();
		this._rtHardQuestItemContainer = this.transform.Find("ScrollLayout/HardQuestScroll/VerticalLayout").GetComponent<RectTransform>();
		this._rtEventQuestItemContainer = this.transform.Find("ScrollLayout/EventQuestScroll/VerticalLayout").GetComponent<RectTransform>();

		_rtScrollLayout = transform.Find("ScrollLayout").GetComponent<RectTransform>();

		_btnMission = transform.Find("Title/ButtonMission").GetComponent<Button>();
	    _textBtn = transform.Find("Title/ButtonMission/Text").GetComponent<Text>();
		_textTitle = transform.Find("Title/TextSubTitle").GetComponent<Text>();

        // While the tutorial runs, the normal quest list cannot be scrolled, so the rows stay
        // where the tutorial expects them.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            transform.Find("ScrollLayout/QuestScroll").GetComponent<ScrollRect>().vertical = false;
            transform.Find("ScrollLayout/QuestScroll/Scrollbar").GetComponent<Scrollbar>().interactable = false;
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

	#region public virtual function

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		base.PageIn(duration, delay);

		// From() makes the layout start one reference width to the right and slide back to where
		// it is now. With a width of 1080 it starts at x 1080. The unlock animation begins only
		// after this slide ends.
		_rtScrollLayout.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(UnlockAnimationStart);
	}
	
	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		base.PageOut(duration, delay);

		// Leaving the page slides right, while PageOutForSubPage slides left so that a sub page
		// can take the screen. PageInForSubPage returns the layout to x 0.
		_rtScrollLayout.DOLocalMoveX(this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}
	
	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		base.PageInForSubPage(duration, delay);
		
		_rtScrollLayout.DOLocalMoveX(0, duration).SetDelay(delay);
	}
	
	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		base.PageOutForSubPage(duration, delay);

		_rtScrollLayout.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

    #endregion

    public void InitAsQuest()
	{
		_isEvent = false;
		// The list must be loaded before InitQuestList, which reads _listQuestData.
		_listQuestData = Singleton<GameData>.Instance.userData.GetAllQuestData();
        InitQuestList();

	    _textBtn.text = K_Localization.Get("lbHardModeBtn");
	    _textTitle.text = K_Localization.Get("lbRace");
		
		// The event and hard views are parked up and right by one reference resolution, so only
		// the normal view is visible.
		_rtEventQuestItemContainer.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2(this._canvasScaler.referenceResolution.x, this._canvasScaler.referenceResolution.y);
        _rtHardQuestItemContainer.parent.gameObject.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(this._canvasScaler.referenceResolution.x, this._canvasScaler.referenceResolution.y);

        _isHardMode = false;
	}

    private void InitQuestList()
    {
        // The saved index of the last stage shown as unlocked. It defaults to 0.
        int questUnlockIndex = PlayerPrefs.GetInt("LAST_QUEST", 0);

        GameObject questListItemPrefab = Resources.Load<GameObject>("Prefab/Home/Quest/QuestListItem");
        RectTransform rtScrollToTarget = null;
        // The loop runs from the last quest to the first, so the highest stage is the top row and
        // stage numbers are i + 1. With 5 quests and a saved index of 2, stage 5 (i 4) becomes the
        // greyed unlock row. Stage 4 (i 3) becomes the scroll target, and later rows change
        // neither. With a saved index of 4, no row is marked and stage 5 is the scroll target.
        for (int i = _listQuestData.Count - 1; i >= 0; i--)
        {
            QuestData info = _listQuestData[i];
            HardQuestData hardQuestInfo = Singleton<GameData>.Instance.userData.GetHardQuestDataByQuestId(info.questID);
            GameObject instance = (GameObject)Instantiate(questListItemPrefab);
            instance.name = "QuestMission_" + info.questID;
            RectTransform rt = instance.GetComponent<RectTransform>();
            rt.SetParent(this._rtQuestItemContainer, false);
            QuestListItem questListItem = instance.GetComponent<QuestListItem>();
            questListItem.stageNumber = i + 1;
            questListItem.UpdateContent(info, hardQuestInfo, false);
            questListItem.clickCallback = this.OnQuestListItemClick;

            if (i > questUnlockIndex && rtUnlockQuestListItem == null)
            {
                rtUnlockQuestListItem = rt;
                rtUnlockQuestListItem.GetComponent<Image>().color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
            }

            else if (rtScrollToTarget == null)
            {
                rtScrollToTarget = rt;
            }

            // A hard row is made only when hard data exists with a nonzero questID. It reuses the
            // stage number and the click handler but is not renamed.
            if (hardQuestInfo == null || hardQuestInfo.questID == 0) continue;
            
            GameObject instance2 = (GameObject)Instantiate(questListItemPrefab);
            instance2.transform.SetParent(this._rtHardQuestItemContainer, false);
            QuestListItem questListItem2 = instance2.GetComponent<QuestListItem>();
            questListItem2.stageNumber = i + 1;
            questListItem2.UpdateContent(info, hardQuestInfo, true);
            questListItem2.clickCallback = this.OnQuestListItemClick;
        }

        if (rtScrollToTarget != null)
        {
            Util.ScrollTo(_rtQuestItemContainer, rtScrollToTarget, 2);
        }
    }

    /// <summary>
    /// This runs when the PageIn slide ends and is skipped in event mode. Saving the last index as
    /// LAST_QUEST stops the same row from being marked next time. Invoke calls methods by name as a
    /// string, so renaming PlayUnlockSound or DestoryUnlock breaks these calls without an error.
    /// </summary>
    private void UnlockAnimationStart()
    {
        if (rtUnlockQuestListItem != null && !_isEvent)
        {
            GameObject unlockAni = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/UnlockAni"));
            unlockAni.GetComponent<RectTransform>().SetParent(rtUnlockQuestListItem, false);

            PlayerPrefs.SetInt("LAST_QUEST", _listQuestData.Count - 1);
            PlayerPrefs.Save();

            Invoke("PlayUnlockSound", 0.5f);
            Invoke("DestoryUnlock", 1f);
        }
    }

    private void PlayUnlockSound()
    {
        Singleton<SoundManager>.Instance.PlaySoundEffect("unlock");
        // Half a second in, the sound plays and the row's grey tint is set back to white.
        rtUnlockQuestListItem.GetComponent<Image>().color = new Color(1f, 1f, 1f);
    }

    private void DestoryUnlock()
    {
        // Unity names an instantiated copy after its prefab plus "(Clone)", which is how the
        // animation object is found.
        GameObject unlockAni = rtUnlockQuestListItem.Find("UnlockAni(Clone)").gameObject;
        if (unlockAni != null)
        {
            Destroy(unlockAni);
            rtUnlockQuestListItem = null;
        }
    }
	
	public void InitAsEvent()
	{
		_isEvent = true;
		
		this._listEventQuestData = Singleton<GameData>.Instance.userData.GetAllEventQuestData();
		this.InitEventQuestList();
		
		// The mode toggle button is hidden in event mode. The normal and hard views are parked
		// off-screen.
		_textBtn.transform.parent.gameObject.SetActive(false);
		_textTitle.text = K_Localization.Get("lbSpEventName");

		_rtQuestItemContainer.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2(this._canvasScaler.referenceResolution.x, this._canvasScaler.referenceResolution.y);
        _rtHardQuestItemContainer.parent.gameObject.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(this._canvasScaler.referenceResolution.x, this._canvasScaler.referenceResolution.y);
	}
	
	private void InitEventQuestList()
	{
		foreach (EventQuestData eventData in this._listEventQuestData)
		{
			GameObject instance = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Home/Quest/EventQuestListItem"));
			instance.name = "EventQuest_" + eventData.questID;
			RectTransform rt = instance.GetComponent<RectTransform>();
			rt.SetParent(this._rtEventQuestItemContainer, false);
			EventQuestListItem questListItem = instance.GetComponent<EventQuestListItem>();
			questListItem.eventQuestData = eventData;
			questListItem.clickCallback = this.OnEventQuestListItemClick;
		}
	}

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        this.PageInForSubPage();
    }

    /// <summary>
    /// During the tutorial, every button is ignored, including the base class handling.
    /// </summary>
    public override void OnBtnClicked(Button button)
	{
		if (Singleton<TutorialManager>.Instance.isTutorial())
		{
			return;
		}
		
		base.OnBtnClicked(button);
		
		if (button.name == "ButtonMission")
		{
            // The toggle stays disabled until a slide tween ends and calls EnableButton, so
            // toggles cannot overlap.
            _btnMission.interactable = false;

		    _isHardMode = !_isHardMode;

		    if (_isHardMode)
		    {
		        _textBtn.text = K_Localization.Get("lbNormalModeBtn");
		        _textTitle.text = K_Localization.Get("lbRace");
		    }
		    else
		    {
		        _textBtn.text = K_Localization.Get("lbHardModeBtn");
                _textTitle.text = K_Localization.Get("lbRace");
		    }

            ChangeMission();
		}
	}

    /// <summary>
    /// Keeps the row whose story page is open, so StoryChangeToMissionPage can then open that row's
    /// mission.
    /// </summary>
    private QuestListItem questListItemCache;
	private void OnQuestListItemClick(QuestListItem questListItem)
	{
		if (Singleton<TutorialManager>.Instance.isTutorial())
		{
			Singleton<TutorialManager>.Instance.TutorialNext();
		}
		
		this.BtnClickEvent(this, questListItem.GetComponent<Button>().name);
		this.PageOutForSubPage();
		
		// A stage above LAST_STORY_QUEST (default 1) shows its story first. With the saved value
		// at 3, clicking stage 4 opens StoryPage with index 4 and slides the title and menu out.
		// Clicking stage 2 opens MissionPage.
		if (questListItem.stageNumber > PlayerPrefs.GetInt("LAST_STORY_QUEST", 1))
		{
			StoryPage storyPage = (StoryPage)this.AddSubPage("Prefab/Home/Quest/StoryPage");
			storyPage.storyIndex = questListItem.stageNumber;
			
			questListItemCache = questListItem;
			TitleAndMenuOut();
		}
		else
		{
			MissionPage missionPage = (MissionPage)this.AddSubPage("Prefab/Home/Quest/MissionPage");
            // The mission page receives the current mode, so the same row opens its hard mission
            // while the hard view is showing.
            missionPage.UpdateContent(questListItem.questData, questListItem.hardQuestData, _isHardMode);
            Debug.Log("#####OnQuestListItemClick UpdateContent: " + _isHardMode);
        }
	}
	
	private EventQuestListItem _tempEventQuestItem;
	/// <summary>
	/// Event rows report which of their buttons was pressed. ButtonEnter opens the mission with no
	/// hard data, LockAnimation opens the unlock popup, and any other name is ignored.
	/// </summary>
	private void OnEventQuestListItemClick(EventQuestListItem eventQuestListItem, Button btn)
	{
		if (btn.name == "ButtonEnter")
		{
			this.PageOutForSubPage();
			
			MissionPage missionPage = (MissionPage)this.AddSubPage("Prefab/Home/Quest/MissionPage");
			missionPage.UpdateContent(eventQuestListItem.eventQuestData, null, false);
		}
		else if (btn.name == "LockAnimation")
		{
			Singleton<PopupManager>.Instance.ShowPopupEventUnlockKeyMenu(eventQuestListItem, 
					null, 
					this.OnPopupUnlockEventCallback);
		}
    }
    
	private void OnPopupUnlockEventCallback(Popup popup, Button btn)
	{
		string type = string.Empty;
		// Each popup button maps to an unlock type. Any other button returns before a request is
		// made.
		switch(btn.name)
		{
			case "ButtonFree":
				type = "free";
				break;
			
			case "Button1Key":
				type = "key1";
				break;
				
			case "Button3Key":
				type = "key3";
				break;
				
			case "Button5Key":
				type = "key5";
				break;
			
			default:
				return;
		}
		
		// The row is kept in a field so the completion handler can animate it. A second request
		// made before the first completes replaces it.
		this._tempEventQuestItem = ((PopupUnlockEventMission)popup).eventQuestItem;
		
		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("quest_id", this._tempEventQuestItem.eventQuestData.questID.ToString());
		postData.Add("type", type);
		
		Singleton<Request>.Instance.CallAPI(Request.API_EVENT_MISSION_UNLOCK, 
			postData, 
			this.OnUnlockEventMissionRequestComplete,
			true);
	}
	
	private void OnUnlockEventMissionRequestComplete(JSONNode jsonNode)
	{
		// A null response is ignored. An error_code of 0 plays the unlock animation, and any other
		// code shows the server's error_description.
		if (jsonNode != null)
		{
			if (jsonNode["error_code"].AsInt == 0)
			{
				this._tempEventQuestItem.PlayUnlockAni();
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowConfirm(jsonNode["error_description"].Value, string.Empty);
			}
		}
	}
	
    /// <summary>
    /// Outside event mode, the incoming list is made active, reset to x 0 and slid in from the
    /// right, while the outgoing list slides left. The event view's tween is the one whose
    /// completion calls EnableButton.
    /// </summary>
    private void ChangeMission()
    {
		if (_isEvent)
		{
			if (_isHardMode)
			{
			    _rtQuestItemContainer.parent.gameObject.SetActive(false);
				
				this._rtHardQuestItemContainer.parent.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, 0.5f)
					.OnComplete(this.EnableButton);
			}
			else
			{
                _rtHardQuestItemContainer.parent.gameObject.SetActive(false);
				
                this._rtQuestItemContainer.parent.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, 0.5f)
                    .OnComplete(this.EnableButton);
            }
			
            this._rtEventQuestItemContainer.parent.gameObject.SetActive(true);
            this._rtEventQuestItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			
            this._rtEventQuestItemContainer.parent
                    .DOLocalMoveX(this._canvasScaler.referenceResolution.x, 0.5f)
                    .From();
		}
		else
		{
			this._rtEventQuestItemContainer.parent
				.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, 0.5f)
				.OnComplete(this.EnableButton);
			
			if (_isHardMode)
			{
				this._rtHardQuestItemContainer.parent.gameObject.SetActive(true);
				this._rtHardQuestItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				
				this._rtHardQuestItemContainer.parent
					.DOLocalMoveX(this._canvasScaler.referenceResolution.x, 0.5f)
					.From();
				
				this._rtQuestItemContainer.parent
					.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, 0.5f);
			}
			else
			{
				this._rtQuestItemContainer.parent.gameObject.SetActive(true);
				this._rtQuestItemContainer.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	
	            this._rtQuestItemContainer.parent
	                    .DOLocalMoveX(this._canvasScaler.referenceResolution.x, 0.5f)
	                    .From();
	
	            this._rtHardQuestItemContainer.parent
	                    .DOLocalMoveX(-this._canvasScaler.referenceResolution.x, 0.5f);
			}
		}
    }

    private void EnableButton()
    {
		// Once a slide ends, the views that are not shown are deactivated and the toggle is
		// enabled again.
		if (_isEvent)
		{
			_rtQuestItemContainer.parent.gameObject.SetActive(false);
			_rtHardQuestItemContainer.parent.gameObject.SetActive(false);
		}
		else
		{
			if (_isHardMode)
			{
				_rtQuestItemContainer.parent.gameObject.SetActive(false);
			}
			else
			{
				_rtHardQuestItemContainer.parent.gameObject.SetActive(false);
			}
			
			_rtEventQuestItemContainer.parent.gameObject.SetActive(false);
		}
		
		_btnMission.interactable = true;
    }

    public void StoryChangeToMissionPage()
    {
        // Without a cached row this does nothing. Otherwise it saves the row's stage as the last
        // story seen, slides the title and menu back, and opens the mission in normal mode.
        if (questListItemCache != null)
        {
            PlayerPrefs.SetInt("LAST_STORY_QUEST", questListItemCache.stageNumber);
            PlayerPrefs.Save();

            TitleAndMenuIn();

            MissionPage missionPage = (MissionPage)this.AddSubPage("Prefab/Home/Quest/MissionPage");
            missionPage.UpdateContent(questListItemCache.questData, questListItemCache.hardQuestData, false);
            questListItemCache = null;
        }
    }

    private void TitleAndMenuIn()
    {
        // The title and menu go back to fixed positions of plus and minus 480. TitleAndMenuOut
        // moves them to plus and minus the reference height.
        _rtMainTitle.DOLocalMoveY(480, 0.5f).SetDelay(0f);
        _rtBottomMenu.DOLocalMoveY(-480, 0.5f).SetDelay(0f);
    }

    private void TitleAndMenuOut()
    {
        _rtMainTitle.DOLocalMoveY(this._canvasScaler.referenceResolution.y, 0.5f).SetDelay(0f);
        _rtBottomMenu.DOLocalMoveY(-this._canvasScaler.referenceResolution.y, 0.5f).SetDelay(0f);
    }
}
