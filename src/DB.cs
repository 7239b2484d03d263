using UnityEngine;

/// <summary>
/// Holds the store catalogue for the whole game and tells whether the billing server answered.
/// </summary>
public class DB : MonoBehaviour
{
	public static DB Instance;

	public StoreData StoreData;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Connected once the billing service has sent the details of at least one item the store
	/// sells for real money.
	/// </summary>
	public bool IsConnectedServer()
	{
		foreach (string serverKey in StoreData.GetServerKeyList())
		{
			if (InAppPurchasesManager.Instance.GetItemInfo(serverKey) != null)
			{
				return true;
			}
		}
		return false;
	}
}
