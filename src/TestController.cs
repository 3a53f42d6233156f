using UnityEngine;

/// <summary>
/// Has empty Start and Update callbacks and no behaviour.
/// </summary>
public class TestController : MonoBehaviour
{
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
