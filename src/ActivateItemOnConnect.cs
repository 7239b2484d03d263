/*
 * Shows the linked object only when the server reports a connection, checked each time this
 * component is enabled.
 */
using UnityEngine;

public class ActivateItemOnConnect : MonoBehaviour {

	public GameObject NeedConnection;
	
	void OnEnable() {
		if (NeedConnection != null) {
			NeedConnection.SetActive(DB.Instance.IsConnectedServer());
		}
	}
}
