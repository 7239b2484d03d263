using System;
using UnityEngine;

/// <summary>
/// Shows message popups: each call makes a PopUp from the prefab under this object, fills in its
/// texts and buttons, and removes it when one of its buttons is pressed.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public static PopupManager Instance;

	public GameObject PopupPrefab;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The OK button is always made; cancel and alternate only with a label, as PopUp decides.
	/// </summary>
	public void ShowPopup(string title, string message, string okButton, Action okCallback = null, string cancelButton = null, Action cancelCallback = null, string alternateButton = null, Action alternateCallback = null)
	{
		GameObject go = Instantiate(PopupPrefab) as GameObject;
		Transform t = go.transform;
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;

		PopUp popup = go.GetComponent<PopUp>();
		popup.TitleLbl.text = title;
		popup.BodyLbl.text = message;
		popup.OnOkPressed = okCallback;
		popup.OnCancelPressed = cancelCallback;
		popup.OnAlternatePressed = alternateCallback;
		popup.OnClosePopup = () => { Destroy(go); };
		popup.CreatePopupButtons(okButton, cancelButton, alternateButton);
	}
}
