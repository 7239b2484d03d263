// Stand-in for NGUI's UIGrid: lays out the active children of its GameObject one under the other,
// cellHeight apart, starting at the grid's origin.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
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
		int row = 0;
		for (int i = 0; i < myTransform.childCount; ++i)
		{
			Transform child = myTransform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0f, -cellHeight * row, child.localPosition.z);
				++row;
			}
		}
	}
}
