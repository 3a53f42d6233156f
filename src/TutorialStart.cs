/*
 * Shows three intro messages, then prepares a tutorial match on the fourth TutorialNext call. It
 * loads mission data from a JSON resource chosen by language and sets a fresh team and five zero
 * reward indices in GameData. It then records tutorial progress in PlayerPrefs and loads
 * MatchScene.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TutorialStart : TutorialPanel {

    public TutorialStart() {
    }

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        // Set before base.Start runs step 0; otherwise that first call would start the match.
        this.maxStep = 3;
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
                string text = string.Empty;
                // Only the exact value "Chinese" picks the base resource; every other language
                // uses the _en variant.
                if (K_Localization.language == "Chinese") {
                    text = "TutorialMissionData";
                }
                else {
                    text = "TutorialMissionData_en";
                }

                TextAsset jsonFile = Resources.Load<TextAsset>(text);
                // Resources.Load returns null when the asset is missing, so both resources must
                // exist under a Resources folder.
                JSONNode missionJson = JSON.Parse(jsonFile.text);

                Singleton<GameData>.Instance.matchMissionData = new MissionData(missionJson, MissionData.Type.kMisson);

                TeamData team = new TeamData(true);
                Singleton<GameData>.Instance.matchTeamData = team;

                AnalyticsData_Tutorial.CompleteStep("TutorialStart", this.currentStep, true);
                Singleton<GameData>.Instance.listRewardIndex.Clear();
                // Replaces any previous entries with exactly five zeros.
                for (int i = 0; i < 5; i++) {
                    Singleton<GameData>.Instance.listRewardIndex.Add(0);
                }
                PlayerPrefs.SetInt("TUTORIAL_STEP", 2);
                // Saved before the scene load, so the progress value 2 is on disk when the level
                // changes.
                PlayerPrefs.Save();

                Singleton<LoadLevelManager>.Instance.LoadLevel("MatchScene");
            }
            else {
                switch (this.currentStep) {
                    case 0:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("tutorialStartMsg1"));
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                    case 1:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("tutorialStartMsg2"));
                        break;
                    case 2:
                        this._talkingPanel.InputText(TutorialManager.Instance.GetTutorialLocalizeText("tutorialStartMsg3"));
                        break;
                    default:
                        this._imageNoticeBox.rectTransform.sizeDelta = new Vector2(0, 0);
                        break;
                }
                AnalyticsData_Tutorial.CompleteStep("TutorialStart", this.currentStep);
                this.currentStep++;
            }
        }
    }
}
