// Stand-in for NGUI's UITable (one column): stacks the active children of its GameObject from the
// top down, each as tall as the widgets under it, with padding around each.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>
	/// Space around each child: x on its left, y above and below it.
	/// </summary>
	public Vector2 padding = Vector2.zero;
	/// <summary>
	/// Stacks the children in the order of their names instead of their order in the hierarchy.
	/// </summary>
	public bool sorted = false;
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
		if (sorted)
		{
			List<Transform> byName = new List<Transform>();
			foreach (Transform child in children)
			{
				int at = byName.Count;
				while (at > 0 && string.CompareOrdinal(byName[at - 1].name, child.name) > 0)
				{
					--at;
				}
				byName.Insert(at, child);
			}
			children = byName;
		}

		float y = 0f;
		foreach (Transform child in children)
		{
			float bottom;
			float top;
			VerticalBounds(child, out bottom, out top);
			float childTop = y - padding.y;
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(padding.x, childTop - top, pos.z);
			y = childTop - (top - bottom) - padding.y;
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
