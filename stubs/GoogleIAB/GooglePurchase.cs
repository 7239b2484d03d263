// Stand-in for the Google Play in-app billing plugin (Prime31-style GoogleIAB): GooglePurchase and
// GoogleSkuInfo, the purchase and product records that the billing events carry.

public class GooglePurchase
{
	public string productId { get; set; }
	public string orderId { get; set; }

	public override string ToString()
	{
		return "GooglePurchase productId=" + productId + " orderId=" + orderId;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }
}
