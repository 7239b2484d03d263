/*
 * Item with a quantity, written under its own key beside the base item's JSON fields.
 */
using System.Collections.Generic;
using SellariaMiniJSON;

public class ConsumableItem : Item
{
	#region Members

	private int _quantity = 1;
	private const string kItemQuantityKey = "ItemQuantity";

	#endregion

	#region Properties

	public int Quantity { get { return _quantity; } set { _quantity = value; } }

	#endregion

	public override string Serialise()
	{
		// Get the item super serialised
		Dictionary<string, object> loadData = Json.Deserialize(base.Serialise()) as Dictionary<string,object>;

		// The base output is re-parsed so the quantity joins the same JSON object.
		loadData.Add(kItemQuantityKey, _quantity);
		return Json.Serialize(loadData);
	}

	public override void Deserialise(Dictionary<string, object> loadData)
	{
		base.Deserialise(loadData);

		// Initialise special consumable values
		if (loadData.ContainsKey(kItemQuantityKey))
		{
			// The value must unbox as long before it is narrowed; without the key, quantity keeps
			// its current value.
			_quantity = (int)(long)loadData[kItemQuantityKey];
		}
	}
}
