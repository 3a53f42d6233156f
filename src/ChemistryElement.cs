/*
 * Fills one row of a chemistry list: a numbered name with a met/required count, a requirement line
 * chosen by the chemistry's type, and one bonus line per effect. Awake finds the four child
 * widgets by name, so UpdateContent must run after Awake. The row is highlighted and the count
 * computed only when the given squad contains the current footballer; otherwise the count shows 0
 * and the row stays plain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChemistryElement : MonoBehaviour
{
	private Image _bgImage;
	private Text _name;
	private Text _requirement;
	private Text _bonus;

	void Awake ()
	{
		_bgImage = transform.Find("BGImage").GetComponent<Image>();
		_name = transform.Find("ChemistryName").GetComponent<Text>();
		_requirement = transform.Find("ChemistryRequirement").GetComponent<Text>();
		_bonus = transform.Find("ChemistryBonus").GetComponent<Text>();
	}

	/// <summary>
	/// displayIndex is the number printed before the name; a null listFootballer is treated as
	/// having no squad.
	/// </summary>
	public void UpdateContent(int displayIndex, ChemistryData chemistry, int currFootballerId, List<FootballerData> listFootballer)
	{
		int currCount = 0;
		bool hasFootballer = false;

		if (listFootballer != null) {
			for (int j = 0; j < listFootballer.Count; j++) {
				if (listFootballer[j].footballerID == currFootballerId) {
					hasFootballer = true;
					break;
				}
			}

			if (hasFootballer) {
				// The met count and the met/unmet check both come from ChemistryData, worked out
				// from the full squad list.
				currCount = chemistry.CheckMeetRequireCount(listFootballer);
				if (chemistry.IsMeetRequirment(listFootballer)) {
					_bgImage.color = new Color(0.286f, 0.792f, 0.584f, 1);
					_name.color = Color.green;
				} else {
					_bgImage.color = Color.clear;
					_name.color = Color.white;
				}
			} else {
				_bgImage.color = Color.clear;
				_name.color = Color.white;
			}
		} else {
			_bgImage.color = Color.clear;
			_name.color = Color.white;
		}
		
		// Produces text such as "3. Name (2/4)": display index, name, met count, required count.
		_name.text = string.Format("{0}. {1} ({2}/{3})", displayIndex, chemistry.name, currCount, chemistry.activeRequire);
		switch (chemistry.type) {
		case ChemistryData.ChemistryType.kNormal:
			// For normal chemistry, the current footballer's group is shown first in green and
			// every other group follows with a "+" before it, giving "Owner+Other1+Other2:".
			string ownerList = string.Empty;
			string otherList = string.Empty;

			for (int j = 0; j < chemistry.footballerList.Count; j++) {
				if (chemistry.footballerList[j].footballerIdList.Contains(currFootballerId)) {	// cau thu dang touch
					ownerList = string.Format("<color=#00ff00ff>{0}</color>", FootballerData.languageData.GetText(chemistry.footballerList[j].nameKey, K_Localization.language));
				} else {
					// When the current footballer is in the squad, another group is also coloured
					// green if any squad member belongs to it.
					if (listFootballer != null && hasFootballer) {
						string name = FootballerData.languageData.GetText(chemistry.footballerList[j].nameKey, K_Localization.language);
						
						for (int i = 0; i < listFootballer.Count; i++) {
							if (chemistry.footballerList[j].footballerIdList.Contains(listFootballer[i].footballerID)) {	// trong team
								name = string.Format("<color=#00ff00ff>{0}</color>", name);
								break;
							}
						}
						otherList += "+" + name;
					} else {
						otherList += "+" + FootballerData.languageData.GetText(chemistry.footballerList[j].nameKey, K_Localization.language);
					}
				}
			}

			_requirement.text = ownerList + otherList + ":";
			break;
		case ChemistryData.ChemistryType.kTeam:
			// The team requirement passes the required count and a "Team-" label built from the
			// team id into the localized format.
			_requirement.text = string.Format(ChemistryData.languageData.GetText("lblChemistryRequireTeamFormat", K_Localization.language), chemistry.activeRequire, "Team-" + chemistry.selnenorTeamId);
			break;
		case ChemistryData.ChemistryType.kPowType:
			_requirement.text = string.Format(ChemistryData.languageData.GetText("lblChemistryRequirePowTypeFormat"), chemistry.activeRequire);
			break;
		case ChemistryData.ChemistryType.kSpeType:
			_requirement.text = string.Format(ChemistryData.languageData.GetText("lblChemistryRequireSpeTypeFormat"), chemistry.activeRequire);
			break;
		case ChemistryData.ChemistryType.kTecType:
			_requirement.text = string.Format(ChemistryData.languageData.GetText("lblChemistryRequireTecTypeFormat"), chemistry.activeRequire);
			break;
		}
		
		// Effects are joined with ",\n". A non-zero value is scaled by 100 before formatting, e.g.
		// 0.05 fills in 5; a zero value uses the localized text unformatted.
		_bonus.text = string.Empty;
		for (int j = 0; j < chemistry.chemistryEffectList.Count; j++) {
			if (j != 0) {
				_bonus.text += ",\n";
			}
			
			if (chemistry.chemistryEffectList [j].value != 0) {
				_bonus.text += string.Format(ChemistryData.languageData.GetText("lblChemistryEffectDesc" + chemistry.chemistryEffectList [j].id, K_Localization.language), chemistry.chemistryEffectList [j].value * 100);
			} else {
				_bonus.text += ChemistryData.languageData.GetText("lblChemistryEffectDesc" + chemistry.chemistryEffectList [j].id, K_Localization.language);
			}
		}
	}
}
