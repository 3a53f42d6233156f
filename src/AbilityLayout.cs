/*
 * Shows one stat row made of three child Text labels: a title, an ability value and a signed
 * change in parentheses, coloured by its sign. The labels are found by child name in Awake, so
 * UpdateText must not run before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityLayout : MonoBehaviour
{

	[HideInInspector]
	public Color positiveColor = Color.green;
	[HideInInspector]
	public Color zeroColor = Color.white;
	[HideInInspector]
	public Color negativeColor = Color.red;

	private Text _textTitle;
	private Text _textAbility;
	private Text _textDeltaAbility;

	void Awake ()
	{
		_textTitle = transform.Find("TextTitle").GetComponent<Text>();
		_textAbility = transform.Find("TextAbility").GetComponent<Text>();
		_textDeltaAbility = transform.Find("TextDeltaAbility").GetComponent<Text>();
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void UpdateText(string title, int ability, int deltaAbility, bool showZero = false)
	{
		_textTitle.text = title;
		_textAbility.text = ability.ToString();
		
		// A positive change gets an explicit plus, e.g. 5 shows "(+5)" in positiveColor; a
		// negative number already carries its minus, so -3 shows "(-3)".
		if (deltaAbility > 0) {
			_textDeltaAbility.text = "(+" + deltaAbility + ")";
			_textDeltaAbility.color = positiveColor;
		} else if (deltaAbility < 0) {
			_textDeltaAbility.text = "(" + deltaAbility + ")";
			_textDeltaAbility.color = negativeColor;
		} else {
			// With a zero change and showZero false, the delta label is left as it was, so the
			// previous text and colour stay on screen.
			if (showZero) {
				_textDeltaAbility.text = "(+" + deltaAbility + ")";
				_textDeltaAbility.color = zeroColor;
			}
		}
	}
}
