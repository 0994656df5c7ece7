/*
 * Wraps a Java store class through AndroidJavaClass behind static methods. Initalise must run
 * first: it creates the class handle, and if that throws AndroidJavaException the handle stays
 * null. Every method that uses the handle checks it first and falls back to ProductStateCode.None,
 * "??", false or no call. Product detail getters query the product state before asking for the
 * detail, and StoreEvents holds the event names the controller raises for store callbacks.
 */
using UnityEngine;

namespace Lorsalio
{
//===================================================================================================
public class StoreEvents
{
   /// <summary>
   /// These strings match the literal event names raised by AlleLorController's plugin callbacks,
   /// so listeners can use the constants instead of repeating the strings.
   /// </summary>
   public const string ProvideContent            = "ProvideContent";
   public const string PaymentFailed             = "PaymentFailed";
   public const string ProductStateChanged       = "ProductStateChanged";
   public const string PurchasesUpdated          = "PurchasesUpdated";

   public const string PurchaseStarted 			 = "PurchaseStarted";          
   public const string RestorePurchasesComplete  = "RestorePurchasesComplete";
   public const string RestorePurchasesFailed    = "RestorePurchasesFailed";

}

//===================================================================================================
public class Store
{


    /// <summary>
    /// Returned by the product getters whenever the plugin is missing or the product state is not
    /// Done.
    /// </summary>
    public const string UnknownResponseString = "??";

    static AndroidJavaClass                s_storeInterface = null;


    public static void Initalise()
    {
        try 
        {
            // On AndroidJavaException the handle is reset to null, which turns all other calls
            // into fallbacks.
            s_storeInterface = new AndroidJavaClass("com.dorbetor.sonicboomandroid.plugin.store.HLStoreInterface"); 
			s_storeInterface.CallStatic("Initialise", ((bool)false));
        }
        catch(AndroidJavaException)
        { 
            s_storeInterface = null; 
        }
    }

    public static void            Start()
    {
    
    }
     
    public static void Update()
    {
        // A null handle means Initalise has not run or failed, so the Java side is not called.
        if(s_storeInterface == null) return;
        s_storeInterface.CallStatic("Update");
    }

    //Product Start 
    public static ProductStateCode GetProductState(string ProductID)
    {
        // The Java int is cast straight to ProductStateCode, so the two sides must use the same
        // numbering.
        if(s_storeInterface ==null) return ProductStateCode.None; 

        return  (ProductStateCode)s_storeInterface.CallStatic<int>("GetProductInfo", ProductID); 
    }

    public static string GetProductCost(string ProductID)
    {
        ProductStateCode state = GetProductState( ProductID); 
        // The price call passes no product ID, so it is made only right after GetProductInfo has
        // been queried for this ID and reported Done.
        if(s_storeInterface !=null && state == ProductStateCode.Done) 
            return s_storeInterface.CallStatic<string>("GetProductInfoPrice");

        return UnknownResponseString;
    }

    public static string GetProductCostClean(string ProductID)
    {
        ProductStateCode state = GetProductState( ProductID); 
        if(s_storeInterface !=null && state == ProductStateCode.Done) 
            return s_storeInterface.CallStatic<string>("GetProductInfoPriceClean");
        
        return UnknownResponseString;
    }
    
    public static string GetProductCurrencyCode(string ProductID)
    {
        ProductStateCode state = GetProductState(ProductID);
        if(s_storeInterface !=null && state == ProductStateCode.Done) 
            return s_storeInterface.CallStatic<string>("GetProductInfoCurrencyCode");
        return UnknownResponseString; 
    }

    public static string GetProductName(string ProductID)
    {
        ProductStateCode state = GetProductState(ProductID);
        if(s_storeInterface !=null && state == ProductStateCode.Done) 
            return s_storeInterface.CallStatic<string>("GetProductInfoName");

        return UnknownResponseString; 
    }
    
    public static string GetProductDesc(string ProductID)
    {
        ProductStateCode state = GetProductState( ProductID); 
        if(s_storeInterface !=null && state == ProductStateCode.Done) 
            return s_storeInterface.CallStatic<string>("GetProductInfoDesc"); 
        return UnknownResponseString; 
    }
    //Product End

    public static bool RequestPayment(string productID, int quantity, string callbackData)
    {
        if(s_storeInterface == null) return false; 
        // Returns false without a plugin, so callers cannot tell that case apart from a false
        // result returned by the Java call.
        return s_storeInterface.CallStatic<bool>("RequestPayment", productID, quantity, callbackData); 
    }

    //Store Start

    public static void ResetProductInfo()
    {
        if(s_storeInterface !=null) s_storeInterface.CallStatic("StoreReset");
    }

    //the ID of the content and Approval state
    public static void DirectPurchaseRequestedResult(string productID, bool Approved)
    {
        if(s_storeInterface !=null) s_storeInterface.CallStatic("DirectPaymentResult",productID, Approved ); 
    }

    public static void RestorePurchases()
    {
        if(s_storeInterface !=null) s_storeInterface.CallStatic("RestorePurchases"); 
    }



    // these are just stubs to make this code compatible with iOS.
    public static void SetReceiptVerification( bool Flag )
    {
    }

    public static void RetryUnverifiedReceipts()
    {
    }

    public static void SetUserProperty( string key, string value )
    {
    } 
    
}

}
