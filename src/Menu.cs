/*
 * Base class for the screens the menu manager drives. Init stores the manager, Open and Close are
 * empty hooks for subclasses, and an Escape release calls OnBack, which hands off to the manager.
 */
using System.Collections.Generic;

using UnityEngine;

public class Menu : MonoBehaviour 
{
	public string Name;
	
	public bool MenuAlwaysShown;
	public bool FirstMenuShown;
	public bool LoadingMenu;
	
	protected MenuManager _menuManager;
	
	private GameObject _menuGameObject;
	public GameObject MenuGameObject
	{
		get
		{
			if(_menuGameObject == null)
			{
				_menuGameObject = gameObject;
			}
			
			return _menuGameObject;
		}
	}

	protected enum ButtonState { Enabled, Disabled, Count };
	public List<UIButton> DisableButtons = new List<UIButton>();
    /// <summary>
    /// Indexed by ButtonState: 0 is the Enabled colour and 1 the Disabled colour; OptionsMenu tints
    /// its labels with these.
    /// </summary>
    protected Color[] _buttonStateColour = new Color[(int)ButtonState.Count] { new Color(1.0f, 0.99f, 0.0f, 1.0f), new Color(0.0f, 0.26f, 0.57f, 1.0f) };

	// Force all disable buttons to be disabled
	public virtual void OnEnable()
	{ 
		// Runs on each enable, so the listed buttons start disabled every time the menu is shown.
		for (int i = 0; i < DisableButtons.Count; ++i)
		{
			DisableButtons[i].isEnabled = false;
		}
	}

	void LateUpdate()
	{
        // Reacts on key release rather than key press.
        if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBack();	
		}
	}
	
	public virtual void Init(MenuManager menuManager)
	{
		_menuManager = menuManager;
	}
	
	public virtual void Open(string subMenuName)
	{
	}
	
	public virtual void Close()
	{
	}
	
	protected virtual void OnBack()
	{
		_menuManager.OnBack();
	}
}
