/*
 * Runs a fifteen-step tutorial over the main scene. It mostly moves and resizes the pulsing notice
 * box with sliding DOTween entrances, then shows eight localized messages. Each TutorialNext call
 * that finds no text typing sets up the current step, logs it and increments the counter. The call
 * at step 15 logs completion and destroys the tutorial object. Step 0 reads the main scene's
 * prePage, so Awake must find a MainScene component.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSecondMission : TutorialPanel {
    private CanvasGroup _canvasGroup;
    private MainScene _mainScene;

    public TutorialSecondMission() {
    }

    protected override void Awake() {
        base.Awake();
        this._canvasGroup = base.GetComponent<CanvasGroup>();

        GameObject mainScene = GameObject.Find("MainScene");
        if (mainScene != null) {
            this._mainScene = mainScene.GetComponent<MainScene>();
        }
        // Set in Awake, so it is in place before Start runs the first step.
        this.maxStep = 15;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void TutorialNext() {
        base.TutorialNext();
        // A message still typing is finished first, and the step stays where it is.
        if (!this._talkingPanel.isUpdateText) {
            // END
            if (this.currentStep == this.maxStep) {
                AnalyticsData_Tutorial.CompleteStep("TutorialSecondMission", this.currentStep, true);
                Destroy(this.gameObject);
            }
            else {
                switch (this.currentStep) {
                    case 0:
                        this._talkingPanel.gameObject.SetActive(false);
                        // From the first step the dialogue is hidden and clicks pass through to
                        // the scene.
                        this._canvasGroup.blocksRaycasts = false;

                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(280, 210);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(165, -230);

                        if (this._mainScene.prePage != MainScene.PageTag.Home) {
                            // From() tweens from (427, -170) to the position just set, so the
                            // anchoredPosition line must come first; when the previous page is
                            // Home the box appears in place without sliding.
                            this._imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640 - (213), -170), 0.5f).From();
                        }
                        break;

                    case 1:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(565, 160);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 120);

                        // Slides in from x 640 to x 0 over 0.5 s after a 0.5 s delay; step 2
                        // repeats the same layout and slide.
                        this._imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640, 120), 0.5f).From().SetDelay(0.5f);
                        break;

                    case 2:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(565, 160);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 120);

                        this._imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640, 120), 0.5f).From().SetDelay(0.5f);
                        break;

                    case 3:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(550, 150);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -210);

                        // Same slide in from x 640, but with no delay.
                        this._imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640, -210), 0.5f).From();
                        break;
                    case 4:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(500, 110);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 150);

                        this._imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640, 150), 0.5f).From();
                        break;

                    case 5:
                        this._talkingPanel.gameObject.SetActive(false);
                        this._imageNoticeBox.gameObject.SetActive(false);
                        // Dialogue, box and raycast blocking all go off at this step.
                        this._canvasGroup.blocksRaycasts = false;
                        break;

                    case 6:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg1"));
                        break;

                    case 7:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg2"));
                        // Re-anchored to the parent's bottom centre with a bottom pivot, so (0,
                        // 200) puts the box's bottom edge 200 units above the parent's bottom;
                        // steps 11 and 14 keep this anchoring.
                        this._imageNoticeBox.rectTransform.anchorMin = new Vector2(0.5f, 0);
                        this._imageNoticeBox.rectTransform.anchorMax = new Vector2(0.5f, 0);
                        this._imageNoticeBox.rectTransform.pivot = new Vector2(0.5f, 0);

                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(490, 45);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 200);

                        break;

                    case 8:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg3"));
                        break;

                    case 9:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg4"));
                        break;

                    case 10:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg5"));
                        break;

                    case 11:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg6"));

                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(210, 105);
                        // 210 x 105 box at (2, 90), measured from the bottom anchor set at step 7.
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(2, 90);
                        break;

                    case 12:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg7"));
                        // The box collapses to no area for messages 7 and 8.
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;

                    case 13:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialSecondMissionMsg8"));
                        break;

                    case 14:
                        this._talkingPanel.gameObject.SetActive(false);
                        // Restores the step-11 size at the step-11 position, with the dialogue
                        // hidden and clicks passed through.
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(210, 105);
                        this._canvasGroup.blocksRaycasts = false;
                        break;

                    // Reached only for a step with no case, such as a negative value from
                    // TutorialSetStep.
                    default:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                }
                // Logs the step just set up, then advances.
                AnalyticsData_Tutorial.CompleteStep("TutorialSecondMission", this.currentStep);
                this.currentStep++;
            }
        }
    }
}
