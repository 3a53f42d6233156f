/*
 * Lets the player arrange a five-player field lineup and three substitutes before a mission, with
 * a friend's team leader shown next to them, and then asks the server to start that mission. Awake
 * finds the UI children and wires every drag icon's swap and drag callbacks to this page. Start
 * builds a working TeamData from the selected team, fills the icons and sets the ready button.
 * While an icon is dragged, the field UI previews the change; after a swap or drop, the team info
 * and ready state are refreshed. The ready button sends one of three start requests by mission
 * type, and on success the reply fills GameData's match data and PreMatchScene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class PrematchEditTeamPage : SubPage
{
	private RectTransform _rtPanelContent;
	private RectTransform _rtFootballField;
	private RectTransform _rtSubsutition;

	private Button _btnReady;

	private EditTeamFootballFieldUI _editTeamFootballFieldUI;

	/// <summary>
	/// Field slot icons in order; index 0 is the goalkeeper slot and lines up with index 0 of
	/// listInFieldFootballer in UpdateContent.
	/// </summary>
	private List<IconInfield> _listInFieldIcons = new List<IconInfield>();
	/// <summary>
	/// Substitute slot icons, filled in the same order as listSubFootballer.
	/// </summary>
	private List<IconSwapable> _listSubsituteIcons = new List<IconSwapable>();
	/// <summary>
	/// Shows the friend's team leader and uses the same swap and drag handlers as the field and
	/// substitute icons.
	/// </summary>
	private IconSwapable _iconSwapableFriend;

	/// <summary>
	/// Set by the caller; a non-null value with a nonzero missionID selects the regular or event
	/// start request in OnBtnClicked.
	/// </summary>
	public QuestMissionData questMissionData;
	/// <summary>
	/// When set, its condition decides whether the ready button is enabled, and it enables the
	/// condition button.
	/// </summary>
	public HardQuestMissionData hardQuestMissionData;
	/// <summary>
	/// Created in Start, given to every icon, and sent as the team parameters of the start request.
	/// </summary>
	private TeamData _teamData;

	/// <summary>
	/// Set by the caller; its leader fills the friend icon and its user and leader instance IDs go
	/// into the start request.
	/// </summary>
	public FriendData friendData;

	private EventPointerListener _plShowPlayStyle;

	private FootballerPlayStyleDisplay _footballerPlayStyleDisplay;

	private Button _btnOpenCondition;

	protected override void Awake ()
	{
		base.Awake ();
		_rtPanelContent = transform.Find ("PanelContent").GetComponent<RectTransform>();
		_rtFootballField = ((RectTransform)_rtPanelContent.Find("EditTeamFootballFieldUI")).GetComponent<RectTransform>();
		_rtSubsutition = ((RectTransform)_rtPanelContent.Find("Subsitute")).GetComponent<RectTransform>();
		_iconSwapableFriend = ((RectTransform)_rtPanelContent.Find("IconBaseFriend")).GetComponent<IconSwapable>();
		_iconSwapableFriend.SwapCallback = OnIconSwap;
		_iconSwapableFriend.beginDragCallback = OnIconBeginDrag;
		_iconSwapableFriend.onDragingCallback = OnIconDrag;
		_iconSwapableFriend.endDragCallback = OnIconEndDrag;

		_btnReady = ((RectTransform)_rtPanelContent.Find("ButtonReady")).GetComponent<Button>();

		_plShowPlayStyle = _rtPanelContent.Find("BtnShowPlayStyle").GetComponent<EventPointerListener>();
		_plShowPlayStyle.onPointerEnter += OnShowPlayingStyle;
		_plShowPlayStyle.onPointerExit += OnHidePlayingStyle;

		_btnOpenCondition = _rtPanelContent.Find("BtnCondition").GetComponent<Button> ();

		// Children IconInfield1 to IconInfield5; the first is flagged as the goalkeeper icon, and
		// Start also makes it the only field icon that can't be dragged.
		for (int i = 1; i <= 5; i++)
		{
			IconInfield iconInfield = _rtFootballField.Find("IconInfield" + i).GetComponent<IconInfield>();
			if (i == 1)
			{
				iconInfield.isGKIcon = true;
			}
			iconInfield.SwapCallback = OnIconSwap;
			iconInfield.beginDragCallback = OnIconBeginDrag;
			iconInfield.endDragCallback = OnIconEndDrag;
			iconInfield.onDragingCallback = OnIconDrag;
			_listInFieldIcons.Add(iconInfield);
		}
		// Substitute icons IconBase1 to IconBase3 under ImageSubsitute.
		for (int i = 1; i <= 3; i++)
		{
			IconSwapable iconSwapable = _rtSubsutition.Find("ImageSubsitute/IconBase" + i).GetComponent<IconSwapable>();
			iconSwapable.teamData = _teamData;
			iconSwapable.SwapCallback = OnIconSwap;
			iconSwapable.beginDragCallback = OnIconBeginDrag;
			iconSwapable.onDragingCallback = OnIconDrag;
			iconSwapable.endDragCallback = OnIconEndDrag;
			_listSubsituteIcons.Add(iconSwapable);
		}

		if ( K_Localization.language == "Vietnam" )
		{
			_rtSubsutition.Find("Text").GetComponent<LayoutElement>().preferredWidth = 120.0f;
		}
		else
		{
			_rtSubsutition.Find("Text").GetComponent<LayoutElement>().preferredWidth = 70.0f;
		}


		_editTeamFootballFieldUI = _rtFootballField.GetComponent<EditTeamFootballFieldUI>();
		_footballerPlayStyleDisplay = _editTeamFootballFieldUI.transform.Find("FootballerPlayStyleDisplay").GetComponent<FootballerPlayStyleDisplay> ();

		// Disable back button during tutorial
		if (Singleton<TutorialManager>.Instance.isTutorial()) {
			transform.Find("Title/ButtonBack").GetComponent<Button>().interactable = false;
		}
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();
		// Position levels and the play-style panel start hidden; they are shown on drag and on
		// hover.
		_editTeamFootballFieldUI.HidePositionLevel();
		_footballerPlayStyleDisplay.Hide ();
		// Must exist before UpdateContent and UpdateTeamInfo run, since both read it.
		_teamData = new TeamData( Singleton<GameData>.Instance.userData.GetSelectedTeamData().GetJSONNode() );
		UpdateContent();
		UpdateTeamInfo();
		// Slot 0 stays fixed, and cost validation is off for every icon on this page.
		for (int i = 0; i < 5; i++)
		{
			IconInfield iconInfield = _listInFieldIcons[i];			
			iconInfield.isDraggable = (i != 0);
			iconInfield.teamData = _teamData;
			iconInfield.validateCost = false;
    	}
		foreach (IconSwapable iconSwapable in _listSubsituteIcons)
		{			
			iconSwapable.isDraggable = true;
			iconSwapable.teamData = _teamData;
			iconSwapable.validateCost = false;
		}
		_iconSwapableFriend.teamData = _teamData;
		_iconSwapableFriend.validateCost = false;
		UpdateButtonReady();

		// The condition button is only shown for hard missions.
		if(hardQuestMissionData != null) {
			_btnOpenCondition.interactable = true;
		} else {
			_btnOpenCondition.gameObject.SetActive (false);
		}

		_footballerPlayStyleDisplay.UpdateData ();
	}

	protected override void Update ()
	{
		base.Update();
	}

	/// <summary>
	/// Title and content tween from one reference width to the right back to their current place,
	/// because of From(). MainTitle is pushed the same distance to the left. OnPageInAniFinish
	/// fires when the content arrives.
	/// </summary>
	public override void PageIn(float duration = 0.5f, float delay = 0.0f)
	{
		MainScene mainScene = Object.FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).From().SetDelay(delay);
		_rtPanelContent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).From().SetDelay(delay).OnComplete(OnPageInAniFinish);

		GameObject mainTitleObj = GameObject.Find("MainTitle");
		if (mainTitleObj != null)
		{
			mainTitleObj.transform.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration, false);
		}
	}

	/// <summary>
	/// Slides title and content out to the right and returns MainTitle to x 0; OnPageOutAniFinish
	/// is tied to the title tween.
	/// </summary>
	public override void PageOut(float duration = 0.5f, float delay = 0.0f)
	{
		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).SetDelay(delay).OnComplete(OnPageOutAniFinish);
		_rtPanelContent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).SetDelay(delay);
		GameObject mainTitleObj = GameObject.Find("MainTitle");
		if (mainTitleObj != null)
		{
			RectTransform rectTransform = mainTitleObj.GetComponent<RectTransform>();
			rectTransform.DOLocalMoveX(0, duration, false);
		}
	}		

	public override void OnBtnClicked(Button button) {

		// During the tutorial, any button whose name contains "Back" is dropped before the base
		// handler runs.
		if (Singleton<TutorialManager>.Instance.isTutorial () && button.name.Contains ("Back")) {
			return;
		}
		base.OnBtnClicked (button);
		switch (button.name) {
		case "BtnCondition":
			// The condition text is built from the hard mission against the current team and is
			// left-aligned in the popup's TextMessage.
			GameObject popup = Singleton<PopupManager>.Instance.ShowConfirm (K_Localization.Get("lbCondition"), hardQuestMissionData.GetConditionDesc (_teamData), null, null, null);
			Text txtContext = popup.transform.Find("AnimationContent").Find("TextMessage").GetComponent<Text>();
			txtContext.alignment = TextAnchor.MiddleLeft;
			break;
		
		case "ButtonReady":
			// A null questMissionData or a missionID of 0 is treated as a hard mission, identified
			// by hardQuestMissionData's instance ID. Each branch clears needSave on the stored
			// selected team before sending.
			if (questMissionData == null || questMissionData.missionID == 0) {
				Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
				Dictionary<string, string> dict = _teamData.GetDictParams();
				dict.Add("friend_id", friendData.userID.ToString ());
				dict.Add("friend_footballer_instance_id", friendData.teamLeaderData.instanceID.ToString ());
				dict.Add("mission_instance_id", hardQuestMissionData.instanceID.ToString ());

				Singleton<Request>.Instance.CallAPI(Request.API_HARD_MISSION_START, dict, OnMissionStartRequestComplete );
			} else {
				// These are exact type checks, so a QuestMissionData subclass other than
				// EventQuestMissionData matches neither branch and sends no request.
				if (questMissionData.GetType() == typeof(QuestMissionData)) {
					Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
					Dictionary<string, string> dict = _teamData.GetDictParams();
					dict.Add("friend_id", friendData.userID.ToString ());
					dict.Add("friend_footballer_instance_id", friendData.teamLeaderData.instanceID.ToString ());
					dict.Add("mission_instance_id", questMissionData.instanceID.ToString ());

					Singleton<Request>.Instance.CallAPI(Request.API_MISSION_START, dict, OnMissionStartRequestComplete );
				} else if (questMissionData.GetType() == typeof(EventQuestMissionData)) {
					EventQuestMissionData data = (EventQuestMissionData)questMissionData;
					Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
					Dictionary<string, string> dict = _teamData.GetDictParams();
					dict.Add("friend_id", friendData.userID.ToString ());
					dict.Add("friend_footballer_instance_id", friendData.teamLeaderData.instanceID.ToString ());
					// Event missions are identified by quest and mission IDs instead of an
					// instance ID, and the reply goes to the event handler.
					dict.Add("quest_id", data.questId.ToString ());
					dict.Add("mission_id", data.missionID.ToString ());

					Singleton<Request>.Instance.CallAPI(Request.API_EVENT_MISSION_START, dict, OnEventMissionStartRequestComplete );
				}
			}

			break;			
		}		
	}

	/// <summary>
	/// A null reply returns silently, and an error_code of 0 means success. The cost is logged as a
	/// negative amount taken from questMissionData if set, else from the hard mission; for example,
	/// a requiredTP of 10 logs -10.
	/// </summary>
	private void OnMissionStartRequestComplete(SimpleJSON.JSONNode jsonNode) {
		if (jsonNode == null) {
			return;
		}

		if (jsonNode["error_code"].AsInt == 0) {
			int requiredTP = 0;
			if (questMissionData != null) {
				requiredTP = -questMissionData.requiredTP;
			} else {
				requiredTP = -hardQuestMissionData.requiredTP;
			}
			AnalyticsData_Resource.ResourceUpdate("MissionCost", AnalyticsData_ItemTypes.QuestMission, AnalyticsData_ResourceType.Stamina, requiredTP);

			// The mission, team and friend footballer from the reply are stored on GameData before
			// PreMatchScene loads.
			Singleton<GameData>.Instance.matchMissionData = new MissionData(jsonNode["data"]["mission"], MissionData.Type.kMisson);
			Singleton<GameData>.Instance.matchTeamData = new TeamData(jsonNode["data"]["mission_team_data"]["team"]);
			Singleton<GameData>.Instance.matchFriendFootballerData = new FootballerData(jsonNode["data"]["mission_team_data"]["friend_footballer"]);
			Singleton<LoadLevelManager>.Instance.LoadLevel("PreMatchScene");
		} else {
			// On failure, the server's error_description is shown and the page stays open.
			Singleton<PopupManager>.Instance.ShowConfirm(jsonNode["error_description"].Value, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// Same flow as OnMissionStartRequestComplete, but it logs EventMission, builds the mission as
	/// kEventMission, and always takes the cost from questMissionData.
	/// </summary>
	private void OnEventMissionStartRequestComplete(SimpleJSON.JSONNode jsonNode) {
		if (jsonNode == null) {
			return;
		}

		if (jsonNode["error_code"].AsInt == 0) {
			AnalyticsData_Resource.ResourceUpdate("MissionCost", AnalyticsData_ItemTypes.EventMission, AnalyticsData_ResourceType.Stamina, -questMissionData.requiredTP);

			Singleton<GameData>.Instance.matchMissionData = new MissionData(jsonNode["data"]["mission"], MissionData.Type.kEventMission);
			Singleton<GameData>.Instance.matchTeamData = new TeamData(jsonNode["data"]["mission_team_data"]["team"]);
			Singleton<GameData>.Instance.matchFriendFootballerData = new FootballerData(jsonNode["data"]["mission_team_data"]["friend_footballer"]);

			Singleton<LoadLevelManager>.Instance.LoadLevel("PreMatchScene");
		} else {
			Singleton<PopupManager>.Instance.ShowConfirm(jsonNode["error_description"].Value, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// Any completed swap refreshes the team display and rechecks the hard mission condition.
	/// </summary>
	private void OnIconSwap(IconSwapable from, IconSwapable to)
	{
		UpdateTeamInfo();
		UpdateButtonReady();
	}

	private void OnIconBeginDrag(IconBase iconBase)
	{
		// Assumes every dragged icon holds a FootballerData.
		_editTeamFootballFieldUI.ShowPositionLevel((FootballerData)iconBase.iconData);
	}

	/// <summary>
	/// Picks the field icon and the icon being exchanged with it, and passes both to the preview.
	/// For a field icon dragged over a substitute, the first is the dragged icon and the second is
	/// the target. For a substitute dragged over a field icon, the target is the field icon and the
	/// dragged one is the swap. For a field icon over nothing or itself, only the field icon is
	/// passed. In every other case, both are null.
	/// </summary>
	private void OnIconDrag(IconBase iconBase, PointerEventData pointer)
	{
		IconInfield iconInfield = null;
		IconSwapable iconSwapable = null;
		if (iconBase.GetType() == typeof(IconInfield) || iconBase.GetType().IsSubclassOf(typeof(IconInfield)))
		{
			iconInfield = (IconInfield) iconBase;
		}
		if (pointer.pointerCurrentRaycast.gameObject != null)
		{
			if (iconBase.gameObject != pointer.pointerCurrentRaycast.gameObject)
			{
				if (pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>() != null)
				{
					IconSwapable targetIconSwapable = pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>();
					if (iconInfield == null)
					{
						if (targetIconSwapable.GetType() == typeof(IconInfield) || targetIconSwapable.GetType().IsSubclassOf(typeof(IconInfield)))
						{
							iconInfield = (IconInfield) targetIconSwapable;
							if (targetIconSwapable.GetType() == typeof(IconSwapable) || targetIconSwapable.GetType().IsSubclassOf(typeof(IconSwapable)))
							{
								iconSwapable = (IconSwapable) iconBase;
							}
						}
					}
					else
					{
						iconSwapable = targetIconSwapable;
					}
				}
			}
		}

		_editTeamFootballFieldUI.EstimateTeamDataChange(iconInfield, iconSwapable);
	}

	/// <summary>
	/// When the drag ends, the preview levels are hidden and the team state is refreshed whether or
	/// not a swap happened.
	/// </summary>
	private void OnIconEndDrag(IconBase iconBase)
	{
		_editTeamFootballFieldUI.HidePositionLevel();
		UpdateTeamInfo();
		UpdateButtonReady();
	}

	/// <summary>
	/// Reads the first five field entries and three substitute entries, so the lists must hold at
	/// least that many. Each field footballer's coefficient is computed from its position, with the
	/// goalkeeper flag set for index 0. Only non-goalkeeper icons move to the stored position; the
	/// goalkeeper keeps its layout place.
	/// </summary>
	private void UpdateContent()
	{
		List<TeamFootballerData> listInFieldFootballer = _teamData.listInFieldFootballer;
		for (int i = 0; i < 5; i++)
		{
			TeamFootballerData teamFootballerData = listInFieldFootballer[i];
			teamFootballerData.footballerData.coefficientValue = teamFootballerData.footballerData.GetCoefficientValue(teamFootballerData.position, (i == 0));
			IconInfield iconInfield = _listInFieldIcons[i];
			iconInfield.iconData = teamFootballerData.footballerData;
			if (i > 0)
			{                
				iconInfield.transform.localPosition = new Vector3(teamFootballerData.position.x, teamFootballerData.position.y, 0);
			}
			iconInfield.UpdateCoefficientEffect();
		}
		List<TeamFootballerData> listSubFootballer = _teamData.listSubFootballer;
		for (int i = 0; i < 3; i++)
		{
			TeamFootballerData teamFootballerData = listSubFootballer[i];
			IconBase iconBase = _listSubsituteIcons[i];
			iconBase.iconData = teamFootballerData.footballerData;
		}

		_iconSwapableFriend.iconData = friendData.teamLeaderData;
	}    

	/// <summary>
	/// With a hard mission, ready is enabled only while the team meets its condition; otherwise it
	/// is always enabled.
	/// </summary>
	private void UpdateButtonReady()
	{
		if (hardQuestMissionData != null) {
			_btnReady.interactable = hardQuestMissionData.IsMeetCondition(_teamData);	
		} else {
			_btnReady.interactable = true;
		}    
	}

	private void UpdateTeamInfo()
	{
		_editTeamFootballFieldUI.UpdateTeamDataContent(_teamData);
		_footballerPlayStyleDisplay.UpdateData ();
		// Moving the panel to the last sibling draws it above the field icons, since later UI
		// siblings render on top.
		_footballerPlayStyleDisplay.transform.SetAsLastSibling ();
	}

	/// <summary>
	/// Pointer enter and exit on BtnShowPlayStyle show and hide the play-style panel.
	/// </summary>
	private void OnShowPlayingStyle(GameObject gObj, PointerEventData pointer) {
		_footballerPlayStyleDisplay.ShowAndPlayAni ();
	}

	private void OnHidePlayingStyle(GameObject gObj, PointerEventData pointer) {
		_footballerPlayStyleDisplay.Hide ();
	}
}
