using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one parts card; the caller reads footballerData back when ButtonYes is tapped.
/// </summary>
public class PopupParts : Popup
{
	private Text _textName;
	private Image _imageIcon;
	private FootballerData _footballerData;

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
		_textName = transform.Find("AnimationContent/TextName").GetComponent<Text>();
		_imageIcon = transform.Find("AnimationContent/ImageIcon").GetComponent<Image>();
	}

	private void UpdateContent()
	{
		if (_footballerData == null)
		{
			return;
		}
		_textName.text = _footballerData.name;
		_imageIcon.sprite = _footballerData.GetSprite(false);
	}
}
