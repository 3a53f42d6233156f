/*
 * Debug button handler that resets the ball to the origin, optionally attaches an effect, and
 * queues a single shoot-out action for the ball.
 */
using UnityEngine;

public class TestFootballEffect : MonoBehaviour
{
	private Football _football;
	private FootballEffectContainer _footballEffectContainer;
	
	public GameObject effect;

	// Use this for initialization
	void Start ()
	{
		// Both objects are found by name once in Start, so they must exist in the scene before the
		// button is pressed.
		_football = GameObject.Find("Football").GetComponent<Football>();
		_footballEffectContainer = GameObject.Find("FootballEffectContainer").GetComponent<FootballEffectContainer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void OnBtnClicked()
	{
		_football.gameObject.transform.position = Vector3.zero;

		if (effect != null) {
			_footballEffectContainer.AddEffect(effect);
		}

		// The ball is made kinematic before the action is queued, so the physics engine does not
		// move it.
		_football.gameObject.GetComponent<Rigidbody>().isKinematic = true;

		// Queued actions are cleared first so the shoot-out is the only one running.
		_football.ClearFootballAction();
		_football.AddFootballAction(new FootballActionShootOut(null, null, new Vector3(0, 0, 20), BattleData.Result.NO_RESULT, 10f, Vector3.zero, 1, 1f, _football.radius, 1, 1, false, true));
	}
}
