/*
 * Base for the tutorial panels. Awake binds the TalkingPanel and NoticeBox children and starts the
 * box pulsing, and Start runs the first step. Subclasses override TutorialNext with their own step
 * sequence up to maxStep.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialPanel : MonoBehaviour {
    protected TalkingPanel _talkingPanel;
    protected Image _imageNoticeBox;
    protected int currentStep;
    protected int maxStep;

    public TutorialPanel() {
    }

    protected virtual void Awake() {
        this._talkingPanel = this.transform.Find("TalkingPanel").GetComponent<TalkingPanel>();
        this._imageNoticeBox = this.transform.Find("NoticeBox").GetComponent<Image>();

        Sequence sequence = DOTween.Sequence();
        // Scales from 1 to 1.1 and back, 0.5 s each way, looping forever; SetUpdate(true) keeps
        // the pulse running when Time.timeScale changes.
        sequence.Append(this._imageNoticeBox.rectTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f)).Append(this._imageNoticeBox.rectTransform.DOScale(new Vector3(1, 1, 1), 0.5f)).SetUpdate(true).SetLoops(-1);
    }

    protected virtual void Start() {
        if (this._talkingPanel != null) {
            this.TutorialNext();
        }
    }

    protected virtual void Update() {
    }

    public virtual void TutorialNext() {
        if (this._talkingPanel.isUpdateText) {
            this._talkingPanel.SkipText();
        }
    }

    public virtual void TutorialSetStep(int step) {
        // Steps above maxStep are ignored; a step equal to maxStep runs the subclass's ending
        // branch.
        if (step <= this.maxStep) {
            this.currentStep = step;
            this.TutorialNext();
        }
    }

    public virtual void SetNoticeBoxPosition(Vector2 position) {
        if (this._imageNoticeBox != null) {
            this._imageNoticeBox.rectTransform.anchoredPosition = position;
        }
    }

    public virtual int CurrentStep() {
        return this.currentStep;
    }

    protected void SetDelayImageNoticeBox(Vector2 size, float delayTime = 0.5f) {
        Sequence sequence = DOTween.Sequence();
        // The box snaps to zero size, the fade to full alpha over delayTime serves as the wait,
        // then it snaps to size; with the 0.5 default it reappears after half a second.
        sequence.Append(this._imageNoticeBox.rectTransform.DOSizeDelta(Vector2.zero, 0f)).Append(this._imageNoticeBox.DOFade(1, delayTime)).Append(this._imageNoticeBox.rectTransform.DOSizeDelta(size, 0f));
    }
}
