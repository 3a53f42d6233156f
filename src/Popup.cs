/*
 * Base for popups: at Start the "AnimationContent" child scales up from zero to 1.05 and settles
 * at 1 over 0.3 s, then the show callback fires. The first accepted click plays a sound, raises
 * btnClickCallback and shrinks the content to zero over 0.3 s; then the hide callback fires and
 * the popup destroys itself. Subclasses override these virtual steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class Popup : MonoBehaviour 
{
	protected RectTransform _animationContent;
	/// <summary>
	/// Set on the first accepted click and never cleared, so each popup takes one click.
	/// </summary>
	private bool isClicked;
	/// <summary>
	/// When not empty, only the button with this name is accepted.
	/// </summary>
	public string onlyButtonName = string.Empty;

	public Action<Popup, Button> btnClickCallback;
	public Action<Popup> showAnimationCompletedCallback;
	public Action<Popup, Button> hideAnimationCompletedCallback;
	
	protected virtual void Awake()
	{
		_animationContent = transform.Find ("AnimationContent").GetComponent<RectTransform> ();
	}
	
	protected virtual void Start()
	{
        _animationContent.localScale = Vector3.zero;
        var s = DOTween.Sequence();
        // SetUpdate(true) runs the tweens on unscaled time, so they play even when Time.timeScale
        // is 0.
        s.SetUpdate(true);
        s.Append(_animationContent.DOScale(Vector3.one * 1.05f, 0.2f).SetUpdate(true));
		s.Append(_animationContent.DOScale(Vector3.one, 0.1f).SetUpdate(true));
        s.OnComplete(() =>
        {
            OnShowAnimationFinish();
        });
        
	}
	
	protected virtual void Update()
	{
    }
	
	public virtual void OnButtonClick(Button button)
	{
		if (isClicked)
			return;
		if (onlyButtonName.Length > 0 && onlyButtonName != button.name)
			return;

		// Set before any callback runs, so clicks made during the callback are ignored.
		isClicked = true;

		PlayButtonSound(button.name);

		if (btnClickCallback != null) {
			btnClickCallback (this, button);
		}
		_animationContent.DOScale(Vector3.zero, 0.3f)
						 .SetUpdate(true)
						 .OnComplete(() => { OnHideAnimationFinished(button); });
	}

	protected virtual void PlayButtonSound(string buttonName)
	{
		// "ButtonBack" and "ImageDimBG" play the cancel sound; every other name plays the click
		// sound.
		if (buttonName == "ButtonBack" || buttonName == "ImageDimBG") {
			Singleton<SoundManager>.Instance.PlaySoundEffect("cancel");
		} else {
			Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		}
	}
	
	protected virtual void OnShowAnimationFinish()
	{
        if (showAnimationCompletedCallback != null) {
            showAnimationCompletedCallback(this);
        }
    }

	protected virtual void OnHideAnimationFinished(Button button)
	{
        if (hideAnimationCompletedCallback != null) {
            hideAnimationCompletedCallback(this, button);
        }
        // The hide callback runs while the object still exists.
        Destroy(gameObject);
    }
}
