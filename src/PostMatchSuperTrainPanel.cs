/*
 * Plays a post-match experience bar for one footballer, sliding it from its starting fill through
 * each level-up to its final fill. Assigning superTrainData fills the icon and name and queues
 * target fractions in _aniExpUpdate. Play lets Update advance the bar, and Skip jumps straight to
 * the end result. A full bar takes _aniDurationPerLv seconds; the text shows "+n" for levels
 * gained or "Max" when the last target is a full bar.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PostMatchSuperTrainPanel : MonoBehaviour
{
	[SerializeField]
	private IconBase _iconBase;
	[SerializeField]
	private UnityEngine.UI.Text _nameText;
	[SerializeField]
	private RectTransform _rtExpBar;
	[SerializeField]
	private float _maxExpBarWidth = 148f;
	[SerializeField]
	private UnityEngine.UI.Text _upLvText;
	[SerializeField]
	private float _aniDurationPerLv = 3f;

	private float _currDeltaPercentage;
	private int _lvUpCount;
	private List<float> _aniExpUpdate = new List<float>();
	private bool _isPlaying;
	private bool _isFinishAni;

	private PostMatchScene.SuperTrainData _superTrainData;
	#region Gettes/Setters

	/// <summary>
	/// True only after the bar has finished and is no longer playing, so callers can poll it before
	/// moving on.
	/// </summary>
	public bool isFinishAni {
		get {
			return !_isPlaying && _isFinishAni;
		}
	}

	public PostMatchScene.SuperTrainData superTrainData {
		set {
			_superTrainData = value;
			// Null data is stored but leaves the display untouched.
			if (_superTrainData != null)
				UpdateContent();
		}
	}

	#endregion
	private void Start ()
	{
	}
	private void Update ()
	{
		if (_isPlaying) {
			if (_aniExpUpdate.Count > 0) {
				// Adds the frame's share of a full bar; with 3 seconds per level and 0.016 s
				// frames that is about 0.0053.
				_currDeltaPercentage += Time.deltaTime / _aniDurationPerLv;

				// Once the fill passes the front target it wraps, tops out or snaps to that
				// target, and the target is dropped.
				if (_currDeltaPercentage >= _aniExpUpdate [0]) {
					if (_currDeltaPercentage >= 1) {
						// A full bar on the last target is fixed at 1 and shows Max; otherwise the
						// target is subtracted and one level counted. From 0.6 with targets [1, 1,
						// 0.3] the fill wraps twice (+1, +2) and stops at 0.3 still showing +2.
						if (_aniExpUpdate.Count == 1) {
							// set to max
							_currDeltaPercentage = 1;
							_lvUpCount = -1;
						} else {
							_currDeltaPercentage -= _aniExpUpdate [0];
							_lvUpCount++;
						}
					} else {
						_currDeltaPercentage = _aniExpUpdate [0];
					}
					_aniExpUpdate.RemoveAt (0);

					if (_lvUpCount > 0) {
						_upLvText.text = "+" + _lvUpCount;
					} else if (_lvUpCount < 0) {
						_upLvText.text = "Max";
						_upLvText.color = Color.red;
					} else {
						_upLvText.text = string.Empty;
					}
				}
				// update UI
				_rtExpBar.sizeDelta = new Vector2 (_maxExpBarWidth * _currDeltaPercentage, 20);
			} else {
				_isPlaying = false;
				_isFinishAni = true;
			}
		}
	}
	private void UpdateContent ()
	{
		_isPlaying = false;
		_iconBase.iconData = _superTrainData.footballerData;
		_iconBase.ShowLv ();
		_nameText.text = _superTrainData.footballerData.name;
		_currDeltaPercentage = _superTrainData.original.GetFromPercentage ();
		_aniExpUpdate = new List<float> ();
		_lvUpCount = 0;
		// An empty list shows Max at once and marks the animation finished without queuing
		// anything.
		if (_superTrainData.affterList.Count > 0) {
			for (int i = 0; i < _superTrainData.affterList.Count; i++) {
				// Entries with require 0 add no target; if all are skipped the queue is empty and
				// Update finishes on its first playing frame.
				if (_superTrainData.affterList [i].require > 0) {
					float percentage = _superTrainData.affterList [i].GetToPercentage ();

					_aniExpUpdate.Add (percentage);
				}
			}
			_upLvText.text = string.Empty;
			_isFinishAni = false;
		} else {
			_upLvText.text = "Max";
			_upLvText.color = Color.red;
			_isFinishAni = true;
		}
		// update UI
		_rtExpBar.sizeDelta = new Vector2 (_maxExpBarWidth * _currDeltaPercentage, 20);
	}
	public void Play ()
	{
		// Does nothing once the animation is finished, including the empty-list Max case.
		if (!_isFinishAni)
			_isPlaying = true;
	}
	public void Skip ()
	{
		_isPlaying = false;
		// calculate result
		if (_aniExpUpdate.Count > 0) {
			_currDeltaPercentage = _aniExpUpdate [_aniExpUpdate.Count - 1];
			// Each remaining target of 1 or more adds a level to those already played, except a
			// full last target, which turns the text to Max. Targets [1, 1, 0.3] give +2 and a bar
			// at 0.3.
			for (int i = 0; i < _aniExpUpdate.Count; i++) {
				if (_aniExpUpdate [i] >= 1) {
					if (i != _aniExpUpdate.Count - 1) {
						_lvUpCount++;
					} else {
						_lvUpCount = -1;
					}
				}
			}
			_aniExpUpdate.Clear ();
		}
		// update UI
		_rtExpBar.sizeDelta = new Vector2 (_maxExpBarWidth * _currDeltaPercentage, 20);
		if (_lvUpCount > 0) {
			_upLvText.text = "+" + _lvUpCount;
		} else if (_lvUpCount < 0) {
			_upLvText.text = "Max";
			_upLvText.color = Color.red;
		} else {
			_upLvText.text = string.Empty;
		}
		_isFinishAni = true;
	}
}
