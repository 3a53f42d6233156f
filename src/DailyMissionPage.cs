/*
 * Sub-page with two tabs: a daily mission list, and an achievement area that switches between
 * current and completed achievements. _step holds the visible view. SwitchStep slides panels
 * sideways by the canvas reference width with DOTween and sets _isFadeAnimation while a slide
 * runs. OnPageInAniFinish then hides the panel that left the screen and clears the flag.
 * UpdateContent is a coroutine that reads the lists from GameData, destroys the old rows and fills
 * the three containers from item prefabs, waiting a frame between stages.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionPage : SubPage
{
	#region varialble


	Text _textTitle;

	/// <summary>
	/// The two top-level panels; both sit at y -75 and slide between x 0 and plus or minus the
	/// reference width.
	/// </summary>
	RectTransform _rtDailyMissionContent;
	RectTransform _rtAchievementContent;

	RectTransform _rtDailyMissionContainer;
	RectTransform _rtAchievementBtnContainer;
	/// <summary>
	/// The parents of these two containers are the scroll views that slide at y -53.75 when
	/// switching between steps 1 and 2.
	/// </summary>
	RectTransform _rtAchievementContainer;
	RectTransform _rtCompleteAchievementContainer;

	/// <summary>
	/// Assigned from GameData inside UpdateContent after its first frame, so they are null until
	/// then.
	/// </summary>
	List<DailyMissionData> _listDailyMissionData;
	List<AchievementData> _listAchievementData;
	List<AchievementData> _listCompleteAchievementData;

	// daily mission button
	Button _btnDM;

	// Achievement buttons
	Button _btnA;
	/// <summary>
	/// Works as a tab: it is made non-interactable while its own view is showing.
	/// </summary>
	Button _btnCurrAchievement;
	public Sprite normalCurrAchieveIcon;
	public Sprite disableCurrAchieveIcon;
	Button _btnCompleteAchevement;
	public Sprite normalCompleteAchieveIcon;
	public Sprite disableCompleteAchieveIcon;

	/// <summary>
	/// True while a SwitchStep slide runs; OnBtnClicked drops every click until OnPageInAniFinish
	/// clears it, including clicks that would go to the base class.
	/// </summary>
	bool _isFadeAnimation;

	// 0 for daily missions, 1 for current achievements, 2 for complete achievements
	int _step = -1;
	#endregion


	#region override funcs
	protected override void Awake()
	{
		base.Awake();

		_textTitle = transform.Find("Title/TextSubTitle").GetComponent<Text>();
		_rtDailyMissionContent = transform.Find("DailyContent").GetComponent<RectTransform>();
		_rtDailyMissionContainer = transform.Find("DailyContent/Scroll/VerticalLayout").GetComponent<RectTransform>();
		_btnDM = transform.Find("Title/ButtonDailyMission").GetComponent<Button>();

		_rtAchievementContent = transform.Find("AchievementContent").GetComponent<RectTransform>();
		_rtAchievementBtnContainer = transform.Find("AchievementContent/ButtonContainer").GetComponent<RectTransform>();
		_rtAchievementContainer = transform.Find("AchievementContent/CurrScroll/VerticalLayout").GetComponent<RectTransform>();
		_rtCompleteAchievementContainer = transform.Find("AchievementContent/CompleteScroll/VerticalLayout").GetComponent<RectTransform>();
		_btnA = transform.Find("Title/ButtonAchievement").GetComponent<Button>();
		_btnCurrAchievement = transform.Find("AchievementContent/ButtonContainer/CurrentAchievement").GetComponent<Button>();
		_btnCompleteAchevement = transform.Find("AchievementContent/ButtonContainer/CompleteAchievement").GetComponent<Button>();
	}

	protected override void Start()
	{
		base.Start();

		// -1 matches no step, so SwitchStep(0) runs its first-time branch, which places the panels
		// directly without a tween.
		_step = -1;
		SwitchStep(0);
		StartCoroutine(UpdateContent());
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// From() makes the page start at x = reference width and tween to its current position.
	/// OnPageInAniFinish then hides the unused panel.
	/// </summary>
	public override void PageIn(float duration = 0.5f, float delay = 0.0f)
	{
		MainScene mainScene = UnityEngine.Object.FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		_canvasGroup.blocksRaycasts = true;
		
		GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
			.From()
			.SetDelay(delay)
			.OnComplete(OnPageInAniFinish);


	}

	/// <summary>
	/// Hides whatever is not on screen for the current step before the page slides out to the
	/// right; raycasts are blocked so no clicks land during the slide.
	/// </summary>
	public override void PageOut(float duration = 0.5f, float delay = 0.0f)
	{
		// hide contents
		switch(_step)
		{
			case 0:
				_rtAchievementContent.gameObject.SetActive(false);
				break;
			case 1:
				_rtDailyMissionContent.gameObject.SetActive(false);
				_rtCompleteAchievementContainer.parent.gameObject.SetActive(false);
				break;
			case 2:
				_rtDailyMissionContent.gameObject.SetActive(false);
				_rtAchievementContainer.parent.gameObject.SetActive(false);
				break;
		}

		_canvasGroup.blocksRaycasts = false;

		GetComponent<RectTransform>().DOLocalMoveX(_canvasScaler.referenceResolution.x, duration)
			.OnComplete(OnPageOutAniFinish);
	}


	/// <summary>
	/// Clicks during a slide are ignored so a second SwitchStep cannot start mid-tween.
	/// </summary>
	public override void OnBtnClicked(Button button)
	{
		if(_isFadeAnimation)
		{
			return;
		}

		switch(button.name)
		{
			case "ButtonDailyMission":
				SwitchStep(0);
				break;
			case "ButtonAchievement":
			case "CurrentAchievement":
				SwitchStep(1);
				break;
			case "CompleteAchievement":
				// With no completed achievements the completed tab falls back to the
				// current-achievement view.
				if(_listCompleteAchievementData.Count > 0)
				{
					SwitchStep(2);
				}
				else
				{
					SwitchStep(1);
				}
				break;
			// Names not handled here, such as the page's other buttons, go to SubPage.
			default:
				base.OnBtnClicked(button);
				break;
		}
	}

	/// <summary>
	/// Does nothing when targetStep equals _step, and returns before updating _step for unknown
	/// targets. Moves between 0 and the achievement steps slide the whole content panels; moves
	/// between 1 and 2 slide only the inner scroll views.
	/// </summary>
	void SwitchStep(int targetStep)
	{
		if(_step != targetStep)
		{
			// change title text
			switch (targetStep)
			{
				case 0:
					_textTitle.text = K_Localization.Get("lbDailyMissionTitle");

					_btnDM.gameObject.SetActive(false);
                    _rtDailyMissionContent.gameObject.SetActive(true);

					// True only when coming from step 1 or 2; on the first call _step is -1 and
					// the else branch runs.
					if (_step > 0)
					{
						_isFadeAnimation = true;

						// init daily mission content position
						_rtDailyMissionContent.anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -75.0f);
						// With a reference width of 1080, the daily panel tweens from x 1080 to 0
						// while the achievement panel tweens from 0 to -1080, both over 0.3 s;
						// only the second tween calls OnPageInAniFinish.
						_rtDailyMissionContent.DOAnchorPos(new Vector2(0.0f, -75.0f), 0.3f);

						// achievement content tween animation
						_rtAchievementContent.DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, -75.0f), 0.3f)
							.OnComplete(OnPageInAniFinish);
						if (_step == 1)
						{
							_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-_canvasScaler.referenceResolution.x, -53.75f);
						}
						else
						{
							_rtAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-_canvasScaler.referenceResolution.x, -53.75f);
						}
					}
					else
					{
						_rtDailyMissionContent.anchoredPosition = new Vector2(0.0f, -75.0f);
						_rtAchievementContent.anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -75.0f);
						// No tween runs here, so the finish handler is called directly to hide the
						// achievement panel and clear the flag.
						OnPageInAniFinish();
					}

					_btnA.gameObject.SetActive(true);
					break;
				case 1:
					// Only when coming from daily missions does the whole achievement panel slide
					// in; from step 2 only the inner views move.
					if(_step == 0)
					{
						_textTitle.text = K_Localization.Get("lbAchievementTitle");

						_btnDM.gameObject.SetActive(true);
						_btnA.gameObject.SetActive(false);
						_isFadeAnimation = true;

						_rtDailyMissionContent.DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, -75.0f), 0.3f);
						_rtAchievementContent.gameObject.SetActive(true);
						_rtAchievementContent.anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -75.0f);
						_rtAchievementContent.DOAnchorPos(new Vector2(0.0f, -75.0f), 0.3f)
							.OnComplete(OnPageInAniFinish);
					}
					
					// The current tab is disabled because it is now showing; the completed tab is
					// enabled only if there is something in it. The list must already be set by
					// UpdateContent.
					SetBtnCurrAchievement(false);
					if(_listCompleteAchievementData.Count > 0)
					{
						SetBtnCompleteAchievement(true);
					}
					else
					{
						SetBtnCompleteAchievement(false);
					}

					// From step 2 the current view enters from the right and the completed view
					// leaves to the left. Otherwise both are placed directly, hidden behind the
					// outer panel slide when coming from step 0.
					if (_step == 2)
					{
						_isFadeAnimation = true;

						_rtAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -53.75f);
						_rtAchievementContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0.0f, -53.75f), 0.3f);

						_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, -53.75f), 0.3f)
							.OnComplete(OnPageInAniFinish);
					}
					else
					{
						_rtAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -53.75f);
						_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -53.75f);
					}
					break;
				case 2:
					if(_step == 0)
					{
						_btnDM.gameObject.SetActive(true);
						_btnA.gameObject.SetActive(false);
						_textTitle.text = K_Localization.Get("lbAchievementTitle");

						_isFadeAnimation = true;

						_rtDailyMissionContent.DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, -75.0f), 0.3f);
						_rtAchievementContent.gameObject.SetActive(true);
						_rtAchievementContent.anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -75.0f);
						_rtAchievementContent.DOAnchorPos(new Vector2(0.0f, -75.0f), 0.3f)
							.OnComplete(OnPageInAniFinish);
					}

					SetBtnCurrAchievement(true);
					SetBtnCompleteAchievement(false);

					// Mirror of step 1: the completed view enters from the right and the current
					// view leaves to the left, and the finish handler runs on the outgoing tween.
					if (_step == 1)
					{
						_isFadeAnimation = true;
						_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -53.75f);
						_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0.0f, -53.75f), 0.3f);

						_rtAchievementContainer.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-_canvasScaler.referenceResolution.x, -53.75f), 0.3f)
							.OnComplete(OnPageInAniFinish);
					}
					else
					{
						_rtCompleteAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -53.75f);
						_rtAchievementContainer.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_canvasScaler.referenceResolution.x, -53.75f);
					}
					break;
				default:
					return;
			}

			// Updated only after the switch, because the branches above compare against the
			// previous step.
			_step = targetStep;
		}
	}

    /// <summary>
    /// Runs after a panel slide or PageIn. Steps 1 and 2 both deactivate the daily panel, and step
    /// 0 deactivates the achievement panel. Inner scroll views are left active.
    /// </summary>
    protected override void OnPageInAniFinish()
    {
		// hide contents
		switch (_step)
		{
			case 0:
				_rtAchievementContent.gameObject.SetActive(false);
				break;
			case 1:
			case 2:
				_rtDailyMissionContent.gameObject.SetActive(false);
				break;
		}

		_isFadeAnimation = false;

		base.OnPageInAniFinish();
	}

	/// <summary>
	/// Styles the current-achievement tab: active means interactable, the normal icon, white text
	/// and a black outline. Inactive means non-interactable, the disabled icon and fixed tinted
	/// text and outline colours. The button needs ImageIcon and Text children, and Text needs an
	/// Outline.
	/// </summary>
	void SetBtnCurrAchievement(bool activate)
	{
		if (activate)
		{
			// enable button
			_btnCurrAchievement.interactable = true;
			// update normal icon
			_btnCurrAchievement.transform.Find("ImageIcon").GetComponent<Image>().sprite = normalCurrAchieveIcon;
			// update text color
			_btnCurrAchievement.transform.Find("Text").GetComponent<Text>().color = Color.white;
			_btnCurrAchievement.transform.Find("Text").GetComponent<Outline>().effectColor = Color.black;
		}
		else
		{
			// disable button
			_btnCurrAchievement.interactable = false;
			// update disable icon
			_btnCurrAchievement.transform.Find("ImageIcon").GetComponent<Image>().sprite = disableCurrAchieveIcon;
			// update text color
			_btnCurrAchievement.transform.Find("Text").GetComponent<Text>().color = new Color(0.0f, 146.0f / 255.0f, 148.0f / 255.0f);
			_btnCurrAchievement.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(111.0f / 255.0f, 231.0f / 255.0f, 252.0f / 255.0f);
		}
	}

	/// <summary>
	/// Same styling rules as SetBtnCurrAchievement, applied to the completed-achievement tab with
	/// its own icons and colours.
	/// </summary>
	void SetBtnCompleteAchievement(bool activate)
	{
		if (activate)
		{
			// enable button
			_btnCompleteAchevement.interactable = true;
			// update normal icon
			_btnCompleteAchevement.transform.Find("ImageIcon").GetComponent<Image>().sprite = normalCompleteAchieveIcon;
			// update text color
			_btnCompleteAchevement.transform.Find("Text").GetComponent<Text>().color = Color.white;
			_btnCompleteAchevement.transform.Find("Text").GetComponent<Outline>().effectColor = Color.black;
		}
		else
		{
			// disable button
			_btnCompleteAchevement.interactable = false;
			// update disable icon
			_btnCompleteAchevement.transform.Find("ImageIcon").GetComponent<Image>().sprite = disableCompleteAchieveIcon;
			// update text color
			_btnCompleteAchevement.transform.Find("Text").GetComponent<Text>().color = new Color(141.0f / 255.0f, 67.0f / 255.0f, 0.0f);
			_btnCompleteAchevement.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(254.0f / 255.0f, 209.0f / 255.0f, 88.0f / 255.0f);
		}
	}

	/// <summary>
	/// Each yield return 0 waits one frame. Unity's Destroy takes effect at the end of the frame,
	/// so the yield after each removal loop lets the old rows go before new ones are added.
	/// </summary>
	IEnumerator UpdateContent()
	{
		yield return 0;

		// These are the lists GameData holds at this moment; the fields stay null until this point
		// runs.
		_listDailyMissionData = Singleton<GameData>.Instance.listDailyMission;
		_listAchievementData = Singleton<GameData>.Instance.listAchievement;
		_listCompleteAchievementData = Singleton<GameData>.Instance.listCompleteAchievement;

		// remove previous items
		foreach (RectTransform rt in _rtDailyMissionContainer)
		{
			Destroy(rt.gameObject);
		}

		yield return 0;

		GameObject dailyMissionItemPrefab = Resources.Load<GameObject>("Prefab/Home/DailyMission/DailyMissionItem");
		foreach (DailyMissionData data in _listDailyMissionData)
		{
			DailyMissionItem item = Instantiate(dailyMissionItemPrefab).GetComponent<DailyMissionItem>(); 
			if (item != null)
			{
				// The setter redraws the row immediately with this data.
				item.dailyMissionData = data;
				RectTransform rt = item.GetComponent<RectTransform>();
				// worldPositionStays false keeps the prefab's local layout values under the layout
				// container.
				rt.SetParent(_rtDailyMissionContainer, false) ;
			}
		}

		yield return 0;

		// remove previous achievement
		foreach (RectTransform rt in _rtAchievementContainer)
		{
			Destroy(rt.gameObject);
		}

		yield return 0;

		GameObject achievementItemPrefab = Resources.Load<GameObject>("Prefab/Home/DailyMission/AchievementItem");
		foreach (AchievementData data in _listAchievementData)
		{
			AchievementItem item = Instantiate(achievementItemPrefab).GetComponent<AchievementItem>();
			if (item != null)
			{
				// Only current achievements get the reward callback; completed rows are marked
				// isCompleted instead.
				item.onGetReward = OnGetAchievementReward;
				item.achievementData = data;
				item.transform.SetParent(_rtAchievementContainer, false);
			}
		}

		yield return 0;

		// remove previous complete achievement
		foreach (RectTransform rt in _rtCompleteAchievementContainer)
		{
			Destroy(rt.gameObject);
		}

		yield return 0;

		// Reuses the achievement prefab loaded above for completed rows.
		foreach (AchievementData data in _listCompleteAchievementData)
		{
			AchievementItem item = Instantiate(achievementItemPrefab).GetComponent<AchievementItem>();
			if (item != null)
			{
				item.isCompleted = true;
				item.achievementData = data;
				item.transform.SetParent(_rtCompleteAchievementContainer, false);
			}
		}
	}


	/// <summary>
	/// Rebuilds all three lists after a reward is claimed. StartCoroutine runs only up to the
	/// coroutine's first yield, so the list fields are reassigned a frame later. The check below
	/// reads _listCompleteAchievementData as it is held now, and enables the completed tab on the
	/// current view once it has entries.
	/// </summary>
	void OnGetAchievementReward(AchievementItem item)
	{
		StartCoroutine(UpdateContent());

		if(_step == 1 && _listCompleteAchievementData.Count > 0 && !_btnCompleteAchevement.interactable)
		{
			SetBtnCompleteAchievement(true);
		}
	}
	#endregion
}
