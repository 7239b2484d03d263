/*
 * Marks a UI object that tutorials can address by Key. It registers itself with TutorialManager
 * and snapshots its button message routing and label text when it wakes. Tutorial steps can then
 * disable the button, relabel it, hijack its clicks or hide it, and Restore and MassRestore return
 * it to the snapshot. TakeOverButton redirects clicks by message to ButtonClickOverride on this
 * object, which runs the tutorial callback and can replay the original message.
 */
using UnityEngine;

public class TutorialItem : MonoBehaviour
{
    static string OVERIDE_NAME = "ButtonClickOverride";

    public delegate void OnButtonOverride();
	public string Key;
	public bool DeactivateOnCreation;
	public bool TutorialOnlyItem;

	UILabel _label;
	string _originalLabelKey;
	SellariaLocalize _localise;
	string _localiseKey;
	bool _labelDirty;

	UIButton _buttonComponent;
	BoxCollider _collider;
	UIButtonMessage _buttonMessage;
    GameObject _buttonMessage_target;
    string _buttonMessage_functionName;
	bool _buttonMessage_ExecuteOriginalButton;
	bool _buttonMessage_RestoreAfterPress;
	OnButtonOverride _buttonMessage_Callback;

	void Awake()
	{
		// The collider is looked up only for a button without a UIButton, so at most one of
		// _buttonComponent or _collider is used for enabling.
		_buttonMessage = GetComponentInChildren<UIButtonMessage>();
		if (_buttonMessage != null)
		{
			_buttonComponent = GetComponentInChildren<UIButton>();
			if (_buttonComponent == null)
			{
				_collider = GetComponentInChildren<BoxCollider>();
			}
		}
		_label = GetComponentInChildren<UILabel>();
		if (_label != null)
		{
			_localise = _label.gameObject.GetComponent<SellariaLocalize>();
		}
        // Taking the snapshot in Awake, before any tutorial can change the item, lets Restore
        // return to the scene's own setup.
        SaveData();
    }

	void Start()
	{
		// Registration happens only if a manager exists at Start. Hiding comes after registering,
		// so the item is known to the manager even while inactive.
		ChangeKey(Key);
		if (DeactivateOnCreation)
		{
			DeactivateOnCreation = false;
			gameObject.SetActive(false);
		}
	}
	
	public void ChangeKey(string newKey)
	{
		Key = newKey;
		if (TutorialManager.Instance)
		{
			TutorialManager.Instance.RegisterItem(Key, this);
		}
	}
	
	public void SaveData()
	{
		if (_buttonMessage != null)
		{
			_buttonMessage_target = _buttonMessage.target;
			_buttonMessage_functionName = _buttonMessage.functionName;
		}
		if (_label != null)
		{
			_originalLabelKey = _label.text;
			if (_localise != null)
			{
				_localiseKey = _localise.Key;
			}
		}
	}

	public void MassRestore()
	{
		if (!TutorialOnlyItem)
		{
			Restore ();
		}
	}
	
	public void Restore()
	{
		// The label is reset only if SetLabelText changed it, while the button part always
		// re-enables the button, whatever its earlier state.
		if (_labelDirty)
		{
			_labelDirty = false;
			_label.text = _originalLabelKey;
			if (_localise != null)
			{
				_localise.Key = _localiseKey;
			}
		}
		if (_buttonMessage != null)
		{
			_buttonMessage.target = _buttonMessage_target;
			_buttonMessage.functionName = _buttonMessage_functionName;
			_buttonMessage_RestoreAfterPress = false;
			_buttonMessage_ExecuteOriginalButton = false;
			if (_buttonComponent != null)
			{
				_buttonComponent.isEnabled = true;
			}
			else if (_collider != null)
			{
				_collider.enabled = true;
			}
		}
	}

	public void SetLabelText(string text)
	{
		if (_label == null)
		{
			Debug.LogWarning("TutorialItem with key (" + Key + ") Is not a label");
			return ;
		}
		_labelDirty = true;
		_label.text = text;
		if (_localise != null)
		{
			_localise.Key = text;
		}
	}

	public void Active(bool active)
	{
		gameObject.SetActive(active);
	}

	public void EnableButton(bool enable)
	{
		if (_buttonMessage == null || (_buttonComponent == null && _collider == null))
		{
			Debug.LogWarning("TutorialItem with key (" + Key + ") Is not a button");
			return ;
		}
		if (_buttonComponent != null)
		{
			_buttonComponent.isEnabled = enable;
		}
		else
		{
			_collider.enabled = enable;
		}
	}
	
	public void TakeOverButton(OnButtonOverride callback, bool RestoreAfterPress, bool callOriginalButtonCode)
	{
		if (_buttonMessage == null)
		{
			Debug.LogWarning("TutorialItem with key (" + Key + ") Is not a button");
			return ;
		}
		_buttonMessage_ExecuteOriginalButton = callOriginalButtonCode;
		_buttonMessage_RestoreAfterPress = RestoreAfterPress;

		_buttonMessage_Callback = callback;
		_buttonMessage.target = gameObject;
		_buttonMessage.functionName = OVERIDE_NAME;
		
	}
	
	public void ButtonClickOverride()
	{
		// Read first because the callback may call Restore, which clears the flag. The callback is
		// cleared before it runs, so a new takeover made inside it is kept and this one fires only
		// once.
		bool callOriginalButton = _buttonMessage_ExecuteOriginalButton;
		if (_buttonMessage_RestoreAfterPress)
		{
			_buttonMessage.target = _buttonMessage_target;
			_buttonMessage.functionName = _buttonMessage_functionName;
			_buttonMessage_RestoreAfterPress = false;
		}
		if (_buttonMessage_Callback != null)
		{
			OnButtonOverride tmpCB = _buttonMessage_Callback;
			_buttonMessage_Callback = null;
			tmpCB();
		}
		if (callOriginalButton)
		{
			SendOriginalButton();
		}
	}

    /// <summary>
    /// Replays the dispatch with the saved target and function. A null target falls back to the
    /// button's own object, and includeChildren sends to every object under the target. Nothing is
    /// sent if no function name was saved.
    /// </summary>
    private void SendOriginalButton()
    {
        if (string.IsNullOrEmpty(_buttonMessage_functionName))
            return;

        GameObject go = _buttonMessage_target;
        if (go == null)
            go = _buttonMessage.gameObject;

        if (_buttonMessage.includeChildren)
        {
            Transform[] transforms = go.GetComponentsInChildren<Transform>();
            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                t.gameObject.SendMessage(_buttonMessage_functionName, _buttonMessage.gameObject,
                    SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            go.SendMessage(_buttonMessage_functionName, _buttonMessage.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
	/// <summary>
	/// The collider's local-space top: for example, center 0 and height 40 give 20. Items that use
	/// a UIButton have no collider here and return 0.
	/// </summary>
	public float GetCollisionTop()
	{
		if (_collider != null)
		{
			return (_collider.center.y + _collider.size.y * 0.5f);
		}
		return 0f;
	}
}
