/*
 * Runs the training screen, where a selected footballer is levelled up by using up to five
 * material footballers held in a dictionary keyed by slot. Assigning selectedFootballer redraws
 * the header through UpdateContent. UpdateMaterialContent works out the estimated exp, the coin
 * price, the projected level and the slider states from the filled slots. Clicks either open a
 * selection sub page that is given the same material dictionary and footballer, or send a train
 * request whose callback opens a level-up page, empties the slots and redraws. Tutorial steps 6
 * and 7 lock buttons and move the tutorial on, and ReloadContent swaps in fresh footballer objects
 * from the game data by instance ID.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class TrainPage : SubPage
{
	public Sprite selectMaterialSpriteEn;
	public Sprite selectMaterialSpriteZh;
	public Sprite selectMaterialSpriteViet;
	/// <summary>
	/// Picked in Start from the current language and drawn on every empty material slot.
	/// </summary>
	private Sprite selectMaterialSprite;
	
	private FootballerData _selectedFootballer;
	/// <summary>
	/// Write-only. It calls UpdateContent at once, which uses the UI fields found in Awake, so it
	/// must be assigned after Awake has run.
	/// </summary>
	public FootballerData selectedFootballer{
		set{ 
			_selectedFootballer = value;
			UpdateContent ();
		}
	}
	
	/// <summary>
	/// Keys are slot numbers 1 to 5, matching ButtonMaterial1 to ButtonMaterial5. This same
	/// reference is handed to the selection sub pages.
	/// </summary>
	private Dictionary<int, FootballerData> _dicMaterial = new Dictionary<int, FootballerData> ();
	public Dictionary<int, FootballerData> dicMaterial{
		set{ _dicMaterial = value;}
	}
	
	
	private Image _imageIcon;
	private Text _textName;
	private Text _textLv;
	
	private Text _textRemainExpTitle;
	private Text _textRemainExp;
	
	private Text _textTotalPrice;
	private Text _textExp;
	
	private Slider _sliderCombineExp;
	private Slider _sliderExp;
	
	private Button _btnMaterial1;
	private Button _btnMaterial2;
	private Button _btnMaterial3;
	private Button _btnMaterial4;
	private Button _btnMaterial5;
	private Button _btnTrain;
	private Button _btnSelectMore;
	
	private RectTransform _rtMainTitle;
	private RectTransform _rtBottomMenu;
	
	private SubPage _subPage;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		
		// Children are found by fixed hierarchy paths. If a child is renamed, Find returns null
		// and GetComponent throws.
		_imageIcon = transform.Find("ImageBG/ImageIcon").GetComponent<Image>();
		_textName = transform.Find("ImageBG/TextName").GetComponent<Text>();
		_textLv = transform.Find("ImageBG/Level/TextLevel").GetComponent<Text>();
		
		_textRemainExpTitle = transform.Find("ImageBG/Level/TextExpRemainTitle").GetComponent<Text>();
		_textRemainExp = transform.Find("ImageBG/Level/TextExpRemain").GetComponent<Text>();
		
		_textTotalPrice = transform.Find("ImageBG/Level/TextTotalPrice").GetComponent<Text>();
		_textExp = transform.Find("ImageBG/Material/TextExp").GetComponent<Text>();
		
		_sliderCombineExp = transform.Find("ImageBG/Level/SliderCombineExp").GetComponent<Slider>();
		_sliderExp = transform.Find("ImageBG/Level/SliderExp").GetComponent<Slider>();
		
		_btnMaterial1 = transform.Find("ImageBG/Material/MaterialHLayout/ButtonMaterial1").GetComponent<Button>();
		_btnMaterial2 = transform.Find("ImageBG/Material/MaterialHLayout/ButtonMaterial2").GetComponent<Button>();
		_btnMaterial3 = transform.Find("ImageBG/Material/MaterialHLayout/ButtonMaterial3").GetComponent<Button>();
		_btnMaterial4 = transform.Find("ImageBG/Material/MaterialHLayout/ButtonMaterial4").GetComponent<Button>();
		_btnMaterial5 = transform.Find("ImageBG/Material/MaterialHLayout/ButtonMaterial5").GetComponent<Button>();
		
		_btnTrain = transform.Find("ImageBottomBg/ButtonTrain").GetComponent<Button>();
		_btnSelectMore = transform.Find("ImageBottomBg/ButtonSelectMore").GetComponent<Button>();
		
		// These are found by scene-wide name because the title bar and bottom menu sit outside
		// this page's hierarchy.
		_rtMainTitle = GameObject.Find("MainTitle").GetComponent<RectTransform>();
		_rtBottomMenu = GameObject.Find("BottomMenu").GetComponent<RectTransform>();
	}
	
	protected override void Start ()
	{
		base.Start ();

		// Any language string other than these two falls back to the English sprite.
		if (K_Localization.language == "Vietnam")
		{
			selectMaterialSprite = selectMaterialSpriteViet;
		}
		else if (K_Localization.language == "Chinese")
		{
			selectMaterialSprite = selectMaterialSpriteZh;
		}else{
			selectMaterialSprite = selectMaterialSpriteEn;
		}



		// This reads _selectedFootballer, so the footballer must already be assigned when Start
		// runs.
		UpdateMaterialContent ();
		
		//----------- tutorial
		if(Singleton<TutorialManager>.Instance.tutorialIndex == 6)
		{
			// At tutorial step 6 only the first material slot and the Train button stay usable.
			_btnMaterial2.interactable = false;
			_btnMaterial3.interactable = false;
			_btnMaterial4.interactable = false;
			_btnMaterial5.interactable = false;
			_btnSelectMore.interactable = false;
		}
    }
	
	protected override void Update ()
	{
		base.Update ();
	}
	
	public override void PageIn (float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart(); // back page fade in 애니메이션 시작
		
		_canvasGroup.blocksRaycasts = true;
		// From() makes the tween start at the right edge of the reference resolution and slide
		// into the current position.
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
	}
	
	public override void PageOut (float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
	}

	public override void PageInForSubPage (float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart(); // back page fade in 애니메이션 시작
		
		_canvasGroup.blocksRaycasts = true;
		// Slides back to x 0 from the left, where PageOutForSubPage parked the page. The slots are
		// redrawn because the sub page may have changed the shared dictionary.
		_rtTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);

		UpdateMaterialContent();

		_subPage = null;
	}
	
	public override void PageOutForSubPage (float duration = 0.5f, float delay = 0)
	{
		_canvasGroup.blocksRaycasts = false;
		// There is no completion callback here, so the page stays alive off screen to the left
		// while a sub page is open.
		_rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}
	
	public override void OnSubPageOutAniFinished (SubPage subPage)
	{
		base.OnSubPageOutAniFinished (subPage);
		
		// The sub page is matched by its GameObject name, so the header refreshes after the
		// level-up result closes.
		if(subPage.name.Contains("LevelUpPage"))
		{
			UpdateContent();
		}
	}
	
	public void TitleAndMenuIn()
	{
		// Moves the bars to fixed local y positions of 480 and -480. TitleAndMenuOut moves them by
		// the reference height instead.
		_rtMainTitle.DOLocalMoveY(480, 0.5f).SetDelay(0);
		_rtBottomMenu.DOLocalMoveY(-480, 0.5f).SetDelay(0);
		
		//-------------- tutorial
		if(Singleton<TutorialManager>.Instance.tutorialIndex == 7)
		{
			// At tutorial step 7 the next tutorial is shown and MainScene's tutorial block is
			// cleared, if a MainScene exists.
			Singleton<TutorialManager>.Instance.ShowTutorial();
			
			MainScene mainScene = FindObjectOfType<MainScene>();
			
			if(mainScene != null)
			{
				mainScene._tutorialBlock = false;
			}
		}
	}
	
	public void TitleAndMenuOut()
	{
		_rtMainTitle.DOLocalMoveY(_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0);
		
		_rtBottomMenu.DOLocalMoveY(-_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0);
	}
	
	public override void OnBtnClicked (Button button)
	{
		// Back button action, a filter that prohibits tutorial buttons
		if (Singleton<TutorialManager>.Instance.isTutorial ()) {
			// While a tutorial is running, the back button is swallowed before the base class sees
			// it.
			if (button.name.Contains ("ButtonBack")) {
				return;
			}
		}

		//----------------------------------- tutorial	
		if(Singleton<TutorialManager>.Instance.isTutorial())
		{
			if(Singleton<TutorialManager>.Instance.tutorialIndex == 6)
			{
				if(button.name.Contains("ButtonMaterial") || button.name == "ButtonTrain")
				{
					// At step 6, any material slot or Train click moves the tutorial on before the
					// base click handling runs.
					Singleton<TutorialManager>.Instance.TutorialNext();
				}
			} 
		}
		
		base.OnBtnClicked (button);
		
		if(button.name == "ButtonTrain")
		{
			int miniMapCount = 0;
			string materialInstanceID = string.Empty;

			Dictionary<string,string> param = new Dictionary<string, string>();
			
			// Builds a comma-joined ID list in dictionary enumeration order and counts the
			// materials whose display position is EQUPEMENT.
			foreach(FootballerData footballer in _dicMaterial.Values)
			{
				materialInstanceID += footballer.instanceID + ",";
				
				if(footballer.displayPosition == FootballerData.DisplayPosistion.EQUPEMENT)
				{
					miniMapCount ++;
				}
			}
			
			// If more than one such material is chosen, a message is shown and no request is sent.
			if(miniMapCount > 1)
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("teamTranOneEquipmentMsg"),string.Empty, null);
				return;
			}
			
			// Drops the trailing comma, so "12,34," becomes "12,34". With no materials the string
			// is empty and Substring would throw, so this relies on Train being non-interactable
			// when the dictionary is empty, as UpdateContent sets it.
			materialInstanceID = materialInstanceID.Substring(0, materialInstanceID.Length-1);
			
			param.Add ("footballer_instance_id", _selectedFootballer.instanceID.ToString());
			param.Add ("resource_instance_id", materialInstanceID);
			
			Singleton<Request>.Instance.CallAPI(Request.API_FOOTBALLER_TRAIN, param, OnTrainCallback);
		
		}else if (button.name == "ButtonSelectMore")
		{
			PageOutForSubPage();
			
			TrainSelectMorePage nextSubPage = AddSubPage("Prefab/Team/TeamTrain/TrainSelectMorePage") as TrainSelectMorePage;
			nextSubPage.dicMaterial = _dicMaterial;
			nextSubPage.selectedFootballer = _selectedFootballer;
			
			_subPage = nextSubPage;
			
		}else if (button.name.Contains("ButtonMaterial"))
		{
			PageOutForSubPage();
			
			TrainSelectPage nextSubPage = AddSubPage("Prefab/Team/TeamTrain/TrainSelectPage") as TrainSelectPage;
			// The slot number is the last character of the button name, so "ButtonMaterial3" gives
			// 3. This only works for single-digit slots.
			nextSubPage.materialIndex = int.Parse(button.name.Substring(button.name.Length - 1, 1));
			nextSubPage.dicMaterial = _dicMaterial;
			nextSubPage.selectedFootballer = _selectedFootballer;
			
			_subPage = nextSubPage;
		}
	}
	
	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		// Any sub page's back button brings this page back through the same slide-in and slot
		// refresh.
		PageInForSubPage();
	}
	
	private void OnTrainCallback(SimpleJSON.JSONNode jsonNode)
	{
		// Only error code 0 is handled. Any other code leaves the page and its slots unchanged.
		if(jsonNode["error_code"].AsInt == 0)
		{
			SimpleJSON.JSONNode trainData = jsonNode["data"]["train_data"];
			
			LevelUpPage nextSubPage = AddSubPage ("Prefab/Team/TeamTrain/LevelUpPage") as LevelUpPage;
			// Passes the level-up info, the footballer instance before and after training, and the
			// breakthrough and success level values to the result page.
			nextSubPage.SetupLevelupDetail (trainData["level_up_info"], trainData["original_footballer_instance"], trainData["footballer_instance"], trainData["breakthroght"].AsInt, trainData["success_level"].AsInt);

			// _estimateMaterialTotalExp still holds the value from the last UpdateMaterialContent,
			// so it is logged before the slots are cleared.
			Singleton<TapjoyController>.Instance.TrackEvent( "Footballer", "TrainFootballer", "id" + _selectedFootballer.footballerID , null, "materialCount", _dicMaterial.Count, "totalExp",_estimateMaterialTotalExp);


			// The slots are emptied and redrawn with the footballer data held before training. The
			// header is refreshed later, when the level-up page closes.
			_dicMaterial.Clear();
			UpdateMaterialContent ();
			
			//---------------------- tutorial
			if(Singleton<TutorialManager>.Instance.tutorialIndex == 6)
			{
				// Saves tutorial step 7 so the progress survives a restart.
				PlayerPrefs.SetInt("TUTORIAL_STEP", 7);
				PlayerPrefs.Save();	
			}
		
		}
	}
	
	private void UpdateContent()
	{		
		_imageIcon.sprite = _selectedFootballer.GetSprite();
		
		_textName.text = _selectedFootballer.name;
		
		// At max level the level reads MAX and the remaining-exp text is hidden.
		if(_selectedFootballer.level == _selectedFootballer.max_level)
		{
			_textLv.text = "<color=#FF0000>MAX</color>";
			_textRemainExpTitle.gameObject.SetActive(false);
			_textRemainExp.gameObject.SetActive(false);
		}else{
			_textLv.text = _selectedFootballer.level + "/" + _selectedFootballer.max_level;
			_textRemainExpTitle.gameObject.SetActive(true);
			_textRemainExp.gameObject.SetActive(true);
			// The remaining exp is the exp still needed for the next level. For example,
			// expRequired 500 and exp 120 show 380.
			_textRemainExp.text = (_selectedFootballer.expRequired - _selectedFootballer.exp) + string.Empty;
		}
		
		// Both sliders show the current ratio, so 120/500 gives 0.24. UpdateMaterialContent later
		// overwrites the combined slider when materials exist.
		if(_selectedFootballer.exp > 0)
		{
			_sliderExp.value = (float)_selectedFootballer.exp / (float)_selectedFootballer.expRequired;
		}else{
			_sliderExp.value = 0;
		}
		
		if(_selectedFootballer.exp > 0)
		{
			_sliderCombineExp.value = (float)_selectedFootballer.exp / (float)_selectedFootballer.expRequired;
		}else{
			_sliderCombineExp.value = 0;
		}
		
		// This only checks that some material is chosen. The coin check happens in
		// UpdateMaterialContent.
		if(_dicMaterial.Count > 0)
		{
			_btnTrain.interactable = true;
		}else{
			_btnTrain.interactable = false;
		}
	}
	
	/// <summary>
	/// Both are cached by UpdateMaterialContent. The total exp is reused for event tracking after
	/// training.
	/// </summary>
	private int _estimateUpLv;
	private int _estimateMaterialTotalExp;
	
	private void UpdateMaterialContent()
	{
		// compute estimate exp
		_estimateMaterialTotalExp = 0;
		
		int price = 0;
		
		int useBerakThroughTimes = 0;
		// Gives the breakthroughs already used at the footballer's rarity, or 0 if there is no
		// data for that rarity.
		if(_selectedFootballer.breakThroughData != null && _selectedFootballer.breakThroughData.ContainsKey(_selectedFootballer.rarity))
			useBerakThroughTimes = _selectedFootballer.breakThroughData[_selectedFootballer.rarity];
		
		// At most four breakthroughs. With 1 used, 3 matching materials can still be marked.
		int leftBreakThroughTimes = 4 - useBerakThroughTimes;
		
		for(int i=1; i<=5; ++i)
		{
			Button button = null;
			switch(i)
			{
			case 1:
				button = _btnMaterial1; break;	
			case 2:
				button = _btnMaterial2; break;
			case 3:
				button = _btnMaterial3; break;
			case 4:
				button = _btnMaterial4; break;
			case 5:
				button = _btnMaterial5; break;

			}
			
			
			Image icon = button.GetComponent<Image>();
			Text textLv = button.transform.Find("TextLv").GetComponent<Text>();
			Text iconReasonText = button.transform.Find("IconReasonText").GetComponent<Text>();
			
			
			if(_dicMaterial.ContainsKey(i))
			{
				FootballerData footballer = _dicMaterial[i];
				icon.sprite = footballer.GetSprite();
				textLv.text = "Lv. " + footballer.level;
				
				// Each material gives expValue × its level, so expValue 20 at level 3 adds 60. The
				// price adds 100 × the target's level per material, so two materials on a level 7
				// footballer cost 1400.
				_estimateMaterialTotalExp += footballer.expValue * footballer.level;
				
				price += 100 * _selectedFootballer.level;
				
				
				// Materials with the same duplicateID are marked as breakthrough material while
				// any are left. Slots are checked from 1 to 5, so earlier slots take the marks
				// first.
				if(footballer.duplicateID == _selectedFootballer.duplicateID && leftBreakThroughTimes > 0)
				{
					iconReasonText.enabled = true;
					iconReasonText.text = K_Localization.Get("canBreakThrough");
					leftBreakThroughTimes --;
				}else{
					iconReasonText.enabled = false;
				}
			}else{
				icon.sprite = selectMaterialSprite;
				textLv.text = string.Empty;
				iconReasonText.enabled = false;
			}
		}
		
		
		// Projected level after adding all material exp, which selects one of the three slider
		// cases below.
		_estimateUpLv = SerializableFormulaDataBase.EstimateUpLv(_selectedFootballer.level, _selectedFootballer.exp, _estimateMaterialTotalExp);
			
		_textTotalPrice.text = string.Empty + price;
		_textExp.text = string.Empty + _estimateMaterialTotalExp;
		
		
		
		// update slider 	
		if(_estimateMaterialTotalExp > 0)
		{
			// There are three cases: the projection reaches max level, it goes past the current
			// level, or it stays within the current level.
			if(_estimateUpLv >= _selectedFootballer.max_level)
			{
				// set combine exp slider to full
				_sliderCombineExp.value = 1f;
				_textLv.text = _selectedFootballer.level + " <color=#ffff00ff>→</color> <color=#FF0000>MAX</color> /" + _selectedFootballer.max_level;
				_textRemainExpTitle.gameObject.SetActive(false);
				_textRemainExp.gameObject.SetActive(false);
				_sliderExp.gameObject.SetActive(false);
				
			}else if (_estimateMaterialTotalExp + _selectedFootballer.exp > _selectedFootballer.expRequired)
			{
				// The returned fraction fills the combined slider. The remaining exp is the
				// projected level's exp × (1 − fraction), so 800 and 0.25 show 600.
				float value = SerializableFormulaDataBase.EstimateUpLvExp10(_selectedFootballer.level, _selectedFootballer.exp, _estimateMaterialTotalExp);
				
				_sliderCombineExp.value = value;
				
				_sliderExp.gameObject.SetActive(false);
				
				_textLv.text = _selectedFootballer.level + " <color=#ffff00ff>→ " + _estimateUpLv + "</color> /" + _selectedFootballer.max_level;
				_textRemainExpTitle.gameObject.SetActive(true);
				_textRemainExp.gameObject.SetActive(true);
				_textRemainExp.text = "<color=#ffff00ff>" + Mathf.RoundToInt(SerializableFormulaDataBase.GetExpValueByLv(_estimateUpLv) * (1f - value)) + "</color>";

			}else{
				// The exp stays within the current level. For example, (120 + 200)/500 gives 0.64,
				// and 500 − 120 − 200 = 180 remains.
				_sliderCombineExp.value = (float)(_estimateMaterialTotalExp + _selectedFootballer.exp) / (float)_selectedFootballer.expRequired;
				
				_sliderExp.gameObject.SetActive(true);
				
				_textLv.text = _selectedFootballer.level + "/" + _selectedFootballer.max_level;
				_textRemainExpTitle.gameObject.SetActive(true);
				_textRemainExp.gameObject.SetActive(true);
				_textRemainExp.text = "<color=#ffff00ff>" + ((_selectedFootballer.expRequired - _selectedFootballer.exp) - _estimateMaterialTotalExp) + "</color>";
			}
			
		}else{
			
			// With no material chosen, this matches UpdateContent's header and also hides the
			// plain exp slider at max level.
			if(_selectedFootballer.level == _selectedFootballer.max_level)
			{
				_textLv.text = "<color=#FF0000>MAX</color>";
				_textRemainExpTitle.gameObject.SetActive(false);
				_textRemainExp.gameObject.SetActive(false);
				_sliderExp.gameObject.SetActive(false);
			}else{
				_textLv.text = _selectedFootballer.level + "/" + _selectedFootballer.max_level;
				_sliderExp.gameObject.SetActive(true);
				_textRemainExpTitle.gameObject.SetActive(true);
				_textRemainExp.gameObject.SetActive(true);
				_textRemainExp.text = (_selectedFootballer.expRequired - _selectedFootballer.exp) + string.Empty;
			}
		}
		
		
		// update price
		if(_dicMaterial.Count > 0)
		{
			// If coins fall short, Train is disabled and the price turns red. With no materials,
			// the button state set elsewhere is left as is.
			if(Singleton<GameData>.Instance.userData.coin >= price)
			{
				_btnTrain.interactable = true;
			}else{
				_btnTrain.interactable = false;
				_textTotalPrice.text = "<color=#FF0000>" + price + "</color>";
			}
		}
	}
	
	public void ReloadContent()
	{
		// Swaps in the current objects with the same instanceID. If none match, the old object is
		// kept.
		List<FootballerData> allFootballer = Singleton<GameData>.Instance.userData.GetAllFootballerData();
		
		foreach(FootballerData footballer in allFootballer)
		{
			if(footballer.instanceID == _selectedFootballer.instanceID)
			{
				_selectedFootballer = footballer;
				break;
			}
		}
		
		Dictionary<int, FootballerData> material = new Dictionary<int, FootballerData>();
		// Matches are collected in a separate dictionary because writing into _dicMaterial while
		// enumerating it would break the enumerator. Materials with no match keep their old
		// objects rather than being removed.
		foreach(KeyValuePair<int, FootballerData> pair in _dicMaterial)
		{
			foreach(FootballerData footballer in allFootballer)
			{
				if(footballer.instanceID == pair.Value.instanceID)
				{
					material.Add(pair.Key, footballer);
					break;
				}
			}
		}
		
		foreach(KeyValuePair<int, FootballerData> pair in material)
		{
			_dicMaterial[pair.Key] = pair.Value;
		}
		
		material.Clear();
		material = null;
		
		UpdateContent();
		UpdateMaterialContent();
		
		// Pushes the refreshed data to the open sub page. The exact type is compared, so
		// subclasses of these pages are not updated.
		if(_subPage != null)
		{
			if(_subPage.GetType() == typeof(TrainSelectMorePage))
			{
				TrainSelectMorePage subPage = (TrainSelectMorePage)_subPage;
				subPage.dicMaterial = _dicMaterial;
				subPage.selectedFootballer = _selectedFootballer;
				
			}else if(_subPage.GetType() == typeof(TrainSelectPage))
			{
				TrainSelectPage subPage = (TrainSelectPage)_subPage;
				subPage.dicMaterial = _dicMaterial;
				subPage.selectedFootballer = _selectedFootballer;
			}
		}
		
	}
	
}
