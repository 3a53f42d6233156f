/*
 * Shows a chemistry's icon sprite, or emptyIconSprite when no chemistry is set. It keeps the
 * effect descriptions in details and raises enter and exit events with itself, so a listener can
 * read details to show a tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class ChemistryIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Sprite emptyIconSprite;

	public delegate void OnPointerEnterIcon(ChemistryIcon icon);
	public event OnPointerEnterIcon onPointerEnterIcon;

	public delegate void OnPointerExitIcon(ChemistryIcon icon);
	public event OnPointerExitIcon onPointerExitIcon;

	[HideInInspector]
	public string details = string.Empty;

	private ChemistryData _chemistryData;
	private Image _image;

	public ChemistryData chemistryData
	{
		get { return _chemistryData; }
	}

	/// <summary>
	/// Falls back to the empty sprite when none was assigned in the scene.
	/// </summary>
	void Awake ()
	{
		_image = GetComponent<Image>();
		if (_image.sprite == null) {
			_image.sprite = emptyIconSprite;
		}
	}

	/// <summary>
	/// Clears subscribers so listeners are not kept referenced after destruction.
	/// </summary>
	void OnDestroy ()
	{
		onPointerEnterIcon = null;
		onPointerExitIcon = null;
	}

	/// <summary>
	/// Passing null clears the chemistry and shows the empty sprite; details then keeps its
	/// previous text.
	/// </summary>
	public void UpdateIconContent(ChemistryData chemistry)
	{
		_chemistryData = chemistry;
		if (_chemistryData != null) {
			details = string.Empty;
			// Effect text is built the same way as the bonus line in ChemistryElement: ",\n"
			// between effects and non-zero values scaled by 100.
			for (int i = 0; i < chemistry.chemistryEffectList.Count; i++) {
				if (i != 0) {
					details += ",\n";
				}
				
				if (chemistry.chemistryEffectList [i].value != 0) {
					details += string.Format(ChemistryData.languageData.GetText("lblChemistryEffectDesc" + chemistry.chemistryEffectList [i].id, K_Localization.language), chemistry.chemistryEffectList [i].value * 100);
				} else {
					details += ChemistryData.languageData.GetText("lblChemistryEffectDesc" + chemistry.chemistryEffectList [i].id, K_Localization.language);
				}
			}
			
			Sprite loadedSprite = null;
			// The sprite is looked up through ChemistryIconData using the chemistry's icon id.
			ChemistryIconData cio = new ChemistryIconData(_chemistryData.iconId);
			loadedSprite = cio.GetSprite(false);
			
			_image.sprite = loadedSprite;
		} else {
			_image.sprite = emptyIconSprite;
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if (onPointerEnterIcon != null) {
			onPointerEnterIcon(this);
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		if (onPointerExitIcon != null) {
			onPointerExitIcon(this);
		}
	}
}
