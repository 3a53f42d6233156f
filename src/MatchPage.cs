/*
 * Acts as the match menu: the buttons under BtnContainer slide in and out in a staggered cascade,
 * and clicks open the quest, event or PVP sub-pages. While a sub-page is open this page slides out
 * to the left, and OnSubPageBackBtnClicked brings it back. Start shows a one-time PVP unlock
 * notice at level 5 or above, remembered in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class MatchPage : SubPage {

	RectTransform _reBtnContainer = null;

	#region MonoBehaviour

	protected override void Awake() {
		base.Awake();
		_reBtnContainer = transform.Find("BtnContainer") as RectTransform;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// The UnlockedPVP flag is saved right after the notice, so later starts skip it even
		// though the level check still passes.
		if (Singleton<GameData>.Instance.userData.level >= 5 && PlayerPrefs.GetInt("UnlockedPVP", 0) == 0) {
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblUnlockedPVPTitle"), K_Localization.Get("lblUnlockedPVPMsg"));
			PlayerPrefs.SetInt("UnlockedPVP", 1);
			PlayerPrefs.Save();
		}
	}

	#endregion

	#region SubPage

	public override void PageIn(float duration = 0.5f, float delay = 0) {
		base.PageIn(duration, delay);
		// Each button starts 0.1 s after the previous one; with delay 0 the third child (i = 2)
		// starts at 0.2 s. Its x is reset to 0 first so the From tween lands there, coming in from
		// x 640.
		for (int i = 0; i < _reBtnContainer.childCount; i++) {
			float childDelay = delay + 0.1f * i;
			RectTransform rt = _reBtnContainer.GetChild(i) as RectTransform;
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(640, rt.anchoredPosition.y), duration)
				.From()
				.SetDelay(childDelay);
		}
	}
	public override void PageOut(float duration = 0.5f, float delay = 0) {
		base.PageOut(duration, delay);
		// Reverse order, last child first, each moving out to x 640 with the same stagger.
		for (int i = 0; i < _reBtnContainer.childCount; i++) {
			float childDelay = delay + 0.1f * i;
			RectTransform rt = _reBtnContainer.GetChild(_reBtnContainer.childCount - 1 - i) as RectTransform;
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(640, rt.anchoredPosition.y), duration)
				.SetDelay(childDelay);
		}
	}

	/// <summary>
	/// The sub-page variants mirror PageIn and PageOut on the left side, using x -640.
	/// </summary>
	public override void PageInForSubPage(float duration = 0.5f, float delay = 0) {
		base.PageInForSubPage(duration, delay);
		for (int i = 0; i < _reBtnContainer.childCount; i++) {
			float childDelay = delay + 0.1f * i;
			RectTransform rt = _reBtnContainer.GetChild(i) as RectTransform;
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(-640, rt.anchoredPosition.y), duration)
				.From()
				.SetDelay(childDelay);
		}
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0) {
		base.PageOutForSubPage(duration, delay);
		for (int i = 0; i < _reBtnContainer.childCount; i++) {
			float childDelay = delay + 0.1f * i;
			RectTransform rt = _reBtnContainer.GetChild(_reBtnContainer.childCount - 1 - i) as RectTransform;
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(-640, rt.anchoredPosition.y), duration)
				.SetDelay(childDelay);
		}
	}

	public override void OnBtnClicked (Button button) {
		// 引導中只能按快速錦標按鍵
		if (Singleton<TutorialManager>.Instance.isTutorial()) {
			if (button.name == "BtnQuest") {
				Singleton<TutorialManager>.Instance.TutorialNext();
			} else {
				return;
			}
		}

		base.OnBtnClicked(button);
		switch (button.name) {
		case "BtnQuest":
			// 背包滿的話顯示Popup
			if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize)  {
				Singleton<PopupManager>.Instance.ShowPopupFullInventory();
			} else {
				PageOutForSubPage();
				// Quest and event use the same prefab; only the init call after AddSubPage
				// differs.
				QuestPage pageQuest = AddSubPage("Prefab/Home/Quest/QuestPage") as QuestPage;
				pageQuest.InitAsQuest();
			}
			break;
		case "BtnEvent":
			// 背包滿的話顯示Popup
			if (Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize)  {
				Singleton<PopupManager>.Instance.ShowPopupFullInventory();
			} else {
				PageOutForSubPage();
				QuestPage pageQuest = AddSubPage("Prefab/Home/Quest/QuestPage") as QuestPage;
				pageQuest.InitAsEvent();
			}
			break;
		case "BtnPvp":
			// PVP opens without the inventory check.
			PageOutForSubPage();
			AddSubPage("Prefab/PVP/PvpMatchPage");
			break;
		case "BtnSoon":
			break;
		default:
			break;
		}
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage) {
		// Slides this page back in from the left and does not call the base handler.
		PageInForSubPage();
	}

	#endregion
}
