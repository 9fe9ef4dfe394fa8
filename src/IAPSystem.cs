using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Reads its analytics fields from p_product when it is built, so p_product must not be null.
/// </summary>
public class PurchaseEvent
{
    public string m_productName;
    public double m_productPrice;
    public string m_transactionID;
    public string m_id;
    public UnityEngine.Purchasing.Product m_product;
    
    public PurchaseEvent(string p_id, UnityEngine.Purchasing.Product p_product)
    {
        m_id = p_id;
        m_product = p_product;
        
        //Analytics
        m_transactionID = p_product.transactionID;
        // The store price is a decimal. It is converted to double here.
        m_productPrice = (double)p_product.metadata.localizedPrice;
        m_productName = p_product.metadata.localizedTitle;
    }
}

public class PurchaseCurrencyEvent
{
    public string m_id;
    public string m_source;
    public PurchaseCurrencyEvent(string p_id, string p_source)
    {
        m_id = p_id;
        m_source = p_source;
    }
}

/// <summary>
/// Only the first instance sets _instance and starts initialization in Start. The store references
/// are static, so they last as long as the process.
/// </summary>
public class IAPSystem : MonoBehaviour, IStoreListener{
    
    /// <summary>
    /// This prefix is added to every store product id and removed again in ProcessPurchase.
    /// Changing it changes every product id sent to the store.
    /// </summary>
    static string _prefix = "cococrab";

	private static IStoreController          m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider        m_StoreExtensionProvider;  // The store-specific Purchasing subsystems.
    static IAPSystem _instance = null;    // Static instance of IAPSystem which allows it to be accessed by any other script.

    void Start()
    {
		if (_instance == null)
        {
            _instance = this;
			if (m_StoreController == null)
            {
                if (!IsInitialized())
                {
                	Initialize();
                }
            }
        }
    }

	void OnApplicationPause( bool pauseStatus )
	{
		// If initialization has not completed, it is retried each time the app returns to the
		// foreground.
		if (pauseStatus == false && !IsInitialized())
			Initialize();
	}
    
    
    //-------------------------------------------------------------------------------------------------

    public void Initialize()
    {
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int index = 0; index < Obdevel.Game.Data.m_skins.Count; ++index)
        {
            SkinSetting setting = Obdevel.Game.Data.m_skins[index];
            // Skins marked Pay, PayCurrency or Paginate become non-consumable products.
            if (setting.m_availability == Availability.Pay || setting.m_availability == Availability.PayCurrency || (setting.m_availability == Availability.Paginate))
            {
                // Skin id 1 is never registered as a product.
                if (setting.m_id != 1)
                {
                    builder.AddProduct(_prefix + setting.m_id.ToString(), ProductType.NonConsumable);
                }
            }
        }

        for (int index = 0; index < Obdevel.Game.Data.m_backgrounds.Count; ++index)
        {
            BackgroundSetting setting = Obdevel.Game.Data.m_backgrounds[index];
            // The background "bg01" is never registered as a product.
            if (setting.m_id != "bg01")
            {
                builder.AddProduct(_prefix + setting.m_id, ProductType.NonConsumable);
            }
        }

		// The product that removes ads is always registered, whatever the data says.
		builder.AddProduct(_prefix + "noads", ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
    }

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

    /// <summary>
    /// Returns false until Start has set _instance and OnInitialized has stored both references.
    /// </summary>
    public static bool IsInitialized()
    {
		// Only say we are initialized if both the Purchasing references are set.
		return _instance != null && m_StoreController != null && m_StoreExtensionProvider != null;
    }

	public static string Price ( string productId )
	{
		// "#ERR" is returned as the price text when the store is not ready or the id is unknown.
		string price = "#ERR";
		if (IsInitialized())
		{
			// Callers pass the id without the prefix. For example, "12" is looked up as
			// "cococrab12".
			Product product = m_StoreController.products.WithID(_prefix + productId);
			if (product != null)
			{
				price = product.metadata.localizedPriceString;
			}
		}
		return price;
	}

	public static void BuyProduct(string productId)
    {
		// Buy the product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		if (IsInitialized())
		{
			// Look up the product reference by the general product identifier.
			Product product = m_StoreController.products.WithID(_prefix + productId);
			
			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
    }

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public static void RestorePurchases()
    {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting for ininitialization or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
    }
    // IStoreListener

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		
        // Subscribers get the id with the prefix removed. Replace removes every occurrence of the
        // prefix, not only the leading one.
        NotificationSystem.Publish(new PurchaseEvent(args.purchasedProduct.definition.id.Replace(_prefix, string.Empty), args.purchasedProduct));
		
		// Complete tells Unity IAP the transaction is finished, so it is not delivered again.
		// Handling the published event is the only place the purchase is acted on.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
	
}
