/*
 * Forwards press and release on this object to onFootballPitchPressCallback, when one is set, with
 * true for down and false for up. The other message handlers have empty bodies, and the camera
 * speed constant is not read in the code shown.
 */
using UnityEngine;

public class FootballPitch : MonoBehaviour
{
	private static float MOVE_CAM_SPEED = 0.005f;

	public delegate void OnFootballPitchPressCallback(bool isDown);
	public OnFootballPitchPressCallback onFootballPitchPressCallback = null;

	//=======================================================================================
	void Start() {
	}

	//=======================================================================================
	void Update() {
	}

	//=======================================================================================
	void OnClick() {
	}

	//=======================================================================================
	void OnPress(bool isDown) {
		if (onFootballPitchPressCallback != null) {
			onFootballPitchPressCallback(isDown);
		}
	}

	//=======================================================================================
	void OnDrag(Vector2 delta) {
	}
}
