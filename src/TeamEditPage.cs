/*
 * Runs the team-editing screen, where footballers move between five field slots, three substitute
 * slots and an inventory list. Awake wires the field and substitute icons, and
 * InitInventoryContainer wires each inventory item, to the same swap and drag callbacks. During a
 * drag, OnIconDrag works out a source field icon and a target for a preview of the change. A swap
 * or a finished drag refreshes the cost text and marks the selected team as needing a save.
 * OnLeave then sends the positions to the server and clears field effects. In tutorial mode, long
 * press, vertical scrolling and all buttons are disabled, and each swap advances the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.EventSystems;

public class TeamEditPage : SubPage
{
	/// <summary>
	/// Assigned in the inspector. It slides with the page, is linked to the field UI in Start and
	/// is unlinked in OnLeave.
	/// </summary>
	public RectTransform statusContainer;

	private Text _textCost;

	private Button _buttonSorting;
	private ScrollRect _scrollRect;
	private RectTransform _rtInventoryItemContainer;

	private RectTransform _rtFootballField;
	private RectTransform _rtSubsutition;
	private EditTeamFootballFieldUI _editTeamFootballFieldUI;

	private FootballerPlayStyleDisplay _footballerPlayStyleDisplay;

	private EventPointerListener _plShowPlayStyle;

	private TeamData _teamData;

	/// <summary>
	/// Every owned footballer, sorted. Only those outside the team and in a FW, MF, DF or GK
	/// display position become inventory items.
	/// </summary>
	private List<FootballerData> _listInventoryFootballer;

	protected override void Awake ()
	{
		base.Awake ();

		_textCost = statusContainer.Find("Cost/TextCost").GetComponent<Text>();

		_buttonSorting = transform.Find("ButtonSorting").GetComponent<Button>();
		_scrollRect = transform.Find("Scroll").GetComponent<ScrollRect>();
		_rtInventoryItemContainer = transform.Find("Scroll/VerticalLayout").GetComponent<RectTransform>();

		_rtFootballField = GameObject.Find("EditTeamFootballFieldUI").GetComponent<RectTransform>();
		_rtSubsutition = GameObject.Find("ImageSubsitute").GetComponent<RectTransform>();

		// The field slots are named IconInfield1 to IconInfield5, and slot 1 is marked as the
		// goalkeeper slot.
		for (int i = 1; i <= 5; i++)
		{
			var iconInfield = _rtFootballField.Find("IconInfield" + i).GetComponent<IconInfield>();
			if (i == 1)
			{
				iconInfield.isGKIcon = true;
			}
			iconInfield.SwapCallback = OnIconSwap;
			iconInfield.beginDragCallback = OnIconBeginDrag;
			iconInfield.onDragingCallback = OnIconDrag;
			iconInfield.endDragCallback = OnIconEndDrag;
			// Every slot gets the selected team and cost validation; the same setup is repeated
			// for the substitute and inventory icons.
			iconInfield.teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
			iconInfield.validateCost = true;

            // Coefficient effects are turned on here and cleared for the same five slots in
            // OnLeave.
            iconInfield.UpdateCoefficientEffect();

            if (Singleton<TutorialManager>.Instance.isTutorial())
            {
                iconInfield.canTriggerLongPress = false;
            }
        }

        for (int i = 1; i <= 3; i++)
		{
			var iconBase = _rtSubsutition.Find("IconBase" + i).GetComponent<IconSwapable>();
			iconBase.SwapCallback = OnIconSwap;
			iconBase.beginDragCallback = OnIconBeginDrag;
			iconBase.onDragingCallback = OnIconDrag;
			iconBase.endDragCallback = OnIconEndDrag;
			iconBase.teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
			iconBase.validateCost = true;

            if (Singleton<TutorialManager>.Instance.isTutorial())
            {
                iconBase.canTriggerLongPress = false;
            }
        }

        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            // Locks the inventory list in the tutorial so it cannot be scrolled away.
            _scrollRect.vertical = false;
        }

        _editTeamFootballFieldUI = _rtFootballField.GetComponent<EditTeamFootballFieldUI>();

        _footballerPlayStyleDisplay
            = _editTeamFootballFieldUI.transform.Find("FootballerPlayStyleDisplay").GetComponent<FootballerPlayStyleDisplay>();

        _plShowPlayStyle = transform.Find("BtnShowPlayStyle").GetComponent<EventPointerListener>();
        // Pointer enter and exit on the play-style button show and hide the play-style panel.
        _plShowPlayStyle.onPointerEnter += OnShowPlayingStyle;
        _plShowPlayStyle.onPointerExit += OnHidePlayingStyle;
	}

	protected override void Start ()
	{
		base.Start ();

		// The team and inventory are read in Start. UpdateContent and InitInventoryContainer
		// depend on both, so they are called after these lines.
		_teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
		_listInventoryFootballer = Singleton<GameData>.Instance.userData.GetAllFootballerData();
		// Uses the default comparison of FootballerData; the sorting popup sorts the same way
		// again.
		_listInventoryFootballer.Sort();

		_editTeamFootballFieldUI.LinkStatusContainer(statusContainer);
		UpdateContent();
		InitInventoryContainer();

		_footballerPlayStyleDisplay.Hide();
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public override void OnLeave ()
	{
		base.OnLeave();
		_editTeamFootballFieldUI.UnlinkStatusContainer();

		// The flag is cleared before the request goes out, and the callback only logs the outcome.
		if (Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave)
		{
			Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = false;
			Request.Instance.CallAPI(Request.API_TEAM_POSITION_EDIT, Singleton<GameData>.Instance.userData.GetSelectedTeamData().GetDictParams(),
				OnTeamListPositionEditRequestComplete, false, true, true, 0f);
		}

        for (int i = 1; i <= 5; i++)
        {
            var iconInfield = _rtFootballField.Find("IconInfield" + i).GetComponent<IconInfield>();

            iconInfield.ClearCoefficientEffect();
        }
    }

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		// Title, status and play-style button slide in from the right. The inventory and sorting
		// button slide in from the left after a fixed 0.5 s delay over 0.3 s, or instantly when
		// duration is 0. Only the sorting-button tween calls OnPageInAniFinish.
		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		statusContainer.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_plShowPlayStyle.transform.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtInventoryItemContainer.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration == 0f ? 0f : 0.3f).From().SetDelay(0.5f);
		_buttonSorting.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration == 0f ? 0f : 0.3f).From()
			.SetDelay(0.5f).OnComplete(OnPageInAniFinish);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		// Only the title tween calls OnPageOutAniFinish; the other parts move out alongside it
		// without callbacks.
		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
		statusContainer.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_plShowPlayStyle.transform.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtInventoryItemContainer.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_buttonSorting.GetComponent<RectTransform>().DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void PageInForSubPage(float duration, float delay)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		// Resets the page to the origin so that From slides it in from the negative reference
		// width back to zero.
		transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, 0f), duration).From()
			.SetDelay(delay).OnComplete(OnPageInAniFinish);

		// This is an exact type match, so a subclass of TeamPage does not get the title and field
		// moves.
		if (parentPage.GetType() == typeof(TeamPage))
		{
			((TeamPage)parentPage).TitleOut(0.8f, 0f, false);
			((TeamPage)parentPage).FieldIn();
		}
	}

	public override void PageOutForSubPage(float duration, float delay)
	{
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, 0f), duration)
			.SetDelay(delay);

		if (parentPage.GetType() == typeof(TeamPage))
		{
			((TeamPage)parentPage).TitleIn();
			((TeamPage)parentPage).FieldOut();
		}
	}

	protected override void OnPageInAniFinish()
	{
		// Re-enables input on the parent page once this page has finished sliding in.
		parentPage.canvasGroup.blocksRaycasts = true;
		base.OnPageInAniFinish();
	}

	private void UpdateContent()
	{
		// Shows current team cost over the user's limit, for example "23/30".
		_textCost.text = _teamData.GetTeamCost().ToString() + "/" + Singleton<GameData>.Instance.userData.teamCost;

		_editTeamFootballFieldUI.UpdateTeamDataContent(_teamData);

		_footballerPlayStyleDisplay.UpdateData();
	}

	private void InitInventoryContainer()
	{
		if (_listInventoryFootballer.Count > 0)
		{
			var teamEditInventoryItemPrefab = Resources.Load("Prefab/Team/TeamEdit/TeamEditInventoryItem") as GameObject;
			foreach (var footballerData in _listInventoryFootballer)
			{
				if (_teamData.IsInTeam(footballerData.instanceID)) continue;

				// Only footballers in a playing display position are listed; others, such as the
				// evolution materials, are skipped.
				if (footballerData.displayPosition == FootballerData.DisplayPosistion.FW ||
				    footballerData.displayPosition == FootballerData.DisplayPosistion.MF ||
				    footballerData.displayPosition == FootballerData.DisplayPosistion.DF ||
				    footballerData.displayPosition == FootballerData.DisplayPosistion.GK)
				{
					var teamEditInventoryItem = Instantiate(teamEditInventoryItemPrefab).GetComponent<TeamEditInventoryItem>();
					// Passing false keeps the item's local layout values instead of its world
					// position.
					teamEditInventoryItem.GetComponent<RectTransform>().SetParent(_rtInventoryItemContainer, false);
					teamEditInventoryItem.iconInventory.iconData = footballerData;
					teamEditInventoryItem.iconInventory.SwapCallback = OnIconSwap;
					teamEditInventoryItem.iconInventory.beginDragCallback = OnIconBeginDrag;
					teamEditInventoryItem.iconInventory.onDragingCallback = OnIconDrag;
					teamEditInventoryItem.iconInventory.endDragCallback = OnIconEndDrag;
					teamEditInventoryItem.iconInventory.teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
					teamEditInventoryItem.iconInventory.validateCost = true;

                    if (Singleton<TutorialManager>.Instance.isTutorial())
                    {
                        teamEditInventoryItem.iconInventory.canTriggerLongPress = false;
                    }
				}
			}
		}
	}

	private void OnIconSwap(IconSwapable from, IconSwapable to)
	{
		UpdateContent();
		Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = true;

        // In the tutorial, the icon dragged from is then locked in place and the tutorial moves to
        // its next step.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            from.tutorial = true;
            from.isDraggable = false;
            Singleton<TutorialManager>.Instance.TutorialNext();
        }
    }

	private void OnIconBeginDrag(IconBase iconBase)
	{
		_editTeamFootballFieldUI.ShowPositionLevel((FootballerData)iconBase.iconData);
	}

	private void OnIconDrag(IconBase iconBase, PointerEventData pointer)
	{
		IconInfield source = null;
		IconSwapable target = null;
		// A drag that starts from a field icon makes that icon the source, and whatever swappable
		// icon is under the pointer becomes the target.
		if (iconBase.GetType() == typeof(IconInfield) || iconBase.GetType().IsSubclassOf(typeof(IconInfield)))
		{
			source = (IconInfield)iconBase;
		}

		if (pointer.pointerCurrentRaycast.gameObject != null)
		{
			if (iconBase.gameObject != pointer.pointerCurrentRaycast.gameObject)
			{
				if (pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>() != null)
				{
					var current = pointer.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>();
					if (source == null)
					{
						// When dragging from the inventory or substitutes onto a field icon, the
						// hovered field icon becomes the source and the dragged icon becomes the
						// target. This only happens if the hovered icon also passes the
						// IconSwapable type check.
						if (current.GetType() == typeof(IconInfield) || current.GetType().IsSubclassOf(typeof(IconInfield)))
						{
							source = (IconInfield)current;
							if (current.GetType() == typeof(IconSwapable) || current.GetType().IsSubclassOf(typeof(IconSwapable)))
							{
								target = (IconSwapable)iconBase;
							}
						}
					}
					else
					{
						target = current;
					}
				}
			}
		}

		// Called on every drag event, even with no target, for example when the pointer is over
		// empty space or over the dragged icon itself.
		_editTeamFootballFieldUI.EstimateTeamDataChange(source, target);
	}

	private void OnIconEndDrag(IconBase iconBase)
	{
		_editTeamFootballFieldUI.HidePositionLevel();
		_footballerPlayStyleDisplay.transform.SetAsLastSibling();
		UpdateContent();

		// The save flag is set on every drag end, whether or not a swap happened.
		Singleton<GameData>.Instance.userData.GetSelectedTeamData().needSave = true;	// time to save
	}

	public override void OnBtnClicked (Button button)
	{
        // The tutorial blocks every button here, including the base class handling.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
            return;
        }

        base.OnBtnClicked(button);

		if (button.name == "ButtonSorting")
		{
			Singleton<PopupManager>.Instance.ShowSorting(OnSortingPopupBtnClicked);
		}

     
	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		// Brings this page back over one second when a child subpage's back button is pressed.
		PageInForSubPage(1f, 0f);
	}

	public void OnSortingPopupBtnClicked(Popup popup, Button button)
    {
		if (_listInventoryFootballer != null)
		{
			// Re-sorts the list and then rebuilds the inventory items in the new order.
			_listInventoryFootballer.Sort();
			UpdateSorting();
		}
	}

	private void OnTeamListPositionEditRequestComplete(JSONNode jsonNode)
	{
		// A null response only logs a message; the team is not marked for saving again.
		if (jsonNode == null)
		{
			Debug.Log("null team syn");
			return;
		}

		if (jsonNode["error_code"].AsInt == 0)
		{
			Debug.Log("update team position success");
		}
		else
		{
			Debug.Log("error " + jsonNode["error_code"].AsInt + " , error_description " + jsonNode["error_description"]);
		}
	}

	private void UpdateSorting()
	{
		// Unity's Destroy takes effect at the end of the frame, so the old items still exist while
		// InitInventoryContainer adds the new ones.
		foreach (RectTransform rt in _rtInventoryItemContainer)
		{
			Destroy(rt.gameObject);
		}

		InitInventoryContainer();
	}

	private void OnShowPlayingStyle(GameObject gObj, PointerEventData pointer)
	{
        _footballerPlayStyleDisplay.ShowAndPlayAni();
	}

	private void OnHidePlayingStyle(GameObject gObj, PointerEventData pointer)
	{
		_footballerPlayStyleDisplay.Hide();
	}
}
