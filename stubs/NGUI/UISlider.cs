// Stand-in for NGUI's UISlider (2.x): a value from 0 to 1, optionally in steps. When the value
// changes it sends functionName ("OnSliderChange") to eventReceiver with the new value, as NGUI
// 2.x does. Nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// Who is told of a change; nobody when null.
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	/// <summary>
	/// With more than one step the value snaps to one of numberOfSteps evenly spaced values,
	/// 0 and 1 included; 0 or 1 means no snapping.
	/// </summary>
	public int numberOfSteps = 0;

	[SerializeField] protected float _rawValue = 1f;

	public float value
	{
		get { return Snap(_rawValue); }
		set
		{
			float before = this.value;
			_rawValue = Mathf.Clamp01(value);
			float after = this.value;
			if (after != before)
			{
				Notify(after);
			}
		}
	}

	private float Snap(float raw)
	{
		if (numberOfSteps > 1)
		{
			float last = numberOfSteps - 1;
			return Mathf.Round(raw * last) / last;
		}
		return raw;
	}

	private void Notify(float newValue)
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, newValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}
