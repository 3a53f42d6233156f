/*
 * Runs a 25-step guided tutorial on top of the TutorialPanel base, moving on one step for each
 * TutorialNext call. Each call runs the base behaviour first and then does nothing more while the
 * shared TalkingPanel is still typing. Otherwise it sets up the step at currentStep, reports it to
 * AnalyticsData_Tutorial and adds one to currentStep. A step either shows a localized line through
 * the talking panel or moves and resizes the notice box highlight, often sliding it in with a
 * DOTween From tween. The CanvasGroup's blocksRaycasts decides whether this panel catches clicks
 * or lets them reach the UI beneath, and the call made once currentStep equals maxStep reports
 * completion and destroys the tutorial object.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialCoreCombine : TutorialPanel
{
    /// <summary>
    /// CanvasGroup on this same GameObject; GetComponent gives null if there is none, and the first
    /// step that sets blocksRaycasts would then throw.
    /// </summary>
    CanvasGroup _canvasGroup;
    protected override void Awake()
    {
        base.Awake();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    protected override void Start()
    {
        // Set before base.Start runs, so anything it reads from maxStep already sees 25. Steps 0
        // to 24 each take one call, and a 26th call finishes.
        maxStep = 25;
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void TutorialNext()
    {
        base.TutorialNext();
        Debug.Log("12345");

        // While the talking panel is typing, the step is neither run nor recorded, so the current
        // line must finish before the tutorial moves on.
        if (!_talkingPanel.isUpdateText)
        {
            if (currentStep == maxStep)
            {
                // Completion is reported with currentStep 25 and true, and the whole tutorial
                // object is removed.
                AnalyticsData_Tutorial.CompleteStep("TutorialCoreCombine", currentStep, true);
                Destroy(gameObject);
            }
            else
            {
                switch (currentStep)
                {
                    case 0:
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg1"), 1);
                        break;
                    case 1:
                        // Step 1 puts a 100 by 100 highlight at (-255, -420), hides the talking
                        // panel and stops this panel from blocking raycasts, so clicks reach the
                        // control under the highlight. The panel is only hidden here after its
                        // typing has finished, so isUpdateText stays false while it is inactive
                        // and later calls are not held up.
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-255, -420);
                        _canvasGroup.blocksRaycasts = false;
                        _talkingPanel.gameObject.SetActive(false);
                        break;
                    case 2:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(240, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-187, -135);
                        // From() moves the box from (453, -135) to the position just set over 0.5
                        // s, so it slides in from the right.
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(453, -135), 0.5f, false).From();
                        break;
                    case 3:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(520, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, 0);
                        // Same slide from the right, but it starts 0.5 s after this call.
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(640, 0), 0.5f, false).From().SetDelay(0.5f);
                        break;
                    case 4:
                        // Step 4 brings the dialogue back. The panel is reactivated and given the
                        // second message, the highlight shrinks to zero size, and this panel
                        // catches clicks again.
                        _talkingPanel.gameObject.SetActive(true);
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg2"), 1);
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
                        _canvasGroup.blocksRaycasts = true;
                        break;
                    case 5:
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg3"), 1);
                        // Step 5 highlights a 360 by 360 area at (-125, 25) while the third
                        // message types. Steps 6 to 8 keep that highlight and show messages 4 to
                        // 6.
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 360);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-125, 25);
                        break;
                    case 6:
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg4"), 1);
                        break;
                    case 7:
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg5"), 1);
                        break;
                    case 8:
                        _talkingPanel.InputText(Singleton<TutorialManager>.Instance.GetTutorialLocalizeText("newTutorialCoreCombineMsg6"), 1);
                        break;
                    case 9:
                        // From step 9 on, the talking panel stays hidden and raycasts stay
                        // unblocked until the object is destroyed, so only the highlight guides
                        // the player.
                        _talkingPanel.gameObject.SetActive(false);
                        _canvasGroup.blocksRaycasts = false;

                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-127, 153);
                        break;
                    case 10:
                        // Steps 10 to 24 follow a pattern. A 110 by 110 box at (-250, 160) slides
                        // in from the right (10, 13, 16, 19, 22). A 360 by 85 box sits near the
                        // centre (11, 14, 17, 20, 23). A 100 by 100 box slides in from the left at
                        // a different spot each time (12, 15, 18, 21).
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-250, 160);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(390, 160), 0.5f, false).From();
                        break;
                    case 11:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 85);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -27);
                        break;
                    case 12:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-127, 22);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(-767, 22), 0.5f, false).From();
                        break;
                    case 13:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-250, 160);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(390, 160), 0.5f, false).From();
                        break;
                    case 14:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 85);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -20);
                        break;
                    case 15:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-263, 20);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(-903, 20), 0.5f, false).From();
                        break;
                    case 16:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-250, 160);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(390, 160), 0.5f, false).From();
                        break;
                    case 17:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 85);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -27);
                        break;
                    case 18:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(5, 21);
                        // The start point (-634, 32) differs in y from the target (5, 21), so the
                        // box moves a little on the slant as it slides in.
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(-634, 32), 0.5f, false).From();
                        break;
                    case 19:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-250, 160);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(390, 160), 0.5f, false).From();
                        break;
                    case 20:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 85);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -27);
                        break;
                    case 21:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(100, 100);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-127, -106);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(-767, -106), 0.5f, false).From();
                        break;
                    case 22:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(110, 110);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(-250, 160);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(390, 160), 0.5f, false).From();
                        break;
                    case 23:
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(360, 85);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(0, -27);
                        break;
                    case 24:
                        // Step 24, the last setup step, slides a 240 by 175 box in from the left,
                        // from (-455, 60) to (185, 60).
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(240, 175);
                        _imageNoticeBox.rectTransform.anchoredPosition = new Vector2(185, 60);
                        _imageNoticeBox.rectTransform.DOAnchorPos(new Vector2(-455, 60), 0.5f, false).From();
                        break;
                    default:
                        // Any step without its own case hides the highlight by giving it zero
                        // size.
                        _imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
                        break;
                }
                // The step is recorded with its index before the increment and false for not
                // finished; after step 0 runs, for example, 0 is recorded and currentStep becomes
                // 1.
                AnalyticsData_Tutorial.CompleteStep("TutorialCoreCombine", currentStep, false);
                currentStep++;
            }
        }
    }
}
