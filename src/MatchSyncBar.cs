/*
 * Drives a gauge slider that fills over time or through the value setter, switches to an animated
 * max look when it reaches 1, and runs a timed fever phase that drains it back to zero. When the
 * value reaches 1 outside fever, OnMax swaps the sprite and starts a looping colour sequence, then
 * onSliderMaxCallback fires. FeverMode starts the phase: a non-zero _feverDuration marks fever as
 * active, while _feverTimeRemain starts counting only after the thunder fade ends. OnFeverModeEnd
 * resets all fever state and restores the sprite and colour; it runs when time runs out, when the
 * value drops to 0, or from StopFeverMode. Update also eases the shown slider toward _sliderValue
 * and keeps the fill width in step with the yellow guide bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class MatchSyncBar : MonoBehaviour
{
	/// <summary>
	/// Default fever length in seconds, copied into feverModeDuration.
	/// </summary>
	public const float kFeverModeDuration = 30f;
	private const float kColorTweenInterval = 0.2f;
	
	/// <summary>
	/// Raised by the value setter right after OnMax; when no listener is set, OnMax does not run
	/// either.
	/// </summary>
	public Action<MatchSyncBar> onSliderMaxCallback;
	public Action<MatchSyncBar> onFeverModeStartCallback;
	public Action<MatchSyncBar> onFeverModeEndCallback;
	
	private Slider _slider;
	private Image _imageFill;
	private Image _imageYellowBar;
	/// <summary>
	/// Seconds spent with the yellow bar wider than the fill; the fill starts growing once this
	/// reaches 0.5.
	/// </summary>
	private float _delayTime = 0;
	private float _delayTime2 = 0;
	
	// 피버 모드 진행 시간
	private float _feverTimeRemain = 0f;
	// 피버 모드 총 시간
	private float _feverDuration = 0;
	
	/// <summary>
	/// Built with the three-argument Color constructor, so alpha is 1; restored when fever ends.
	/// </summary>
	private Color _origFillColor;
	/// <summary>
	/// Set by FeverMode just after the slider is forced to 1, so it is 1 there; it scales the drain
	/// in Update.
	/// </summary>
	private float _origValue;
	
	private Sprite beforeMaxSprite;
	public Sprite afterMaxSprite;
	
	// 터치 Sync Bar 색 변환 State
	public float feverModeDuration = kFeverModeDuration;
	/// <summary>
	/// Created once in OnMax and replayed on later max events; killed and nulled when fever ends.
	/// </summary>
	private Sequence _tweenFillColor;
	public bool isPause = false;
	
	private MatchSyncBarEffect _matchSyncBarEffect;
	public MatchSyncBarEffect matchSyncBarEffect {
		get { return _matchSyncBarEffect; }	
	}
	
	private GameObject _thunderEffect;	// 피버모드 번개 이펙트
	public GameObject burningEffect;	// 피버모드 불타는 효과 UI
	
	/// <summary>
	/// Slider units added per second in Update while no drain is running; 0 turns auto-fill off.
	/// </summary>
	public float increaseValuePerSec;
	
	private float _sliderValue;
	public float value {
		get {
			return _sliderValue;
		}
		set {
			value = Mathf.Clamp(value, 0, 1);
			
			// A rise during fever extends the remaining time in proportion: with a 30 s duration,
			// going from 0.4 to 0.5 adds 3 s.
			if (isInFeverMode && value > _sliderValue) {
				_feverTimeRemain += (value - _sliderValue) * _feverDuration;
			}
			
			if (_sliderValue != value) {
				_sliderValue = value;
				if (_sliderValue >= 1 && onSliderMaxCallback != null && !isInFeverMode) {
					OnMax();
					onSliderMaxCallback(this);
				} else if (_sliderValue == 0) {
					OnFeverModeEnd();
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the displayed slider, which lags behind value while it eases upward.
	/// </summary>
	public bool isSyncBarFull { get { return _slider.value >= 1; } }
	
	public bool isInFeverMode { get { return _feverDuration > 0; } }
	
	private void Awake()
	{
		_matchSyncBarEffect = transform.Find("Fill Area/Fill/ImageEffectMask/PanelEffect").GetComponent<MatchSyncBarEffect>();
		
		_slider = GetComponent<Slider>();
		_imageFill = transform.Find("Fill Area/Fill").GetComponent<Image>();
		beforeMaxSprite = _imageFill.sprite;
		// Fever Mode 상태에서 게이지 차오르는 속도 가이드 Bar
		_imageYellowBar = transform.Find("Fill Area/ImageYellowBar").GetComponent<Image>();
		_thunderEffect = transform.Find("ImageSyncEffect").gameObject;
		_origFillColor = new Color(_imageFill.color.r, _imageFill.color.g, _imageFill.color.b);
	}
	
	private void Start()
	{
		_feverTimeRemain = 0;
		_feverDuration = 0;
		burningEffect.SetActive(false);
		_thunderEffect.SetActive(false);
	}
	
	private void Update()
	{
		// A pause freezes the countdown, the fill, the easing and the width sync together.
		if(isPause) return;
		
		float deltaTime = Time.deltaTime;

		
		// 게이지가 모두 찬 상태 (Max)
		if(_feverTimeRemain > 0) {
			_feverTimeRemain -= deltaTime;
			// 게이지가 가득차서 게이지가 가득찬 노란막대 Fever Mode 상태에서 줄어드는 효과
			_sliderValue = _feverTimeRemain / _feverDuration * _origValue;
			if (_feverTimeRemain <= 0) {
				OnFeverModeEnd();
			}
		} 
		// 점차로 채워 오른쪽으로 가며 값이 증가하는 효과
		// UI에서 정해진 초당 타이머 값
		else if (increaseValuePerSec != 0 && _sliderValue < 1) {
			// Goes through the setter so that reaching 1 fires the max handling.
			value += increaseValuePerSec * deltaTime;
		}
		
		
		// Slider에 부드러운 채워지는 효과
		if(_sliderValue != _slider.value) {
			// Slider 차는 속도
			if (_sliderValue <= _slider.value) {
				_slider.value = _sliderValue;
			} else {
				_slider.value = _slider.value + deltaTime;
				if(_slider.value > _sliderValue) {
					_slider.value = _sliderValue;
				}
			}
		}
		
		// 터치 게이지를 파괴 했을 때, 노란 박스가 남아있는 상태에서 터치 게이지 파괴 표현을 표현하기 위한 효과
		float yellowBarWidth = _imageYellowBar.rectTransform.rect.width;
		float sliderOrigWidth = _imageFill.rectTransform.rect.width;
		
		// The fill shrinks to the yellow width at once but grows only after the 0.5 s delay, at
		// 100 units per second, capped at the yellow width.
		if(yellowBarWidth < sliderOrigWidth) {
			_imageFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, yellowBarWidth);
		} else if(yellowBarWidth > sliderOrigWidth) {
			if(_delayTime < 0.5f) {
				_delayTime = _delayTime + deltaTime;
			} else {
				float width = Mathf.Min(yellowBarWidth, sliderOrigWidth + deltaTime * 100);
				_imageFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			}
		} else {
			_delayTime = 0f;
		}
	}
	
	// Fever Mode가 끝나는 상태
	private void OnFeverModeEnd()
	{
		// Both values are zeroed so the slider jumps to empty instead of easing there.
		_sliderValue = 0;
		_slider.value = 0;
		
		_feverTimeRemain = 0;
		_feverDuration = 0;
		
		_matchSyncBarEffect.gameObject.SetActive(true);
		burningEffect.SetActive(false);
		_thunderEffect.SetActive(false);
		
		// Kill(true) completes the sequence before killing it; the colour is then overwritten
		// below.
		_tweenFillColor.Kill(true);
		_tweenFillColor = null;
		
		_imageFill.sprite = beforeMaxSprite;
		_imageFill.color = _origFillColor;
		
		if (onFeverModeEndCallback != null) {
			onFeverModeEndCallback.Invoke(this);
		}
	}

	public void OnMax()
	{
		_imageFill.sprite = afterMaxSprite;
		_matchSyncBarEffect.gameObject.SetActive (false);
		if (this._tweenFillColor == null) {
			// Seven 0.2 s colour steps, looped without end (-1), give a 1.4 s cycle.
			this._tweenFillColor = DOTween.Sequence()
				.Append(this._imageFill.DOColor(new Color(0.9019608f, 0f, 0.9019608f), kColorTweenInterval))
				.SetEase(Ease.Linear)		// Function with constant speed
				.Append(this._imageFill.DOColor(new Color(0.9019608f, 0f, 0f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.Append(this._imageFill.DOColor(new Color(0.9019608f, 0.9019608f, 0f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.Append(this._imageFill.DOColor(new Color(0f, 0.9019608f, 0.9019608f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.Append(this._imageFill.DOColor(new Color(0f, 0.9019608f, 0f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.Append(this._imageFill.DOColor(new Color(0.9019608f, 0f, 0.9019608f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.Append(this._imageFill.DOColor(new Color(0f, 0f, 0.9019608f), kColorTweenInterval))
				.SetEase(Ease.Linear)
				.SetLoops(-1);
		} else {
			this._tweenFillColor.Restart(true);
		}
	}
	
	public void FeverMode() {
		_slider.value = 1;
		_origValue = _slider.value;
		// Fever is active from here, but the countdown starts only when the 1.5 s image fade below
		// completes.
		_feverDuration = feverModeDuration;
		
		burningEffect.SetActive (true);
		_thunderEffect.SetActive(true);
		
		Image imageThunder = _thunderEffect.GetComponent<Image>();
		Text textThunder = _thunderEffect.transform.Find("Text").GetComponent<Text>();
		// The zero-length first step sets alpha to 1 at once; it holds 1.2 s, then fades out over
		// 0.3 s.
		DOTween.Sequence()
			.Append(imageThunder.DOFade(1f, 0f))
			.Append(imageThunder.DOFade(1f, 1.2f))
			.Append(imageThunder.DOFade(0f, 0.3f))
			.OnComplete(() => {
				_feverTimeRemain = _feverDuration;
			});
		DOTween.Sequence()
			.Append(textThunder.DOFade(1f, 0f))
			.Append(textThunder.DOFade(1f, 1.2f))
			.Append(textThunder.DOFade(0f, 0.3f));
		
		if (onFeverModeStartCallback != null) {
			onFeverModeStartCallback.Invoke(this);
		}
		
		// Waits one frame, then snaps the fill to the yellow width, skipping the delayed growth in
		// Update.
		StartCoroutine(SyncEffectToYellowBG());
	}
	
	private System.Collections.IEnumerator SyncEffectToYellowBG()
	{
		yield return 0;
		// 터치 게이지를 파괴 했을 때, 노란 박스가 남아있는 상태에서 터치 게이지 파괴 표현을 표현하기 위한 효과
		float yellowBarWidth = _imageYellowBar.rectTransform.rect.width;
		_imageFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, yellowBarWidth);
	}
	
	public void StopFeverMode() {
		// Guarded so no end callback fires when fever is not active.
		if (isInFeverMode) {
			OnFeverModeEnd();
		}
	}
}
