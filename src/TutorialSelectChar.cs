/*
 * Plays two localized messages. On the third TutorialNext call it loads the CharacterDialog prefab
 * as a child of this panel, disables this object's Button and destroys only the dialogue panel,
 * leaving the tutorial object in place. Unlike the other panels, it logs no analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSelectChar : TutorialPanel {
    private Button _button;

    public TutorialSelectChar() {
    }

    protected override void Awake() {
        base.Awake();
        this._button = this.transform.GetComponent<Button>();
    }

    protected override void Start() {
        // Set before base.Start runs the first step; left at 0, that first call would take the
        // ending branch.
        this.maxStep = 2;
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
                GameObject tutorialScene = Instantiate(Resources.Load("Prefab/Tutorial/CharacterDialog")) as GameObject;
                // worldPositionStays false keeps the prefab's local layout under this panel.
                tutorialScene.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(), false);

                this._button.enabled = false;
                Destroy(this._talkingPanel.gameObject);
            }
            else {
                switch (this.currentStep) {
                    case 0:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("tutorialSelectCharMsg1"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;

                    case 1:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("tutorialSelectCharMsg2"));
                        break;


                    default:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                }

                this.currentStep++;
            }
        }
    }
}
