/*
 * Wraps an icon-backed item and maps the item type codes 1 to 13 to localized display names. Three
 * members share one mapping: GetName gives the text for a Type, the name property does the same
 * for the instance's inherited id, and IDToType turns a raw int into a Type. Anything outside the
 * listed codes maps to kNone or an empty name, so a new type must be added to all three switches.
 */
using UnityEngine;
using SimpleJSON;

public class ItemData : IconData
{
	/// <summary>
	/// Each member's number equals the id that IDToType maps to it, so IDToType(n) matches a plain
	/// cast for 1 to 13 and gives kNone for anything else, including 0 and negatives.
	/// </summary>
	public enum Type
    {
        kNone                   = 0,
        kMetal                  = 1,
        kCoin                   = 2,
        kRealCoin               = 3,
        kFP                     = 4,
        kPartsCoupon            = 5,
        kStaminaRecover         = 6,
        kAddInventorySize       = 7,
        kAddFriendSize          = 8,
        kRedCoupon              = 9,
        kYellowCoupon           = 10,
        kGreenCoupon            = 11,
        kContinueCoupon         = 12,
        kLimitMissionKey        = 13
    }

	/// <summary>
	/// Passes the node unchanged to the IconData base constructor; this class adds no fields of its
	/// own.
	/// </summary>
	public ItemData(JSONNode jsonNode)
        : base(jsonNode)
    {
    }

    #region ------------- Public Static Method ------------------
    /// <summary>
    /// Returns the text for the matching "lblItem..." key, with kMetal using "lblMetal", and
    /// string.Empty for kNone or any unlisted value.
    /// </summary>
    public static string GetName(ItemData.Type type)
    {
        switch (type)
        {
            case ItemData.Type.kMetal:
                return K_Localization.Get("lblMetal");
            case ItemData.Type.kCoin:
                return K_Localization.Get("lblItemCoin");
            case ItemData.Type.kRealCoin:
                return K_Localization.Get("lblItemRealCoin");
            case ItemData.Type.kFP:
                return K_Localization.Get("lblItemFP");
            case ItemData.Type.kPartsCoupon:
                return K_Localization.Get("lblItemPartsCoupon");
            case ItemData.Type.kStaminaRecover:
                return K_Localization.Get("lblItemStaminaRecover");
            case ItemData.Type.kAddInventorySize:
                return K_Localization.Get("lblItemAddInventorySize");
            case ItemData.Type.kAddFriendSize:
                return K_Localization.Get("lblItemAddFriendSize");
            case ItemData.Type.kRedCoupon:
                return K_Localization.Get("lblItemRedCoupon");
            case ItemData.Type.kYellowCoupon:
                return K_Localization.Get("lblItemYellowCoupon");
            case ItemData.Type.kGreenCoupon:
                return K_Localization.Get("lblItemGreenCoupon");
            case ItemData.Type.kContinueCoupon:
                return K_Localization.Get("lblItemContinueCoupon");
			case ItemData.Type.kLimitMissionKey:
				return K_Localization.Get("lblItemLimitMissionKey");
            // Returns an empty string rather than null, so callers can concatenate or display the
            // result directly.
            default:
                return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Casts the inherited id straight to Type, so an id with no enum member falls to the default
    /// and yields string.Empty; the keys match GetName case for case.
    /// </summary>
    public string name
    {
        get
        {
            switch((ItemData.Type)id)
            {
                case ItemData.Type.kMetal:
                    return K_Localization.Get("lblMetal");
                case ItemData.Type.kCoin:
                    return K_Localization.Get("lblItemCoin");
                case ItemData.Type.kRealCoin:
                    return K_Localization.Get("lblItemRealCoin");
                case ItemData.Type.kFP:
                    return K_Localization.Get("lblItemFP");
                case ItemData.Type.kPartsCoupon:
                    return K_Localization.Get("lblItemPartsCoupon");
                case ItemData.Type.kStaminaRecover:
                    return K_Localization.Get("lblItemStaminaRecover");
                case ItemData.Type.kAddInventorySize:
                    return K_Localization.Get("lblItemAddInventorySize");
                case ItemData.Type.kAddFriendSize:
                    return K_Localization.Get("lblItemAddFriendSize");
                case ItemData.Type.kRedCoupon:
                    return K_Localization.Get("lblItemRedCoupon");
                case ItemData.Type.kYellowCoupon:
                    return K_Localization.Get("lblItemYellowCoupon");
                case ItemData.Type.kGreenCoupon:
                    return K_Localization.Get("lblItemGreenCoupon");
                case ItemData.Type.kContinueCoupon:
                    return K_Localization.Get("lblItemContinueCoupon");
                case ItemData.Type.kLimitMissionKey:
                    return K_Localization.Get("lblItemLimitMissionKey");
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Unlike a cast, an unknown id such as 14 or -1 returns kNone rather than an unnamed enum
    /// value.
    /// </summary>
    public static ItemData.Type IDToType(int id)
    {
        switch (id)
        {
            case 1:
                return ItemData.Type.kMetal;
            case 2:
                return ItemData.Type.kCoin;
            case 3:
                return ItemData.Type.kRealCoin;
            case 4:
                return ItemData.Type.kFP;
            case 5:
                return ItemData.Type.kPartsCoupon;
            case 6:
                return ItemData.Type.kStaminaRecover;
            case 7:
                return ItemData.Type.kAddInventorySize;
            case 8:
                return ItemData.Type.kAddFriendSize;
            case 9:
                return ItemData.Type.kRedCoupon;
            case 10:
                return ItemData.Type.kYellowCoupon;
            case 11:
                return ItemData.Type.kGreenCoupon;
            case 12:
                return ItemData.Type.kContinueCoupon;
            case 13:
                return ItemData.Type.kLimitMissionKey;
        }

        return ItemData.Type.kNone;
    }
}
