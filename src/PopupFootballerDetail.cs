using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail of one footballer, opened on the tab beginTabId. ActiveNoButton shows the No button;
/// it runs before footballerData is given.
/// </summary>
public class PopupFootballerDetail : Popup
{
	public int beginTabId = 0;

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

	public void ActiveNoButton()
	{
		transform.Find("AnimationContent/ButtonContainer/ButtonNo").gameObject.SetActive(true);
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
