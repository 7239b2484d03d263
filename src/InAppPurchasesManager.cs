/*
 * Singleton bridge between the game and the Google Play billing plugin. Awake registers handlers
 * for the plugin's static events and initialises the plugin, then Start queries the inventory for
 * every id in InAppPurchasesData. The inventory reply fills the owned-purchase list and a cache of
 * store items by id, which GetItemInfo reads. PurchaseItem remembers the id in flight and starts a
 * purchase. On success it raises OnPurchaseSucceeded, then records an id listed in the data asset
 * or consumes any other product.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InAppPurchasesManager : MonoBehaviour
{
    /// <summary>
    /// Loaded in Awake; ids it lists are kept as owned, while any other purchased product is
    /// consumed.
    /// </summary>
    private InAppPurchasesData _inAppPurchasesData;
    private static InAppPurchasesManager _instance;
    /// <summary>
    /// SKU details keyed by product id; each query overwrites matching entries but never removes
    /// any.
    /// </summary>
    private readonly Dictionary<string, StoreItem> _fetchedItems = new Dictionary<string, StoreItem>();
    /// <summary>
    /// Owned ids that the data asset lists, rebuilt on every inventory query and extended on each
    /// purchase. NonSerialized stops Unity from saving it.
    /// </summary>
    [NonSerialized] public List<string> Purchases = new List<string>();
    /// <summary>
    /// Only the latest PurchaseItem id is kept, so a failure is reported against whichever purchase
    /// started last.
    /// </summary>
    private string _purchasingItemId;

    public delegate void OnGetItemsFailedHandler();
    public delegate void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items);
    public delegate void OnPurchaseCancelledHandler(string itemId);
    public delegate void OnPurchaseFailedHandler(string itemId);
    public delegate void OnPurchaseSucceededHandler(PurchaseReceipt receipt);
    public delegate void OnRetrieveCompletedTransactionsFailedHandler(string error);
    public delegate void OnRetrieveCompletedTransactionsFinishedHandler();

    /// <summary>
    /// Every event starts with a no-op handler, so raising it works with no subscribers.
    /// </summary>
    public event OnRetrieveCompletedTransactionsFinishedHandler OnRetrieveCompletedTransactionsFinished = () => { };
    public event OnRetrieveCompletedTransactionsFailedHandler OnRetrieveCompletedTransactionsFailed = (a) => { };
    public event OnPurchaseSucceededHandler OnPurchaseSucceeded = (a) => { };
    public event OnPurchaseCancelledHandler OnPurchaseCancelled = (a) => { };
    public event OnPurchaseFailedHandler OnPurchaseFailed = (a) => { };
    public event OnGetItemsSucceededHandler OnGetItemsSucceeded = (a) => { };
    public event OnGetItemsFailedHandler OnGetItemsFailed = () => { };

    //PUT LICENSE KEY PART1 HERE
    public static string licenseKeyPart1 = "insert first part here";
        
    public static InAppPurchasesManager Instance
    {
        // Creates a GameObject with this component on first access; AddComponent runs Awake at
        // once, which also assigns _instance.
        get
        {
            if (_instance == null)
            {
                GameObject IAPManager = new GameObject(typeof(InAppPurchasesManager).ToString());
                _instance = IAPManager.AddComponent<InAppPurchasesManager>();
            }
            
            return _instance;
        }
    }

    /// <summary>
    /// Private so code cannot construct it directly; Unity still creates it through AddComponent.
    /// </summary>
    private InAppPurchasesManager()
    {
        
    }

    void Awake()
    {
        // Any later instance takes over _instance; DontDestroyOnLoad keeps this one alive across
        // scene loads.
        _instance = this;
        DontDestroyOnLoad(this);

       // The as-cast leaves this null when the resource is absent or of another type.
       _inAppPurchasesData = Resources.Load("InAppPurchasesData") as InAppPurchasesData;

        //setup events billing events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        

        //build license key
        //PUT LICENSE KEY PART2 IN THE InAppPurchasesData.cs
        string licenseKey = licenseKeyPart1 + InAppPurchasesData.licenseKeyPart2;   //*****IMPORTANT********//
        // The plugin is initialised with the key built from the static part here and the part held
        // by InAppPurchasesData.
        GoogleIAB.init(licenseKey);
        GoogleIAB.enableLogging(true);
        GoogleIAB.setAutoVerifySignatures(true);
    }

    /// <summary>
    /// The plugin events are static, so each handler added in Awake is removed here to stop them
    /// calling into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
    }

    void Start()
    {
        // Runs after Awake has loaded the data asset; the answer arrives through the inventory
        // succeeded or failed handler.
        FetchItemsInfo(_inAppPurchasesData.GetAllItemsId());
    }

    private void FetchItemsInfo(string[] storeItems)
    {
        // An empty id list sends no query, so neither inventory handler runs.
        if (storeItems.Length > 0)
            GoogleIAB.queryInventory(storeItems);
    }

    public StoreItem GetItemInfo(string itemId)
    {
        StoreItem item;

        // Null until an inventory query has delivered this id.
        if (_fetchedItems.TryGetValue(itemId, out item))
            return item;

        return null;
    }

    public void PurchaseItem(string itemId)
    {        
        Debug.Log("InAppPurchasesManager:PurchaseItem:" + itemId);

        // The outcome arrives later through the plugin's purchase events.
        _purchasingItemId = itemId;
        GoogleIAB.purchaseProduct(itemId);
    }

    public void RetrieveCompletedTransactions()
    {
        Debug.Log("InAppPurchasesManager:RetrieveCompletedTransactions");
        //for android previous retrive all transactions
        if (Purchases.Count > 0)
        {
            // One receipt is reused for all ids, so subscribers must read ItemId during the call.
            // No order id is set, and nothing is fetched from the store.
            PurchaseReceipt receipt = new PurchaseReceipt();

            foreach (string current in Purchases)
            {
                receipt.ItemId = current;
                if (OnPurchaseSucceeded != null)
                    OnPurchaseSucceeded(receipt);
            }
        }

        // Raised even when there was nothing to replay.
        RetrieveCompletedTransactionsFinished();
    }

    private void RetrieveCompletedTransactionsFinished()
    {
        Debug.Log("OnRetrieveCompletedTransactionsFinished");
        if (OnRetrieveCompletedTransactionsFinished != null)
        {
            OnRetrieveCompletedTransactionsFinished();
        }
    }

    private void RetrieveCompletedTransactionsFailed(string error)
    {
        Debug.Log("RetrieveCompletedTransactionsFailed");
        if (OnRetrieveCompletedTransactionsFailed != null)
        {
            OnRetrieveCompletedTransactionsFailed(error);
        }
    }

    void billingSupportedEvent()
    {
        Debug.Log("Billing is Supported");
    }

    void billingNotSupportedEvent(string error)
    {
        Debug.Log("-----------------------------" + " ::: " + error);
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("InAppPurchasesManager:queryInventorySucceededEvent");
        
        // Owned ids are replaced wholesale while SKU details are merged into the cache;
        // subscribers get the live cache dictionary, not a copy.
        Purchases.Clear();

        
        //find the purchases and store it
        foreach (GooglePurchase current in purchases)
        {
            Debug.Log("InAppPurchasesManager:queryInventorySucceededEvent: current purchases item: " + current.productId);
            if (_inAppPurchasesData.ContainsId(current.productId))
            {
                Debug.Log("InAppPurchasesManagerqueryInventorySucceededEvent: adding this item in the purchases list: " + current.productId);
                Purchases.Add(current.productId);
            }
        }

        //store sku items

        foreach (GoogleSkuInfo sku in skus)
        {
            StoreItem storeItem = new StoreItem();
            storeItem.ItemId = sku.productId;
            storeItem.Title = sku.title;
            storeItem.Description = sku.description;
            // The plugin's price string is parsed for the numeric price and also kept as the
            // display text.
            storeItem.Price = Utilities.FloatParse(sku.price);
            storeItem.FormattedPrice = sku.price;
            
            _fetchedItems[storeItem.ItemId] = storeItem;
        }

        if (OnGetItemsSucceeded != null)
            OnGetItemsSucceeded(_fetchedItems);
    }

    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("InAppPurchasesManager:queryInventoryFailedEvent :: " + error);
        if (OnGetItemsFailed != null)
        {
            OnGetItemsFailed();
        }
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {

    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("InAppPurchasesManager:purchaseSucceededEvent:" + purchase.ToString());
        PurchaseReceipt receipt = new PurchaseReceipt();
        receipt.ItemId = purchase.productId;
        receipt.AndroidOrderId = purchase.orderId;

        // Subscribers hear of the success before the id is recorded or consumed.
        if (OnPurchaseSucceeded != null)
            OnPurchaseSucceeded(receipt);

        //if it is non consumable item add it into the purchases list
        if (_inAppPurchasesData.ContainsId(purchase.productId))
        {
            Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: not consuming: " + purchase.productId);
            Purchases.Add(purchase.productId);
        }
        else
        {
            Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: consuming this item: " + purchase.productId);
            //the consumable item that needs to be consumed
                        
            GoogleIAB.consumeProduct(purchase.productId);
        }
        
    }

    void purchaseFailedEvent(string error)
    {
        Debug.Log("InAppPurchasesManager:purchaseFailedEvent:" + error);
        // The plugin's event carries only the error text; subscribers get the id being bought.
        if (OnPurchaseFailed != null)
            OnPurchaseFailed(_purchasingItemId);
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("Consume success :: " + purchase.productId);
    }

    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("Consume failed :: " + error);
        
    }
}

/// <summary>
/// Purchase details for OnPurchaseSucceeded. This file always sets ItemId, sets AndroidOrderId only
/// for live purchases and never sets the encoded receipt.
/// </summary>
public class PurchaseReceipt
{
    public string ItemId;
    public string base64EncodedTransactionReceipt;
    public string AndroidOrderId;
    public override string ToString()
    {
        // Shows the item id and the encoded receipt, but not the order id.
        return string.Format("Item Id: {0}\nReceipt: {1}", ItemId, base64EncodedTransactionReceipt);
    }
}
