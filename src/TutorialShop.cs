/*
 * Shows four localized shop messages and moves the pulsing notice box between spots, logging and
 * incrementing at each step. The call at step 4 logs completion and stops the overlay catching
 * clicks. It then destroys only the dialogue panel, so the box and this object stay on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialShop : TutorialPanel {
    private CanvasGroup _canvasGroup;

    public TutorialShop() {
    }

    protected override void Awake() {
        base.Awake();
        this._canvasGroup = base.GetComponent<CanvasGroup>();
    }

    protected override void Start() {
        // Must be set before base.Start triggers step 0, or that call would hit the ending branch.
        this.maxStep = 4;
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void TutorialNext() {
        base.TutorialNext();
        if (!this._talkingPanel.isUpdateText) {
            // END
            if (this.currentStep == this.maxStep) {
                AnalyticsData_Tutorial.CompleteStep("TutorialShop", this.currentStep, true);
                // With raycasts off, clicks go through the remaining overlay to the shop beneath.
                this._canvasGroup.blocksRaycasts = false;
                Destroy(this._talkingPanel.gameObject);
            }
            else {
                switch (this.currentStep) {
                    case 0:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialShopMsg1"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                    case 1:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialShopMsg2"));
                        // 530 x 200 box at (0, 100); step 2 keeps this layout for its message.
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(530, 200);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 100);
                        break;

                    case 2:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialShopMsg3"));
                        break;

                    case 3:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialShopMsg4"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(160, 60);
                        // A smaller 160 x 60 box moved to (170, 30) for the last message.
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(170, 30);
                        break;

                    default:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                }
                // Logs the step just shown, then advances.
                AnalyticsData_Tutorial.CompleteStep("TutorialShop", this.currentStep);
                this.currentStep++;
            }
        }
    }
}
