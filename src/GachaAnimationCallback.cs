/*
 * Forwards three public calls to Action fields set by other code. ReadyForDraw invokes
 * readyForSlideCallback, and each call runs its Action only when one is assigned, so an unset
 * callback is skipped. Awake caches the Animator on the same object in ani.
 */
using UnityEngine;

public class GachaAnimationCallback : MonoBehaviour
{
	public System.Action readyForSlideCallback;
	public System.Action footballerAnimationStartRunCallback;
	public System.Action footballerAnimationCompleteCallback;
	
	public Animator ani;
	// Use this for initialization
	void Awake ()
	{
		ani = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ReadyForDraw()
	{
		if (readyForSlideCallback != null) 
		{
			readyForSlideCallback();
		}
	}
	
	public void OnFootballerAnimationStartRun()
	{
		if (footballerAnimationStartRunCallback != null) 
		{
			footballerAnimationStartRunCallback();
		}
	}
	
	public void OnFootballerAnimationComplete()
	{
		if (footballerAnimationCompleteCallback != null) 
		{
			footballerAnimationCompleteCallback();
		}
	}
}
