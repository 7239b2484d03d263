// Stand-in for NGUI's UIDraggablePanel (2.x): a clipped panel whose contents the player drags to
// scroll. Scrolling moves the panel's GameObject; ResetPosition scrolls back to the start.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	private Vector3 _startPosition;

	void Awake()
	{
		_startPosition = transform.localPosition;
	}

	/// <summary>
	/// Puts the panel back where it was when it woke up (the contents scrolled to their start) and
	/// stops a spring that was moving it.
	/// </summary>
	public void ResetPosition()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		transform.localPosition = _startPosition;
	}
}
