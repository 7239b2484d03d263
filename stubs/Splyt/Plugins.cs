// Stand-in for the Splyt analytics SDK plugins (namespace Splyt.Plugins): Session, Purchase and
// the purchase transaction that Purchase.Transaction returns.

namespace Splyt.Plugins
{
	public static class Session
	{
		public static Transaction Transaction()
		{
			return new Transaction("session", null);
		}
	}

	public static class Purchase
	{
		public static PurchaseTransaction Transaction(string transactionId)
		{
			return new PurchaseTransaction(transactionId);
		}
	}

	/// <summary>
	/// A purchase transaction; its setters return the same object so that they can be chained.
	/// </summary>
	public class PurchaseTransaction : Transaction
	{
		internal PurchaseTransaction(string transactionId) : base("purchase", transactionId)
		{
		}

		public PurchaseTransaction setProperty(string key, object value)
		{
			Properties[key] = value;
			return this;
		}

		public PurchaseTransaction setOfferId(string offerId)
		{
			return setProperty("offerId", offerId);
		}

		public PurchaseTransaction setItemName(string itemName)
		{
			return setProperty("itemName", itemName);
		}

		public PurchaseTransaction setPrice(double price, string currency)
		{
			setProperty("price", price);
			return setProperty("currency", currency);
		}

		public PurchaseTransaction setPointOfSale(string pointOfSale)
		{
			return setProperty("pointOfSale", pointOfSale);
		}
	}
}
