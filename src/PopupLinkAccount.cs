using UnityEngine;
using System;

/// <summary>
/// Account link offer opened from a page; resultCallback receives the popup, a result code and
/// a text.
/// </summary>
public class PopupLinkAccount : Popup
{
	public string currPageName = string.Empty;
	public Action<Popup, int, string> resultCallback;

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
