/*
 * Connects the game to the Upsight SDK. On start it opens a session, listens for store purchase
 * requests, registers for push notifications and sends launch content requests tagged by whether
 * an in-app purchase was flagged. Resuming after a pause sends another app-open and a resume
 * request. Purchases picked in Upsight content go to StoreManager, and finished purchases are
 * reported back with price and order id.
 */
using UnityEngine;


public class PlayHavenEvents : MonoBehaviour
{
    private static PlayHavenEvents sInstance;
    public static PlayHavenEvents Instance { get { return sInstance; } }

    public enum PurchaseResolution { Successful, Cancelled, Failed };
    public bool UseTestAccount = true;
    private bool _hasStarted = false;
    
    void Awake () 
    {
        // Each Awake overwrites the static reference, so Instance returns the most recently
        // awakened component.
        sInstance = this;
    }
    
    // Use this for initialization
    void Start () 
    {
        if(!UseTestAccount)
        {
            Upsight.init("YOUR_APP_TOKEN", "YOUR_APP_SECRET", null);
        }
        Upsight.requestAppOpen();
        UpsightManager.makePurchaseEvent += PurchasePresentedCallback; //Listen for product purchase requests
        Upsight.registerForPushNotifications();
        
        DoRequest("app_start");
        if(PlayerProfile.Instance.DidBuyIAP)
        {
            DoRequest("app_start_iap_yes");
        }
        else
            DoRequest("app_start_iap_no");
        // Cleared after the launch request, so the next launch reports app_start_iap_no unless the
        // flag is set again before then.
        PlayerProfile.Instance.DidBuyIAP = false;
        // Set last so OnApplicationPause ignores resume events that arrive before Start has run.
        _hasStarted = true;
    }

    void OnApplicationPause(bool pause)
    {
        if(!pause && _hasStarted)
        {
            Upsight.requestAppOpen();
            DoRequest("app_resume");
        }
    }
    
    public void DoRequest(string requestName)
    {
        Upsight.sendContentRequest(requestName, true, true, null);
    }
    
    private void PurchasePresentedCallback(UpsightPurchase purchase)
    {
        //This callback is triggered when the user selects an item in the Store. 
        //It is used to immediately process the purchase. 
        
        StoreManager.Instance.CurrentPotentialBuyInfo = DB.Instance.StoreData.GetStoreItemDataByServerKey(purchase.productIdentifier).ItemTypeEnum;
        StoreManager.Instance.BuyObject(null);
    }
    
    public void TrackProductPurchaseRequest(PurchaseReceipt receipt, PurchaseResolution res)
    {
        // Error is the starting value, so a resolution not matched below is reported as an error.
        UpsightAndroidPurchaseResolution upsightRes = UpsightAndroidPurchaseResolution.Error;

        switch(res)
        {
        case PurchaseResolution.Successful:
            upsightRes = UpsightAndroidPurchaseResolution.Purchased;
            break;
        case PurchaseResolution.Cancelled:
            upsightRes = UpsightAndroidPurchaseResolution.Canceled;
            break;
        case PurchaseResolution.Failed:
            upsightRes = UpsightAndroidPurchaseResolution.Error;
            break;
        default:
            break;
        }

        // Nothing is reported without a receipt and item id. Otherwise the quantity is always 1
        // and the price comes from the store entry for that item id.
        if(receipt != null && receipt.ItemId != null)
        {
            Upsight.trackInAppPurchase(receipt.ItemId, 1, upsightRes, DB.Instance.StoreData.GetStoreItemDataByServerKey(receipt.ItemId).Price, receipt.AndroidOrderId, "Google");
        }
    }
}
