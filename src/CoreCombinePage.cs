/*
 * Lets the player fill five lettered slots with parts, shows the coin cost and summed abilities of
 * the selection, and sends the combine request. Slot buttons open PartsSelectPage, which is handed
 * _dicParts. When a child page returns, PageInForSubPage calls UpdatePartsContent to redraw from
 * that dictionary. Combine posts the parts' instance IDs, and a successful reply opens
 * CoreCreatePage, which later calls TitleAndMenuIn and ResetContent on this page. Tutorial index
 * 10 limits which buttons respond and which slot may be chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

using DG.Tweening;

public class CoreCombinePage : SubPage
{
	#region inspector variable

	public Sprite selectMaterialSpriteEn;
	public Sprite selectMaterialSpriteZh;
	public Sprite selectMaterialSpriteViet;
	/// <summary>
	/// Chosen in Start from the three inspector sprites according to K_Localization.language; it is
	/// put on every slot button when no parts are chosen.
	/// </summary>
	Sprite selectMaterialSprite;

	#endregion

	#region local variable

	/// <summary>
	/// One button per slot. The slot letter is the last character of the button name, and it
	/// matches the keys of _dicParts.
	/// </summary>
	private Button _btnPartsA;
	private Button _btnPartsB;
	private Button _btnPartsC;
	private Button _btnPartsD;
	private Button _btnPartsE;

	private Button _btnCombine;

	private Text _textCoin;
	private Text _textStamina;
	private Text _textPower;
	private Text _textSpeed;
	private Text _textTackle;
	private Text _textDribbling;
	private Text _textPassing;
	private Text _textShoot;
	private Text _textGKPKSave;
	private Text _textGKSave;
	private Text _textGKPass;
	private Text _textGKResponse;

	/// <summary>
	/// Chosen parts keyed by slot letter "A" to "E". UpdatePartsContent maps each key to its button
	/// through a switch that handles only those five letters.
	/// </summary>
	private Dictionary<string,FootballerData> _dicParts = new Dictionary<string, FootballerData>();

	private RectTransform _rtBG;
	private RectTransform _rtMainTitle;
	private RectTransform _rtBottomMenu;

	#endregion

	#region life cycle

	protected override void Awake ()
	{
		base.Awake ();
		_btnPartsA = this.transform.Find ("ImageBG/ButtonContainer/ButtonPartsA").GetComponent<Button> ();
		_btnPartsB = this.transform.Find ("ImageBG/ButtonContainer/ButtonPartsB").GetComponent<Button> ();
		_btnPartsC = this.transform.Find ("ImageBG/ButtonContainer/ButtonPartsC").GetComponent<Button> ();
		_btnPartsD = this.transform.Find ("ImageBG/ButtonContainer/ButtonPartsD").GetComponent<Button> ();
		_btnPartsE = this.transform.Find ("ImageBG/ButtonContainer/ButtonPartsE").GetComponent<Button> ();

		_btnCombine = this.transform.Find ("ImageBG/ButtonContainer/ButtonCombine").GetComponent<Button> ();
		// Combine starts disabled and the coin label reads "0" until UpdatePartsContent computes
		// the real state.
		_btnCombine.interactable = false;

		_textCoin = this.transform.Find ("ImageBG/CoinLayout/TextCoin").GetComponent<Text> ();
		_textCoin.text = "0";

		_textStamina = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextStamina").GetComponent<Text> ();
		_textPower = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextPower").GetComponent<Text> ();
		_textSpeed = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextSpeed").GetComponent<Text> ();
		_textTackle = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextTackle").GetComponent<Text> ();
		_textDribbling = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextDribbling").GetComponent<Text> ();
		_textPassing = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextPassing").GetComponent<Text> ();
		_textShoot = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextShoot").GetComponent<Text> ();
		_textGKPKSave = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextGKPKSave").GetComponent<Text> ();
		_textGKSave = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextGKSave").GetComponent<Text> ();
		_textGKPass = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextGKPass").GetComponent<Text> ();
		_textGKResponse = this.transform.Find ("ImageBG/GridLayout/AbilityLayout/TextGKResponse").GetComponent<Text> ();

		_rtBG = this.transform.Find ("ImageBG").GetComponent<RectTransform> ();
		// MainTitle and BottomMenu are looked up across the whole scene, outside this page's
		// hierarchy, for TitleAndMenuIn and TitleAndMenuOut.
		_rtMainTitle = GameObject.Find ("MainTitle").GetComponent<RectTransform> ();
		_rtBottomMenu = GameObject.Find ("BottomMenu").GetComponent<RectTransform> ();
	}

	protected override void Start () {
		base.Start ();

		// The sprite must be chosen before the first UpdatePartsContent call, which puts it on
		// every slot when the dictionary is empty.
		if(K_Localization.language == "Vietnam")
		{
			selectMaterialSprite = selectMaterialSpriteViet;
		}
		else if(K_Localization.language == "Chinese")
		{
			selectMaterialSprite = selectMaterialSpriteZh;
		}
		else
		{
			selectMaterialSprite = selectMaterialSpriteEn;
		}

		UpdatePartsContent();
	}

	protected override void Update () {
		base.Update ();
	}

	#endregion

	#region public method

	/// <summary>
	/// 畫面進入.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;
		// From() makes the tween start at the reference width and end at the current position, so
		// the page slides in from the right; OnPageInAniFinish runs when it lands.
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From ().SetDelay(delay).OnComplete(new TweenCallback(OnPageInAniFinish));
	}

	/// <summary>
	/// 畫面退出.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		// Slides out to the right, to the same offset PageIn starts from.
		_rtTitle.parent.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(new TweenCallback(OnPageOutAniFinish));
	}

	/// <summary>
	/// subPage畫面進入.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;
		// Moves back to x 0 and redraws from _dicParts, so slots, stats and cost reflect what a
		// child page changed.
		_rtTitle.parent.DOLocalMoveX (0f, duration).SetDelay(delay).OnComplete(new TweenCallback(OnPageInAniFinish));

		UpdatePartsContent ();

		// When the page is shown again at tutorial index 11, the tutorial is shown and the scene's
		// tutorial block is released.
		if(Singleton<TutorialManager>.Instance.tutorialIndex == 11)
		{
			Singleton<TutorialManager>.Instance.ShowTutorial();

			MainScene currentScene = FindObjectOfType<MainScene>();
			if(currentScene != null)
			{
				currentScene._tutorialBlock = false;
			}
		}
	}

	/// <summary>
	/// subPage畫面退出.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		// Slides left, the opposite side from PageOut, so a child page can enter from the right.
		_rtTitle.parent.DOLocalMoveX (-_canvasScaler.referenceResolution.x, 0.5f).SetDelay(delay);
	}

	/// <summary>
	/// 按鈕點擊.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void OnBtnClicked(Button button)
	{
		// During a tutorial, clicks are handled only at index 10, where Back is swallowed and
		// every other button advances the tutorial before being handled; at any other index every
		// click is ignored.
		if(Singleton<TutorialManager>.Instance.isTutorial())
		{
			if(Singleton<TutorialManager>.Instance.tutorialIndex == 10)
			{
				if (button.name.Contains("Back"))
				{
					return;
				}

				Singleton<TutorialManager>.Instance.TutorialNext();
			}
			else
			{
				return;
			}
		}

		base.OnBtnClicked (button);

		if(button.name.Contains("ButtonParts"))
		{
			PageOutForSubPage(0.5f);
			// The slot letter comes from the name, e.g. "ButtonPartsC" gives "C".
			string index = button.name.Substring(button.name.Length - 1,1);
			PartsSelectPage page = AddSubPage("Prefab/Team/TeamCore/PartsSelectPage",0.5f,0f) as PartsSelectPage;
			page.partsIndex = index;
			// The child gets the slot to fill and this page's dictionary; UpdatePartsContent reads
			// the dictionary again when PageInForSubPage runs on return.
			page.dicParts = _dicParts;
		}
		else if(button.name == "ButtonCombine")
		{
			string addItem = string.Empty;
			Dictionary<string,string> dicParams = new Dictionary<string, string>();
			// Joins instance IDs with commas in dictionary order, then drops the trailing comma:
			// IDs 11 and 12 give "11,12".
			foreach(FootballerData footballerData in _dicParts.Values)
			{
				addItem = addItem + footballerData.instanceID + ",";
			}
			addItem = addItem.Substring(0,addItem.Length - 1);
			dicParams.Add("resource_instance_id",addItem);

			// The reply is handled in OnCombineCallback.
			Singleton<Request>.Instance.CallAPI (Request.API_CORE_CREATE,dicParams, OnCombineCallback,true,true,true,0f);
		}
	}

	/// <summary>
	/// 子頁面回上一頁.
	/// </summary>
	/// <param name="subPage">Sub page.</param>
	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		// Any child returning triggers the redraw in PageInForSubPage.
		PageInForSubPage (0.5f);
	}

	/// <summary>
	/// Called by CoreCreatePage, which calls Out when it starts and In when it leaves; In returns
	/// title and menu to fixed y 480 and -480, and Out pushes them off by the reference height.
	/// </summary>
	public void TitleAndMenuIn()
	{
		_rtMainTitle.DOLocalMoveY (480f,0.5f).SetDelay (0f);
		_rtBottomMenu.DOLocalMoveY (-480f,0.5f).SetDelay (0f);
	}

	public void TitleAndMenuOut()
	{
		_rtMainTitle.DOLocalMoveY (_canvasScaler.referenceResolution.y,0.5f).SetDelay (0f);
		_rtBottomMenu.DOLocalMoveY (-_canvasScaler.referenceResolution.y,0.5f).SetDelay (0f);
	}

	#endregion

	#region private method

	/// <summary>
	/// Acts only on error_code 0, so any other code leaves the page unchanged. On success it
	/// records tutorial progress, tracks the event, slides this page left and opens CoreCreatePage
	/// with the chosen parts and the core built from data.core_data.
	/// </summary>
	void OnCombineCallback(JSONNode jsonNode)
	{
		if( jsonNode["error_code"].AsInt == 0)
		{
			if(Singleton<TutorialManager>.Instance.tutorialIndex == 10)
			{
				// Saves tutorial step 11 at once, the same index PageInForSubPage checks.
				PlayerPrefs.SetInt("TUTORIAL_STEP",11);
				PlayerPrefs.Save();
			}

			Singleton<TapjoyController>.Instance.TrackEvent( "Core","Core","Create",null,0L );

			PageOutForSubPage(0.5f);
			CoreData coreData = new CoreData( jsonNode["data"]["core_data"]);
			CoreCreatePage page = AddSubPage("Prefab/Team/TeamCore/CoreCreatePage",0.5f,0f) as CoreCreatePage;
			page.UpdateImage(_dicParts,coreData);
		}
	}

	/// <summary>
	/// Recomputes everything from _dicParts: slot sprites, coin cost by rarity, summed abilities,
	/// the Combine state and the tutorial locks on the slot buttons.
	/// </summary>
	void UpdatePartsContent()
	{
		int coinCost = 0;
		foreach(string key in _dicParts.Keys)
		{
			Button button = null;
			switch(key)
			{
				case "A":
					button = _btnPartsA;
				break;
				case "B":
					button = _btnPartsB;
				break;
				case "C":
					button = _btnPartsC;
				break;
				case "D":
					button = _btnPartsD;
				break;
				case "E":
					button = _btnPartsE;
				break;
			}

			Image image = button.GetComponent<Image>();
			FootballerData footballerData = _dicParts[key];
			image.sprite = footballerData.GetSprite(false);
			// Cost per part doubles with each rarity up to 4, and rarity 5 costs 12000; any other
			// rarity adds nothing. Example: rarities 1, 1, 2, 3 and 5 cost
			// 1000+1000+2000+4000+12000 = 20000.
			switch(footballerData.rarity)
			{
				case 1:
					coinCost += 1000;
				break;
				case 2:
					coinCost += 2000;
				break;
				case 3:
					coinCost += 4000;
				break;
				case 4:
					coinCost += 8000;
				break;
				case 5:
					coinCost += 12000;
				break;
			}
		}

		// Sums each ability key across all parts: two parts with spd 3 and 5 give spd 8.
		Dictionary<string,int> dicPartsAbility = new Dictionary<string, int>();
		foreach(FootballerData partsData in _dicParts.Values)
		{
			Dictionary<string,int> dicParts = partsData.GetPartsAbility();
			foreach(KeyValuePair<string,int> partsDetail in dicParts)
			{
				if(dicPartsAbility.ContainsKey(partsDetail.Key))
				{
					dicPartsAbility[partsDetail.Key] += partsDetail.Value;
				}
				else
				{
					dicPartsAbility.Add(partsDetail.Key,partsDetail.Value);
				}
			}
		}

		// Eleven labels, one per ability key; a key missing from the sum shows +0.
		for(int i = 0;i < 11;i++)
		{
			Text text = null;
			int ability = 0;
			switch(i)
			{
				case 0:
					text = _textStamina;
					if(dicPartsAbility.ContainsKey("sta"))
					{
						ability = dicPartsAbility["sta"];
					}
					break;
				case 1:
					text = _textPower;
					if(dicPartsAbility.ContainsKey("pow"))
					{
						ability = dicPartsAbility["pow"];
					}
					break;
				case 2:
					text = _textSpeed;
					if(dicPartsAbility.ContainsKey("spd"))
					{
						ability = dicPartsAbility["spd"];
					}
					break;
				case 3:
					text = _textTackle;
					if(dicPartsAbility.ContainsKey("blk"))
					{
						ability = dicPartsAbility["blk"];
					}
					break;
				case 4:
					text = _textDribbling;
					if(dicPartsAbility.ContainsKey("dri"))
					{
						ability = dicPartsAbility["dri"];
					}
					break;
				case 5:
					text = _textPassing;
					if(dicPartsAbility.ContainsKey("pas"))
					{
						ability = dicPartsAbility["pas"];
					}
					break;
				case 6:
					text = _textShoot;
					if(dicPartsAbility.ContainsKey("sht"))
					{
						ability = dicPartsAbility["sht"];
					}
					break;
				case 7:
					text = _textGKPKSave;
					if(dicPartsAbility.ContainsKey("gk_pk_sav"))
					{
						ability = dicPartsAbility["gk_pk_sav"];
					}
					break;
				case 8:
					text = _textGKSave;
					if(dicPartsAbility.ContainsKey("gk_sav"))
					{
						ability = dicPartsAbility["gk_sav"];
					}
					break;
				case 9:
					text = _textGKPass;
					if(dicPartsAbility.ContainsKey("gk_pas"))
					{
						ability = dicPartsAbility["gk_pas"];
					}
					break;
				case 10:
					text = _textGKResponse;
					if(dicPartsAbility.ContainsKey("gk_rsd"))
					{
						ability = dicPartsAbility["gk_rsd"];
					}
					break;
			}

			// A nonzero total gets a highlight color and zero stays white; both are shown with a
			// leading plus sign.
			if(ability != 0)
			{
				text.color = new Color(0x20/255f,0xb8/255f,0x1b/255f);
				text.text = "+" + ability;
			}
			else
			{
				text.color =  Color.white;
				text.text = "+" + ability;
			}
			

		}

		// The cost is shown even when fewer than five parts are chosen.
		_textCoin.text = string.Empty + coinCost;

		_btnCombine.interactable = false;

		// parts full, show create core button
		if(_dicParts.Count == 5)
		{
			// Combine is turned off above and only turned on here, when all five slots are filled
			// and the coin covers the cost.
			if(Singleton<GameData>.Instance.userData.coin >= coinCost)
			{
				_btnCombine.interactable = true;
			}
		}
		else if(_dicParts.Count == 0)
		{
			// With an empty selection, every slot shows the localized placeholder sprite.
			_btnPartsA.image.sprite = selectMaterialSprite;
			_btnPartsB.image.sprite = selectMaterialSprite;
			_btnPartsC.image.sprite = selectMaterialSprite;
			_btnPartsD.image.sprite = selectMaterialSprite;
			_btnPartsE.image.sprite = selectMaterialSprite;
			_btnCombine.interactable = false;
		}

		// At tutorial index 10, each listed step unlocks one slot button (5 B, 12 A, 15 C, 18 E,
		// 21 D), and any other step locks all five. At other indices this method leaves the slot
		// buttons' interactable state as it is.
		if(Singleton<TutorialManager>.Instance.tutorialIndex == 10)
		{
			switch(Singleton<TutorialManager>.Instance.CurrentStep())
			{
				case 5:
					_btnPartsA.interactable = false;
					_btnPartsB.interactable = true;
					_btnPartsC.interactable = false;
					_btnPartsD.interactable = false;
					_btnPartsE.interactable = false;
				break;
				case 12:
					_btnPartsA.interactable = true;
					_btnPartsB.interactable = false;
					_btnPartsC.interactable = false;
					_btnPartsD.interactable = false;
					_btnPartsE.interactable = false;
				break;
				case 15:
					_btnPartsA.interactable = false;
					_btnPartsB.interactable = false;
					_btnPartsC.interactable = true;
					_btnPartsD.interactable = false;
					_btnPartsE.interactable = false;
				break;
				case 18:
					_btnPartsA.interactable = false;
					_btnPartsB.interactable = false;
					_btnPartsC.interactable = false;
					_btnPartsD.interactable = false;
					_btnPartsE.interactable = true;
				break;
				case 21:
					_btnPartsA.interactable = false;
					_btnPartsB.interactable = false;
					_btnPartsC.interactable = false;
					_btnPartsD.interactable = true;
					_btnPartsE.interactable = false;
				break;
				default:
					_btnPartsA.interactable = false;
					_btnPartsB.interactable = false;
					_btnPartsC.interactable = false;
					_btnPartsD.interactable = false;
					_btnPartsE.interactable = false;
				break;
			}
		}

	}

	/// <summary>
	/// Empties the selection and redraws, which gives placeholder sprites, cost 0 and +0 abilities.
	/// CoreCreatePage calls it when it leaves.
	/// </summary>
	public void ResetContent()
	{
		_dicParts.Clear();

		UpdatePartsContent();
	}

	#endregion
}
