/*
 * Fills one status row with a footballer's icon, stamina fraction, name and status icons, and
 * empties the status icons when given null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FootballerStatus : MonoBehaviour
{
	private Image _imageIcon;

	private Slider _sliderStamina;

	private Text _textName;

	private RectTransform _rtStatus;

	private FootballerBase _footballerBase;

	public FootballerBase footballerBase
	{
		set
		{
			// Null clears only the status icons. The icon, slider, name and stored footballer are
			// left as they were.
			if (value != null)
			{
				_footballerBase = value;
				UpdateContent();
			}
			else
			{
				ClearContent();
			}
		}
	}

	private void Awake()
	{
		_imageIcon = base.transform.Find("ImageIcon").GetComponent<Image>();
		_sliderStamina = base.transform.Find("ImageIcon/Slider").GetComponent<Slider>();
		_textName = base.transform.Find("FootballerContent/TextName").GetComponent<Text>();
		_rtStatus = base.transform.Find("FootballerContent/StatusContent").GetComponent<RectTransform>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void UpdateContent()
	{
		FootballerData footballerData = _footballerBase.footballerData;
		_imageIcon.sprite = footballerData.GetSprite(false);
		_sliderStamina.value = _footballerBase.stamina / footballerData.totalStamina;
		_textName.text = footballerData.name;
		List<GameObject> statusIcon = _footballerBase.GetStatusIcon();
		foreach (GameObject item in statusIcon)
		{
			// The icons move under the row's status container and keep their local layout rather
			// than their world position.
			item.GetComponent<RectTransform>().SetParent(_rtStatus, false);
		}
	}

	private void ClearContent()
	{
		// Destroyed children stay until the end of the frame, so the loop still reaches each one.
		foreach (Transform item in _rtStatus)
		{
			Object.Destroy(item.gameObject);
		}
	}
}
