using UnityEngine;

/// <summary>
/// Holds an animator field but does nothing in any callback.
/// </summary>
public class TestAnimationEvent : MonoBehaviour
{
	private Animator _animator;

	// Use this for initialization
	void  Start ()
	{
	}
	
	// Update is called once per frame
	void  Update ()
	{
		
	}
}
