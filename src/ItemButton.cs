/*
 * Inspector data for a store button: the item type and store item as enum-name strings, plus a
 * coin price.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour 
{
	#region Members

	public enum ItemTypeEnum
	{
		NonConsumable,
		Consumable
	}

	[StringEnumAttribute (typeof(ItemTypeEnum))]
	public string ItemType;
	[StringEnumAttribute (typeof(StoreData.StoreItemEnum))]
	public string ItemName;
	public int PriceInCoins = 10;

	#endregion
}
