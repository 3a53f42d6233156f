using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Tap-through for tutorial step 6, training a footballer; it reports under "TutorialTrain" and
/// destroys itself when it finishes. The pages advance it: the Team tab (MainScene), ButtonTrain
/// (TeamPage), the footballer icon and its confirm (TeamTrainPage), a material slot (TrainPage),
/// the material icon and its confirm (TrainSelectPage), then ButtonTrain (TrainPage). The icon
/// steps are placed by the pages through SetNoticeBoxPosition; a step whose button has no known
/// place hides the box, as the other panels do for a step without a case.
/// </summary>
public class TutorialTrain : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake()
	{
		base.Awake();
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	protected override void Start()
	{
		// Steps 0 to 8 each run once; the call after step 8 reports completion and destroys the
		// panel.
		maxStep = 9;

		base.Start();
	}

	protected override void Update()
	{
	}

	public override void TutorialNext()
	{
		base.TutorialNext();

		// Taps while the coach text is still updating are ignored.
		if (_talkingPanel.isUpdateText == false)
		{
			if (currentStep == maxStep)
			{
				AnalyticsData_Tutorial.CompleteStep("TutorialTrain", currentStep, true);

				Destroy(this.gameObject);
			}
			else
			{
				switch (currentStep)
				{
					case 0:
						_talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialTrainMsg1"));
						break;
					case 1:
						// The Team button of the bottom menu, where every panel points first.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-255, -420);

						// Taps pass through the overlay to the pages from here on.
						_canvasGroup.blocksRaycasts = false;
						_talkingPanel.gameObject.SetActive(false);
						break;
					case 3:
					case 6:
						// A footballer icon; the page puts the box on it with SetNoticeBoxPosition.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
						break;
					case 4:
					case 7:
						// The confirm button of the select menu popup.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(370, 85);
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 0);
						break;
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
						break;
				}
				AnalyticsData_Tutorial.CompleteStep("TutorialTrain", currentStep, false);
				currentStep++;
			}
		}
	}

	public override void SetNoticeBoxPosition(Vector2 position)
	{
		base.SetNoticeBoxPosition(position);

		// The box slides in from 640 units to the right of the given place.
		_imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(_imageNoticeBox.rectTransform.anchoredPosition.x + 640, _imageNoticeBox.rectTransform.anchoredPosition.y), 0.5f).From();
	}
}
