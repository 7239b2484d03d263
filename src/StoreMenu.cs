/*
 * Connects the store to the menu system: opening hides the game logo and opens StoreManager,
 * closing reverses both, and back returns to MainMenu.
 */
using UnityEngine;

public class StoreMenu : Menu {
	
	public static StoreMenu Instance = null;

	public static bool sForceUnselect = false;

	public GameObject GameLogo;

	void Awake()
	{
		Instance = this;
	}
	
	public override void Init(MenuManager menuManager)
	{
		base.Init(menuManager);
	}
	
	public override void Open(string subMenuName)
	{
		GameLogo.SetActive(false);
		StoreManager.Instance.Open();
	}
	
	public override void Close()
	{
		GameLogo.SetActive(true);
		StoreManager.Instance.Close();
	}

	public void OnClickBack()
	{
		_menuManager.ChangeMenu("MainMenu", null, true, true);
	}
}
