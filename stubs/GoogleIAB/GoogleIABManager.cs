// Stand-in for the Google Play in-app billing plugin (Prime31-style GoogleIAB): GoogleIABManager,
// the component that receives the billing service's answers and raises the plugin's static events
// from its Update, on the main thread and on a frame after the call that asked. It also holds what
// the stand-in service knows: the purchases owned, in memory, starting with none.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// The stand-in service never raises these two: billing is always supported, and purchases are
	// never left for the game to verify.
#pragma warning disable 0067
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067

	internal static bool LoggingEnabled;
	internal static bool AutoVerifySignatures;

	private class Answer
	{
		public int Frame;
		public string Name;
		public Action Raise;
	}

	private readonly List<Answer> _answers = new List<Answer>();
	private readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
	private bool _initialised;
	private int _orderCount;

	/// <summary>
	/// The manager of the running scene; with create, made when there is none.
	/// </summary>
	internal static GoogleIABManager Find(bool create)
	{
		GoogleIABManager manager = UnityEngine.Object.FindObjectOfType(typeof(GoogleIABManager)) as GoogleIABManager;
		if (manager == null && create)
		{
			GameObject go = new GameObject("GoogleIABManager");
			manager = go.AddComponent<GoogleIABManager>();
			DontDestroyOnLoad(go);
		}
		return manager;
	}

	void Update()
	{
		// Only answers queued before this frame are raised, and each is taken off the queue before
		// its event, so a handler that calls the plugin again is answered on a later frame.
		int frame = Time.frameCount;
		while (_answers.Count > 0 && _answers[0].Frame < frame)
		{
			Answer answer = _answers[0];
			_answers.RemoveAt(0);
			if (LoggingEnabled)
			{
				Console.Error.WriteLine("[GoogleIAB] " + answer.Name);
			}
			answer.Raise();
		}
	}

	internal void Init(string publicKey)
	{
		Console.Error.WriteLine("[GoogleIAB] init");
		_initialised = true;
		Queue("billingSupportedEvent", () =>
		{
			if (billingSupportedEvent != null)
			{
				billingSupportedEvent();
			}
		});
	}

	internal void QueryInventory(string[] skus)
	{
		Console.Error.WriteLine("[GoogleIAB] queryInventory " + (skus == null ? "" : string.Join(",", skus)));
		if (!_initialised)
		{
			QueueQueryInventoryFailed("Billing service not initialised: call init first");
			return;
		}
		if (skus == null)
		{
			QueueQueryInventoryFailed("No skus given");
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			GooglePurchase owned = FindOwned(sku);
			if (owned != null)
			{
				purchases.Add(owned);
			}
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			info.title = sku;
			info.price = string.Empty;
			info.description = string.Empty;
			skuInfos.Add(info);
		}
		Queue("queryInventorySucceededEvent", () =>
		{
			if (queryInventorySucceededEvent != null)
			{
				queryInventorySucceededEvent(purchases, skuInfos);
			}
		});
	}

	internal void PurchaseProduct(string sku)
	{
		Console.Error.WriteLine("[GoogleIAB] purchaseProduct " + sku);
		string error = _initialised
			? "Purchase failed: no billing service (unpaid): " + sku
			: "Purchase failed: billing service not initialised: " + sku;
		Queue("purchaseFailedEvent", () =>
		{
			if (purchaseFailedEvent != null)
			{
				purchaseFailedEvent(error);
			}
		});
	}

	internal void ConsumeProduct(string sku)
	{
		Console.Error.WriteLine("[GoogleIAB] consumeProduct " + sku);
		GooglePurchase owned = FindOwned(sku);
		if (owned == null)
		{
			string error = "Consume failed: " + sku + " is not owned";
			Queue("consumePurchaseFailedEvent", () =>
			{
				if (consumePurchaseFailedEvent != null)
				{
					consumePurchaseFailedEvent(error);
				}
			});
			return;
		}
		_owned.Remove(owned);
		Queue("consumePurchaseSucceededEvent", () =>
		{
			if (consumePurchaseSucceededEvent != null)
			{
				consumePurchaseSucceededEvent(owned);
			}
		});
	}

	internal void CompletePurchase(string sku)
	{
		Console.Error.WriteLine("[GoogleIAB] purchase completed by a test: " + sku);
		_orderCount++;
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.orderId = "TEST." + _orderCount.ToString("D4") + "." + sku;
		GooglePurchase previous = FindOwned(sku);
		if (previous != null)
		{
			_owned.Remove(previous);
		}
		_owned.Add(purchase);
		Queue("purchaseSucceededEvent", () =>
		{
			if (purchaseSucceededEvent != null)
			{
				purchaseSucceededEvent(purchase);
			}
		});
	}

	private GooglePurchase FindOwned(string sku)
	{
		for (int i = 0; i < _owned.Count; ++i)
		{
			if (_owned[i].productId == sku)
			{
				return _owned[i];
			}
		}
		return null;
	}

	private void QueueQueryInventoryFailed(string error)
	{
		Queue("queryInventoryFailedEvent", () =>
		{
			if (queryInventoryFailedEvent != null)
			{
				queryInventoryFailedEvent(error);
			}
		});
	}

	private void Queue(string name, Action raise)
	{
		Answer answer = new Answer();
		answer.Frame = Time.frameCount;
		answer.Name = name;
		answer.Raise = raise;
		_answers.Add(answer);
	}
}
