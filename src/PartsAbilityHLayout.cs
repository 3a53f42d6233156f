/*
 * Sets up one ability row, a title and a bonus value: UpdateText sets the fonts and the title
 * column width, then writes the title and the value with a "+" in front.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsAbilityHLayout : MonoBehaviour {
	private Text _textTitle;
	private Text _textAbility;
	private LayoutElement _leTitle;
	
	void Awake()
	{
		_textTitle = transform.Find("TextAbilityTitle").GetComponent<Text>();
		_textAbility = transform.Find("TextAbility").GetComponent<Text>();
		_leTitle = transform.Find("TextAbilityTitle").GetComponent<LayoutElement>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// All three page branches set the same values: font size 25, and a title width of 120 when the
	/// language is "Vietnam", 100 otherwise. Contains is called on pageName, so it must not be
	/// null. Ability 7 shows "+7"; -3 shows "+-3".
	/// </summary>
	public void UpdateText(string title, int ability, string pageName) {
		if(pageName.Contains("CoreDetail")){
			_textTitle.fontSize = 25;
			_textAbility.fontSize = 25;
			if(K_Localization.language == "Vietnam"){
				_leTitle.preferredWidth = 120f;
			}else{
				_leTitle.preferredWidth = 100f;
			}
		}else if(pageName.Contains("PopupFootballerDetail")){
			_textTitle.fontSize = 25;
			_textAbility.fontSize = 25;
			if(K_Localization.language == "Vietnam"){
				_leTitle.preferredWidth = 120f;
			}else{
				_leTitle.preferredWidth = 100f;
			}
		}else{
			_textTitle.fontSize = 25;
			_textAbility.fontSize = 25;
			if(K_Localization.language == "Vietnam"){
				_leTitle.preferredWidth = 120f;
			}else{
				_leTitle.preferredWidth = 100f;
			}
		}
		_textTitle.text = title;
		_textAbility.text = "+" + ability;
	}
}
