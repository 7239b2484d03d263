// Stand-in for NGUI's UIButtonMessage: on a click (NGUI's "OnClick" message to the tapped
// object) it sends functionName to target, with the button's GameObject as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Who gets the message; when null, the button's own GameObject.
	/// </summary>
	public GameObject target;
	public string functionName;
	/// <summary>
	/// Sends the message to every active object under the target too.
	/// </summary>
	public bool includeChildren = false;

	void OnClick()
	{
		// Messages reach disabled components too, so a disabled button message checks itself.
		if (enabled)
		{
			Send();
		}
	}

	private void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			Transform[] transforms = go.GetComponentsInChildren<Transform>();
			for (int i = 0; i < transforms.Length; ++i)
			{
				transforms[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
