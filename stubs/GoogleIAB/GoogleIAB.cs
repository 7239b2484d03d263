// Stand-in for the Google Play in-app billing plugin (Prime31-style GoogleIAB): the static calls
// into the billing service. The service answers unpaid: no purchase can be paid for, so a purchase
// ends in purchaseFailedEvent. Every answer comes through GoogleIABManager's events on a later
// frame, as the plugin's answers from the Java side do.
using System;

public static class GoogleIAB
{
	/// <summary>
	/// Starts the billing service. The first call creates the "GoogleIABManager" object that raises
	/// the plugin's events; billingSupportedEvent follows on a later frame.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.Find(true).Init(publicKey);
	}

	public static void enableLogging(bool shouldEnable)
	{
		GoogleIABManager.LoggingEnabled = shouldEnable;
		Console.Error.WriteLine("[GoogleIAB] enableLogging " + shouldEnable);
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		GoogleIABManager.AutoVerifySignatures = shouldVerify;
		Console.Error.WriteLine("[GoogleIAB] setAutoVerifySignatures " + shouldVerify);
	}

	/// <summary>
	/// Answers queryInventorySucceededEvent with the owned purchases among the skus and a
	/// GoogleSkuInfo for each sku (no price: the stand-in has no catalogue).
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.Find(true).QueryInventory(skus);
	}

	/// <summary>
	/// Answers purchaseFailedEvent: nothing can be paid for.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.Find(true).PurchaseProduct(sku);
	}

	/// <summary>
	/// Answers consumePurchaseSucceededEvent with the purchase when the sku is owned (it is then no
	/// longer owned), else consumePurchaseFailedEvent.
	/// </summary>
	public static void consumeProduct(string sku)
	{
		GoogleIABManager.Find(true).ConsumeProduct(sku);
	}

	/// <summary>
	/// For tests only, never called by the game or a host: makes the sku owned, with a generated
	/// order id, and answers purchaseSucceededEvent on a later frame, as a paid purchase would.
	/// </summary>
	public static void CompletePurchaseForTest(string sku)
	{
		GoogleIABManager.Find(true).CompletePurchase(sku);
	}
}
