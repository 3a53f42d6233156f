// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Extension), billing: plain.
//
// UnityPurchasing.Initialize answers listener.OnInitialized(controller, extensions) on the next frame, with every
// product the builder was given (each available, metadata made from its id: title = the id, price "$0.99", USD).
// InitiatePurchase answers listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined) on the next
// frame: nothing is ever paid. ConfirmPendingPurchase only records the transaction id.
//
// Test-only calls (nothing in the normal flow calls them):
//   StandardPurchasingModule.DeliverPurchaseForTest(productId, receiptJson) hands listener.ProcessPurchase a copy of
//   that product carrying the receipt (hasReceipt true, transactionID read from the receipt's "TransactionID") and
//   returns what the listener answered. DeliverPurchaseForTest(productId, transactionId, payloadJson, signature)
//   builds the Google Play receipt {"Store":"GooglePlay","TransactionID":…,"Payload":"{\"json\":…,\"signature\":…}"}
//   first. StandardPurchasingModule.ConfirmedTransactionsForTest lists the transaction ids ConfirmPendingPurchase
//   was called with. EngineHost.Reset forgets the listener, the queued answers and the confirmed list.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}

	public interface IStoreConfiguration
	{
	}

	public interface IStoreExtension
	{
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId ?? id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		internal ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string transactionID { get; private set; }
		public string receipt { get; private set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		internal Product WithReceipt(string transactionId, string receiptJson)
		{
			Product p = new Product(definition, metadata);
			p.transactionID = transactionId;
			p.receipt = receiptJson;
			return p;
		}
	}

	public class ProductCollection
	{
		readonly Product[] _all;

		internal ProductCollection(Product[] all)
		{
			_all = all;
		}

		public Product[] all
		{
			get { return _all; }
		}

		public Product WithID(string id)
		{
			foreach (Product p in _all)
			{
				if (p.definition.id == id)
					return p;
			}
			return null;
		}

		public Product WithStoreSpecificID(string id)
		{
			foreach (Product p in _all)
			{
				if (p.definition.storeSpecificId == id)
					return p;
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> _products = new List<ProductDefinition>();
		readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();

		sealed class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public string publicKey;

			public void SetPublicKey(string key)
			{
				publicKey = key;
			}
		}

		ConfigurationBuilder()
		{
		}

		/// <summary>
		/// Both module arguments are ignored in this stub, and the builder is the same whatever
		/// store modules are passed; Unity's builder takes its store setup from the modules it is
		/// given.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		internal List<ProductDefinition> products
		{
			get { return _products; }
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			_products.RemoveAll(p => p.id == id);
			_products.Add(new ProductDefinition(id, id, type));
			return this;
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			if (_googlePlay is T)
				return (T)(IStoreConfiguration)_googlePlay;
			return default(T);
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers listener.OnInitialized on the next frame with the builder's products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null || builder == null)
				return;
			List<Product> list = new List<Product>();
			foreach (ProductDefinition d in builder.products)
				list.Add(new Product(d, new ProductMetadata("$0.99", d.id, d.id, "USD", 0.99m)));
			StoreController controller = new StoreController(listener, new ProductCollection(list.ToArray()));
			StandardPurchasingModule.Later(() =>
			{
				StandardPurchasingModule.s_listener = listener;
				StandardPurchasingModule.s_controller = controller;
				listener.OnInitialized(controller, new ExtensionProvider());
			});
		}
	}

	sealed class ExtensionProvider : IExtensionProvider
	{
	}

	sealed class StoreController : IStoreController
	{
		readonly IStoreListener _listener;
		readonly ProductCollection _products;

		internal StoreController(IStoreListener listener, ProductCollection products)
		{
			_listener = listener;
			_products = products;
		}

		public ProductCollection products
		{
			get { return _products; }
		}

		/// <summary>Nothing is ever paid: answers OnPurchaseFailed(PaymentDeclined) on the next frame.</summary>
		public void InitiatePurchase(Product product)
		{
			if (product == null)
				return;
			StandardPurchasingModule.Later(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public void InitiatePurchase(string productId)
		{
			Product p = _products.WithID(productId);
			if (p == null)
			{
				p = new Product(new ProductDefinition(productId, productId, ProductType.Consumable), null);
				StandardPurchasingModule.Later(() => _listener.OnPurchaseFailed(p, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			InitiatePurchase(p);
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (product != null)
				StandardPurchasingModule.s_confirmed.Add(product.transactionID);
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		internal static IStoreListener s_listener;
		internal static IStoreController s_controller;
		internal static readonly List<string> s_confirmed = new List<string>();
		static readonly List<Action> s_later = new List<Action>();

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}

		/// <summary>Runs an answer on the next frame (dropped by EngineHost.Reset).</summary>
		internal static void Later(Action a)
		{
			EngineHost.onFrame -= RunLater;
			EngineHost.onFrame += RunLater;
			EngineHost.onReset -= OnReset;
			EngineHost.onReset += OnReset;
			s_later.Add(a);
		}

		static void RunLater()
		{
			if (s_later.Count == 0)
				return;
			Action[] now = s_later.ToArray();
			s_later.Clear();
			foreach (Action a in now)
				a();
		}

		static void OnReset()
		{
			s_later.Clear();
			s_listener = null;
			s_controller = null;
			s_confirmed.Clear();
		}

		/// <summary>Test only: the transaction ids ConfirmPendingPurchase was called with, in order.</summary>
		public static IList<string> ConfirmedTransactionsForTest
		{
			get { return s_confirmed.AsReadOnly(); }
		}

		/// <summary>
		/// Test only: hands the initialized listener's ProcessPurchase a copy of the product carrying this receipt,
		/// at once, and returns its answer. Throws when the store has not initialized or the id is unknown.
		/// </summary>
		public static PurchaseProcessingResult DeliverPurchaseForTest(string productId, string receiptJson)
		{
			if (s_listener == null || s_controller == null)
				throw new InvalidOperationException("The store has not initialized yet.");
			Product p = s_controller.products.WithID(productId);
			if (p == null)
				throw new ArgumentException("Unknown product id: " + productId);
			return s_listener.ProcessPurchase(new PurchaseEventArgs(p.WithReceipt(ReadTransactionId(receiptJson), receiptJson)));
		}

		/// <summary>
		/// Test only: as DeliverPurchaseForTest(productId, receiptJson) with the Google Play receipt
		/// {"Store":"GooglePlay","TransactionID":transactionId,"Payload":"{\"json\":payloadJson,\"signature\":signature}"}.
		/// </summary>
		public static PurchaseProcessingResult DeliverPurchaseForTest(string productId, string transactionId, string payloadJson, string signature)
		{
			string payload = "{\"json\":" + Quote(payloadJson) + ",\"signature\":" + Quote(signature) + "}";
			string receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Quote(transactionId) + ",\"Payload\":" + Quote(payload) + "}";
			return DeliverPurchaseForTest(productId, receipt);
		}

		static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s ?? string.Empty)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ')
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
				}
			}
			return sb.Append('"').ToString();
		}

		/// <summary>The string value of "TransactionID" in the receipt, or null.</summary>
		static string ReadTransactionId(string receipt)
		{
			if (receipt == null)
				return null;
			int k = receipt.IndexOf("\"TransactionID\"", StringComparison.Ordinal);
			if (k < 0)
				return null;
			int i = receipt.IndexOf(':', k);
			if (i < 0)
				return null;
			i++;
			while (i < receipt.Length && char.IsWhiteSpace(receipt[i]))
				i++;
			if (i >= receipt.Length || receipt[i] != '"')
				return null;
			StringBuilder sb = new StringBuilder();
			for (i++; i < receipt.Length && receipt[i] != '"'; i++)
			{
				if (receipt[i] == '\\' && i + 1 < receipt.Length)
					i++;
				sb.Append(receipt[i]);
			}
			return sb.ToString();
		}
	}
}
