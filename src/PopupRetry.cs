using UnityEngine;

/// <summary>
/// Title and message popup for an error whose close sends the request again.
/// </summary>
public class PopupRetry : PopupTitleMessage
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
