/*
 * Animates a Slider's value from one float to another after a one-second delay, over one second,
 * optionally looping a sound while it moves and calling onAniCompleteCallback at the end. Awake
 * marks the animation as finished, so nothing moves until to is set. Set from first, then to.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class CountingSlider : MonoBehaviour
{
	public const float duration = 1f;
	public const float delay = 1f;

	public Action<CountingSlider> onAniCompleteCallback;
	public bool isPlaySound = false;	// default = false, there is just one CountingSlider play sound at one time in this project.

	private float _from;
	public float from 
	{
		get { return _from; }
		set {
			// Setting from jumps the slider to the start value and stops any sound still looping
			// from a previous run.
			_from = value; _now = value; GetComponent<UnityEngine.UI.Slider>().value = _now;
			if (_audioSource != null) {
				_audioSource.Stop();
				_audioSource = null;
			}
		}
	}

	private float _to;
	public float to 
	{
		get { return _to; }
		// Setting to clears both timers, which starts a new delay and animation.
		set { _to = value; _timePassed = 0; _timePassedDelay = 0; }
	}

	private float _now;
	private float _timePassed;
	private float _timePassedDelay;

	private AudioSource _audioSource;

	void Awake ()
	{
		_timePassed = duration;
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (_timePassedDelay < delay) {
			_timePassedDelay += Time.deltaTime;
			if (_timePassedDelay >= delay) {
				_timePassedDelay = delay;
			}
		}
		
		if (_timePassedDelay == delay && _timePassed < duration) {
			// The looping sound is started once, on the first animated frame, and kept in
			// _audioSource so later frames do not start it again.
			if (isPlaySound) {
				if (_audioSource == null) {
					_audioSource = Singleton<SoundManager>.Instance.PlaySoundEffect("getexp");
					if (_audioSource != null) {
						_audioSource.loop = true;
					}
				}
			}
			
			_timePassed += Time.deltaTime;
			// On the last frame the value is forced to exactly to, the sound stops and the
			// completion callback runs once.
			if (_timePassed >= duration) {
				_now = _to;
				_timePassed = duration;
				if (_audioSource != null) {
					_audioSource.Stop();
					_audioSource = null;
				}
				if (onAniCompleteCallback != null) {
					onAniCompleteCallback(this);
				}
			} else {
				// E.g. from 0.2 to 0.8 halfway through gives 0.2 + 0.6 * 0.5 = 0.5.
				_now = _from + (_to - _from) * (_timePassed / duration);
			}
			
			GetComponent<UnityEngine.UI.Slider>().value = _now;
		}
	}
}
