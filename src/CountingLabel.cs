/*
 * Counts a Text label from one integer to another after a fixed one-second delay, over one second,
 * and shows rounded whole numbers. Set from first, which shows the start value at once, then to,
 * which restarts both timers.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CountingLabel : MonoBehaviour
{
	public const float duration = 1f;
	public const float delay = 1f;

	private int _from;
	public int from 
	{
		get { return _from; }
		set { _from = value; _now = value; GetComponent<Text>().text = string.Format("{0:0}", _now); }
	}

	private int _to;
	public int to 
	{
		get { return _to; }
		set { _to = value; _timePassed = 0; _timePassedDelay = 0; }
	}

	private int _now;
	private float _timePassed;
	private float _timePassedDelay;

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

		// E.g. from 10 to 30: 0.25 s after the delay the label reads round(10 + 20 * 0.25) = 15,
		// and at the end it reads exactly 30.
		if (_timePassedDelay == delay && _timePassed < duration) {
			_timePassed += Time.deltaTime;
			if (_timePassed >= duration) {
				_now = _to;
				_timePassed = duration;
			} else {
				_now = Mathf.RoundToInt(_from + (_to - _from) * (_timePassed / duration));
			}

			GetComponent<Text>().text = string.Format("{0:0}", _now);
		}
	}
}
