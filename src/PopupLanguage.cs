using UnityEngine;

/// <summary>
/// Language choice. The caller reads the tapped button: ButtonChinese, ButtonVietnam, or any
/// other for English.
/// </summary>
public class PopupLanguage : Popup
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
