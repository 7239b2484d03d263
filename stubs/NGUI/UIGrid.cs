// Stand-in for NGUI's UIGrid: lays out the active children of its GameObject in cells of
// cellWidth x cellHeight, left to right and top to bottom (or top to bottom, then left to right),
// starting at the grid's origin.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>
	/// Cells on a line before the next line starts; 0 means one line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>
	/// Lays the children out in the order of their names instead of their order in the hierarchy.
	/// </summary>
	public bool sorted = false;
	/// <summary>
	/// Set to lay the children out again on the next Update.
	/// </summary>
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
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
			// A stable sort, so children with the same name keep their hierarchy order.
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

		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			float z = child.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
			{
				child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			}
			else
			{
				child.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
			}
			++x;
			if (maxPerLine > 0 && x >= maxPerLine)
			{
				x = 0;
				++y;
			}
		}
	}
}
