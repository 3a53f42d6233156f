using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail of one footballer, opened on the tab beginTabId. ActiveNoButton shows the No button;
/// it runs before footballerData is given. Tab 3 is super train: its button opens the team's
/// super-train page on this footballer.
/// </summary>
public class PopupFootballerDetail : Popup
{
	public int beginTabId = 0;

	private Text _textName;
	private Image _imageIcon;
	private TabContainer _tabContainer;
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
		_tabContainer = transform.Find("AnimationContent/TabContainer").GetComponent<TabContainer>();
	}

	protected override void Start()
	{
		base.Start();
		_tabContainer.ToggleChanged(beginTabId, 0f);
	}

	/// <summary>
	/// Once closed by the super-train button, the team page (where there is one) opens its
	/// super-train page and it is handed this footballer.
	/// </summary>
	protected override void OnHideAnimationFinished(Button button)
	{
		base.OnHideAnimationFinished(button);
		TeamPage teamPage = FindObjectOfType<TeamPage>();
		if (button.name == "ButtonSuperTrain" && teamPage != null)
		{
			teamPage.OnSuperTrainButtonClicked();
			((SuperTrainPage)teamPage.childPage).footballerData = _footballerData;
		}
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
