/*
 * Generates a debug panel at runtime from a list of GameObjects. Each object gets a table item
 * cloned from a template, with one slider row for each public int, float or bool field on its
 * MonoBehaviours. Each row is bound to its field and component through DebugMenuFieldUpdate.
 * OnOpen and OnClose pause and resume time while switching between the full and mini views.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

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
	
	/// <summary>
	/// Rows start 38 units below the item, and each further row sits 60 lower: the first at -38,
	/// the second at -98, the third at -158.
	/// </summary>
	private const int _kVerticalOffsetCat = -38;
	private const int _kVerticalOffsetSlider = -60;

	/// <summary>
	/// Builds a table item for each debugged object from FirstListItem, with a slider row for each
	/// of its public int, float and bool fields, and hides the template.
	/// </summary>
	void Awake()
	{
		_UITable = FirstListItem.transform.parent.GetComponent<UITable>();
		foreach (GameObject debugObject in ObjectsToDebug)
		{
			GameObject item = (GameObject)Instantiate(FirstListItem);
			item.name = debugObject.name;
			item.transform.parent = _UITable.transform;
			item.transform.Find(_kTitleLabel).GetComponent<UILabel>().text = debugObject.name;
			// The slider template inside the clone is copied once per field and then destroyed, so
			// each item keeps only its generated rows.
			Transform template = item.transform.Find(_kSliderName);
			int offset = _kVerticalOffsetCat;
			foreach (MonoBehaviour behaviour in debugObject.GetComponents<MonoBehaviour>())
			{
				// GetFields with no arguments returns only public fields, so private values get no
				// row.
				foreach (FieldInfo field in behaviour.GetType().GetFields())
				{
					if (field.FieldType != typeof(int) && field.FieldType != typeof(float) && field.FieldType != typeof(bool))
						continue;
					GameObject row = (GameObject)Instantiate(template.gameObject);
					row.name = field.Name;
					row.transform.parent = template.parent;
					row.transform.localPosition = new Vector3(template.localPosition.x, offset, template.localPosition.z);
					offset += _kVerticalOffsetSlider;
					row.transform.Find(_kDescLabel).GetComponent<UILabel>().text = field.Name;
					DebugMenuFieldUpdate fieldUpdate = row.AddComponent<DebugMenuFieldUpdate>();
					fieldUpdate.ValueLabel = row.transform.Find(_kValueLabel).GetComponent<UILabel>();
					fieldUpdate.FieldToUpdate = field;
					fieldUpdate.FieldInstance = behaviour;
				}
			}
			Destroy(template.gameObject);
		}
		// FirstListItem stays in the scene as a hidden template rather than being destroyed.
		FirstListItem.SetActive(false);
	}

    public void OnClose()
    {
        UnityEngine.Time.timeScale = 1.0f;
        this.gameObject.transform.Find(_kAnchorMain).gameObject.SetActive(false);
        this.gameObject.transform.Find(_kAnchorMini).gameObject.SetActive(true);
    }

    public void OnReset()
    {
       var sliders = this.gameObject.GetComponentsInChildren<DebugMenuFieldUpdate>();
       foreach (var slider in sliders)
       {
           slider.Reset();
       }
    }

    /// <summary>
    /// Setting timeScale to zero pauses time-driven gameplay while the menu is open. OnClose sets
    /// it back to 1.
    /// </summary>
    public void OnOpen()
    {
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
                dragableTransform.localPosition = new Vector3(dragableTransform.localPosition.x, dragableTransform.localPosition.y, 200);
            }
		}
    }
	
	/// <summary>
	/// Relies on Awake having found the table. Setting the flag asks the table to reposition its
	/// items again after a tween.
	/// </summary>
	public void OnTweenEnd()
	{
		_UITable.repositionNow = true;
	}
}
