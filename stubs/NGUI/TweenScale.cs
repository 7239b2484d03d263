// Stand-in for NGUI's TweenScale: tweens the local scale of its GameObject.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Tweens go's scale from where it is now to scale over duration seconds, with the TweenScale
	/// that go has or a new one.
	/// </summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = go.GetComponent<TweenScale>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenScale>();
		}
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.Restart(duration);
		return comp;
	}
}
