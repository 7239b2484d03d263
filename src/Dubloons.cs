/*
 * Keeps a label showing the player's virtual currency. It subscribes to the profile's change event
 * in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class Dubloons : MonoBehaviour {

	UILabel _label;
	
	// Use this for initialization
	void Start ()
	{
		_label = GetComponent<UILabel>();
		// The subscription happens only when a label exists, which matches the guard on the
		// unsubscribe in OnDestroy.
		if(_label != null)
		{
			PlayerProfile.Instance.OnVirtualCurrencyChanged += VirtualCurrencyUpdate;
			VirtualCurrencyUpdate(PlayerProfile.Instance.VirtualCurrency);
		}
	}
	
	void OnDestroy()
	{
		if(_label != null)
		{
			PlayerProfile.Instance.OnVirtualCurrencyChanged -= VirtualCurrencyUpdate;
		}
	}
	
	void OnEnabled()
	{
		VirtualCurrencyUpdate(PlayerProfile.Instance.VirtualCurrency);
	}
	
	public void VirtualCurrencyUpdate(int newAmount)
	{
		_label.enabled = true;
		_label.text = newAmount.ToString();
	}
}
