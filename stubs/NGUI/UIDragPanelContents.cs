// Stand-in for NGUI's UIDragPanelContents (2.x): put on a row inside a UIDraggablePanel so that
// dragging the row drags the panel. There is no dragging here; the link is kept.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
