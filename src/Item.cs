/*
 * Base inventory item that writes its runtime type name and store name to JSON; Deserialise reads
 * back only the name, parsing its string form into the enum.
 */
using System.Collections.Generic;
using SellariaMiniJSON;

public class Item
{
	public const string kItemTypeKey = "ItemType";
	protected const string kItemNameKey = "ItemName";
	public StoreData.StoreItemEnum ItemName;
	
	public virtual string Serialise()
	{
		Dictionary<string, object> loadData = new Dictionary<string, object>();
		
		loadData.Add(kItemTypeKey, GetType().ToString());
		loadData.Add(kItemNameKey, ItemName);
		return Json.Serialize(loadData);
	}
	
	/// <summary>
	/// A missing name key leaves ItemName unchanged.
	/// </summary>
	public virtual void Deserialise(Dictionary<string, object> loadData)
	{
		// Initialise the item
		if (loadData.ContainsKey(kItemNameKey)) { ItemName = ((string)loadData[kItemNameKey]).ToEnum<StoreData.StoreItemEnum>(); }
	}
}
