/*
 * Shows a footballer's icon next to a core's icon; setting either coreData or footballerData
 * redraws the icons through UpdateContent, so the two can be set in any order.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to put coreData on footballerData in place of its current core; ButtonConfirm
/// agrees.
/// </summary>
public class PopupReplaceCore : Popup
{
	private Image _imageFootballerIcon;
	private Image _imageCoreIcon;
	private CoreData _coreData;
	private FootballerData _footballerData;

	public CoreData coreData
	{
		get { return _coreData; }
		set
		{
			_coreData = value;
			UpdateContent();
		}
	}

	public FootballerData footballerData
	{
		get { return _footballerData; }
		set
		{
			_footballerData = value;
			UpdateContent();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_imageFootballerIcon = transform.Find("AnimationContent/IconHLayout/ImageFootballerIcon").GetComponent<Image>();
		_imageCoreIcon = transform.Find("AnimationContent/IconHLayout/ImageCoreIcon").GetComponent<Image>();
	}

	/// <summary>
	/// Uses the Images that Awake looks up, so the data must be set after Awake has run. An icon
	/// whose data is still null keeps the sprite it already had.
	/// </summary>
	private void UpdateContent()
	{
		if (_coreData != null)
		{
			_imageCoreIcon.sprite = _coreData.GetSprite(false);
		}
		if (_footballerData != null)
		{
			_imageFootballerIcon.sprite = _footballerData.GetSprite(false);
		}
	}
}
