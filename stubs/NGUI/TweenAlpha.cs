// Stand-in for NGUI's TweenAlpha: tweens the alpha of the UIWidget on its GameObject, or of its
// UIPanel when it has no widget.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		float alpha = from * (1f - factor) + to * factor;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = alpha;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
		}
	}
}
