/*
 * Creates a copy of the Template prefab under this object at Start and adjusts that copy: it
 * redirects the copy's first UIButtonMessage, sets its first UILabel to localized text, and
 * changes its TutorialItem key. Calling SetText before Start has run does nothing, because no
 * label has been found yet.
 */
using UnityEngine;

public class TemplateItem : MonoBehaviour
{

	public GameObject Template;
	public string LabelText;
	public string TutorialID;
	public GameObject ButtonMessageTarget;
	public string ButtonMessageFunction;

    UILabel _label;
	void Start()
	{
		if(Template == null)
			return;
		
		Transform trans = transform;
		
		GameObject newobj = Instantiate( Template ) as GameObject;
        Transform newTrans = newobj.transform;
        // The copy is parented first and then its local transform is reset, so it sits at this
        // object's origin with no rotation and unit scale.
        newTrans.parent = trans;
        newTrans.localPosition = Vector3.zero;
        newTrans.localRotation = Quaternion.identity;
        newTrans.localScale = Vector3.one;

		// Override button callbacks
		if(ButtonMessageTarget != null && !string.IsNullOrEmpty(ButtonMessageFunction))
		{
			UIButtonMessage buttonMessageComponent = newobj.GetComponentInChildren<UIButtonMessage>();
			if(buttonMessageComponent != null)
			{
				buttonMessageComponent.target = ButtonMessageTarget;
				buttonMessageComponent.functionName = ButtonMessageFunction;
			}
		}

		// Searh UILabel and set the label text
		_label = newobj.GetComponentInChildren<UILabel> ();
		// An empty label text disables the label instead of showing a blank.
		SetText (LabelText);

		// handle tutorial ID if needed
		if (!string.IsNullOrEmpty(TutorialID))
        {
            TutorialItem tuto = newobj.GetComponentInChildren<TutorialItem>();
            if (tuto != null)
            {
                // The data is saved under the current key before the key is changed.
                tuto.SaveData();
                tuto.ChangeKey(TutorialID);
            }
        }
	}

	// Set the label text
	public void SetText(string textDisplay)
	{
		if(_label != null)
		{
			if( string.IsNullOrEmpty (textDisplay) )
			{
				_label.enabled = false;
			}
			else
			{
				bool found = false;
				// A key with no translation is shown as written. For example, "Hello" with no
				// entry displays "Hello".
				string localizedLabel = SellariaLocalization.Instance.GetValue (textDisplay, out found);
				if(!found)
					localizedLabel = textDisplay;
				
				_label.enabled = true;
				_label.text = localizedLabel;
			}
		}
	}
}
