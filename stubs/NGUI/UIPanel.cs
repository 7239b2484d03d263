// Stand-in for NGUI's UIPanel: the root that collects and draws the widgets under it. Nothing is
// drawn; the panel keeps the alpha it applies to all of them.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] protected float _alpha = 1f;

	/// <summary>
	/// From 0 (hidden) to 1 (opaque); values outside are clamped.
	/// </summary>
	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}
}
