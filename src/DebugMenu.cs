using UnityEngine;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour
{
    public List<GameObject> ObjectsToDebug;
	public GameObject FirstListItem;
	private UITable _UITable;
	
	private const string _kTitleLabel = "Label - Title";
	private const string _kSliderName = "Tween/Slider";
	private const string _kDescLabel = "Label - Description";
	private const string _kValueLabel = "Label - Value";
	private const string _kAnchorMain = "Anchor Main";
	private const string _kAnchorMini = "Anchor Mini";
	
	private const int _kVerticalOffsetCat = -38;
	private const int _kVerticalOffsetSlider = -60;

    /// <summary>
    /// Restores normal time scale, paused by OnOpen.
    /// </summary>
    public void OnClose()
    {
        UnityEngine.Time.timeScale = 1.0f;
        // Children are found by name; renaming "Anchor Main" or "Anchor Mini" makes Find return
        // null and this throws.
        this.gameObject.transform.Find(_kAnchorMain).gameObject.SetActive(false);
        this.gameObject.transform.Find(_kAnchorMini).gameObject.SetActive(true);
    }

    public void OnReset()
    {
       // GetComponentsInChildren skips inactive objects, so fields under hidden children are not
       // reset.
       var sliders = this.gameObject.GetComponentsInChildren<DebugMenuFieldUpdate>();
       foreach (var slider in sliders)
       {
           slider.Reset();
       }
    }

    public void OnOpen()
    {
        // A time scale of 0 freezes gameplay while the menu is open; OnClose sets it to 1, not any
        // earlier value.
        UnityEngine.Time.timeScale = 0.0f;
        this.gameObject.transform.Find(_kAnchorMain).gameObject.SetActive(true);
        this.gameObject.transform.Find(_kAnchorMini).gameObject.SetActive(false);
		if(_UITable != null)
		{
			_UITable.Reposition();
			_UITable.repositionNow = true;
           
            UIDraggablePanel dragable = GetComponentInChildren<UIDraggablePanel>();
            if (dragable != null)
            {
                var dragableTransform = dragable.gameObject.transform;
                // Only z changes, to 200; x and y stay.
                dragableTransform.localPosition = new Vector3(dragableTransform.localPosition.x, dragableTransform.localPosition.y, 200);
            }
		}
    }
	
	public void OnTweenEnd()
	{
		_UITable.repositionNow = true;
	}
}
