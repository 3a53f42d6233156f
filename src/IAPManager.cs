/*
 * Wraps Unity IAP as a singleton that starts store initialization on Awake, starts purchases, and
 * confirms each one only after the game server has checked its receipt. Init builds the product
 * catalogue from IAPProductConfig and registers this object as the store listener, so the store
 * reports back through OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed. A
 * purchase reported to ProcessPurchase is stored in _pendingProduct, and VerifyReceipt sends its
 * receipt to the server. The server's answer decides whether the purchase is confirmed and success
 * is raised, or whether a retry popup is shown. Only one product is verified at a time, and the
 * others stay pending with the store.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPManager : Singleton<IAPManager>, IStoreListener {
    #region Events

    public delegate void OnIAPInitialized();

    /// <summary>
    /// Raised once Unity IAP reports success, after the controller is stored, so handlers can
    /// already call GetAllProducts or PurchaseProduct.
    /// </summary>
    public event OnIAPInitialized onIAPInitialized;

    public delegate void OnIAPInitializeFailed(string error);

    /// <summary>
    /// Receives the failure reason as text, the same text that initError returns.
    /// </summary>
    public event OnIAPInitializeFailed onIAPInitializeFailed;

    public delegate void OnPurchaseProductSuccess(Product product);

    /// <summary>
    /// Raised only after the server accepts the receipt and the purchase has been confirmed with
    /// the store.
    /// </summary>
    public event OnPurchaseProductSuccess onPurchaseProductSuccess;

    public delegate void OnPurchaseProductFailed(Product product, string error);

    /// <summary>
    /// Raised from OnPurchaseFailed with the store's failure reason as text; a receipt rejected by
    /// the server does not raise it.
    /// </summary>
    public event OnPurchaseProductFailed onPurchaseProductFailed;

    #endregion

    #region Members

    /// <summary>
    /// Init passes this to the Google Play configuration only when it is non-empty.
    /// </summary>
    public const string andriodPublickey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    private bool _isInitializing = false;
    public bool isInitializing { get { return _isInitializing; } }

    /// <summary>
    /// True only after OnInitialized has stored both the controller and the extensions and cleared
    /// _isInitializing; after a failure it stays false.
    /// </summary>
    public bool isInited { get { return !_isInitializing && _controller != null && _extensions != null; } }

    private bool _isInitFailed;
    public bool isInitFailed { get { return _isInitFailed; } }

    private InitializationFailureReason _initFailReason;
    /// <summary>
    /// Null unless the last initialization attempt failed.
    /// </summary>
    public string initError { get { return isInitFailed ? _initFailReason.ToString() : null; } }

    private IStoreController _controller;
    private IExtensionProvider _extensions;

    /// <summary>
    /// Holds the one purchase awaiting server verification; while it is set, ProcessPurchase leaves
    /// other purchases pending without verifying them. It is cleared only when verification
    /// succeeds.
    /// </summary>
    private Product _pendingProduct = null;

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// Initialization starts as soon as the singleton wakes; later calls to Init return early while
    /// it runs or after it has succeeded.
    /// </summary>
    void Awake() {
        Init();
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// These lookups return null until initialization succeeds, so callers must handle null.
    /// </summary>
    public Product[] GetAllProducts() {
      if (!isInited) {
        return null;
      }
      return _controller.products.all;
    }

    public Product GetProductByID(string productId) {
      if (!isInited) {
        return null;
      }
      return _controller.products.WithID(productId);
    }

    public Product GetProductByStoreSpecificID(string productId) {
      if (!isInited) {
        return null;
      }
      return _controller.products.WithStoreSpecificID(productId);
    }

    /// <summary>
    /// Guards against overlapping initialization; after a failure both flags are false again, so
    /// calling Init retries. The result arrives asynchronously in OnInitialized or
    /// OnInitializeFailed.
    /// </summary>
    public void Init()
    {
        if (isInitializing || isInited) {
            return;
        }

        _isInitializing = true;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// ImportProducts adds every product ID to this same builder and returns it.
		builder = IAPProductConfig.ImportProducts(builder);
		
        if (!string.IsNullOrEmpty(andriodPublickey)) {
		  builder.Configure<IGooglePlayConfiguration>().SetPublicKey(andriodPublickey);
        }
        
        // Registers this object as the listener, so Unity IAP calls back into the IStoreListener
        // methods below.
        UnityPurchasing.Initialize(this, builder);
	}

    /// <summary>
    /// Resolves the ID through the controller's catalogue; an unknown ID is logged and no purchase
    /// starts.
    /// </summary>
    public void PurchaseProduct(string productId) {
        if (!isInited) {
            Debug.LogError(string.Format("Fail to PurchaseProduct:{0}. UnityPurchasingManager has not setup", productId));
            return;
        }

        Product product = GetProductByID(productId);
        if (product == null) {
            Debug.LogError(string.Format("Fail to PurchaseProduct:{0}. Can not find the product by id", productId));
            return;
        }

        PurchaseProduct(product);
    }

    public void PurchaseProduct(Product product) {
        if (product == null) {
            return;
        }

        if (!isInited) {
            Debug.LogError(string.Format("Fail to PurchaseProduct:{0}. UnityPurchasingManager has not setup", product.definition.id));
            return;
        }
        
        // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not as a return
        // value.
        _controller.InitiatePurchase(product);
    }

    /// <summary>
    /// Returns true once the confirmation is handed to the controller, which tells the store the
    /// purchase is finished; returns false when the product is null or IAP is not ready.
    /// </summary>
    public bool ConfirmPendingPurchase(Product product) {
        if (product == null) {
            return false;
        }

        if (!isInited) {
            Debug.LogError(string.Format("Fail to ConfirmPendingPurchase with Product:{0}. UnityPurchasingManager has not setup", product.definition.id));
            return false;
        }

        _controller.ConfirmPendingPurchase(product);

        return true;
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Requires _pendingProduct to be set. The Unity IAP receipt is JSON with Store, TransactionID
    /// and Payload fields; the Payload is parsed again and its json and signature fields are read,
    /// following the Google Play receipt layout.
    /// </summary>
    private void VerifyReceipt()  {
        if (Debug.isDebugBuild) {
            Debug.Log(string.Format("ProcessPurchase: {0}  transactionID: {1}  receipt: {2}", _pendingProduct.definition.storeSpecificId, _pendingProduct.transactionID, _pendingProduct.hasReceipt ? _pendingProduct.receipt : "Null"));
        }
        var jsonReceipt = SimpleJSON.JSON.Parse(_pendingProduct.receipt);
        string store = (string)jsonReceipt["Store"];
        string transactionID = (string)jsonReceipt["TransactionID"];
        string payload = (string)jsonReceipt["Payload"];
        if (Debug.isDebugBuild) {
            Debug.Log(string.Format("ProcessPurchase jsonReceipt: {0}  transactionID: {1}  payload: {2}", store, transactionID, payload));
        }

        //android
        string recepitJson = string.Empty;
        string signature = string.Empty;

        var jsonPayload = SimpleJSON.JSON.Parse(payload);
        // Both values are URL-escaped before they are added to the request parameters.
        recepitJson = WWW.EscapeURL((string)jsonPayload["json"]);
        signature = WWW.EscapeURL((string)jsonPayload["signature"]);
        if (Debug.isDebugBuild) {
            Debug.Log(string.Format("ProcessPurchase androidJsonReceipt: {0}  transactionID: {1}  recepit: {2}  signature: {3}", store, transactionID, recepitJson == null ? "NULL" : recepitJson, signature == null ? "NULL" : signature));
        }

        Dictionary<string, string> pars = new Dictionary<string, string>();
        pars.Add("recepit_data", recepitJson);
        pars.Add("signature", signature);
        pars.Add("item_code", _pendingProduct.definition.storeSpecificId);
        pars.Add("transaction_id", transactionID);

      // The server's reply is delivered to OnVerifyReceiptCallback.
      Singleton<Request>.Instance.CallAPI(Request.API_VERIFY_RECEIPT, pars, OnVerifyReceiptCallback, true, true, true, Time.deltaTime * 5f);
    }

    /// <summary>
    /// An error_code of 0 means the server accepted the receipt: the purchase is confirmed with the
    /// store, success is raised, and the slot is freed for the next purchase.
    /// </summary>
    private void OnVerifyReceiptCallback(SimpleJSON.JSONNode jsonNode) {
        if(jsonNode["error_code"].AsInt == 0) {
            ConfirmPendingPurchase(_pendingProduct);

            if(onPurchaseProductSuccess != null) {
                onPurchaseProductSuccess(_pendingProduct);
            }
            _pendingProduct = null;
        }
        else {
            // For -13 the method returns with no popup and _pendingProduct still set, so
            // ProcessPurchase keeps leaving later purchases pending.
            if(jsonNode["error_code"].AsInt == -13) {
              return;
            }

            // Any other code shows a popup with the code and the server's error_description; the
            // callback given to the popup calls VerifyReceipt again for the same pending product.
            Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLinkAccountFailMsg") + jsonNode["error_code"].AsInt, (string)jsonNode["error_description"], null, (popup, btn) => {
                VerifyReceipt();
            }, null);
        }
    }
    #endregion

    # region IStoreListener

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        if (Debug.isDebugBuild) {
            Debug.Log("IAPManager OnInitialized Success");
        }

		// Both fields must be set and _isInitializing cleared before the GetAllProducts call
		// below, because it returns null until isInited is true.
		_controller = controller;
		_extensions = extensions;
        _isInitFailed = false;
        _isInitializing = false;

        if (Debug.isDebugBuild) {
            var products = GetAllProducts();
            string debugInfomation = "Debug logProducts:";
            foreach (var product in products) {
                debugInfomation += "\nid:\"" + product.definition.id + "\"";
                debugInfomation += " availableToPurchase:" + product.availableToPurchase.ToString();
                
                if (product.metadata != null){
                    var data = product.metadata;
                    debugInfomation += string.Format(" localizedTitle:\"{0}\" price:\"{1}\"", data.localizedTitle, data.localizedPriceString);
                }else{
                    debugInfomation += " metadata:null";
                }
            }
            Debug.Log(debugInfomation);
        }

        if (onIAPInitialized != null) {
            onIAPInitialized();
        }
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    /// </summary>
    public void OnInitializeFailed (InitializationFailureReason error)
    {
        // _controller stays null, so isInited remains false; clearing _isInitializing lets Init be
        // called again.
        _isInitFailed = true;
        _initFailReason = error;
        if (Debug.isDebugBuild) {
            Debug.Log("IAPManager OnInitialize Failed: " + error.ToString());
        }

        _isInitializing = false;

        if(onIAPInitializeFailed != null) {
            onIAPInitializeFailed(error.ToString());
        }
    }

    /// <summary>
    /// Always returns Pending, so the store keeps each purchase unfinished until
    /// ConfirmPendingPurchase runs after verification. For example, if product A is awaiting
    /// verification and B arrives, B is returned Pending untouched. With the user pref still at its
    /// "-1" default, nothing is verified and _pendingProduct stays unset.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent)
    {
        if (Debug.isDebugBuild) {
          Debug.Log("IAPManager ProcessPurchase Product: " + purchaseEvent.purchasedProduct.definition.id);
        }
           
        if(_pendingProduct != null) {
            return PurchaseProcessingResult.Pending;
        }

        if (PlayerPrefs.GetString("USER_ID_PREF", "-1") != "-1") {
            _pendingProduct = purchaseEvent.purchasedProduct;

            VerifyReceipt();
        }

        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Only forwards the reason to subscribers; _pendingProduct is not touched here.
    /// </summary>
    public void OnPurchaseFailed (Product p, PurchaseFailureReason reason)
    {
      if (Debug.isDebugBuild) {
        Debug.Log("IAPManager OnPurchase Product: " + p.definition.id + " Failed: " + reason.ToString());
      }

        if (onPurchaseProductFailed != null) {
            onPurchaseProductFailed(p, reason.ToString());
        }
    }

    #endregion
}
