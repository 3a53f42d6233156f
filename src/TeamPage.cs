/*
 * Shows the selected team's five in-field and three substitute footballers on a field, beside a
 * column of buttons that open team sub pages such as edit, train, evolution, sell, core and view.
 * A button slides the buttons and title out, slides the field out and deactivates it for every
 * page but edit, then adds the sub page. OnSubPageBackBtnClicked reverses this and, for pages
 * other than edit, redraws the icons from _teamData. During the tutorial, OnBtnClicked accepts
 * only the button expected at the current tutorial index and advances the tutorial. Icon dragging
 * is switched on only when the edit page opens outside the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeamPage : Page
{
    /// <summary>
    /// Found by name anywhere in the scene rather than under this page, so it can be null; TitleOut
    /// and TitleIn check for that.
    /// </summary>
    private RectTransform _rtMainTitle;

    private RectTransform _rtTitle;
    private List<Button> _buttons;

    private RectTransform _rtFootballField;
    private RectTransform _rtSubsutition;
    /// <summary>
    /// Index i holds the icon named IconInfield(i + 1). Slot 0 is never draggable and keeps its
    /// prefab position.
    /// </summary>
    private List<IconInfield> _listInFieldIcons = new List<IconInfield>();
    private List<IconBase> _listSubsituteIcons = new List<IconBase>();

    private EditTeamFootballFieldUI _editTeamFootballFieldUI;
    private FootballerPlayStyleDisplay _footballerPlayStyleDisplay;

    private TeamData _teamData;

    protected override void Awake()
    {
        base.Awake();
        _rtMainTitle = GameObject.Find ("MainTitle").GetComponent<RectTransform> ();
        _rtTitle = base.transform.Find("Title").GetComponent<RectTransform>();
        _buttons = new List<Button>(base.transform.Find("VerticalLayoutLeftButtons").GetComponentsInChildren<Button>());
        _rtFootballField = base.transform.Find("EditTeamFootballFieldUI").GetComponent<RectTransform>();
        _rtSubsutition = base.transform.Find("Subsitute").GetComponent<RectTransform>();
        // Expects five in-field and three substitute icons, numbered from 1 in their names.
        for (int i = 1; i <= 5; i++)
        {
            _listInFieldIcons.Add(_rtFootballField.Find("IconInfield" + i).GetComponent<IconInfield>());
        }
        for (int i = 1; i <= 3; i++)
        {
            _listSubsituteIcons.Add(_rtSubsutition.Find("ImageSubsitute/IconBase" + i).GetComponent<IconBase>());
        }

        // Vietnamese text gets a wider label, which matches the different target x used in
        // FieldIn.
        if (K_Localization.language == "Vietnam")
        {
            _rtSubsutition.Find("Text").GetComponent<LayoutElement>().preferredWidth = 120f;
        }
        else
        {
            _rtSubsutition.Find("Text").GetComponent<LayoutElement>().preferredWidth = 70f;
        }

        _editTeamFootballFieldUI = _rtFootballField.GetComponent<EditTeamFootballFieldUI>();
        _footballerPlayStyleDisplay = _editTeamFootballFieldUI.transform.Find("FootballerPlayStyleDisplay").GetComponent<FootballerPlayStyleDisplay>();
    }

    protected override void Start()
    {
        base.Start();
        // Dragging starts off; only OnEditButtonClicked turns it on.
        SetIconDragDrop(false);
        this._teamData = Singleton<GameData>.Instance.userData.GetSelectedTeamData();
        UpdateContent();

        this._editTeamFootballFieldUI.HidePositionLevel();
		this._footballerPlayStyleDisplay.Hide();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void PageInForSubPage(float duration = 1, float delay = 0)
    {
        this._canvasGroup.blocksRaycasts = true;
        _rtTitle.DOLocalMoveX(0, duration);
        // Buttons slide in one after another, 0.1 seconds apart, with an overshooting ease. A
        // duration of 0 makes each move instant.
        float waitDelay = 0;
        foreach (Button button in _buttons)
        {
            RectTransform rtButton = button.GetComponent<RectTransform>();
            rtButton.DOLocalMoveX(0, duration == 0 ? 0 : 0.5f).SetDelay(waitDelay).SetEase(Ease.OutBack);
            waitDelay += 0.1f;
        }
    }

    public override void PageOutForSubPage(float duration = 1, float delay = 0)
    {
        this._canvasGroup.blocksRaycasts = false;
        // The title waits (button count - 1) * 0.1 seconds so it leaves with the last button; with
        // six buttons that is 0.5 seconds.
        _rtTitle.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration).SetDelay((_buttons.Count - 1) * 0.1f);
        float waitDelay = 0;
        foreach (Button button in _buttons)
        {
            RectTransform rtButton = button.GetComponent<RectTransform>();
            rtButton.DOLocalMoveX(-this._canvasScaler.referenceResolution.x, duration == 0 ? 0 : 0.5f).SetDelay(waitDelay).SetEase(Ease.InBack);
            waitDelay += 0.1f;
        }
    }

    public override void OnBtnClicked(Button button)
    {
		base.OnBtnClicked(button);
		// During the tutorial, each index accepts one button name. Any other button, and the sell
		// button at every index, gets only the base handling.
		if (Singleton<TutorialManager>.Instance.isTutorial ()) {
			switch (Singleton<TutorialManager> .Instance.tutorialIndex) {
			case 4:
				if (button.name == "ButtonEdit") {
					OnEditButtonClicked ();
					Singleton<TutorialManager>.Instance.TutorialNext ();
				}
				break;
			case 6:
				if (button.name == "ButtonTrain") {
					OnTrainButtonClicked ();
					Singleton<TutorialManager>.Instance.TutorialNext ();
				}
				break;
			case 7:
				if (button.name == "ButtonEvolution") {
					OnEvolutionButtonClicked ();
					Singleton<TutorialManager>.Instance.TutorialNext ();
				}
				break;
			case 8:
			case 13:
				if (button.name == "ButtonView") {
					OnViewButtonClicked ();
					Singleton<TutorialManager>.Instance.TutorialNext ();
				}
				break;
			case 10:
			case 11:
				if (button.name == "ButtonCore") {
					OnCoreButtonClicked ();
					Singleton<TutorialManager>.Instance.TutorialNext ();
				}
				break;
			default:
				break;
			}
		} else {
			if (button.name == "ButtonEdit") {
				OnEditButtonClicked ();
			} else if (button.name == "ButtonTrain") {
				OnTrainButtonClicked ();
			} else if (button.name == "ButtonEvolution") {
				OnEvolutionButtonClicked ();
			} else if (button.name == "ButtonSell") {
				OnSellButtonClicked ();
			} else if (button.name == "ButtonCore") {
				OnCoreButtonClicked ();
			} else if (button.name == "ButtonView") {
				OnViewButtonClicked ();
			}
		}
    }

    public void OnEditButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        // The edit page keeps the field visible, so only the main title slides out, with the same
        // delay as the sub page so both leave with the last button.
        this.TitleOut(0.8f, ((_buttons.Count - 1) * 0.1f));

		AddSubPage("Prefab/Team/TeamEdit/TeamEditPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
		if (Singleton<TutorialManager>.Instance.isTutorial ()) {
			// Icons become draggable for the edit page only outside the tutorial.
			SetIconDragDrop(false);
		} else
	        SetIconDragDrop(true);
    }

    public void OnTrainButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        // The other sub pages slide the field and substitute bar out, then deactivate them.
        this.FieldOut();

		AddSubPage("Prefab/Team/TeamTrain/TeamTrainPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }
    public void OnEvolutionButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        this.FieldOut();

		AddSubPage("Prefab/Team/TeamEvo/TeamEvoPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }
    public void OnSellButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        this.FieldOut();

		AddSubPage("Prefab/Team/TeamSell/TeamSellPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }

    public void OnCoreButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        this.FieldOut();

        AddSubPage("Prefab/Team/TeamCore/TeamCorePage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }

    public void OnViewButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        this.FieldOut();

        AddSubPage("Prefab/Team/TeamView/TeamViewPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }

    public void OnSuperTrainButtonClicked()
    {
        this.PageOutForSubPage(0.8f);
        this.FieldOut();

        AddSubPage("Prefab/Team/TeamSuperTrain/SuperTrainPage", 0.8f, ((_buttons.Count - 1) * 0.1f));
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        // Buttons always slide back in. Coming back from the edit page only brings the main title
        // back and turns dragging off; any other page brings the field back and redraws it from
        // _teamData.
        this.PageInForSubPage(1f);
        if (subPage.GetType() != typeof(TeamEditPage))
        {
            this.FieldIn();
            this.UpdateContent();
        }
        else
        {
            this.TitleIn(0.8f, 0f);
			SetIconDragDrop (false);
        }
    }

    private void UpdateContent()
    {
        // Needs at least five in-field and three substitute entries, or the indexing throws. Slot
        // 0 passes true as the extra argument when its coefficient is computed and stays where it
        // is, while slots 1 to 4 move to their stored positions.
        List<TeamFootballerData> listInFieldFootballer = this._teamData.listInFieldFootballer;
        for (int i = 0; i < 5; i++)
        {
            TeamFootballerData teamFootballerData = listInFieldFootballer[i];
            teamFootballerData.footballerData.coefficientValue = teamFootballerData.footballerData.GetCoefficientValue(teamFootballerData.position, i == 0);

            IconInfield iconBase = this._listInFieldIcons[i];
            iconBase.iconData = teamFootballerData.footballerData;
            if (i > 0)
            {
                iconBase.transform.localPosition = new Vector3(teamFootballerData.position.x, teamFootballerData.position.y, 0f);
            }

			// At tutorial index 4, each in-field icon whose footballer ID is not 196 is flagged
			// for the tutorial.
			if (Singleton<TutorialManager>.Instance.tutorialIndex == 4) {
				if (teamFootballerData.footballerData.footballerID != 196) {
					iconBase.tutorial = true;
				}
			}
        }
        List<TeamFootballerData> listSubFootballer = this._teamData.listSubFootballer;
        for (int j = 0; j < 3; j++)
        {
            TeamFootballerData teamFootballerData = listSubFootballer[j];

            IconBase iconBase = this._listSubsituteIcons[j];
            iconBase.iconData = teamFootballerData.footballerData;
        }

        this._editTeamFootballFieldUI.UpdateTeamDataContent(this._teamData);
        this._footballerPlayStyleDisplay.UpdateData();
        // Moved to last sibling so it draws above the field icons.
        this._footballerPlayStyleDisplay.transform.SetAsLastSibling();
    }

    public void TitleOut(float duration = 0.8f, float delay = 0f, bool moveLeft = true)
    {
		// Snaps the title to x = 0, then slides it one reference width off to the left, or to the
		// right when moveLeft is false; TitleIn does the reverse.
		if (_rtMainTitle != null) {
			_rtMainTitle.anchoredPosition = new Vector2 (0f, _rtMainTitle.anchoredPosition.y);
			_rtMainTitle.DOLocalMoveX (_canvasScaler.referenceResolution.x * (moveLeft ? -1f : 1f), duration).SetDelay (delay);
		}
    }
    public void TitleIn(float duration = 0.8f, float delay = 0f, bool moveInFromLeft = true)
    {
		if (_rtMainTitle != null) {
			_rtMainTitle.anchoredPosition = new Vector2 (_canvasScaler.referenceResolution.x * (moveInFromLeft ? -1f : 1f), _rtMainTitle.anchoredPosition.y);
			_rtMainTitle.DOLocalMoveX (0f, duration).SetDelay (delay);
		}
    }

    public void FieldOut()
    {
        // The field leaves after 0.2 seconds and the substitute bar after 0.4. When the bar
        // finishes, about 0.7 seconds in, both are deactivated until FieldIn.
        _rtFootballField.DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.3f).SetDelay(0.2f);
        _rtSubsutition.DOLocalMoveX(_canvasScaler.referenceResolution.x, 0.3f).SetDelay(0.4f)
            .OnComplete(() => DisableFieldObject());
    }

    public void FieldIn()
    {
        // Both are reactivated before they slide back so the tweens can be seen. The bar's target
        // x depends on the language, like its label width in Awake.
        _rtFootballField.gameObject.SetActive(true);
        _rtSubsutition.gameObject.SetActive(true);
        _rtFootballField.DOLocalMoveX(103, 0.3f).SetDelay(0.2f);

        if (K_Localization.language == "Vietnam")
        {
            _rtSubsutition.DOLocalMoveX(-66.43127f, 0.3f).SetDelay(0.4f);
        }
        else
        {
            _rtSubsutition.DOLocalMoveX(-62f, 0.3f).SetDelay(0.4f);
        }
    }

    private void DisableFieldObject()
    {
        _rtFootballField.gameObject.SetActive(false);
        _rtSubsutition.gameObject.SetActive(false);
    }

    private void SetIconDragDrop(bool enable)
    {
        // Slot 0 stays fixed whatever enable says; the other four in-field icons and all
        // substitutes follow enable.
        for (int i = 0; i < 5; i++)
        {
            IconBase iconBase = _listInFieldIcons[i];
            if (i == 0)
            {
                iconBase.isDraggable = false;
            }
            else
            {
                iconBase.isDraggable = enable;
            }
        }

        foreach (IconBase iconBase in _listSubsituteIcons)
        {
            iconBase.isDraggable = enable;
        }
    }
}
