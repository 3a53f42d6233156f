/*
 * Runs a sixteen-step in-match tutorial. Each TutorialNext call that finds no text still typing
 * sets up the current step's dialogue or notice box, logs the step to analytics and moves on. The
 * call that reaches step 16 logs completion and destroys the whole tutorial object. At some steps
 * it hides the dialogue and stops blocking raycasts so clicks reach the match underneath, then
 * restores them later. It also changes Time.timeScale and toggles the match scene's charge bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMatch : TutorialPanel {
    /// <summary>
    /// Found in Start and left null if the scene has no MatchScene; steps 5 and 9 call into it.
    /// </summary>
    private MatchScene _matchScene;
    /// <summary>
    /// Toggling blocksRaycasts on this group decides whether the tutorial overlay catches clicks or
    /// lets them reach the match below.
    /// </summary>
    private CanvasGroup _canvasGroup;

    public TutorialMatch() {
    }

    protected override void Awake() {
        base.Awake();
        this._canvasGroup = base.GetComponent<CanvasGroup>();
    }

    protected override void Start() {
        // Set before base.Start, which runs the first TutorialNext; left at 0, that call would see
        // currentStep 0 equal to maxStep 0 and end the tutorial at once.
        this.maxStep = 16;

        MatchScene matchScene = FindObjectOfType<MatchScene>();
        if (matchScene != null) {
            this._matchScene = matchScene;
        }
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void TutorialNext() {
        base.TutorialNext();
        // Steps advance only when no text is still typing after the base class's skip, so a click
        // during typing finishes the message instead of moving on.
        if (!this._talkingPanel.isUpdateText) {
            // END
            if (this.currentStep == this.maxStep) {
                AnalyticsData_Tutorial.CompleteStep("TutorialMatch", this.currentStep, true);
                Destroy(this.gameObject);
            }
            else {
                switch (this.currentStep) {
                    case 0:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg1"));
                        // A zero size leaves the pulsing box with no visible area until a later
                        // step sizes it.
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;

                    case 1:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg2"));
                        break;

                    case 2:
                        this._imageNoticeBox.gameObject.SetActive(false);
                        this._talkingPanel.gameObject.SetActive(false);
                        // Hidden panels plus raycasts off hand the screen back to the match;
                        // Time.timeScale takes the saved match_time value, or 2 if none was saved.
                        this._canvasGroup.blocksRaycasts = false;
                        Time.timeScale = PlayerPrefs.GetFloat("match_time", 2.0f);
                        break;

                    case 3:
                        this._talkingPanel.gameObject.SetActive(true);
                        this._canvasGroup.blocksRaycasts = true;
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg3"));
                        break;

                    case 4:
                        this._imageNoticeBox.gameObject.SetActive(true);
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg4"));

                        // Anchors and pivot sit at the parent's bottom centre, so anchoredPosition
                        // (0, 230) puts the box's bottom edge 230 units above the parent's bottom
                        // edge; later steps keep this anchoring.
                        this._imageNoticeBox.rectTransform.anchorMin = new Vector2(0.5f, 0);
                        this._imageNoticeBox.rectTransform.anchorMax = new Vector2(0.5f, 0);
                        this._imageNoticeBox.rectTransform.pivot = new Vector2(0.5f, 0);

                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(200, 150);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 230);
                        break;

                    case 5:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg5"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(380, 40);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 437);

                        // The charge bar stays visible for steps 5 to 8 and is hidden again at
                        // step 9.
                        this._matchScene.ShowChargePowBar(true);
                        break;

                    case 6:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg6"));
                        break;

                    case 7:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg7"));
                        break;

                    case 8:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg8"));
                        break;

                    case 9:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg9"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(200, 150);
                        this._imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 230);
                        this._matchScene.ShowChargePowBar(false);
                        break;

                    case 10:
                        this._talkingPanel.gameObject.SetActive(false);
                        this._canvasGroup.blocksRaycasts = false;
                        break;

                    case 11:
                        this._imageNoticeBox.gameObject.SetActive(false);
                        break;

                    case 12:
                        // Collapsed before reactivation so the box comes back with no area behind
                        // message 10; step 13 restores 200 x 150 at the (0, 230) position set at
                        // step 9.
                        this._imageNoticeBox.rectTransform.sizeDelta = Vector2.zero;
                        this._imageNoticeBox.gameObject.SetActive(true);
                        this._talkingPanel.gameObject.SetActive(true);
                        this._canvasGroup.blocksRaycasts = true;
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("newTutorialMatchMsg10"));
                        break;
                    case 13:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(200f, 150f);
                        this._talkingPanel.gameObject.SetActive(false);
                        this._canvasGroup.blocksRaycasts = false;
                        break;
                    case 14:
                        this._imageNoticeBox.gameObject.SetActive(false);
                        break;
                    // Nothing is set up here, but the step is still logged and counted, so the
                    // ending needs one more call.
                    case 15:
                        break;

                    // Reached only for a step without a case, such as a negative value passed to
                    // TutorialSetStep.
                    default:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                }
                // Logged before the increment, so each call records the step it just set up.
                AnalyticsData_Tutorial.CompleteStep("TutorialMatch", this.currentStep);
                this.currentStep++;
            }
        }
    }
}
