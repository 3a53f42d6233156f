/*
 * On Start, sets the sleep timeout so the screen never dims.
 */
using UnityEngine;

public class ScreenLockDisable : MonoBehaviour
{
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update()
	{
		
	}
}
