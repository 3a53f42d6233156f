/*
 * A title and message popup that adds a public transferID string, empty by default. Its overrides
 * only forward to the base class.
 */
using UnityEngine;

/// <summary>
/// 轉移ID操作視窗
/// </summary>
public class PopupTransferID : PopupTitleMessage
{
	public string transferID = string.Empty;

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
