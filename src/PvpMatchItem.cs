/*
 * Renders one PvP opponent row with the opponent's name, level, team icon, attack, defence and
 * stamina cost, plus a result overlay for finished matches. Awake caches the child components by
 * hierarchy path. Assigning pvpPlayer redraws the row at once, so requireTp must be set before
 * pvpPlayer. Clicks are passed to clickCallback, which the owning page sets.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PvpMatchItem : MonoBehaviour
{
	/// <summary>
	/// Each child is looked up by path in Awake; renaming or moving one in the prefab makes Find
	/// return null and the following GetComponent call throw.
	/// </summary>
	private Text _textATK;
	private Text _textDEF;
	private Text _textTP;
	private Text _textName;
	private Text _textLv;
	private IconBase _iconBase;
	private PvpMatchPlayerData _pvpPlayer;
	private GameObject _dimPanelGO;
	private Image _imageReason;

	/// <summary>
	/// Read only when pvpPlayer is assigned, so a later change is not shown until pvpPlayer is set
	/// again.
	/// </summary>
	public int requireTp;
	public System.Action<PvpMatchItem> clickCallback;

	public PvpMatchPlayerData pvpPlayer
	{
		get
		{
			return _pvpPlayer;
		}
		set
		{
			_pvpPlayer = value;

			UpdateContent();
		}
	}

	void Awake()
	{
		_textATK = transform.Find("TextATK").GetComponent<Text>();
		_textDEF = transform.Find("TextDEF").GetComponent<Text>();
		_textTP = transform.Find("TextTP").GetComponent<Text>();
		_textName = transform.Find("TextName").GetComponent<Text>();
		_textLv = transform.Find("IconBase/TextLv").GetComponent<Text>();
		_iconBase = transform.Find("IconBase").GetComponent<IconBase>();
		_dimPanelGO = transform.Find("DimPanel").gameObject;
		_imageReason = transform.Find("DimPanel/ImageReason").GetComponent<Image>();
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void ButtonClick()
	{
		// Rows with no callback, as set by PvpMatchPage for opponents not in kCanPlay status,
		// ignore clicks without playing a sound.
		if (clickCallback != null)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
			clickCallback(this);
		}
	}

	private void UpdateContent()
	{
		// Shows the cost as a negative number, e.g. requireTp 10 gives "-10".
		_textTP.text = "-" + requireTp.ToString();
		_textName.text = _pvpPlayer.name;
		_textLv.text = _pvpPlayer.level.ToString();
		_iconBase.iconData = _pvpPlayer.teamIconData;
		_textATK.text = _pvpPlayer.missionTeamData.GetAttackValue().ToString();
		_textDEF.text = _pvpPlayer.missionTeamData.GetDefenceValue().ToString();

		// Only "Chinese" maps to the "Chinese_T" sprites; every other language uses "English",
		// e.g. a win loads "UI/PVP/text_win_English".
		string lang = string.Empty;
		switch (K_Localization.language)
		{
		case "Chinese":
			lang = "Chinese_T";
			break;
		default:
			lang = "English";
			break;
		}

		if (_pvpPlayer.status == PvpMatchPlayerData.PvpPlayerStatus.kWin)
		{
			_imageReason.sprite = Resources.Load<Sprite>("UI/PVP/text_win_" + lang);
			// Resizes the image to the loaded sprite so each language's sprite keeps its own pixel
			// size.
			_imageReason.SetNativeSize();
		}
		else if (_pvpPlayer.status == PvpMatchPlayerData.PvpPlayerStatus.kLose)
		{
			_imageReason.sprite = Resources.Load<Sprite>("UI/PVP/text_lose_" + lang);
			_imageReason.SetNativeSize();
		}
		else if (_pvpPlayer.status == PvpMatchPlayerData.PvpPlayerStatus.kDraw)
		{
			_imageReason.sprite = Resources.Load<Sprite>("UI/PVP/text_draw_" + lang);
			_imageReason.SetNativeSize();
		}
		else if (_pvpPlayer.status == PvpMatchPlayerData.PvpPlayerStatus.kCanPlay)
		{
			// Below user level 5 the button is disabled even for a playable opponent; PvpMatchPage
			// shows its lock image under the same level rule.
			if (Singleton<GameData>.Instance.userData.level < 5)
			{
				GetComponent<Button>().interactable = false;
			}

			// The dim panel and result image stay visible for every status except kCanPlay.
			_dimPanelGO.SetActive(false);
		}
		else
		{
			// Any other status shows the win image with the overlay left on.
			_imageReason.sprite = Resources.Load<Sprite>("UI/PVP/text_win_" + lang);
			_imageReason.SetNativeSize();
		}
	}
}
