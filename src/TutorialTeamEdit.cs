/*
 * Runs a 13-step team-editing walkthrough, one case per TutorialNext call, and reports each step
 * to AnalyticsData_Tutorial. Start builds a looping finger animation whose target depends on which
 * of footballer IDs 108, 109 or 110 the user owns. Step 4 shows and restarts that animation, and
 * step 5 kills and hides it. Step 11 stores a TUTORIAL_STEP value and lifts the MainScene tutorial
 * block. The call after step 12 destroys the panel.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialTeamEdit : TutorialPanel
{
	private CanvasGroup _canvasGroup;

	/// <summary>
	/// Child named ImageFinger, found in Awake and hidden until step 4.
	/// </summary>
	private RectTransform _rtFinger;

	/// <summary>
	/// Stays null unless the user owns one of the three matched footballer IDs.
	/// </summary>
	private Sequence _fingerAction;

	protected override void Awake()
	{
		base.Awake();
		_canvasGroup = GetComponent<CanvasGroup>();
		_rtFinger = base.transform.Find("ImageFinger").GetComponent<RectTransform>();
		_rtFinger.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		maxStep = 13;
		base.Start();
		// Each matching footballer overwrites _fingerAction, so when several are owned, the last
		// one in enumeration order decides the target.
		foreach (FootballerData item in Singleton<GameData>.Instance.userData.GetAllFootballerData())
		{
			switch (item.footballerID)
			{
			case 108:
				// The finger moves linearly over 1 s to the target, then snaps in 0 s back to the
				// localPosition captured here. It repeats forever (-1 loops), with a 0.5 s
				// interval at the start. For ID 108 it travels to (46, -206).
				_fingerAction = DOTween.Sequence().Append(_rtFinger.DOLocalMove(new Vector3(46f, -206f, 0f), 1f)).SetEase(Ease.Linear).Append(_rtFinger.DOLocalMove(_rtFinger.localPosition, 0f)).SetEase(Ease.Linear)
					.SetLoops(-1)
					.PrependInterval(0.5f);
				break;
			case 109:
				_fingerAction = DOTween.Sequence().Append(_rtFinger.DOLocalMove(new Vector3(180f, -125f, 0f), 1f)).SetEase(Ease.Linear).Append(_rtFinger.DOLocalMove(_rtFinger.localPosition, 0f)).SetEase(Ease.Linear)
					.SetLoops(-1)
					.PrependInterval(0.5f);
				break;
			case 110:
				_fingerAction = DOTween.Sequence().Append(_rtFinger.DOLocalMove(new Vector3(180f, 0f, 0f), 1f)).SetEase(Ease.Linear).Append(_rtFinger.DOLocalMove(_rtFinger.localPosition, 0f)).SetEase(Ease.Linear)
					.SetLoops(-1)
					.PrependInterval(0.5f);
				break;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void TutorialNext()
	{
		base.TutorialNext();
		// While isUpdateText is true, neither the switch nor the increment runs, so the same step
		// repeats on the next call.
		if (_talkingPanel.isUpdateText)
		{
			return;
		}
		if (currentStep == maxStep)
		{
			AnalyticsData_Tutorial.CompleteStep("TutorialTeamEdit", currentStep, true);
			Object.Destroy(base.gameObject);
			return;
		}
		switch (currentStep)
		{
		case 0:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg1"), 1);
			break;
		case 1:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(100f, 100f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-255f, -420f);
			_canvasGroup.blocksRaycasts = false;
			_talkingPanel.gameObject.SetActive(false);
			break;
		case 2:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(240f, 100f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-187f, 152f);
			// The highlight slides over 0.5 s from x 453 to x -187, at y 152.
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(453f, 152f), 0.5f).From();
			break;
		case 3:
			_canvasGroup.blocksRaycasts = true;
			_talkingPanel.gameObject.SetActive(true);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0f, 0f);
			// Hidden here and shown again at step 6, when 200×60 highlights step along y 262 at x
			// -205, 0 and 210.
			_imageNoticeBox.gameObject.SetActive(false);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg2"), 1);
			break;
		case 4:
			_canvasGroup.blocksRaycasts = false;
			_talkingPanel.gameObject.SetActive(false);
			_rtFinger.gameObject.SetActive(true);
			// Restart replays the sequence from its beginning, including the 0.5 s interval.
			_fingerAction.Restart();
			break;
		case 5:
			// A killed tween cannot be restarted, so the finger animates only during step 4.
			_fingerAction.Kill(true);
			_rtFinger.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = true;
			_talkingPanel.gameObject.SetActive(true);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg3"), 1);
			break;
		case 6:
			_imageNoticeBox.gameObject.SetActive(true);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg4"), 1);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(200f, 60f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-205f, 262f);
			break;
		case 7:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg5"), 1);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(200f, 60f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, 262f);
			break;
		case 8:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg6"), 1);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(200f, 60f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(210f, 262f);
			break;
		case 9:
			// Raises the talking panel to y 330, above the tall 65×320 highlight placed at y 40.
			_talkingPanel.gameObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 330f);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg7"), 1);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(65f, 320f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(290f, 40f);
			break;
		case 10:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg8"), 1);
			break;
		case 11:
		{
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTeamEditMsg9"), 1);
			// Save writes the stored progress to disk at once.
			PlayerPrefs.SetInt("TUTORIAL_STEP", 5);
			PlayerPrefs.Save();
			MainScene mainScene = Object.FindObjectOfType<MainScene>();
			if (mainScene != null)
			{
				mainScene._tutorialBlock = false;
			}
			break;
		}
		case 12:
			_canvasGroup.blocksRaycasts = false;
			_talkingPanel.gameObject.SetActive(false);
			_imageNoticeBox.gameObject.SetActive(true);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(100f, 145f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, -410f);
			break;
		default:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0f, 0f);
			break;
		}
		// The executed step is reported before the increment. The destroy path reports maxStep
		// with true instead.
		AnalyticsData_Tutorial.CompleteStep("TutorialTeamEdit", currentStep, false);
		currentStep++;
	}
}
