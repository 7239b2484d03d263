// Stand-in for the Upsight (formerly PlayHaven) Android SDK: Upsight, UpsightManager,
// UpsightPurchase, UpsightReward and UpsightAndroidPurchaseResolution. There is no ad network: each
// call prints what it was asked to the error stream and no content is ever shown.
using System;
using System.Collections.Generic;
using System.Text;

public enum UpsightAndroidPurchaseResolution
{
	Purchased = 0,
	Canceled = 1,
	Error = 2
}

/// <summary>
/// A purchase that the ad network asks the game to make.
/// </summary>
public class UpsightPurchase
{
	public string productIdentifier;
}

/// <summary>
/// A reward that the ad network grants.
/// </summary>
public class UpsightReward
{
	public string name;
}

public static class Upsight
{
	public static void init(string appToken, string appSecret, string gcmProjectNumber)
	{
		Console.Error.WriteLine("[Upsight] init token=" + appToken + " gcm=" + gcmProjectNumber);
	}

	public static void requestAppOpen()
	{
		Console.Error.WriteLine("[Upsight] requestAppOpen");
	}

	public static void registerForPushNotifications()
	{
		Console.Error.WriteLine("[Upsight] registerForPushNotifications");
	}

	/// <summary>
	/// No network answers the request, so no content is shown.
	/// </summary>
	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
		StringBuilder line = new StringBuilder("[Upsight] sendContentRequest ");
		line.Append(placementID);
		if (dimensions != null)
		{
			foreach (KeyValuePair<string, object> pair in dimensions)
			{
				line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
			}
		}
		Console.Error.WriteLine(line.ToString());
	}

	public static void trackInAppPurchase(string sku, int quantity, UpsightAndroidPurchaseResolution resolutionType, double price, string orderId, string store)
	{
		Console.Error.WriteLine("[Upsight] trackInAppPurchase sku=" + sku + " quantity=" + quantity + " resolution=" + resolutionType
			+ " price=" + price + " orderId=" + orderId + " store=" + store);
	}
}

/// <summary>
/// The events through which the ad network pushes purchases and rewards to the game.
/// </summary>
public static class UpsightManager
{
	public static event Action<UpsightPurchase> makePurchaseEvent;
	public static event Action<UpsightReward> unlockedRewardEvent;

	/// <summary>
	/// Raises unlockedRewardEvent as the network would when it grants the named reward. Only the
	/// network raises it, and there is none: this is for a test to play the network's part.
	/// </summary>
	public static void DeliverReward(string name)
	{
		Console.Error.WriteLine("[Upsight] reward " + name);
		UpsightReward reward = new UpsightReward();
		reward.name = name;
		if (unlockedRewardEvent != null)
		{
			unlockedRewardEvent(reward);
		}
	}

	/// <summary>
	/// Raises makePurchaseEvent as the network would when the player picks an offered product.
	/// For a test to play the network's part.
	/// </summary>
	public static void DeliverPurchase(string productIdentifier)
	{
		Console.Error.WriteLine("[Upsight] purchase request " + productIdentifier);
		UpsightPurchase purchase = new UpsightPurchase();
		purchase.productIdentifier = productIdentifier;
		if (makePurchaseEvent != null)
		{
			makePurchaseEvent(purchase);
		}
	}
}
