/*
 * Drives a 21-step guided walkthrough: each TutorialNext call runs the case for currentStep,
 * reports it to AnalyticsData_Tutorial, then advances the counter. Talking-panel steps block taps
 * through the CanvasGroup, while highlight steps let taps reach the UI below. Step 19 stores a
 * TUTORIAL_STEP value in PlayerPrefs and lifts the MainScene tutorial block. The call after step
 * 20 destroys the panel.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialSuperTrain : TutorialPanel
{
	/// <summary>
	/// Fetched in Awake. When blocksRaycasts is true, taps stop at the panel; when it is false,
	/// they reach the screen underneath.
	/// </summary>
	private CanvasGroup _canvasGroup;

	protected override void Awake()
	{
		base.Awake();
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	protected override void Start()
	{
		// With maxStep 21, the switch runs steps 0 through 20. The next call that gets past the
		// text check matches the equality test and destroys the panel instead.
		maxStep = 21;
		base.Start();
	}

	/// <summary>
	/// Empty and without a base.Update call, so any per-frame work in the base class is skipped for
	/// this panel.
	/// </summary>
	protected override void Update()
	{
	}

	public override void TutorialNext()
	{
		base.TutorialNext();
		// While isUpdateText is true, the call returns before the switch and before currentStep++,
		// so the same step runs on the next call.
		if (_talkingPanel.isUpdateText)
		{
			return;
		}
		if (currentStep == maxStep)
		{
			AnalyticsData_Tutorial.CompleteStep("TutorialFootballerDetail", currentStep, false);
			Object.Destroy(base.gameObject);
			return;
		}
		switch (currentStep)
		{
		case 0:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg1"), 1);
			break;
		case 1:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg2"), 1);
			break;
		case 2:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg3"), 1);
			break;
		case 3:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg4"), 1);
			break;
		case 4:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(100f, 100f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-255f, -420f);
			// From here taps pass through so the player can press the highlighted control; step 9
			// blocks them again when messages return.
			_canvasGroup.blocksRaycasts = false;
			_talkingPanel.gameObject.SetActive(false);
			break;
		case 5:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(240f, 100f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-187f, -318f);
			// From() starts the box at x 453 and slides it over 0.5 s to the x -187 just set,
			// keeping y -318.
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(453f, -318f), 0.5f).From();
			break;
		case 6:
			_talkingPanel.gameObject.SetActive(false);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(110f, 110f);
			break;
		case 7:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(380f, 90f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, -95f);
			break;
		case 8:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(160f, 60f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(241f, 385f);
			break;
		case 9:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(580f, 80f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, 70f);
			_canvasGroup.blocksRaycasts = true;
			_talkingPanel.gameObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 320f);
			_talkingPanel.gameObject.SetActive(true);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg5"), 1);
			break;
		case 10:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg6"), 1);
			break;
		case 11:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg7"), 1);
			break;
		case 12:
			_talkingPanel.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = false;
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(275f, 80f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(150f, -10f);
			break;
		case 13:
			_talkingPanel.gameObject.SetActive(true);
			_imageNoticeBox.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = true;
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg8"), 1);
			break;
		case 14:
			_imageNoticeBox.gameObject.SetActive(true);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(420f, 320f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(110f, 30f);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg9"), 1);
			break;
		case 15:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(280f, 115f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(170f, -260f);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg10"), 1);
			break;
		case 16:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg11"), 1);
			break;
		case 17:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg12"), 1);
			break;
		case 18:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(270f, 80f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(175f, -170f);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg13"), 1);
			break;
		case 19:
		{
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialSuperTrainMsg14"), 1);
			_imageNoticeBox.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = true;
			// Save writes the value to disk at once instead of waiting for the application to
			// quit.
			PlayerPrefs.SetInt("TUTORIAL_STEP", 14);
			PlayerPrefs.Save();
			// FindObjectOfType returns null when no MainScene exists, which the check guards.
			MainScene mainScene = Object.FindObjectOfType<MainScene>();
			if (mainScene != null)
			{
				mainScene._tutorialBlock = false;
			}
			break;
		}
		case 20:
			_talkingPanel.gameObject.SetActive(false);
			// The last step leaves only the highlight at the bottom, with taps passing through to
			// it.
			_canvasGroup.blocksRaycasts = false;
			_imageNoticeBox.gameObject.SetActive(true);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(100f, 145f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, -410f);
			break;
		default:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0f, 0f);
			break;
		}
		// The step just executed is reported before the increment, so this call reports steps 0 to
		// 20.
		AnalyticsData_Tutorial.CompleteStep("TutorialFootballerDetail", currentStep, false);
		currentStep++;
	}

	/// <summary>
	/// After the base call, From() places the box 640 units right of its current anchoredPosition
	/// and slides it back over 0.5 s. For example, a box at (100, 50) starts at (740, 50).
	/// </summary>
	public override void SetNoticeBoxPosition(Vector2 position)
	{
		base.SetNoticeBoxPosition(position);
		_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(_imageNoticeBox.rectTransform.anchoredPosition.x + 640f, _imageNoticeBox.rectTransform.anchoredPosition.y), 0.5f).From();
	}
}
