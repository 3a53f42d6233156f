/*
 * Drives a team-editing football field panel. Awake looks up its child UI by path (position-level
 * images, status texts, the field border, six chemistry icons and a details popup), and every
 * section except the border may be absent and then left null. Public update methods push team data
 * into these elements: attack and defence text, a team-type sprite chosen by
 * K_Localization.language with a tweened border color, and the activated chemistry list into the
 * icons. While an icon is dragged, EstimateTeamDataChange adds the predicted change beside the
 * totals cached by UpdateDisplayAttackDefence. Pointer events drive the chemistry popup through a
 * step counter, which Update advances on unscaled time so it keeps working while the game is
 * paused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class EditTeamFootballFieldUI : MonoBehaviour 
{
	#region Position Level Panel
	/// <summary>
	/// Stays null when Awake finds no PanelPositionLevelContainer child, and then ShowPositionLevel
	/// and HidePositionLevel do nothing.
	/// </summary>
	private RectTransform _rtPositionContainer;
	private Image _imagePosition1;
	private Image _imagePosition2;
	private Image _imagePosition3;
	private Image _imagePosition4;
	private Image _imagePosition5;
	private Image _imagePosition6;
	private Image _imagePosition7;
	#endregion

	#region Status Panel
	/// <summary>
	/// Can be assigned in the inspector or through LinkStatusContainer, and every status update
	/// checks it for null first.
	/// </summary>
	public RectTransform statusContainer;
	private Text _textAttack;
	/// <summary>
	/// Holds the committed totals written by UpdateDisplayAttackDefence. EstimateTeamDataChange
	/// prints its offsets next to these values and shows them alone again when a drag ends.
	/// </summary>
	private int _currAttack;
	private Text _textDefence;
	private int _currDefence;

	//Team Type Image
	private Image _teamTypeImage;
	/// <summary>
	/// These sprites are used when K_Localization.language is exactly "Chinese", and the _en
	/// variants are used otherwise.
	/// </summary>
	public Sprite speTypeImage;
	public Sprite powTypeImage;
	public Sprite tecTypeImage;
	//English
	public Sprite speTypeImage_en;
	public Sprite powTypeImage_en;
	public Sprite tecTypeImage_en;
	#endregion

	#region Chemistry Container
	private Image _fieldBorder;

	private RectTransform			_rtChemistryIconsContainer;
	private ChemistryIcon[]			_chemistryIcons;
	/// <summary>
	/// Index of the hovered icon, or -1 for none. It is reset to -1 whenever icon content is
	/// refreshed.
	/// </summary>
	private int						_currChemistryIconId		= -1;
	/// <summary>
	/// Serves both as the wait before hiding and as the duration of the shrink tween.
	/// </summary>
	private const float				delayHideChemistryDetailTime	= 0.3f;
	/// <summary>
	/// Counts unscaled seconds while a hide is pending, and is reset to 0 whenever a hide starts or
	/// is cancelled.
	/// </summary>
	private float					_currDelayHideChemistryDetailTime;

	public RectTransform 			chemistryDetailsRt;
	private Text 					_chemistryTitle;
	private Text 					_chemistryDetails;
	/// <summary>
	/// Popup step: -1 until Awake finds a details panel, then 0 hidden, 1 shown, 2 hide pending.
	/// </summary>
	private int 					_currChemistryDetailsStep	= -1;
	#endregion

	#region Context
	/// <summary>
	/// Only the TeamData overload of UpdateActivatedChemistry stores into this field.
	/// </summary>
	private List<ChemistryData>		activatedChemistry;
	#endregion


	void Awake () 
	{
		#region Position Level Panel
		if(transform.Find("PanelPositionLevelContainer") != null)
		{
			_rtPositionContainer = transform.Find("PanelPositionLevelContainer").GetComponent<RectTransform>();
			_imagePosition1 = _rtPositionContainer.Find("ImagePos1").GetComponent<Image>();
			_imagePosition2 = _rtPositionContainer.Find("ImagePos2").GetComponent<Image>();
			_imagePosition3 = _rtPositionContainer.Find("ImagePos3").GetComponent<Image>();
			_imagePosition4 = _rtPositionContainer.Find("ImagePos4").GetComponent<Image>();
			_imagePosition5 = _rtPositionContainer.Find("ImagePos5").GetComponent<Image>();
			_imagePosition6 = _rtPositionContainer.Find("ImagePos6").GetComponent<Image>();
			_imagePosition7 = _rtPositionContainer.Find("ImagePos7").GetComponent<Image>();
		}
		#endregion

		#region Status Panel
		if(statusContainer != null)
		{
			_textAttack = statusContainer.Find("Attack/TextAttack").GetComponent<Text>();
			_textDefence = statusContainer.Find("Defence/TextDefence").GetComponent<Text>();
			_teamTypeImage = statusContainer.Find("TeamType/TeamTypeImage").GetComponent<Image>();
		}
		#endregion

		// FieldBorder is looked up with no null check, so this object must have that child. The
		// border starts white, and later DOColor tweens begin from that color.
		_fieldBorder = transform.Find("FieldBorder").GetComponent<Image>();
		_fieldBorder.color = Color.white;

		#region Chemistry
		if(transform.Find("ChemistryContainer") != null)
		{
			_rtChemistryIconsContainer = transform.Find("ChemistryContainer").GetComponent<RectTransform>();

			// The icon count is fixed at six, with children named ChemistryIcon1 to
			// ChemistryIcon6. Their enter and exit events are the only input that moves the popup
			// between steps.
			_chemistryIcons = new ChemistryIcon[6];
			for(int i = 0; i<6; ++i)
			{
				_chemistryIcons[i] = _rtChemistryIconsContainer.Find("ChemistryIcon" + (i+1)).GetComponent<ChemistryIcon>();
				_chemistryIcons[i].onPointerEnterIcon += PointerEnterChemistryIcon;
				_chemistryIcons[i].onPointerExitIcon += PointerExitChemistryIcon;
			}
			_currChemistryIconId = -1;
		}
		#endregion

		#region Chemistry Details Panel
		if(chemistryDetailsRt != null)
		{
			_chemistryTitle = chemistryDetailsRt.Find("Title").GetComponent<Text>();
			_chemistryDetails = chemistryDetailsRt.Find("Details").GetComponent<Text>();
			// A zero scale hides the panel while it stays active, so the DOScale tweens can grow
			// it later.
			chemistryDetailsRt.localScale = Vector3.zero;
			_currChemistryDetailsStep = 0;
		}
		#endregion
	}

	void Start () 
	{
	}

	void Update () 
	{
		//Force Update Chemistry Details Display when Game Pause
		if(chemistryDetailsRt != null)
		{
			// Only step 2 needs work each frame, because step 1 waits for a pointer exit and step
			// 0 is idle.
			switch(_currChemistryDetailsStep)
			{
			    case 0:
				break;

			    case 2:
				// Unscaled time keeps the countdown running when Time.timeScale is zero. At 60
				// fps, about 18 frames of 1/60 s reach 0.3 s.
				_currDelayHideChemistryDetailTime += Time.unscaledDeltaTime;
				if(_currDelayHideChemistryDetailTime >= delayHideChemistryDetailTime)
				{
					_currChemistryDetailsStep = 0;
					// The step returns to 0 as soon as the shrink starts, so a new hover during
					// the shrink goes down the grow path of ShowChemistryDetails.
					chemistryDetailsRt.DOScale(Vector3.zero, delayHideChemistryDetailTime).SetUpdate(true);
				}
				break;
			}
		}
	}

	#region Position Level
	/// <summary>
	/// footballerData must not be null. Each of the seven images is colored from the matching
	/// positionNLv via GetPositionLevelColor.
	/// </summary>
	public void ShowPositionLevel(FootballerData footballerData)
	{
		if(_rtPositionContainer != null)
		{
			_rtPositionContainer.gameObject.SetActive(true);
			_imagePosition1.color = footballerData.GetPositionLevelColor(footballerData.position1Lv);
			_imagePosition2.color = footballerData.GetPositionLevelColor(footballerData.position2Lv);
			_imagePosition3.color = footballerData.GetPositionLevelColor(footballerData.position3Lv);
			_imagePosition4.color = footballerData.GetPositionLevelColor(footballerData.position4Lv);
			_imagePosition5.color = footballerData.GetPositionLevelColor(footballerData.position5Lv);
			_imagePosition6.color = footballerData.GetPositionLevelColor(footballerData.position6Lv);
			_imagePosition7.color = footballerData.GetPositionLevelColor(footballerData.position7Lv);
		}
	}

	public void HidePositionLevel()
	{
		if(_rtPositionContainer != null)
		{
			_rtPositionContainer.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region Status
	/// <summary>
	/// Re-resolves the texts and the type image under the new container. With a null argument only
	/// statusContainer is cleared, and UnlinkStatusContainer also drops the cached references.
	/// </summary>
	public void LinkStatusContainer(RectTransform container)
	{
		statusContainer = container;
		if(statusContainer != null)
		{
			_textAttack = statusContainer.Find("Attack/TextAttack").GetComponent<Text>();
			_textDefence = statusContainer.Find("Defence/TextDefence").GetComponent<Text>();
			_teamTypeImage = statusContainer.Find("TeamType/TeamTypeImage").GetComponent<Image>();
		}
	}

	/// <summary>
	/// EstimateTeamDataChange writes _textAttack and _textDefence without a null check, so it
	/// expects a linked container.
	/// </summary>
	public void UnlinkStatusContainer()
	{
		statusContainer = null;
		_textAttack = null;
		_textDefence = null;
		_teamTypeImage = null;
	}

	public void UpdateTeamDataContent(TeamData teamData)
	{
		// Attack and defence go first because that call refreshes the cached totals.
		UpdateDisplayAttackDefence(teamData);
		UpdateDisplayTeamType(teamData.GetTeamType());

		UpdateActivatedChemistry(teamData);
	}

	/// <summary>
	/// Writes the texts straight from the mission data and leaves _currAttack and _currDefence
	/// unchanged.
	/// </summary>
	public void UpdateTeamDataContent(MissionTeamData teamData)
	{
		if(statusContainer != null)
		{
			_textAttack.text = teamData.GetAttackValue().ToString();
			_textDefence.text = teamData.GetDefenceValue().ToString();
		}

		UpdateDisplayTeamType(teamData.GetTeamType());
		
		UpdateActivatedChemistry(teamData.GetAllActivatedChemistry());
	}

	/// <summary>
	/// A null iconInfield restores the plain totals. A null iconSwapable measures the dragged
	/// footballer at the drop point. An infield target sums both footballers' changes after they
	/// trade places. Any other target puts the incoming footballer in this slot instead of the old
	/// one.
	/// </summary>
	public void EstimateTeamDataChange(IconInfield iconInfield, IconSwapable iconSwapable)
	{
		if(iconInfield == null)
		{
			_textAttack.text = _currAttack.ToString();
			_textDefence.text = _currDefence.ToString();
			return;
		}
		if(iconSwapable == null)
		{
			//Estimate oldFootballer
			FootballerData oldFootballer = (FootballerData)(iconInfield.iconData);
			int oldAttack = oldFootballer.totalAttack;
			int oldDefence = oldFootballer.totalDefend;
			
			Vector3 dragWorldPos = iconInfield.dragPosition;
			// The drag point is converted into the icon parent's local space and rounded to whole
			// units, to match the localPosition values used in the other branches.
			Vector3 dragLocalPos = iconInfield.transform.parent.InverseTransformPoint(dragWorldPos);
			dragLocalPos = new Vector2(Mathf.RoundToInt(dragLocalPos.x), Mathf.RoundToInt(dragLocalPos.y));
			float coefficent = oldFootballer.GetCoefficientValue(dragLocalPos, iconInfield.isGKIcon);
			int newAttack = oldFootballer.EstimateTotalAttack(coefficent);
			int newDefence = oldFootballer.EstimateTotalDefend(coefficent);
			
			// For example, an old total of 80 and an estimate of 86 give +6, shown after
			// _currAttack in smaller colored rich text. A result of -4 keeps its minus sign from
			// ToString, and 0 shows the total alone.
			int offsetAttack = newAttack - oldAttack;
			if(offsetAttack > 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#008000ff>+" + offsetAttack.ToString() + "</color></size>"; 
			}
			else if(offsetAttack < 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#ff0000ff>" + offsetAttack.ToString() + "</color></size>";
			}
			else
			{
				_textAttack.text = _currAttack.ToString();
			}
			
			int offsetDefence = newDefence - oldDefence;
			if(offsetDefence > 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#008000ff>+" + offsetDefence.ToString() + "</color></size>"; 
			}
			else if(offsetDefence < 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#ff0000ff>" + offsetDefence.ToString() + "</color></size>";
			}
			else
			{
				_textDefence.text = _currDefence.ToString();
			}
		}
		else if(iconSwapable.GetType() == typeof(IconInfield) || iconSwapable.GetType().IsSubclassOf(typeof(IconInfield)))
		{
			//Estimate oldFootballer
			FootballerData oldFootballer = (FootballerData)(iconInfield.iconData);
			int oldAttack = oldFootballer.totalAttack;
			int oldDefence = oldFootballer.totalDefend;
			
			//Estimate newFootballer
			FootballerData newFootballer = (FootballerData)(iconSwapable.iconData);
			int newAttack = newFootballer.totalAttack;
			int newDefence = newFootballer.totalDefend;
			
			// Each footballer is estimated at the other's current position.
			float oldCoefficientThere = oldFootballer.GetCoefficientValue(iconSwapable.transform.localPosition, (iconSwapable as IconInfield).isGKIcon);
			int oldAttackThere = oldFootballer.EstimateTotalAttack(oldCoefficientThere);
			int oldDefenceThere = oldFootballer.EstimateTotalDefend(oldCoefficientThere);
			
			float newCoefficientHere = newFootballer.GetCoefficientValue(iconInfield.transform.localPosition, iconInfield.isGKIcon);
			int newAttackHere = newFootballer.EstimateTotalAttack(newCoefficientHere);
			int newDefenceHere = newFootballer.EstimateTotalDefend(newCoefficientHere);
			
			// For example, an old player going from 70 to 65 there (-5) and a new player going
			// from 60 to 68 here (+8) give +3.
			int offsetAttack = oldAttackThere - oldAttack + (newAttackHere - newAttack);
			if(offsetAttack > 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#008000ff>+" + offsetAttack.ToString() + "</color></size>"; 
			}
			else if(offsetAttack < 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#ff0000ff>" + offsetAttack.ToString() + "</color></size>";
			}
			else
			{
				_textAttack.text = _currAttack.ToString();
			}
			
			int offsetDefence = oldDefenceThere - oldDefence + (newDefenceHere - newDefence);
			if(offsetDefence > 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#008000ff>+" + offsetDefence.ToString() + "</color></size>"; 
			}
			else if(offsetDefence < 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#ff0000ff>" + offsetDefence.ToString() + "</color></size>";
			}
			else
			{
				_textDefence.text = _currDefence.ToString();
			}
		}
		else
		{
			//Estimate oldFootballer
			
			FootballerData oldFootballer = (FootballerData)(iconInfield.iconData);
			int oldAttack = oldFootballer.totalAttack;
			int oldDefence = oldFootballer.totalDefend;
			
			//Estimate newFootballer
			FootballerData newFootballer = (FootballerData)(iconSwapable.iconData);
			
			Vector3 temp1 = iconInfield.transform.localPosition;
			temp1 = new Vector2(Mathf.RoundToInt(temp1.x), Mathf.RoundToInt(temp1.y));
			// The incoming footballer is evaluated at the dragged icon's slot and compared only
			// with the outgoing footballer's totals. For example, old 75 and new-at-slot 72 give
			// -3.
			float coefficient = newFootballer.GetCoefficientValue(iconInfield.transform.localPosition, iconInfield.isGKIcon);
			int newAttack = newFootballer.EstimateTotalAttack(coefficient);
			int newDefence = newFootballer.EstimateTotalDefend(coefficient);
			
			int offsetAttack = newAttack - oldAttack;
			if(offsetAttack > 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#008000ff>+" + offsetAttack.ToString() + "</color></size>"; 
			}
			else if(offsetAttack < 0)
			{
				_textAttack.text = _currAttack.ToString() + " <size=27><color=#ff0000ff>" + offsetAttack.ToString() + "</color></size>";
			}
			else
			{
				_textAttack.text = _currAttack.ToString();
			}
			
			int offsetDefence = newDefence - oldDefence;
			if(offsetDefence > 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#008000ff>+" + offsetDefence.ToString() + "</color></size>"; 
			}
			else if(offsetDefence < 0)
			{
				_textDefence.text = _currDefence.ToString() + " <size=27><color=#ff0000ff>" + offsetDefence.ToString() + "</color></size>";
			}
			else
			{
				_textDefence.text = _currDefence.ToString();
			}
		}
	}

	/// <summary>
	/// This is the only method that sets the cached totals, and it does nothing without a status
	/// container.
	/// </summary>
	public void UpdateDisplayAttackDefence(TeamData teamData)
	{
		if(statusContainer != null)
		{
			_currAttack = teamData.GetAttackValue();
			_currDefence = teamData.GetDefenceValue();
			_textAttack.text = _currAttack.ToString();
			_textDefence.text = _currDefence.ToString();
		}
	}
	
	/// <summary>
	/// Each type tweens the field border to its own color over 1 s, even when no type image is
	/// linked. Type values outside the three cases change nothing.
	/// </summary>
	public void UpdateDisplayTeamType(FootballerData.Type newType)
	{
		switch(newType)
		{
			case FootballerData.Type.SPE:
			if(_teamTypeImage != null)
			{
				if(K_Localization.language == "Chinese")
				{
					_teamTypeImage.sprite = speTypeImage;
				}
				else 
				{
					_teamTypeImage.sprite = speTypeImage_en;
				}
			}
			_fieldBorder.DOColor(new Color32(0, 213, 255, 255), 1f);
			break;
			
			case FootballerData.Type.POW:
			if(_teamTypeImage != null)
			{
				if(K_Localization.language == "Chinese")
				{
					_teamTypeImage.sprite = powTypeImage;
				}
				else 
				{
					_teamTypeImage.sprite = powTypeImage_en;
				}
			}
			_fieldBorder.DOColor(new Color32(255, 0, 0, 192), 1f);
			break;
			
			case FootballerData.Type.TEC:
			if(_teamTypeImage != null)
			{
				if(K_Localization.language == "Chinese")
				{
					_teamTypeImage.sprite = tecTypeImage;
				}
				else 
				{
					_teamTypeImage.sprite = tecTypeImage_en;
				}
			}
			_fieldBorder.DOColor(Color.green, 1f);
			break;
		}
	}
	#endregion

	#region Chemistry
	/// <summary>
	/// Fills the icons in list order and gives null content to the spare ones. For example, four
	/// activated entries fill icons 0 to 3 and clear 4 and 5. Entries past the sixth are not shown.
	/// </summary>
	public void UpdateActivatedChemistry(TeamData teamData)
	{
		if(_rtChemistryIconsContainer != null)
		{
			_currChemistryIconId = -1;
			activatedChemistry = teamData.GetAllActivatedChemistry();
			for(int i = 0; i < _chemistryIcons.Length; ++i)
			{
				if(i < activatedChemistry.Count)
				{
					_chemistryIcons[i].UpdateIconContent(activatedChemistry[i]);
				}
				else
				{
					_chemistryIcons[i].UpdateIconContent(null);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the icons in the same way as the TeamData overload, but the list parameter hides the
	/// field, which stays as it was.
	/// </summary>
	public void UpdateActivatedChemistry(List<ChemistryData> activatedChemistry)
	{
		if(_rtChemistryIconsContainer != null)
		{
			_currChemistryIconId = -1;
			for(int i = 0; i < _chemistryIcons.Length; ++i)
			{
				if(i < activatedChemistry.Count)
				{
					_chemistryIcons[i].UpdateIconContent(activatedChemistry[i]);
				}
				else
				{
					_chemistryIcons[i].UpdateIconContent(null);
				}
			}
		}
	}
	
	public void PointerEnterChemistryIcon(ChemistryIcon icon)
	{
		int iconIndex = -1;
		// Finds the icon by reference in the array built in Awake.
		for(int i = 0; i < _chemistryIcons.Length; ++i)
		{
			if(_chemistryIcons[i] == icon)
			{
				iconIndex = i;
				break;
			}		
		}
		
		// Icons not found in the array (iconIndex -1) are ignored.
		if(iconIndex > -1 && iconIndex < 6)
		{
			_currChemistryIconId = iconIndex;
			// Hovering an empty icon starts a hide rather than showing placeholder text.
			if(icon.chemistryData != null)
			{
				UpdateChemistryDetailsContent();
				ShowChemistryDetails();
			}
			else
			{
				HideChemistryDetails();
			}
		}
	}
	
	/// <summary>
	/// Exiting only starts the delayed hide, and entering again within 0.3 s cancels it through
	/// ShowChemistryDetails.
	/// </summary>
	public void PointerExitChemistryIcon(ChemistryIcon icon)
	{
		HideChemistryDetails();
	}
	
	/// <summary>
	/// _currChemistryIconId must be 0 to 5 when this runs, as PointerEnterChemistryIcon sets it
	/// first. The placeholder branch is reached only when an icon has no chemistry data.
	/// </summary>
	public void UpdateChemistryDetailsContent()
	{
		if(chemistryDetailsRt != null)
		{
			if(_chemistryIcons[_currChemistryIconId].chemistryData != null)
			{
				_chemistryTitle.text = _chemistryIcons[_currChemistryIconId].chemistryData.name;
				_chemistryDetails.text = _chemistryIcons[_currChemistryIconId].details;
			}
			else
			{
				_chemistryTitle.text = "Empty";
				_chemistryDetails.text = "NA";
			}
		}
	}
	
	public void ShowChemistryDetails()
	{
		if(chemistryDetailsRt != null)
		{
			// Step 0 grows the panel to 1.1 over 0.2 s and settles it at 1 over 0.1 s on unscaled
			// time. Step 2 cancels the pending hide, and step 1 is left as it is.
			switch(_currChemistryDetailsStep)
			{
				case 0:
				_currChemistryDetailsStep = 1;
				Sequence showSequence = DOTween.Sequence().SetUpdate(true);
				showSequence.Append(chemistryDetailsRt.DOScale(Vector3.one * 1.1f, 0.2f).SetUpdate(true));
				showSequence.Append(chemistryDetailsRt.DOScale(Vector3.one, 0.1f).SetUpdate(true));
				break;
				
				case 2:
				_currChemistryDetailsStep = 1;
				_currDelayHideChemistryDetailTime = 0f;
				break;
			}
		}
	}
	
	public void HideChemistryDetails()
	{
		// Only a shown popup moves to the pending step, and Update finishes the hide after the
		// delay.
		if(chemistryDetailsRt != null && _currChemistryDetailsStep == 1)
		{
			_currChemistryDetailsStep = 2;
			_currDelayHideChemistryDetailTime = 0f;
		}
	}
	#endregion
}
