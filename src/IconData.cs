using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Data shown as an icon. The sprite comes from the asset bundle by name: footballers
/// "char_0007", items "item_0007"; subclasses with other art name their own. The sprite and the
/// icon object are made once and kept.
/// </summary>
[System.Serializable]
public class IconData : BaseData
{
	/// <summary>
	/// The prefab every icon made by GetIcon is copied from.
	/// </summary>
	private const string kIconPrefabPath = "Prefab/Common/IconBase";

	[System.NonSerialized]
	private Sprite _sprite;

	[System.NonSerialized]
	private IconBase _icon;

	public IconData()
		: base()
	{
	}

	public IconData(JSONNode jsonNode)
		: base(jsonNode)
	{
	}

	public bool isIconSpriteLoaded
	{
		get { return _sprite != null; }
	}

	/// <summary>
	/// True while the icon made by GetIcon still exists.
	/// </summary>
	public bool isIconBaseLoaded
	{
		get { return _icon != null; }
	}

	/// <summary>
	/// The icon sprite, loaded from the asset bundle on the first call; reload loads it again.
	/// </summary>
	public virtual Sprite GetSprite(bool reload = false)
	{
		if (_sprite == null || reload)
		{
			_sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(GetSpriteName(), typeof(Sprite)) as Sprite;
		}
		return _sprite;
	}

	/// <summary>
	/// Loads the sprite without blocking, then shows it on the icon made by GetIcon.
	/// </summary>
	public IEnumerator GetSpriteAsync()
	{
		if (_sprite == null)
		{
			AssetBundleRequest request = Singleton<Request>.Instance.LoadAssetFromAssetBundleAsync(GetSpriteName(), typeof(Sprite));
			if (request != null)
			{
				yield return request;
				_sprite = request.asset as Sprite;
			}
		}

		if (_icon != null)
		{
			_icon.sprite = _sprite;
		}
	}

	/// <summary>
	/// The icon bound to this data. It is made on the first call and the same object is returned
	/// until it is destroyed. With autoUpdateSprite false a new icon shows no sprite until
	/// GetSpriteAsync or a later GetIcon(true) gives it one.
	/// </summary>
	public IconBase GetIcon(bool autoUpdateSprite = true)
	{
		if (_icon == null)
		{
			GameObject iconObject = UnityEngine.Object.Instantiate(Resources.Load(kIconPrefabPath)) as GameObject;
			_icon = iconObject.GetComponent<IconBase>();
			// IconBase.Awake has already turned automatic sprites on, so the choice is made here.
			_icon.autoUpdateSprite = autoUpdateSprite;
			_icon.iconData = this;
		}
		else if (autoUpdateSprite && !isIconSpriteLoaded)
		{
			_icon.sprite = GetSprite();
		}
		return _icon;
	}

	/// <summary>
	/// The bundle name of the sprite. The footballer, item and gift records do not override this,
	/// so it is chosen here from what the record is.
	/// </summary>
	protected virtual string GetSpriteName()
	{
		FootballerData footballerData = this as FootballerData;
		if (footballerData != null)
		{
			return "char_" + footballerData.footballerID.ToString("0000");
		}

		PvpShopItemData shopItemData = this as PvpShopItemData;
		if (shopItemData != null)
		{
			string prefix = shopItemData.itemType == PvpShopItemData.PvpShopItemType.kFootballer ? "char_" : "item_";
			return prefix + shopItemData.itemId.ToString("0000");
		}

		GiftData giftData = this as GiftData;
		if (giftData != null)
		{
			// A gift's "gift_id" is the id of what it gives; its own id is "instance_id".
			string prefix = giftData.type == GiftData.GiftType.kFootballer ? "char_" : "item_";
			return prefix + giftData.giftID.ToString("0000");
		}

		return "item_" + id.ToString("0000");
	}
}
