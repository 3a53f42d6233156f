/*
 * Shows a footballer's super-training screen and sends the server requests for it. Assigning
 * footballerData builds a preview model and calls UpdateContent. UpdateContent fills each ability
 * row with the base stat, the pending trained change and their sum, and enables or disables the
 * two action buttons. The random and confirm buttons post the footballer's instance id. A success
 * reply reloads that footballer from GameData and redraws the rows. Dragging across the preview
 * sets _dragDir, and Update turns the model every frame while that value is non-zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;

public class SuperTrainPage : SubPage {

	[Serializable]
	public class AbilityLayout
	{
		public Text titleText;
		public Text basicText;
		public Text signText;
		public Text newText;
		public Text totalText;
	}

	/// <summary>
	/// Row i shows stat number i+1: stamina, power, speed, then four stats that switch to
	/// goalkeeper stats. A row past the seventh gets an empty title and shows 0, +0 and 0 in white.
	/// </summary>
	[SerializeField] private List<AbilityLayout> _abilityLayouts = new List<AbilityLayout>();

	private RectTransform _rtImageBg;
	[SerializeField] private Text _nameText;
	[SerializeField] private Text _displayIdtext;
	[SerializeField] private Text _trainCountText;
	[SerializeField] private Button _confirmBtn;
	[SerializeField] private Button _randomBtn;
	[SerializeField] private Text _costText;
	[SerializeField] private Image _costImage;
	[SerializeField] private EventDragListener _dragListener;
	/// <summary>
	/// Set to -1 or 1 while a drag is under way, and 0 when it ends. Update rotates the model only
	/// while this is non-zero.
	/// </summary>
	private int _dragDir;

	private PreviewModelSetup _pmSetup;

	private FootballerData _footballerData;
	public FootballerData footballerData
	{
		// A null value skips building the model, and UpdateContent returns at once, so the labels
		// keep their old values.
		set 
		{ 
			_footballerData = value; 
			if(_footballerData != null)
			{
				_pmSetup = Util.SetupPreviewModel(_footballerData, false, true); 
			}
			UpdateContent();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		_rtImageBg = (RectTransform) transform.Find("ImageBg");
		_dragListener.onEventDrag += OnPreviewImageDrag;
		_dragListener.onEventEndDrag += OnPreviewImageEndDrag;
		_dragDir = 0;
	}
	
	protected override void Start()
	{
		base.Start ();
	}
	
	protected override void Update()
	{
		base.Update ();

		// The step is scaled by frame time, so the model turns 90 units per second; at 60 fps that
		// is 1.5 per frame.
		if(_dragDir != 0)
		{
			_pmSetup.RotateModel(_dragDir, 90 * Time.deltaTime);
		}
	}
	
	protected override void OnPageOutAniFinish()
	{
		base.OnPageOutAniFinish();
	}
	
	//----------------------------------------------------------------
	// implementing Page methods
	//----------------------------------------------------------------
	public override void PageIn(float duration, float delay)
	{
		base.PageIn(duration, delay);

		// The background is snapped to (0, -65), then slides in from one reference-resolution
		// width to the right.
		_rtImageBg.anchoredPosition = new Vector2(0, -65);
		_rtImageBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
	}
	
	public override void PageOut(float duration, float delay)
	{
		base.PageOut(duration, delay);

		_rtImageBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}
	
	/// <summary>
	/// Unlike the base class, this moves the title's whole parent sideways. There is no null check,
	/// so it needs the Title child to exist.
	/// </summary>
	public override void PageInForSubPage(float duration, float delay)
	{
		_canvasGroup.blocksRaycasts = true;

		_rtTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay);
	}
	
	public override void PageOutForSubPage(float duration, float delay)
	{
		_canvasGroup.blocksRaycasts = false;

		// Moves the parent one full reference width to the left, taking it off screen.
		_rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
		// During the tutorial every button, including back, is ignored before the base class sees
		// it.
		if(Singleton<TutorialManager>.Instance.isTutorial())
		{
			return;
		}

		// The base class handles ButtonBack, notifying the parent and running PageOut. The
		// ButtonBack case below also opens the footballer detail popup.
		base.OnBtnClicked(button);
		
		string buttonName = button.name;
		switch(buttonName)
		{
		case "ConfirmBtn":
			OnConfirmButtonClick();
			break;
		case "RandomBtn":
			OnRandomButtonClick();
			break;
		case "ButtonBack":
			Singleton<PopupManager>.Instance.ShowFootballerDetail(_footballerData, 3);
			break;
		default:
			break;
		}
	}

	private void UpdateContent()
	{
		if(_footballerData == null)
		{
			return;
		}

		// A player counts as a goalkeeper at display position GK. A PARTS_A to PARTS_E player also
		// counts if any of the four goalkeeper stats is above zero.
		bool isGK = false;
		if(_footballerData.displayPosition == FootballerData.DisplayPosistion.GK)
		{
			isGK = true;
		}
		else if(_footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_A 
			|| _footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_B 
			|| _footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_C
			|| _footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_D
			|| _footballerData.displayPosition == FootballerData.DisplayPosistion.PARTS_E)
		{
			if(_footballerData.gkSaving > 0 || _footballerData.gkRespone > 0 || _footballerData.gkPKSaving > 0 || _footballerData.gkPass > 0)
			{
				isGK = true;
			}
		}

		_displayIdtext.text = "NO.\t" + _footballerData.displayID;
		_nameText.text = _footballerData.name;
		_trainCountText.text = _footballerData.superTrainedTime.ToString() + "/" + _footballerData.availabelTrainedTime.ToString();

		for (int i = 0; i < _abilityLayouts.Count; i++)
		{
			string titleText = string.Empty;
			int baseValue = 0;
			int newValue = 0;
			int totalValue = 0;

			// Rows 4 to 7 read the goalkeeper stats when isGK is set, and the outfield stats
			// otherwise.
			switch(i + 1)
			{
			case 1:
				titleText = K_Localization.Get("stamina_text");
				baseValue = _footballerData.totalStamina;
				newValue = _footballerData.tempSuperTrainData.stamina;
				totalValue = baseValue + newValue;
				break;
			case 2:
				titleText = K_Localization.Get("power_text");
				baseValue = _footballerData.totalBasicPower;
				newValue = _footballerData.tempSuperTrainData.power;
				totalValue = baseValue + newValue;
				break;
			case 3:
				titleText = K_Localization.Get("speed_text");
				baseValue = _footballerData.totalBasicSpeed;
				newValue = _footballerData.tempSuperTrainData.speed;
				totalValue = baseValue + newValue;
				break;
			case 4:
				if(!isGK)
				{
					titleText = K_Localization.Get("tackle_text");
					baseValue = _footballerData.totalBasicBlocking;
					newValue = _footballerData.tempSuperTrainData.blocking;
				}
				else
				{
					titleText = K_Localization.Get("savepk_text");
					baseValue = _footballerData.totalGKPKSaving;
					newValue = _footballerData.tempSuperTrainData.gkPKSaving;
				}
				totalValue = baseValue + newValue;
				break;
			case 5:
				if(!isGK)
				{
					titleText = K_Localization.Get("dribbling_text");
					baseValue = _footballerData.totalBasicDribbling;
					newValue = _footballerData.tempSuperTrainData.dribbling;
				}
				else
				{
					titleText = K_Localization.Get("save_text");
					baseValue = _footballerData.totalGKSaving;
					newValue = _footballerData.tempSuperTrainData.gkSaving;
				}
				totalValue = baseValue + newValue;
				break;
			case 6:
				if(!isGK)
				{
					titleText = K_Localization.Get("pass_text");
					baseValue = _footballerData.totalBasicPassing;
					newValue = _footballerData.tempSuperTrainData.passing;
				}
				else
				{
					titleText = K_Localization.Get("kick_text");
					baseValue = _footballerData.totalGKPass;
					newValue = _footballerData.tempSuperTrainData.gkPass;
				}
				totalValue = baseValue + newValue;
				break;
			case 7:
				if(!isGK)
				{
					titleText = K_Localization.Get("shot_text");
					baseValue = _footballerData.totalBasicShooting;
					newValue = _footballerData.tempSuperTrainData.shooting;
				}
				else
				{
					titleText = K_Localization.Get("response_text");
					baseValue = _footballerData.totalGKRespone;
					newValue = _footballerData.tempSuperTrainData.gkRespone;
				}
				totalValue = baseValue + newValue;
				break;
			}

			_abilityLayouts[i].titleText.text = titleText;
			_abilityLayouts[i].basicText.text = baseValue.ToString();

			// For example, base 50 and change -3 show "50", "-", "3" and total "47", with change
			// and total in red. A positive change is green, and a zero change shows "+0" in white.
			if(newValue > 0)
			{
				_abilityLayouts[i].signText.text = "+";
				_abilityLayouts[i].newText.text = newValue.ToString();
				_abilityLayouts[i].newText.color = Color.green;
				_abilityLayouts[i].totalText.color = Color.green;
			}
			else if(newValue < 0)
			{
				_abilityLayouts[i].signText.text = "-";
				_abilityLayouts[i].newText.text = (newValue * -1).ToString();
				_abilityLayouts[i].newText.color = Color.red;
				_abilityLayouts[i].totalText.color = Color.red;
			}
			else
			{
				_abilityLayouts[i].signText.text = "+";
				_abilityLayouts[i].newText.text = "0";
				_abilityLayouts[i].newText.color = Color.white;
				_abilityLayouts[i].totalText.color = Color.white;
			}

			_abilityLayouts[i].totalText.text = totalValue.ToString();
		}

		// Confirm needs a pending result and at least one training use left; with a count of 5/5
		// it stays disabled.
		if(_footballerData.isTempSuperTrainDataEmpty || _footballerData.superTrainedTime == _footballerData.availabelTrainedTime)
		{
			_confirmBtn.interactable = false;
		}
		else
		{
			_confirmBtn.interactable = true;
		}

		// Random is disabled only when the training count has reached its limit.
		if(_footballerData.superTrainedTime == _footballerData.availabelTrainedTime)
		{
			_randomBtn.interactable = false;
		}
		else
		{
			_randomBtn.interactable = true;
		}

		// The cost shown here comes from the same formula and count that OnRandomButtonClick
		// checks against the user's coins.
		_costText.text = SerializableFormulaDataBase.GetSuperTrainCost(_footballerData.superTrainedTime).ToString();
	}

	private void OnPreviewImageDrag(EventDragListener listener, Vector2 deltaPos)
	{
		// The direction comes from listener.DeltaDragPos, not from the deltaPos argument. A drag
		// to the right gives -1. A zero delta keeps the previous direction.
		float xDisplacement = listener.DeltaDragPos.x;
		if(xDisplacement > 0)
		{
			_dragDir = -1;
		}
		else if(xDisplacement < 0)
		{
			_dragDir = 1;
		}
	}

	private void OnPreviewImageEndDrag(EventDragListener listener, Vector2 displacement)
	{
		_dragDir = 0;
	}

	private void OnRandomButtonClick()
	{
		// Coins are compared with the cost before the request is sent. If there are too few, only
		// a popup is shown.
		if(Singleton<GameData>.Instance.userData.coin >= SerializableFormulaDataBase.GetSuperTrainCost(_footballerData.superTrainedTime))
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("footballer_instance_id", _footballerData.instanceID.ToString());
			Singleton<Request>.Instance.CallAPI(Request.API_SUPER_TRAIN_RANDOM, postData, OnRandomCallback,  true, true, true);
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblSuperTrainNotEnough"));
		}
	}

	private void OnRandomCallback(JSONNode jsonNode)
	{
		if(jsonNode["error_code"].AsInt == 0)
		{
			// On success, the footballer is reloaded by instance id from the user data rather than
			// read from the reply. A non-zero error_code leaves the page as it was.
			_footballerData = Singleton<GameData>.Instance.userData.GetFootballerData(_footballerData.instanceID);
			UpdateContent();
		}
	}

	private void OnConfirmButtonClick()
	{
		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("footballer_instance_id", _footballerData.instanceID.ToString());
		// Unlike random, confirm sends no coin check; its button is already disabled when nothing
		// is pending or no uses remain.
		Singleton<Request>.Instance.CallAPI(Request.API_SUPER_TRAIN_CONFIRM, postData, OnConfirmCallback,  true, true, true);
	}

	private void OnYesNoPopupCallback(Popup popup, Button button)
	{
		// Only ButtonYes sends the confirm request; any other button closes without a request.
		if(button.name == "ButtonYes")
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("footballer_instance_id", _footballerData.instanceID.ToString());
			Singleton<Request>.Instance.CallAPI(Request.API_SUPER_TRAIN_CONFIRM, postData, OnConfirmCallback, true, true, true);
		}
	}

	private void OnConfirmCallback(JSONNode jsonNode)
	{
		// Handled the same way as OnRandomCallback: reload by instance id and redraw only when
		// error_code is 0.
		if(jsonNode["error_code"].AsInt == 0)
		{
			_footballerData = Singleton<GameData>.Instance.userData.GetFootballerData(_footballerData.instanceID);
			UpdateContent();
		}
	}
}
