/*
 * Shows one core's icon, name and ability rows and reports a tap on its equip button. Assigning
 * coreData stores the core and redraws at once, so Awake must already have found the UI.
 * EquipButtonClicked passes the current core to onEquipCallback when a callback is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoreDetail : MonoBehaviour {

	#region delegate

	public System.Action<CoreData> onEquipCallback;

	#endregion

	#region local variable

	private Image _imageIcon;
	private Text _textTitle;

	private RectTransform _rtGridLayout;

	#endregion

	#region property

	private CoreData _coreData = null;
	public CoreData coreData { 
		get{
			return _coreData;
		}
		set{
			_coreData = value;
			UpdateContent();
		}
	}

	#endregion

	#region life cycle

	void Awake()
	{
		_imageIcon = this.transform.Find ("ImageIcon").GetComponent<Image>();
		_textTitle = this.transform.Find ("TextTitle").GetComponent<Text>();

		_rtGridLayout = this.transform.Find ("GridLayout").GetComponent<RectTransform>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	#endregion

	public void EquipButtonClicked()
	{
		if( onEquipCallback != null)
		{
			onEquipCallback(_coreData);
		}
	}

	void UpdateContent()
	{
		_imageIcon.sprite = _coreData.GetSprite(false);
		_textTitle.text = _coreData.name;

		// Adds one PartsAbilityHLayout row under GridLayout for each detail entry, with the key
		// localized through K_Localization.
		foreach( KeyValuePair<string,int> row in _coreData.dictCoreDeatil )
		{
			GameObject gameObj = Instantiate(Resources.Load("Prefab/Popup/PartsAbilityHLayout")) as GameObject;
			gameObj.GetComponent<RectTransform>().SetParent(_rtGridLayout,false);
			PartsAbilityHLayout abilityHLayout = gameObj.GetComponent<PartsAbilityHLayout>();
			abilityHLayout.UpdateText(K_Localization.Get(row.Key),row.Value,this.name);
		}
	}
}
