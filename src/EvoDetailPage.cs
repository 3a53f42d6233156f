/*
 * Shows the evolution screen for one footballer and sends the evolve request. Setting
 * footballerData loads the evolution-material inventory on first use and then rebuilds the view.
 * The view counts unlocked matching materials against each required amount, totals the coin price,
 * and enables the evolve button only when materials, level and coins all suffice. A button press
 * checks team cost for team members before CallEvoApi picks material instance IDs and posts them.
 * EvoCallback then opens an EvoPage subpage with the before and after data. The preview model
 * created by the rebuild is destroyed once the page has slid out.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class EvoDetailPage : SubPage
{
	/// <summary>
	/// Backgrounds for the name and icon area, chosen in UpdateContent by the footballer's type; a
	/// type outside POW, SPE and TEC leaves the current sprite unchanged.
	/// </summary>
	public Sprite pow_name_bg;
	public Sprite spe_name_bg;
	public Sprite tec_name_bg;

	/// <summary>
	/// Found by scene object name in Awake, so these belong to the shared screen rather than to
	/// this page; TitleAndMenuIn and TitleAndMenuOut move them.
	/// </summary>
	private RectTransform _rtMainTitle;
	private RectTransform _rtBottomMenu;

	private FootballerData _footballerData;
	/// <summary>
	/// Fetched only on the first set of footballerData and reused afterwards; both UpdateContent
	/// and CallEvoApi search it for materials.
	/// </summary>
	private List<FootballerData> _listEvoData;

	/// <summary>
	/// Material slot images; UpdateContent picks the slot for the n-th requirement by the last
	/// character of the image name.
	/// </summary>
	private List<Image> _listMaterialIcon;
	private Text _textName;
	private Text _textCoin;
	private Text _textLv;
	private Text _textEvoLv;
	private Text _textRarity;
	private Text _textEvoRarity;
	private Image _imageIconSubBG;
	private Image _imageIcon;

	private Button _btnEvo;

	private PreviewModelSetup _pmSetup;

	/// <summary>
	/// Write-only. Fields assigned in Awake are used straight away by UpdateContent, so Awake must
	/// have run before this is set.
	/// </summary>
	public FootballerData footballerData
	{
		set
		{
			_footballerData = value;

			if (_listEvoData == null)
			{
				_listEvoData = Singleton<GameData>.Instance.userData.GetAllFootballerData(FootballerData.DisplayPosistion.EVO);
			}
			UpdateContent();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_rtMainTitle = GameObject.Find("MainTitle").GetComponent<RectTransform>();
		_rtBottomMenu = GameObject.Find("BottomMenu").GetComponent<RectTransform>();

		_listMaterialIcon = new List<Image>(transform.Find("ImageBG/MaterialLayout").GetComponentsInChildren<Image>());
		_textName = transform.Find("ImageBG/ImageIconBG/TextName").GetComponent<Text>();
		_textCoin = transform.Find("ImageBG/CoinLayout/ImageCoinBorder/TextCoin").GetComponent<Text>();
		_textLv = transform.Find("ImageBG/ImageEvoResult/LvHLayout/TextLv").GetComponent<Text>();
		_textEvoLv = transform.Find("ImageBG/ImageEvoResult/LvHLayout/TextEvoLv").GetComponent<Text>();
		_textRarity = transform.Find("ImageBG/ImageEvoResult/RarityHLayout/TextRarity").GetComponent<Text>();
		_textEvoRarity = transform.Find("ImageBG/ImageEvoResult/RarityHLayout/TextEvoRarity").GetComponent<Text>();
		_imageIconSubBG = transform.Find("ImageBG/ImageIconBG").GetComponent<Image>();
		_imageIcon = transform.Find("ImageBG/ImageIconBG/ImageIcon").GetComponent<Image>();

        _btnEvo = transform.Find("ImageBG/ButtonEvo").GetComponent<Button>();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		_canvasGroup.blocksRaycasts = true;
		// With From, the tween starts at the right edge (reference width) and ends at the current
		// position, so the page slides in from the right.
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		// Without From, this moves the page out to the right edge; the parent page is slid back in
		// at the same time.
		_rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);

		if (parentPage != null)
		{
			parentPage.PageInForSubPage();
		}
	}

	protected override void OnPageOutAniFinish()
	{
		// Removes the preview model that UpdateContent stored, once the slide-out has finished.
		if (_pmSetup != null)
		{
			Destroy(_pmSetup.gameObject);
		}
		base.OnPageOutAniFinish();
	}

	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();

		_canvasGroup.blocksRaycasts = true;
		// Returns to x = 0 after PageOutForSubPage pushed the page to the negative reference width
		// while a child page was shown.
		_rtTitle.parent.DOLocalMoveX(0f, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		_rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
        // In the tutorial, a button whose name contains "Back" is ignored before the base class
        // sees it.
        if (Singleton<TutorialManager>.Instance.isTutorial() && button.name.Contains("Back"))
        {
            return;
        }
        base.OnBtnClicked(button);

		if (button.name == "ButtonEvo")
		{
			TeamData teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
			// The team-cost check applies only to a footballer in the selected team; one outside
			// the team is evolved without it.
			if (teamData.IsInTeam(_footballerData.instanceID))
			{
				if (teamData.GetEvoTeamCost(_footballerData.instanceID) <= Singleton<GameData>.Instance.userData.teamCost)
				{
					CallEvoApi();
				}
				else
				{
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("notice"), K_Localization.Get("evoCostErrorMsg"));
				}
			}
			else
			{
				CallEvoApi();
			}
		}
	}
    private void CallEvoApi()
    {
        // Tutorial step 7 is advanced as soon as the request is sent, before the server answers.
        if (Singleton<TutorialManager>.Instance.tutorialIndex == 7)
        {
            Singleton<TutorialManager>.Instance.TutorialNext();
        }

        List<int> materialList = new List<int>();

        // For each required footballer ID, takes the first N unlocked matching instances from the
        // material list, where N is the amount required, as UpdateContent counts them.
        foreach (var keyValue in _footballerData.evolutionResources)
        {
            int index = 0;
            foreach (var footballerData in _listEvoData)
            {
                if (footballerData.footballerID == keyValue.Key && !footballerData.isLock)
                {
                    if (index < keyValue.Value)
                    {
                        materialList.Add(footballerData.instanceID);
                        index++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // Joins the IDs with commas and then cuts the trailing comma; for example IDs 12 and 34
        // give "12,34".
        string materialsString = string.Empty;
        var paramsDict = new Dictionary<string, string>();
        foreach (var materialInstanceID in materialList)
        {
            materialsString += materialInstanceID + ",";
        }
        materialsString = materialsString.Substring(0, materialsString.Length - 1);
        paramsDict.Add("footballer_instance_id", _footballerData.instanceID.ToString());
        paramsDict.Add("resource_instance_id", materialsString);

        Request.Instance.CallAPI(Request.API_FOOTBALLER_EVO, paramsDict, EvoCallback, true, true, true, 0f);
    }

    private void EvoCallback(JSONNode jsonNode)
    {
        // A nonzero error code is ignored here; only success opens the result page.
        if (jsonNode["error_code"].AsInt == 0)
        {
            // A successful evolution in the tutorial's step 7 moves the saved tutorial step to 8.
            if (Singleton<TutorialManager>.Instance.tutorialIndex == 7)
            {
                PlayerPrefs.SetInt("TUTORIAL_STEP", 8);
                PlayerPrefs.Save();
            }
            JSONNode dataNode = jsonNode["data"]["evo_data"];

            // The result page receives both the instance before evolution and the one after it.
            EvoPage evoPage = (EvoPage)AddSubPage("Prefab/Team/TeamEvo/EvoPage");
            evoPage.SetupEvoDetail(dataNode["original_footballer_instance"], dataNode["footballer_instance"]);
        }
    }

	public void TitleAndMenuIn()
	{
		// Moves the main title and bottom menu to fixed vertical positions; TitleAndMenuOut moves
		// them off screen by the reference height instead.
		_rtMainTitle.DOLocalMoveY(480f, 0.5f).SetDelay(0f);
		_rtBottomMenu.DOLocalMoveY(-480f, 0.5f).SetDelay(0f);
	}

	public void TitleAndMenuOut()
	{
		_rtMainTitle.DOLocalMoveY(_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0f);
		_rtBottomMenu.DOLocalMoveY(-_canvasScaler.referenceResolution.y, 0.5f).SetDelay(0f);
	}

	private void UpdateContent()
	{
		_textName.text = _footballerData.name;
		_imageIcon.sprite = _footballerData.GetSprite();

		switch (_footballerData.type)
		{
			case FootballerData.Type.POW:
				_imageIconSubBG.sprite = pow_name_bg;
				break;
			case FootballerData.Type.SPE:
				_imageIconSubBG.sprite = spe_name_bg;
				break;
			case FootballerData.Type.TEC:
				_imageIconSubBG.sprite = tec_name_bg;
				break;
		}

		// Slot numbering starts at 1 to match the image names. Because only one character of the
		// name is compared, only slots 1 to 9 can be matched.
		int index = 1;
		int totalCoin = 0;

		bool isEvolutionEnable = true;

		var materials = _footballerData.evolutionResources;
		foreach (var keyValuePair in materials)
		{
			int currentSameTypeFootballer = 0;

			Image imageMaterial = null;
			foreach (var materialIcon in _listMaterialIcon)
			{
				if (materialIcon.name.Substring(materialIcon.name.Length - 1, 1) == index.ToString())
				{
					imageMaterial = materialIcon;
					break;
				}
			}

			// The asset name is the footballer ID padded to four digits; for example ID 37 gives
			// "char_0037". If the bundle lacks it, the slot keeps its previous sprite.
			string address = "char_" + keyValuePair.Key.ToString("0000");
            Sprite characterImg = Request.Instance.wwwAsset.assetBundle.LoadAsset(address, typeof(Sprite)) as Sprite;
            if (characterImg != null)
            {
                imageMaterial.sprite = characterImg;
            }

			// Counts only unlocked footballers with the required ID. CallEvoApi picks from this
			// same set.
			foreach (var footballerData in _listEvoData)
			{
				if (footballerData.footballerID == keyValuePair.Key && !footballerData.isLock)
				{
					currentSameTypeFootballer++;
				}
			}

			Text textAmount = imageMaterial.transform.Find("TextAmount").GetComponent<Text>();

			// Example: 3 owned against 2 needed shows a green "3/2"; 1 owned against 2 needed
			// shows a red "1/2" and disables evolution.
			if (currentSameTypeFootballer >= keyValuePair.Value)
			{
				textAmount.text = "<color=#00FF00>" + currentSameTypeFootballer + "</color>/" + keyValuePair.Value;
			}
			else
			{
				textAmount.text = "<color=#FF0000>" + currentSameTypeFootballer + "</color>/" + keyValuePair.Value;
				isEvolutionEnable = false;
			}

			// Each requirement adds 100 × max_level × amount. With max_level 40 and amounts 2 and
			// 1, the total is 8000 + 4000 = 12000.
			totalCoin += (100 * _footballerData.max_level * keyValuePair.Value);
			index++;
		}

		_textLv.text = _footballerData.level.ToString();
		_textRarity.text = _footballerData.rarity.ToString();
		// The rarity shown after evolution is always the current rarity plus one.
		_textEvoRarity.text = (_footballerData.rarity + 1).ToString();
		_textCoin.text = totalCoin.ToString();

		// Evolution needs the footballer at exactly max_level; otherwise the level text turns red.
		if (_footballerData.level != _footballerData.max_level)
		{
			_textLv.color = new Color(1f, 0f, 0f, 1f);
			isEvolutionEnable = false;
		}

		if (Singleton<GameData>.Instance.userData.coin < totalCoin)
		{
			isEvolutionEnable = false;
		}

		_btnEvo.interactable = isEvolutionEnable;

		// A new preview model is made on every rebuild; the reference is kept so
		// OnPageOutAniFinish can destroy it.
		_pmSetup = Util.SetupPreviewModel(_footballerData);
	}
}
