using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one picture, given as an address to download or as a texture, in a content box of the
/// given height.
/// </summary>
public class PopupImageDisplay : Popup
{
	private RawImage _rawImage;
	private string _url;

	public string url
	{
		get { return _url; }
		set
		{
			_url = value;
			StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(_rawImage, _url));
		}
	}

	public Texture2D image
	{
		set
		{
			_rawImage.texture = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_rawImage = transform.Find("AnimationContent/RawImage").GetComponent<RawImage>();
	}

	public void SetPopupHeight(float height)
	{
		_animationContent.sizeDelta = new Vector2(_animationContent.sizeDelta.x, height);
	}
}
