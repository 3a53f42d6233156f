/*
 * Switches between tabbed panels, each made of a Toggle and a RectTransform that moves and rotates
 * in and out with DOTween. Start snaps every tab to its initial state and subscribes to each tab's
 * fade-in completion. ToggleChanged fades the old tab out and the new one in, and disables the tab
 * buttons for the transition. The buttons are re-enabled when the new tab's fade-in finishes.
 * onSwitchTab fires when a switch starts and onSwitchTabAniFinish when the fade-in ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class TabContainer : MonoBehaviour
{
    public TabElement[] tabs;

    int _preTabId;
    int _currTabId;

    /// <summary>
    /// Separates calls made before Start, which only record the tab to open, from later calls,
    /// which animate.
    /// </summary>
    bool _isSetup = false;

    public float transitionDuration = 0.7f;     // FocusIn/FocuOut 을 수행하는 시간

    /// <summary>
    /// Holds the last state pushed to the buttons. It starts true, so an initial EnableTabBtn(true)
    /// does nothing.
    /// </summary>
    bool _enableTransition = true;

    public int preTabId { get { return _preTabId; } }
    public int currTabId { get { return _currTabId; } }

    // 탭이 변경됨.
    public delegate void OnSwitchTab(int tabId);
    public event OnSwitchTab onSwitchTab;

    // 탭 변경 연출 끝남.
    public delegate void OnSwitchTabAniFinish(int tabId);
    public event OnSwitchTab onSwitchTabAniFinish;

    [Serializable]
    public class TabElement
    {
        public Toggle tabSelectBtn;
        public RectTransform tabContent;

        public Vector3              fadeInFromPosition;
        public Vector3              fadeInFromAngle;
        public Vector3              stopPosition;
        public Vector3              stopAngle;
        public Vector3              fadeOutToPosition;
        public Vector3              fadeOutToAngle;

        public delegate void OnFadeInFinish( TabElement tab );
        public event OnFadeInFinish onFadeInFinish;

        public delegate void OnFadeOutFinish(TabElement tab);
        public event OnFadeOutFinish onFadeOutFinish;

        public void FadeIn(float time)
        {
            // reset
            if (tabContent.gameObject.activeSelf == false)
                tabContent.gameObject.SetActive(true);

            // The content is first snapped to its resting pose. The From() tweens below then start
            // at the fade-in pose and end back here.
            tabContent.anchoredPosition3D           = stopPosition;
            tabContent.localRotation                = Quaternion.Euler(stopAngle);

            if (time > 0)
            {
                Sequence seq = DOTween.Sequence();

                // SetUpdate(true) runs the tweens on unscaled time, so tabs still animate while
                // Time.timeScale is 0.
                seq.Append(
                        tabContent.DOAnchorPos3D(fadeInFromPosition, time)
                        .From()
                        .SetUpdate(true)
                        .SetEase(Ease.InOutExpo)
                    );

                // Inserted at time 0, so the rotation runs alongside the move rather than after
                // it.
                seq.Insert(
                    0.0f,
                        tabContent.DOLocalRotate(fadeInFromAngle, time)
                        .From()
                        .SetUpdate(true)
                        .SetEase(Ease.InOutExpo)
                    );

                // Appended after both tweens, so listeners learn of the finish only when the whole
                // animation has ended.
                seq.AppendCallback(()=> {
                    OnFadeInSeqFinish();
                });
            }
            else
            {
                // A time of zero or less skips tweening and reports completion synchronously,
                // inside the FadeIn call.
                OnFadeInSeqFinish();
            }
        }

        void OnFadeInSeqFinish()
        {
            if (onFadeInFinish != null)
            {
                onFadeInFinish(this);
            }
        }

        public void FadeOut(float time)
        {
            // reset
            if (tabContent.gameObject.activeSelf == false)
                tabContent.gameObject.SetActive(true);

            // FadeOut also starts from the resting pose but tweens forward to the fade-out pose,
            // with no From().
            tabContent.anchoredPosition3D       = stopPosition;
            tabContent.localRotation            = Quaternion.Euler(stopAngle);

            if (time > 0)
            {
                Sequence seq = DOTween.Sequence();

                seq.Append(
                        tabContent.DOAnchorPos3D(fadeOutToPosition, time)
                        .SetUpdate(true)
                        .SetEase(Ease.InOutExpo)
                    );

                seq.Insert(
                    0.0f,
                        tabContent.DOLocalRotate(fadeOutToAngle, time)
                        .SetUpdate(true)
                        .SetEase(Ease.InOutExpo)
                    );

                seq.AppendCallback(() => {
                    OnFadeOutSeqFinish();
                });
            }
            else
            {
                OnFadeOutSeqFinish();
            }
        }

        void OnFadeOutSeqFinish()
        {
            if (onFadeOutFinish != null)
            {
                onFadeOutFinish(this);
            }

            // The content is deactivated after listeners run, so FadeOut(0) hides it at once.
            tabContent.gameObject.SetActive(false);
        }
    }

    //
    void Awake()
    {
        _preTabId   = 0;
        _currTabId  = 0;
    }

    // Use this for initialization
    void Start()
    {
        // 1회성
        for (int i = 0; i < tabs.Length; ++i)
        {
            // currTabId is 0 unless ToggleChanged ran before Start and chose another tab.
            if (i != currTabId)
                tabs[i].FadeOut(0);
            else
            {
                tabs[i].tabSelectBtn.isOn = true;
                tabs[i].FadeIn(0);
            }
            // This subscription comes after the FadeIn(0) call, so the initial fade-in raises no
            // onSwitchTabAniFinish.
            tabs[i].onFadeInFinish += OnTabFadeInFinish;
        }

        _isSetup = true;
    }

    void OnTabFadeInFinish(TabElement tab)
    {
        // The fade-in of whichever tab is entering ends a switch; fade-outs are not waited for.
        OnSwitchAniFinish();
    }

    void OnSwitchAniFinish()
    {
        EnableTabBtn(true);

        if (onSwitchTabAniFinish != null)
        {
            onSwitchTabAniFinish(currTabId);
        }
    }

    //
    public void ToggleChanged(Toggle toggle)
    {
        // A toggle that is not in tabs leaves id at currTabId, so no switch happens, but the click
        // sound still plays.
        int id = currTabId;
        for (int i = 0; i < tabs.Length; ++i)
        {
            if (tabs[i].tabSelectBtn == toggle)
            {
                id = i;
                break;
            }
        }

        ToggleChanged(id);
        Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
    }

    //
    public void ToggleChanged( int toggleId)
    {
        ToggleChanged(toggleId, transitionDuration);
    }

    //
    public void ToggleChanged(int toggleId, float duration)
    {
        if (_isSetup == true)
        {
            if (toggleId != currTabId)
            {
                // The old tab starts fading and the buttons lock before _currTabId changes. With
                // duration 0, FadeOut hides the old tab at once. FadeIn below then fires the
                // finish synchronously, so the buttons are enabled again before this method
                // returns.
                tabs[currTabId].FadeOut(duration);  // 이전탭 아웃
                EnableTabBtn(false);

                _preTabId = _currTabId;
                _currTabId = toggleId;

                // _currTabId is already updated, so if setting isOn leads back into ToggleChanged
                // for this tab, the id equals currTabId and nothing repeats.
                tabs[currTabId].tabSelectBtn.isOn = true;
                tabs[currTabId].FadeIn(duration);   // 새 탭 등장

                if (onSwitchTab != null)
                {
                    onSwitchTab(currTabId);
                }
            }
        }
        else
        {
            // Before Start, there is no fade-out or button lock: the id is only recorded and
            // shown, and Start later hides the other tabs. In both branches toggleId must be a
            // valid index into tabs.
            _currTabId = toggleId;

            tabs[currTabId].tabSelectBtn.isOn = true;
            tabs[currTabId].FadeIn(0);          // 새 탭 등장

            if (onSwitchTab != null)
            {
                onSwitchTab(currTabId);
            }
        }
    }

    public void EnableTabBtn(bool enableBtn)
    {
        // The loop is skipped when the requested state is already applied. Tabs without a Toggle
        // are ignored.
        if (_enableTransition != enableBtn)
        {
            _enableTransition = enableBtn;

            for (int i = 0; i < tabs.Length; ++i)
            {
                if (tabs[i].tabSelectBtn != null)
                {
                    tabs[i].tabSelectBtn.interactable = _enableTransition;
                }
            }
        }
    }
}
