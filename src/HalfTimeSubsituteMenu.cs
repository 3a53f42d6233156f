/*
 * Runs a substitution panel that shows the player's five on-field footballers, three substitutes
 * and the opposing five, and lets the player drag icons to swap them. Awake finds child objects by
 * hierarchy path and hooks the drag and swap callbacks onto the player's icons. ShowSubsituteMenu
 * fills the icons from MatchInfo and GameData through UpdateIcons, which then calls UpdatePage and
 * UpdateInfo to lay out the current page. Each drag end or swap re-runs UpdateInfo and
 * UpdateButtonReady, so in hard quest missions the ready button follows whether the lineup meets
 * the mission condition. The condition popup opens and closes with tweens, and _disableBtn blocks
 * the button handlers until the tween's completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class HalfTimeSubsituteMenu : MonoBehaviour {
	/// <summary>
	/// Which team the panel shows. OnChangeInfoBtnClicked toggles it, and UpdatePage, UpdateInfo
	/// and Update branch on it.
	/// </summary>
	public enum Page{
		kMyTeam,
		kOppoTeam
	}

	/// <summary>
	/// When true, the my-team page is read-only: the left panel is hidden, the back button is shown
	/// and no field icon can be dragged. Awake sets it to false and every ShowSubsituteMenu call
	/// overwrites it.
	/// </summary>
	public bool showAsInfo = false;

	public Sprite spriteMyTeamBG;
	public Sprite spriteOppoTeamBG;

	private Action _onHideCallback;
	private Page _currPage = Page.kMyTeam;

	private Text _textTitle;

	private Image _imageBG;
	private RectTransform _rtLeftPanel;
	private Image _imageSubBG;
	private Button _buttonChangeInfo;
	private Button _buttonHalfTimeReady;
	private TextColorSwitcher _btnHalfTimeReadyTextColor;
	private Button _buttonBack;
	private MatchInfo _matchInfo;

	/// <summary>
	/// Filled in Awake in child order, with slot 0 as goalkeeper. Other methods index these lists
	/// with fixed counts of 5, 5 and 3, so the hierarchy must hold exactly those children.
	/// </summary>
	public List<IconMatchInfield> listIconInFieldOppo = new List<IconMatchInfield>();
	public List<IconMatchInfield> listIconInField = new List<IconMatchInfield>();
	public List<IconMatchSubsitute> listIconMatchSubsitute = new List<IconMatchSubsitute>();

	private EditTeamFootballFieldUI _editTeamFootballFieldUI;
	private EditTeamFootballFieldUI _editTeamFootballFieldUIOppo;
	private EventPointerListener _plShowPlayStyle;
	private FootballerPlayStyleDisplay _footballerPlayStyleDisplay;

	/// <summary>
	/// Whether the condition popup should end up open. OnPopConditionComplete reads it to choose
	/// which end state to apply once a tween finishes.
	/// </summary>
	private bool _showCondition = false;
	private Button _buttonOpenCondition;
	private RectTransform _rtBtnOpenConditionEffect;
	private Button _btnCloseCondition;
	private RectTransform _rtConditionContainer;
	private Image _imageConditionDimBg;
	private Text _textConditionDesc;
	/// <summary>
	/// Starts true so Update does not scroll the button effect before UpdateButtonReady has worked
	/// out the real value.
	/// </summary>
	private bool _meetAllCondition = true;

	/// <summary>
	/// Set while a condition popup tween runs. The three button handlers return early while it is
	/// set, and OnPopConditionComplete clears it.
	/// </summary>
	private bool _disableBtn = false;

	/// <summary>
	/// Write-only. A null assignment is ignored, so a callback cannot be cleared this way. It is
	/// only called from AnimationComplete, which means only an animated hide triggers it.
	/// </summary>
	public Action onHideCallback{
		set{
			if(value != null){
				_onHideCallback = value;
			}
		}
	}

	void Awake(){
		// Opponent icons get no callbacks and cannot be dragged; they are display only.
		for(int i = 0; i < 5; i++){
			IconMatchInfield icon = transform.Find("ImageFootballFieldOppo/IconMatchInfield" + i).GetComponent<IconMatchInfield>();
			if (i == 0){
				icon.isGKIcon = true;
			}
			icon.isDraggable = false;

			this.listIconInFieldOppo.Add(icon);
		}

		// Field icons and substitute icons share the same four handlers, so a drag between field
		// and bench goes through OnIconDrag, OnIconSwap and OnIconEndDrag. teamData is bound to
		// the matchTeamData object that exists at Awake time; ResetData rebinds it.
		for(int i = 0; i < 5; i++){
			IconMatchInfield icon = transform.Find("ImageFootballField/IconMatchInfield" + i).GetComponent<IconMatchInfield>();
			if (i == 0){
				icon.isGKIcon = true;
			}
			icon.beginDragCallback = OnIconBeginDrag;
			icon.endDragCallback = OnIconEndDrag;
			icon.SwapCallback = OnIconSwap;
			icon.onDragingCallback = OnIconDrag;
			icon.teamData = GameData.Instance.matchTeamData;

			this.listIconInField.Add(icon);
		}

		for(int i = 0; i < 3; i++){
			IconMatchSubsitute icon = transform.Find("LeftPanel/ImageSubBG/VerticalLayout/MatchSubsituteItem" + i + "/IconMatchSubsitute").GetComponent<IconMatchSubsitute>();
			icon.beginDragCallback = OnIconBeginDrag;
			icon.onDragingCallback = OnIconDrag;
			icon.endDragCallback = OnIconEndDrag;
			icon.SwapCallback = OnIconSwap;
			icon.teamData = GameData.Instance.matchTeamData;

			this.listIconMatchSubsitute.Add(icon);
		}

		this._plShowPlayStyle = transform.Find("BtnShowPlayStyle").GetComponent<EventPointerListener>();
		this._plShowPlayStyle.onPointerEnter += OnShowPlayingStyle;
		this._plShowPlayStyle.onPointerExit += OnHidePlayingStyle;

		// A global name lookup, so an object named MatchInfo must already exist in the scene when
		// Awake runs.
		this._matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();

		this._rtLeftPanel = transform.Find("LeftPanel").GetComponent<RectTransform>();
		this._editTeamFootballFieldUI = transform.Find("ImageFootballField").GetComponent<EditTeamFootballFieldUI>();
		this._editTeamFootballFieldUIOppo = transform.Find("ImageFootballFieldOppo").GetComponent<EditTeamFootballFieldUI>();
		this._footballerPlayStyleDisplay = this._editTeamFootballFieldUI.transform.Find("FootballerPlayStyleDisplay").GetComponent<FootballerPlayStyleDisplay>();

		this._buttonChangeInfo = transform.Find("ButtonChangeInfo").GetComponent<Button>();
		this._buttonHalfTimeReady = transform.Find("LeftPanel/ButtonHalfTimeReady").GetComponent<Button>();
		this._btnHalfTimeReadyTextColor = this._buttonHalfTimeReady.GetComponent<TextColorSwitcher>();
		this._buttonBack = transform.Find("ButtonBack").GetComponent<Button>();
		this._imageBG = transform.Find("ImageBG").GetComponent<Image>();
		this._imageSubBG = transform.Find("LeftPanel/ImageSubBG").GetComponent<Image>();
		this._textTitle = this._imageBG.transform.Find("TextTitle").GetComponent<Text>();


		this._buttonOpenCondition = transform.Find("LeftPanel/BtnCondition").GetComponent<Button>();
		this._rtBtnOpenConditionEffect = this._buttonOpenCondition.transform.Find("MaskEffect/MaskPattern").GetComponent<RectTransform>();
		this._rtConditionContainer = transform.Find("Condition").GetComponent<RectTransform>();
		this._imageConditionDimBg = transform.Find("ConditionDimBg").GetComponent<Image>();
		this._btnCloseCondition = this._rtConditionContainer.Find("BtnCloseCondition").GetComponent<Button>();
		this._textConditionDesc = this._rtConditionContainer.Find("TextDesc").GetComponent<Text>();

		this.showAsInfo = false;
		this._showCondition = false;
	}

	void Start(){
		this._editTeamFootballFieldUI.HidePositionLevel();
		this._footballerPlayStyleDisplay.Hide();

		MissionData missionData = GameData.Instance.matchMissionData;
		// In hard quest missions the open button stays and the popup is collapsed to zero x and y
		// scale, with z kept at 1, so it can later tween up to full size. In other missions all
		// condition UI is hidden.
		if(missionData.isHardQuestMission){
			this._imageConditionDimBg.gameObject.SetActive(false);
			this._rtConditionContainer.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		} else {
			this._buttonOpenCondition.gameObject.SetActive(false);
			this._imageConditionDimBg.gameObject.SetActive(false);
			this._rtConditionContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scrolls the button's mask pattern only while the condition is unmet on an editable my-team
	/// page. It moves 25 units per second and wraps at 21: for example, x = 20.8 with a 0.02 s
	/// delta gives 21.3, which becomes 0.3.
	/// </summary>
	void Update(){
		if(this._currPage == Page.kMyTeam && !this.showAsInfo && !this._meetAllCondition){
			Vector2 pos = this._rtBtnOpenConditionEffect.anchoredPosition;
			pos.x += 25.0f * RealTime.deltaTime;
			if (pos.x > 21.0f){
				pos.x -= 21.0f;
			}
			this._rtBtnOpenConditionEffect.anchoredPosition = pos;
		}
	}

	//show
	public void ShowSubsituteMenu(bool playAni = false, bool isInfo = false){
		// Must be set before UpdateIcons, because UpdatePage reads it to choose the layout.
		this.showAsInfo = isInfo;
		UpdateIcons();

		this.gameObject.SetActive(true);
		if (playAni){
			// Scales up to 1.05 over 0.2 s, then back to 1 over 0.1 s. SetUpdate(true) makes
			// DOTween run the tween independently of Time.timeScale.
			Sequence seq = DOTween.Sequence();
			seq.Append(this.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f)).Append(this.GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f)).SetUpdate(true);
		}
	}

	//hide
	public void HideSubsituteMenu(bool playAni = false){
		this._footballerPlayStyleDisplay.Hide();
		if (playAni){
			// Only this animated path calls the hide callback and resets the scale. The immediate
			// path just deactivates the object.
			this.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.3f).SetUpdate(true).OnComplete(() => {
					AnimationComplete();
				});
		} else{
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The scale is reset to one because the hide tween leaves it at zero, and a later
	/// ShowSubsituteMenu without animation would otherwise show an invisible panel.
	/// </summary>
	private void AnimationComplete(){
		if (this._onHideCallback != null){
			this._onHideCallback();
		}
		this.gameObject.SetActive(false);
		this.GetComponent<RectTransform>().localScale = Vector3.one;
	}

	public void UpdateIcons(){
		// Stamina comes from the live match footballers. Each list must hold at least five entries
		// or indexing throws.
		List<FootballerBase> listFootballerPlayer = this._matchInfo.listFootballerPlayer;
		for (int i = 0; i < 5; i++){
			FootballerBase footballer = listFootballerPlayer[i];
			this.listIconInField[i].iconData = footballer.footballerData;
			this.listIconInField[i].stamina = footballer.stamina;
		}

		List<FootballerBase> listFootballerOppo = this._matchInfo.listFootballerOppo;
		for (int i = 0; i < 5; i++){
			FootballerBase footballer = listFootballerOppo[i];
			this.listIconInFieldOppo[i].iconData = footballer.footballerData;
			this.listIconInFieldOppo[i].stamina = footballer.stamina;
		}

		// Overwrites the opponent iconData set just above with the mission team data, while the
		// match stamina stays. The goalkeeper in slot 0 keeps its scene position; slots 1 to 4
		// move to the mission formation positions.
		List<MissionFootballerData> missionFootballerDatas = GameData.Instance.matchMissionData.currTeamData.listFootballer;
		for (int i = 0; i < 5; i++){
			MissionFootballerData data = missionFootballerDatas[i];
			this.listIconInFieldOppo[i].iconData = data.footballerData;
			if (i > 0){
				this.listIconInFieldOppo[i].transform.localPosition = new Vector3(data.position.x, data.position.y, 0);
			}
		}

		List<TeamFootballerData> listInFieldFootballer = GameData.Instance.matchTeamData.listInFieldFootballer;

		// The goalkeeper's coefficient is computed with the flag true and outfield players with
		// false. Each value is written onto the footballer data before that icon's
		// UpdateCoefficientEffect call.
		listInFieldFootballer[0].footballerData.coefficientValue = listInFieldFootballer[0].footballerData.GetCoefficientValue(listInFieldFootballer[0].position, true);
		this.listIconInField[0].UpdateCoefficientEffect();
		for (int i = 1; i < 5; i++){
			TeamFootballerData data = listInFieldFootballer[i];
			data.footballerData.coefficientValue = data.footballerData.GetCoefficientValue(data.position, false);
			this.listIconInField[i].transform.localPosition = new Vector3(data.position.x, data.position.y, 0);
			this.listIconInField[i].UpdateCoefficientEffect();
		}

		// Substitutes show totalStamina from their data rather than a live match stamina value.
		List<TeamFootballerData> listSubFootballer = GameData.Instance.matchTeamData.listSubFootballer;
		for (int i = 0; i < 3; i++){
			FootballerData data = listSubFootballer[i].footballerData;
			this.listIconMatchSubsitute[i].iconData = data;
			this.listIconMatchSubsitute[i].stamina = data.totalStamina;
		}

		this.UpdatePage();
	}

	private void UpdatePage(){
		MissionData missionData = GameData.Instance.matchMissionData;
		switch (this._currPage){
		case Page.kMyTeam:
			this._buttonChangeInfo.transform.Find("Text").GetComponent<Text>().text = K_Localization.Get("lblOppoTeamInfo");
			this._textTitle.text = K_Localization.Get("lblSubsitute");
			this._imageBG.sprite = this.spriteMyTeamBG;

			this._showCondition = false;

			// Read-only layout: even the goalkeeper icon is made non-draggable, and the popup is
			// reset to collapsed with its close button disabled.
			if(this.showAsInfo){
				this._rtLeftPanel.gameObject.SetActive(false);
				this._plShowPlayStyle.gameObject.SetActive(false);
				if(missionData.isHardQuestMission){
					this._imageConditionDimBg.gameObject.SetActive(false);
					this._rtConditionContainer.gameObject.SetActive(true);
					this._rtConditionContainer.localScale = new Vector3(0.0f, 0.0f, 1.0f);

					this._btnCloseCondition.interactable = false;
				}
				this._buttonBack.gameObject.SetActive(true);
				this._editTeamFootballFieldUI.chemistryDetailsRt.gameObject.SetActive(true);
				this._editTeamFootballFieldUI.chemistryDetailsRt.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -284.83f);
				this._editTeamFootballFieldUI.gameObject.SetActive(true);
				this._editTeamFootballFieldUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -38f);

				for(int i = 0; i < 5; i++){
					IconMatchInfield icon = this.listIconInField[i];
					icon.isDraggable = false;
				}
			} else {
				this._rtLeftPanel.gameObject.SetActive(true);
				this._plShowPlayStyle.gameObject.SetActive(true);
				// The popup is reset to collapsed every time the page is rebuilt, even if it was
				// open, and its close button stays disabled until an open tween completes. The
				// loop below starts at 1, so the goalkeeper's draggability is left unchanged.
				if(missionData.isHardQuestMission){
					this._buttonOpenCondition.gameObject.SetActive(true);
					this._buttonOpenCondition.interactable = true;
					this._imageConditionDimBg.gameObject.SetActive(false);
					this._rtConditionContainer.gameObject.SetActive(true);
					this._rtConditionContainer.localScale = new Vector3(0.0f, 0.0f, 1.0f);

					this._btnCloseCondition.interactable = false;
				}
				this._buttonBack.gameObject.SetActive(false);
				this._editTeamFootballFieldUI.chemistryDetailsRt.gameObject.SetActive(true);
				this._editTeamFootballFieldUI.chemistryDetailsRt.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(85.5f, -329f);
				this._editTeamFootballFieldUI.gameObject.SetActive(true);
				this._editTeamFootballFieldUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(78.5f, -82f);
				for(int i = 1; i < 5; i++){
					IconMatchInfield icon = this.listIconInField[i];
					icon.isDraggable = true;
				}
				// The ready state is only recomputed on the editable page. The read-only and
				// opponent pages leave the button as it was.
				this.UpdateButtonReady();
			}

			this._editTeamFootballFieldUIOppo.chemistryDetailsRt.gameObject.SetActive(false);
			this._editTeamFootballFieldUIOppo.gameObject.SetActive(false);
			break;
		// Swaps in the opponent field and hides all of the player's editing UI. The player's field
		// icons are still marked draggable even though their field is hidden.
		case Page.kOppoTeam:
			this._buttonChangeInfo.transform.Find("Text").GetComponent<Text>().text = K_Localization.Get("lblMyTeamInfo");
			this._textTitle.text = K_Localization.Get("lblOppoTeamInfo");
			this._imageBG.sprite = this.spriteOppoTeamBG;

			this._rtLeftPanel.gameObject.SetActive(false);
			this._plShowPlayStyle.gameObject.SetActive(false);
			if(missionData.isHardQuestMission){
				this._imageConditionDimBg.gameObject.SetActive(false);
				this._rtConditionContainer.gameObject.SetActive(false);
			}
			this._buttonBack.gameObject.SetActive(false);
			this._editTeamFootballFieldUI.chemistryDetailsRt.gameObject.SetActive(false);
			this._editTeamFootballFieldUI.gameObject.SetActive(false);
			this._editTeamFootballFieldUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(78.5f, -38f);
			for(int i = 1; i < 5; i++){
				IconMatchInfield icon = this.listIconInField[i];
				icon.isDraggable = true;
			}

			this._editTeamFootballFieldUIOppo.chemistryDetailsRt.gameObject.SetActive(true);
			this._editTeamFootballFieldUIOppo.gameObject.SetActive(true);
			break;
		}
		// Called for every page so a play-style display left open from the other page is closed.
		this._footballerPlayStyleDisplay.Hide();

		this.UpdateInfo();
	}

	/// <summary>
	/// Refreshes only the field that the current page shows, using the player's match team or the
	/// mission's opposing team.
	/// </summary>
	private void UpdateInfo(){
		switch (this._currPage){
		case Page.kMyTeam:
			this._editTeamFootballFieldUI.UpdateTeamDataContent(GameData.Instance.matchTeamData);
			this._footballerPlayStyleDisplay.UpdateData();
			break;
		case Page.kOppoTeam:
			this._editTeamFootballFieldUIOppo.UpdateTeamDataContent(GameData.Instance.matchMissionData.currTeamData);
			break;
		}
	}

	/// <summary>
	/// In hard quest missions the button and effect follow IsMeetCondition: text colour index 0
	/// when the button is enabled, 1 when disabled. The effect's parent is shown only while the
	/// condition is unmet, which matches the guard in Update. Other missions are always ready.
	/// </summary>
	private void UpdateButtonReady(){
		if(GameData.Instance.matchMissionData.isHardQuestMission){
			this._meetAllCondition = GameData.Instance.matchMissionData.IsMeetCondition(GameData.Instance.matchTeamData);
			this._buttonHalfTimeReady.interactable = this._meetAllCondition;
			if(this._buttonHalfTimeReady.interactable){
				this._btnHalfTimeReadyTextColor.SwitchColor(0);
			} else {
				this._btnHalfTimeReadyTextColor.SwitchColor(1);
			}
			this._rtBtnOpenConditionEffect.parent.gameObject.SetActive(!this._meetAllCondition);
			this._textConditionDesc.text = GameData.Instance.matchMissionData.GetConditionDesc(GameData.Instance.matchTeamData);
		} else {
			this._buttonHalfTimeReady.interactable = true;
			this._btnHalfTimeReadyTextColor.SwitchColor(0);
			this._meetAllCondition = true;
		}
	}

	/// <summary>
	/// Exchanges stamina and skillPoint between the two icons. Both must be IconMatchinfo or a
	/// subclass, or the casts throw InvalidCastException. The team display and ready state are
	/// refreshed afterwards.
	/// </summary>
	private void OnIconSwap(IconSwapable fromIcon, IconSwapable toIcon){
		float tempStamina = ((IconMatchinfo)fromIcon).stamina;
		float tempSkillPoint = ((IconMatchinfo)fromIcon).skillPoint;
		((IconMatchinfo)fromIcon).stamina = ((IconMatchinfo)toIcon).stamina;
		((IconMatchinfo)toIcon).stamina = tempStamina;

		((IconMatchinfo)fromIcon).skillPoint = ((IconMatchinfo)toIcon).skillPoint;
		((IconMatchinfo)toIcon).skillPoint = tempSkillPoint;

		this.UpdateInfo();
		this.UpdateButtonReady();
	}

	/// <summary>
	/// The dragged icon's iconData must be a FootballerData, or the cast throws.
	/// </summary>
	private void OnIconBeginDrag(IconBase iconBase){
		_editTeamFootballFieldUI.ShowPositionLevel((FootballerData)iconBase.iconData);
	}

	/// <summary>
	/// Works out the pair passed to EstimateTeamDataChange. A dragged field icon becomes fromIcon,
	/// with any swappable icon under the pointer as toIcon. A dragged bench icon over a field icon
	/// reverses the roles. Over nothing, itself or a non-swappable object, null values are passed.
	/// </summary>
	private void OnIconDrag(IconBase iconBase, UnityEngine.EventSystems.PointerEventData pointer){
		IconInfield fromIcon = null;
		IconSwapable toIcon = null;
		if(iconBase.GetType() == typeof(IconInfield) || iconBase.GetType().IsSubclassOf(typeof(IconInfield))){
			fromIcon = (IconInfield)iconBase;
		}

		if (pointer.pointerCurrentRaycast.gameObject != null){
			if(iconBase.gameObject != pointer.pointerCurrentRaycast.gameObject){
				if(pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>() != null){
					IconSwapable icon = pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>();
					if (fromIcon == null){
						if(icon.GetType() == typeof(IconInfield) || icon.GetType().IsSubclassOf(typeof(IconInfield))){
							fromIcon = (IconInfield)icon;
							if(icon.GetType() == typeof(IconSwapable) || icon.GetType().IsSubclassOf(typeof(IconSwapable))){
								toIcon = (IconSwapable)iconBase;
							}
						}
					} else {
						toIcon = icon;
					}
				}
			}
		}

		this._editTeamFootballFieldUI.EstimateTeamDataChange(fromIcon, toIcon);
	}

	private void OnIconEndDrag(IconBase iconBase){
		this._editTeamFootballFieldUI.HidePositionLevel();
		// Moves the play-style display to last in its parent, so it draws above its siblings after
		// the drag.
		this._footballerPlayStyleDisplay.transform.SetAsLastSibling();

		this.UpdateInfo();
		this.UpdateButtonReady();
	}

	/// <summary>
	/// Toggles between the two pages and rebuilds the layout. It is ignored while a popup tween
	/// runs.
	/// </summary>
	public void OnChangeInfoBtnClicked(){
		if(this._disableBtn){
			return;
		}

		switch (this._currPage){
		case Page.kMyTeam:
			this._currPage = Page.kOppoTeam;
			break;
		case Page.kOppoTeam:
			this._currPage = Page.kMyTeam;
			break;
		}
		this.UpdatePage();
	}

	/// <summary>
	/// Fades the dim background from clear to 50% black and scales the popup up with an OutBack
	/// ease, both over 0.3 s. The open button stays disabled until the panel is closed again.
	/// </summary>
	public void OnOpenConditionBtnClick(){
		if(this._disableBtn){
			return;
		}
		if(GameData.Instance.matchMissionData.isHardQuestMission){
			this._showCondition = true;
			this._buttonOpenCondition.interactable = false;
			this._imageConditionDimBg.gameObject.SetActive(true);

			this._imageConditionDimBg.color = Color.clear;
			this._imageConditionDimBg.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.5f), 0.3f);
			this._rtConditionContainer.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(OnPopConditionComplete);
			this._disableBtn = true;
		}
	}

	/// <summary>
	/// Mirrors the open: fades to clear and shrinks with InBack. OnPopConditionComplete then hides
	/// the dim background and enables the open button again.
	/// </summary>
	public void OnCloseConditionBtnClick(){
		if(this._disableBtn){
			return;
		}
		if(GameData.Instance.matchMissionData.isHardQuestMission){
			this._showCondition = false;
			this._btnCloseCondition.interactable = false;
			this._imageConditionDimBg.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
			this._imageConditionDimBg.DOColor(Color.clear, 0.3f);
			this._rtConditionContainer.DOScale(new Vector3(0.0f, 0.0f, 1.0f), 0.3f).SetEase(Ease.InBack).OnComplete(OnPopConditionComplete);
			this._disableBtn = true;
		}
	}

	/// <summary>
	/// Shared end of both tweens: _showCondition tells whether an open or a close just finished.
	/// Either way, the buttons are unblocked.
	/// </summary>
	private void OnPopConditionComplete(){
		if(this._showCondition){
			this._btnCloseCondition.interactable = true;
		} else {
			this._imageConditionDimBg.gameObject.SetActive(false);
			this._buttonOpenCondition.interactable = true;
		}
		this._disableBtn = false;
	}

	/// <summary>
	/// Rebinds every player icon to the current matchTeamData, for when that object has been
	/// replaced since Awake.
	/// </summary>
	public void ResetData(){
		for(int i = 0; i < 5; i++){
			IconMatchInfield icon = this.listIconInField[i];
			icon.teamData = GameData.Instance.matchTeamData;
		}
		for(int i = 0; i < 3; i++){
			IconMatchSubsitute icon = this.listIconMatchSubsitute[i];
			icon.teamData = GameData.Instance.matchTeamData;
		}
	}

	/// <summary>
	/// Pointer enter and exit on the play-style button show and hide the display.
	/// </summary>
	private void OnShowPlayingStyle(GameObject gObj, UnityEngine.EventSystems.PointerEventData pointer){
		this._footballerPlayStyleDisplay.ShowAndPlayAni();
	}

	private void OnHidePlayingStyle(GameObject gObj, UnityEngine.EventSystems.PointerEventData pointer){
		this._footballerPlayStyleDisplay.Hide();
	}
}
