/*
 * Samples an animation clip at its finishing event and logs where the ball bone ends up in that
 * pose. Start needs an object named "model" with an Animator whose controller holds the named
 * clip.
 */
using UnityEngine;

public class TestAniEvent : MonoBehaviour
{
	private Animator _animator;

	// Use this for initialization
	void  Start ()
	{
		_animator = GameObject.Find("model").GetComponent<Animator>();
		
		AnimationClip[] animationClips = _animator.runtimeAnimatorController.animationClips;
		foreach (AnimationClip clip in animationClips) {
			if (clip.name == "Recieve180Left") {
				foreach (AnimationEvent evt in clip.events) {
					// Each event of the clip whose string parameter contains "AniFinish" poses the
					// model at that event's time, and the ball-position bone's world position is
					// read from that pose.
					if (evt.stringParameter.Contains("AniFinish")) {
						clip.SampleAnimation(_animator.gameObject, evt.time);
						Debug.Log("Sampled: " + _animator.transform.Find("main/lowerbody/hip/joint5/BallPosistion").position);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void  Update ()
	{
		AnimatorClipInfo[] animatorClipInfo = _animator.GetCurrentAnimatorClipInfo(0);
		AnimatorClipInfo[] info = _animator.GetCurrentAnimatorClipInfo(0);
	}
}
