/*
 * Lists the purchasable item ids as a ScriptableObject asset. It answers membership by a linear,
 * case-sensitive string comparison and copies the ids into a new array in list order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region class InAppPurchasesData

internal class InAppPurchasesData : ScriptableObject
{
	#region Linux Debug
	public static string licenseKeyPart2 = @"insert second part here";
	#endregion

	[Serializable]
	public class ItemData
	{
		public string ItemId = string.Empty;
	}

	public List<ItemData> Items = new List<ItemData>();

	public bool ContainsId(string itemId)
	{
		for (int i = 0; i < Items.Count; ++i)
		{
			if (Items[i].ItemId == itemId)
			{
				return true;
			}
		}
		return false;
	}

	public string[] GetAllItemsId()
	{
		// An empty list gives an empty array, not null.
		string[] idArray = new string[Items.Count];
		for (int i = 0; i < Items.Count; ++i)
		{
			idArray[i] = Items[i].ItemId;
		}
		return idArray;
	}
}
#endregion
