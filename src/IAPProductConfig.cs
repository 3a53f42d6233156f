/*
 * Lists the store product IDs as constants and registers them with a Unity IAP
 * ConfigurationBuilder, so they are available when IAPManager initializes. One product is
 * non-consumable and the rest are consumable.
 */
using UnityEngine.Purchasing;

public class IAPProductConfig {
	#region Public Defines

	/// <summary>
	/// These strings are the IDs passed to GetProductByID and PurchaseProduct, and they are the IDs
	/// the store catalogue is queried with.
	/// </summary>
	public const string PACK_STARTER_PRODUCT_ID = "com.dorretra.selnenor.package.starter";
	public const string PACK_MONTHLY_PRODUCT_ID = "com.dorretra.selnenor.package.monthly";
	
	public const string PACK_4_PRODUCT_ID = "com.dorretra.selnenor.realcoin.4";
	public const string PACK_24_PRODUCT_ID = "com.dorretra.selnenor.realcoin.24";
	public const string PACK_48_PRODUCT_ID = "com.dorretra.selnenor.realcoin.48";
	public const string PACK_120_PRODUCT_ID = "com.dorretra.selnenor.realcoin.120";
	public const string PACK_240_PRODUCT_ID = "com.dorretra.selnenor.realcoin.240";
	public const string PACK_340_PRODUCT_ID = "com.dorretra.selnenor.realcoin.340";


	#endregion
	public static ConfigurationBuilder ImportProducts(ConfigurationBuilder builder) {
		// As a NonConsumable, the store keeps a record of ownership, so this product is bought
		// once and can be restored.
		builder.AddProduct(PACK_STARTER_PRODUCT_ID, ProductType.NonConsumable);
		// Although its name refers to a monthly package, it is registered as Consumable, so it can
		// be bought repeatedly and the store keeps no ownership record.
		builder.AddProduct(PACK_MONTHLY_PRODUCT_ID, ProductType.Consumable);
		
		builder.AddProduct(PACK_4_PRODUCT_ID, ProductType.Consumable);
		builder.AddProduct(PACK_24_PRODUCT_ID, ProductType.Consumable);
		builder.AddProduct(PACK_48_PRODUCT_ID, ProductType.Consumable);
		builder.AddProduct(PACK_120_PRODUCT_ID, ProductType.Consumable);
		builder.AddProduct(PACK_240_PRODUCT_ID, ProductType.Consumable);
		builder.AddProduct(PACK_340_PRODUCT_ID, ProductType.Consumable);

		// Returns the same builder it received, and IAPManager.Init reassigns it.
		return builder;
	}
}
