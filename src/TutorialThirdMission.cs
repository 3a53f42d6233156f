/*
 * Runs an 11-step mission walkthrough, one case per TutorialNext call, and reports each step to
 * AnalyticsData_Tutorial. In steps 0 to 4 a notice box slides into view while taps pass through.
 * Steps 6 to 9 show messages, with the box re-anchored to the top edge. The call after step 10
 * destroys the panel.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialThirdMission : TutorialPanel
{
	private CanvasGroup _canvasGroup;

	/// <summary>
	/// Null when no GameObject named MainScene exists at Awake.
	/// </summary>
	private MainScene _mainScene;

	protected override void Awake()
	{
		base.Awake();
		_canvasGroup = GetComponent<CanvasGroup>();
		GameObject gameObject = GameObject.Find("MainScene");
		if (gameObject != null)
		{
			_mainScene = gameObject.GetComponent<MainScene>();
		}
		// Set in Awake, before Start, so steps 0 through 10 run and the following accepted call
		// destroys the panel.
		maxStep = 11;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void TutorialNext()
	{
		base.TutorialNext();
		if (_talkingPanel.isUpdateText)
		{
			return;
		}
		if (currentStep == maxStep)
		{
			AnalyticsData_Tutorial.CompleteStep("TutorialThirdMission", currentStep, true);
			Object.Destroy(base.gameObject);
			return;
		}
		switch (currentStep)
		{
		case 0:
			_talkingPanel.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = false;
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(280f, 210f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(165f, -230f);
			// The slide-in from (427, -170) plays only when prePage is nonzero; otherwise the box
			// appears in place at (165, -230).
			if (_mainScene.prePage != 0)
			{
				_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(427f, -170f), 0.5f).From();
			}
			break;
		case 1:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(565f, 160f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, 120f);
			// SetDelay waits 0.5 s before the 0.5 s slide from x 640 to x 0 begins. Step 2 repeats
			// the same highlight.
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640f, 120f), 0.5f).From().SetDelay(0.5f);
			break;
		case 2:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(565f, 160f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, 120f);
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640f, 120f), 0.5f).From().SetDelay(0.5f);
			break;
		case 3:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(550f, 150f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, -132f);
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640f, -132f), 0.5f).From();
			break;
		case 4:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(500f, 110f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0f, 150f);
			_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640f, 150f), 0.5f).From();
			break;
		case 5:
			_talkingPanel.gameObject.SetActive(false);
			_imageNoticeBox.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = false;
			break;
		case 6:
			_talkingPanel.gameObject.SetActive(true);
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialThirdMissionMsg1"), 1);
			break;
		case 7:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialThirdMissionMsg2"), 1);
			// Anchoring to the top centre with a top pivot makes (-235, -100) measure from the
			// parent's top edge, with the box hanging down from there. No later step resets these
			// anchors.
			_imageNoticeBox.rectTransform.anchorMin = new Vector2(0.5f, 1f);
			_imageNoticeBox.rectTransform.anchorMax = new Vector2(0.5f, 1f);
			_imageNoticeBox.rectTransform.pivot = new Vector2(0.5f, 1f);
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(170f, 65f);
			_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-235f, -100f);
			break;
		case 8:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialThirdMissionMsg3"), 1);
			break;
		case 9:
			_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialThirdMissionMsg4"), 1);
			break;
		case 10:
			_talkingPanel.gameObject.SetActive(false);
			_canvasGroup.blocksRaycasts = false;
			break;
		default:
			_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0f, 0f);
			break;
		}
		// Steps 0 to 10 are reported here before the increment. Completion is reported with true
		// on the destroy path.
		AnalyticsData_Tutorial.CompleteStep("TutorialThirdMission", currentStep, false);
		currentStep++;
	}
}
