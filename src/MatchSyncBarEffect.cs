/*
 * Scrolls the child images of this panel sideways as an endless strip. Awake collects the children
 * and the panel rect. UpdateContentPosition spaces the children evenly across the width and sets
 * the direction sign and a mirror flip. Update moves them all by speed per second and lays them
 * out again once the first has travelled one interval, so the loop looks seamless. Reverse flips
 * the direction and lays them out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchSyncBarEffect : MonoBehaviour {
	public enum Direction
	{
		LeftToRight,
		RightToLeft
	}
	
	public float speed = 5f;
	
	private List<RectTransform> _listRTImageEffects = new List<RectTransform>();
	/// <summary>
	/// +1 for RightToLeft, -1 for LeftToRight; set in UpdateContentPosition.
	/// </summary>
	private int _iDirection = 0;
	private float _interval;
	private Rect _oriRect;
	private Vector3 _leadingPos;
	/// <summary>
	/// The direction.
	/// </summary>
	public Direction direction;
	public Vector3 frontEffectPosition {
		get { return Vector3.zero; }
		set {  }
	}
	
	void Awake()
	{
		_oriRect = GetComponent<RectTransform>().rect;
		for (int i = 0; i < transform.childCount; i++) {
			_listRTImageEffects.Add(transform.GetChild(i).GetComponent<RectTransform>());
		}
	}
	
	void Start () {
		UpdateContentPosition(0f);
		_leadingPos = _listRTImageEffects[0].transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (_listRTImageEffects.Count > 0) {
			float distance = Time.deltaTime * speed * _iDirection;
			RectTransform thisRect = _listRTImageEffects[0];
			// Example: width 400, five children of width 40, sign +1, interval 100: the first
			// starts at x 180, farBorder is 280 - x - distance, so the reset comes after exactly
			// one interval of travel.
			float farBorder = (_iDirection * _oriRect.width / 2 - (thisRect.localPosition.x - (_iDirection) * (_interval - thisRect.rect.width / 2) + distance)) * _iDirection;
			if (farBorder < 0) {
				UpdateContentPosition();
			} else {
				for (int i = 0; i < _listRTImageEffects.Count; i++) {
					RectTransform rect = _listRTImageEffects[i];
					rect.localPosition = new Vector3(rect.localPosition.x + distance, rect.localPosition.y, rect.localPosition.z);
				}
			}
		}
	}
	
	void UpdateContentPosition(float offsetX = 0) {
		_iDirection = direction == Direction.RightToLeft ? 1 : -1;
		// Spacing puts the first and last children one full panel width apart.
		_interval = _oriRect.width / (_listRTImageEffects.Count - 1);
		
		for (int i = 0; i < _listRTImageEffects.Count; i++) {
			RectTransform rect = _listRTImageEffects[i];
			if (i == 0) {
				rect.localPosition = new Vector3(_iDirection * (_oriRect.width - rect.rect.width) / 2 + offsetX, rect.localPosition.y, rect.localPosition.z);
			} else {
				rect.localPosition = new Vector3(_iDirection * ((_oriRect.width - rect.rect.width) / 2 - _interval * i) + offsetX, rect.localPosition.y, rect.localPosition.z);
			}
			
			// The x scale takes the direction sign, mirroring the images for LeftToRight.
			rect.localScale = new Vector3(_iDirection, rect.localScale.y, rect.localScale.z);
		}
	}
	
	public void Reverse() {
		direction = (direction == Direction.LeftToRight) ? Direction.RightToLeft : Direction.LeftToRight;
		UpdateContentPosition();
	}
}
