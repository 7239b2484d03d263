// Stand-in for NGUI's UITable (one column): stacks the active children of its GameObject from the
// top down, each as tall as the widgets under it.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>
	/// Set to stack the children again at the end of this frame.
	/// </summary>
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		Transform myTransform = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTransform.childCount; ++i)
		{
			Transform child = myTransform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		float y = 0f;
		foreach (Transform child in children)
		{
			float bottom;
			float top;
			VerticalBounds(child, out bottom, out top);
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(0f, y - top, pos.z);
			y -= top - bottom;
		}
	}

	/// <summary>
	/// The lowest and highest points of the active widgets under child, measured from child's
	/// position in the table's space (rotations are not taken into account). Both are 0 when there
	/// is no widget.
	/// </summary>
	private static void VerticalBounds(Transform child, out float bottom, out float top)
	{
		bool any = false;
		bottom = 0f;
		top = 0f;
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			// The widget's own rectangle is centred on its position.
			float low = -widget.height * 0.5f;
			float high = widget.height * 0.5f;
			Transform t = widget.transform;
			while (true)
			{
				float scale = t.localScale.y;
				low *= scale;
				high *= scale;
				if (low > high)
				{
					float swap = low;
					low = high;
					high = swap;
				}
				if (t == child)
				{
					break;
				}
				low += t.localPosition.y;
				high += t.localPosition.y;
				t = t.parent;
			}
			if (!any || low < bottom)
			{
				bottom = low;
			}
			if (!any || high > top)
			{
				top = high;
			}
			any = true;
		}
	}
}
