/*
 * Shows the bonuses a core would give a footballer. Awake caches both icon images and the vertical
 * layout. Both data properties run UpdateContent when set, but it draws only once both are
 * non-null. So assigning footballer then core builds the view on the second assignment. The view
 * lists one ability row per core bonus and sets both icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupEquipCoreDetail : Popup
{
    private Image _imageFootballerIcon;
    private Image _imageCoreIcon;

    private RectTransform _rtVerticalLayout;
    private CoreData _coreData;
    private FootballerData _footballerData;

    #region FUnction
    public FootballerData footballerData
    {
        set
        {
            _footballerData = value;
            UpdateContent();
        }
        get
        {
            return _footballerData;
        }
    }

    public CoreData coreData
    {
        set
        {
            _coreData = value;
            UpdateContent();
        }
        get
        {
            return _coreData;
        }
    }
    protected override void Awake()
    {
        base.Awake();

        _imageFootballerIcon = transform.Find("AnimationContent/IconHLayout/ImageFootballerIcon").GetComponent<Image>();
        _imageCoreIcon = transform.Find("AnimationContent/IconHLayout/ImageCoreIcon").GetComponent<Image>();
        _rtVerticalLayout = transform.Find("AnimationContent/VerticalLayout").GetComponent<RectTransform>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void UpdateContent()
    {
        // A row is drawn only when both objects are set. Setting either property again after that
        // appends a second set of rows.
        if (_footballerData != null && _coreData != null)
        {
            //Instantiate ability layout
            Dictionary<string, int>         abilityBonusDict = _coreData.getAddtionalDataDict();
            foreach (var item in abilityBonusDict)
            {
                GameObject      abilityLayoutObject = Instantiate(Resources.Load("Prefab/Common/AbilityLayout")) as GameObject;
                RectTransform   rt = abilityLayoutObject.GetComponent<RectTransform>();
                rt.SetParent(_rtVerticalLayout, false);
                AbilityLayout   abilityLayout = abilityLayoutObject.GetComponent<AbilityLayout>();
                // Each row gets the localized ability name, the footballer's current value for
                // that key and the core's bonus for it. The core's bonus dictionary decides which
                // abilities are listed.
                abilityLayout.UpdateText(K_Localization.Get(item.Key), _footballerData.GetAbilityWithKey(item.Key), item.Value, false);

            }

            // Both icons use GetSprite(false), matching the false passed to each ability row.
            _imageCoreIcon.sprite = _coreData.GetSprite(false);
            _imageFootballerIcon.sprite = _footballerData.GetSprite(false);
        }
    }
    #endregion

}
