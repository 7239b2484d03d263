using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the screens of the single scene by name. Every Menu under this object is initialised
/// once at start; a change closes and hides the current menu, then shows and opens the next one,
/// and keeps the history that the back key walks through.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public static MenuManager Instance;

	/// <summary>
	/// Tutorials started with the menus; each waits for its own cue (a button, a flag, a death).
	/// </summary>
	public List<string> StartTutorials = new List<string>();

	private List<Menu> _menus = new List<Menu>();
	private List<string> _history = new List<string>();
	private Menu _currentMenu;
	private bool _currentMenuHidden;

	private bool _isMoviePlaying;
	private Action _onMovieFinished;

	public string CurrentMenuName
	{
		get
		{
			return _currentMenu != null ? _currentMenu.Name : string.Empty;
		}
	}

	public bool IsMoviePlaying
	{
		get
		{
			return _isMoviePlaying;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Runs after every Awake of the scene, so the menus can read the loaded profile in Init.
	/// </summary>
	void Start()
	{
		_menus.AddRange(GetComponentsInChildren<Menu>(true));

		Menu firstMenu = null;
		foreach (Menu menu in _menus)
		{
			menu.Init(this);

			if (menu.FirstMenuShown)
			{
				firstMenu = menu;
			}
		}

		foreach (Menu menu in _menus)
		{
			if (!menu.MenuAlwaysShown)
			{
				menu.MenuGameObject.SetActive(false);
			}
		}

		if (firstMenu != null)
		{
			ShowMenu(firstMenu, null);
		}

		foreach (string tutorial in StartTutorials)
		{
			TutorialManager.Instance.StartTutorial(tutorial, null);
		}
	}

	/// <summary>
	/// The menu left behind is added to the history unless noHistory is set; asking for the menu
	/// already shown does nothing unless reopen is set, which closes and opens it again.
	/// </summary>
	public void ChangeMenu(string menuName, string subMenuName = null, bool reopen = false, bool noHistory = false)
	{
		Menu nextMenu = _menus.Find((Menu a) => { return a.Name == menuName; });
		if (nextMenu == null)
		{
			Debug.LogError("MenuManager - no menu named " + menuName);
			return;
		}

		if (nextMenu == _currentMenu && !reopen)
		{
			return;
		}

		if (_currentMenu != null)
		{
			if (!noHistory)
			{
				_history.Add(_currentMenu.Name);
			}

			_currentMenu.Close();
			if (!_currentMenu.MenuAlwaysShown)
			{
				_currentMenu.MenuGameObject.SetActive(false);
			}
		}

		ShowMenu(nextMenu, subMenuName);
	}

	/// <summary>
	/// The menu is opened before it is shown, so what it sets up in Open is in place when its
	/// objects wake; a menu that needs to run while opening shows itself, as GameHUD does.
	/// </summary>
	private void ShowMenu(Menu menu, string subMenuName)
	{
		_currentMenu = menu;
		_currentMenuHidden = false;
		menu.Open(subMenuName);
		menu.MenuGameObject.SetActive(true);
	}

	/// <summary>
	/// Back does nothing while a popup waits for its answer or a cutscene or full-screen picture is
	/// up; it closes the store when it covers the current menu, otherwise returns to the last menu
	/// of the history; with an empty history it does nothing.
	/// </summary>
	public void OnBack()
	{
		if (PopupManager.Instance.transform.childCount > 0 || FindObjectOfType<TutorialCutscene>() != null || FindObjectOfType<StaticImageMenu>() != null)
		{
			return;
		}

		if (_currentMenuHidden)
		{
			StoreManager.Instance.Close();
			return;
		}

		if (_history.Count == 0)
		{
			return;
		}

		string previousMenu = _history[_history.Count - 1];
		_history.RemoveAt(_history.Count - 1);
		ChangeMenu(previousMenu, null, false, true);
	}

	public void ClearHistory()
	{
		_history.Clear();
	}

	public void SetHistory(string[] history)
	{
		_history.Clear();
		_history.AddRange(history);
	}

	/// <summary>
	/// Hides the current menu while another panel, such as the store, is shown over it.
	/// </summary>
	public void HideCurrentMenu(bool hide)
	{
		_currentMenuHidden = hide;
		if (_currentMenu != null && !_currentMenu.MenuAlwaysShown)
		{
			_currentMenu.MenuGameObject.SetActive(!hide);
		}
	}

	public void PlayMovie(string path, Action onFinished)
	{
		_isMoviePlaying = true;
		_onMovieFinished = onFinished;

		// The movie ships in the package's assets, which the player reads through a jar: path.
		SellariaMoviePlayer.Instance.OnMovieDidFinished += OnMovieFinished;
		SellariaMoviePlayer.Instance.PlayMovie("jar:" + path, 1f);
	}

	private void OnMovieFinished()
	{
		SellariaMoviePlayer.Instance.OnMovieDidFinished -= OnMovieFinished;
		_isMoviePlaying = false;

		if (_onMovieFinished != null)
		{
			_onMovieFinished();
		}
	}
}
