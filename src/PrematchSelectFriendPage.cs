/*
 * Lists friends that can join a mission and opens the edit team page for the one picked. During
 * the tutorial, it loads one friend from the TempFriendData resource and locks scrolling and every
 * button; otherwise it takes unused and random friends from the user data. Each row comes from a
 * prefab. Picking a row slides this page out, adds the edit team page, hands it the mission data
 * and friend, and stores the friend in GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PrematchSelectFriendPage : SubPage 
{
	private RectTransform _rtFriendItemContainer;

	/// <summary>
	/// Rows for these get an FP label of 10.
	/// </summary>
	private List<FriendData> _listFriendData;
	/// <summary>
	/// Rows for these get an FP label of 5; in the tutorial, this holds the one loaded friend.
	/// </summary>
	private List<FriendData> _listRandFriendData;
	/// <summary>
	/// Either this or hardQuestMissionData is forwarded to the edit team page.
	/// </summary>
	public QuestMissionData questMissionData;
	public HardQuestMissionData hardQuestMissionData;

	protected override void Awake () 
	{
		base.Awake();
		_rtFriendItemContainer = transform.Find ("Scroll/VerticalLayout").GetComponent<RectTransform>();
		if (Singleton<TutorialManager>.Instance.isTutorial ()) {
			transform.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
		}
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();

			// The tutorial path leaves the unused list empty, so only the loaded friend is listed.
			if(Singleton<TutorialManager>.Instance.isTutorial()) {
				_listRandFriendData = new  List<FriendData>();
				_listFriendData = new List<FriendData>();
				TextAsset asset = Resources.Load<TextAsset> ("TempFriendData");
				SimpleJSON.JSONNode friendNode = SimpleJSON.JSON.Parse(asset.text);
				_listRandFriendData.Add(new FriendData(friendNode));
			} else {
				_listFriendData = Singleton<GameData>.Instance.userData.GetAllUnusedFriendData();
				_listRandFriendData = Singleton<GameData>.Instance.userData.GetAllRandomFriendData();
			}
		UpdateContent();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	public override void PageIn(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageIn(duration, delay);
		((RectTransform)_rtFriendItemContainer.parent).DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).From().SetDelay(delay);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOut(duration, delay);
		((RectTransform)_rtFriendItemContainer.parent).DOLocalMoveX(_canvasScaler.referenceResolution.x, duration, false).SetDelay(delay);
	}	

	public override void PageInForSubPage(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageInForSubPage(duration, delay);
		((RectTransform)_rtFriendItemContainer.parent).DOLocalMoveX(0, duration, false).SetDelay(delay);
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOutForSubPage(duration, delay);
		((RectTransform)_rtFriendItemContainer.parent).DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration, false).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
		// Every button is ignored during the tutorial, including back.
		if (Singleton<TutorialManager>.Instance.isTutorial()) {
			return;
		}
		base.OnBtnClicked(button);
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage)
	{
		// A back press on the child page slides this page back in.
		PageInForSubPage();
	}

	private void UpdateContent()
	{
		// Old rows are destroyed first, so repeated calls don't stack duplicate rows; unused
		// friends are listed before random ones.
		foreach (Transform item in _rtFriendItemContainer)
		{
			Destroy(item.gameObject);
		}

		GameObject prefabFriendItem = Resources.Load<GameObject>("Prefab/Home/Quest/PrematchSelectFriendItem");
		foreach (FriendData friendData in _listFriendData)
		{
			PrematchSelectFriendItem prematchSelectFriendItem = GameObject.Instantiate(prefabFriendItem).GetComponent<PrematchSelectFriendItem>();
			if (prematchSelectFriendItem != null)
			{
				prematchSelectFriendItem.friendData = friendData;
				prematchSelectFriendItem.fp = 10;
				prematchSelectFriendItem.clickCallback = OnFriendItemClick;
				((RectTransform)prematchSelectFriendItem.transform).SetParent(_rtFriendItemContainer, false);
			}
		}
		foreach (FriendData friendData in _listRandFriendData)
		{
			PrematchSelectFriendItem prematchSelectFriendItem = GameObject.Instantiate(prefabFriendItem).GetComponent<PrematchSelectFriendItem>();
			if (prematchSelectFriendItem != null)
			{
				prematchSelectFriendItem.friendData = friendData;
				prematchSelectFriendItem.fp = 5;
				prematchSelectFriendItem.clickCallback = OnFriendItemClick;
				((RectTransform)prematchSelectFriendItem.transform).SetParent(_rtFriendItemContainer, false);
			}
		}
	}

	private void OnFriendItemClick(PrematchSelectFriendItem prematchSelectFriendItem)
	{
		// A tutorialIndex other than -1 advances the tutorial before the page changes.
		if (Singleton<TutorialManager>.Instance.tutorialIndex != -1) {
			Singleton<TutorialManager> .Instance.TutorialNext ();
		}
		PageOutForSubPage();
		PrematchEditTeamPage prematchEditTeamPage = (PrematchEditTeamPage)AddSubPage("Prefab/Home/Quest/PrematchEditTeamPage");
		// Same rule as the edit team page: a nonzero missionID passes questMissionData, and
		// anything else passes hardQuestMissionData.
		if (questMissionData != null && questMissionData.missionID != 0) {
			prematchEditTeamPage.questMissionData = this.questMissionData;
		} else {
			prematchEditTeamPage.hardQuestMissionData = this.hardQuestMissionData;
		}
		prematchEditTeamPage.friendData = prematchSelectFriendItem.friendData;
		// The friend and its leader are stored in GameData here, before any start request is sent.
		Singleton<GameData>.Instance.matchFriendFootballerData = prematchSelectFriendItem.friendData.teamLeaderData;
		Singleton<GameData>.Instance.matchFriendData = prematchSelectFriendItem.friendData;
	}
}
