// Stand-in for NGUI's UIButton. As in NGUI, a button takes taps through the collider on its
// GameObject, and isEnabled switches that collider on and off.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// Used only when the GameObject has no collider, so that isEnabled still reads back what was
	// set.
	[SerializeField] protected bool _enabledWithoutCollider = true;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				return col.enabled;
			}
			return _enabledWithoutCollider;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				_enabledWithoutCollider = value;
			}
		}
	}
}
