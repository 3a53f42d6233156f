/*
 * Shows one news entry: assigning newsData picks an icon by news type and shows either a remote
 * banner or a title and description, and OnButtonClick passes this item to btnClickCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class NewsItem : MonoBehaviour {
	
	private Image _imageNewsIcon;
	public Sprite iconNew;
	public Sprite iconEvent;
	public Sprite iconShop;
	public Sprite iconMaintenance;
	
	private RawImage _rawImageBanner;
	private Text _textTitle;
	private Text _textDesc;
	
	private NewsData _newsdata;
	
	public Action<NewsItem> btnClickCallback;
	
	public NewsData newsData {
		get { return _newsdata; }
		// The UI refreshes on assignment, so this needs the children that Awake looks up.
		set {
			_newsdata = value;
			UpdateContent();
		}
	}
	
	void Awake()
	{
		_imageNewsIcon = transform.Find("ImageNewsIcon").GetComponent<Image>();
		_rawImageBanner = transform.Find("RawImageBanner").GetComponent<RawImage>();
		_textTitle = transform.Find("TextContent/TextTitle").GetComponent<Text>();
		_textDesc = transform.Find("TextContent/TextDesc").GetComponent<Text>();
	}
	
	public void OnButtonClick()
	{
		if (btnClickCallback != null) {
			btnClickCallback(this);
		}
	}
	
	private void UpdateContent()
	{
		// Null leaves whatever was shown before.
		if (_newsdata == null) {
			return;
		}
		switch (_newsdata.newsType) {
		case NewsData.NewsType.NEW:
			_imageNewsIcon.sprite = iconNew;
			break;
		case NewsData.NewsType.EVENT:
			_imageNewsIcon.sprite = iconEvent;
			break;
		case NewsData.NewsType.SHOP:
			_imageNewsIcon.sprite = iconShop;
			break;
		// Any other type, maintenance included, gets the maintenance icon.
		default:
			_imageNewsIcon.sprite = iconMaintenance;
			break;
		}
		
		// Type 1 loads the banner through a coroutine on this object and hides the text group;
		// type 2 fills the texts and hides the banner; other values change nothing. Nothing hidden
		// here is shown again, so reusing an item with another type keeps the earlier part hidden.
		switch (newsData.displayType) {
		case 1:
			StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(_rawImageBanner, _newsdata.bannerUrl, null));
			(_textTitle.transform.parent).gameObject.SetActive(false);
			break;
		case 2:
			_textTitle.text = _newsdata.title;
			_textDesc.text = _newsdata.desc;
			_rawImageBanner.gameObject.SetActive(false);
			break;
		}
	}
}
