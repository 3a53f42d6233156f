/*
 * Adds no behaviour: each override only calls the PopupTitleMessage base.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupConfirm : PopupTitleMessage 
{
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}
}
