/*
 * Runs the title screen. Init restores the device's sleep setting and caps the frame rate, and
 * Open starts the theme music and advances the power-up tutorial. The button handlers switch menus
 * through the shared menu manager or open the store. The privacy handler logs an event and opens a
 * policy page chosen by the current language.
 */
using UnityEngine;


public class MainMenu : Menu
{
	public GameObject MoreNickBtn;

	public override void Init(MenuManager menuManager)
	{
		base.Init(menuManager);
		
		// Restores the device's own sleep timeout in case play changed it.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		Application.targetFrameRate = 60;

	}
	
	public override void Open(string subMenuName)
	{
		MusicManager.PlayMusic("MU_Theme");

		// Called on every opening, so the tutorial step runs each time the title screen is shown.
		TutorialPowerup.TutorialNextStep();
	}


	private void OnStoryBtnClick(GameObject btn)
	{	
		_menuManager.ChangeMenu("LevelSelect");		
	}
	
		
	private void OnStoreBtnClick(GameObject btn)
	{
		StoreManager.Instance.Open();
	}

	private void OnAchievementsBtnClick(GameObject btn)
	{
		_menuManager.ChangeMenu("ScoresAchivements");
	}

	private void OnOptionsBtnClick(GameObject btn)
	{
		_menuManager.ChangeMenu("Options");
	}


	/// <summary>
	/// Logs the click and sends a named event request; the current menu stays open.
	/// </summary>
	private void OnMoreNickBtnClick(GameObject btn)
	{
		Analytics.Instance.LogEvent("MoreGamesButtonClicked");
		PlayHavenEvents.Instance.DoRequest("more_nick_click");
	}


	void OnPrivacyClicked()
	{
		Analytics.Instance.LogEvent("ViewPrivacy");
		// Localised Privacy Policy
		switch (SellariaLocalization.Instance.CurrentLanguage)
		{
			// English and any unlisted language share the default page; each other listed language
			// opens its own page, with the flag true each time.
			case "English":
			default:
			{
				WebViewManager.Instance.ShowWebUrl("http://www.kids-network.example/legal.html", true);
				break;
			}
			case "French":
			{
				WebViewManager.Instance.ShowWebUrl("http://fr.kids-network.example/legal/", true);
				break;
			}
			case "Italian":
			{
				WebViewManager.Instance.ShowWebUrl("http://it.kids-network.example/info/note-legali", true);
				break;
			}
			case "German":
			{
				WebViewManager.Instance.ShowWebUrl("http://de.kids-network.example/static/info_datenschutz", true);
				break;
			}
			case "Spanish":
			{
				WebViewManager.Instance.ShowWebUrl("http://es.kids-network.example/info/privacidad", true);
				break;
			}
			case "LatSpanish":
			{
				WebViewManager.Instance.ShowWebUrl("http://mx.kids-network.example/legal/politica_de_privacidad.pdf", true);
				break;
			}
			case "Portuguese":
			{
				WebViewManager.Instance.ShowWebUrl("http://br.kids-network.example/legal/politicadeprivacidade.pdf", true);
				break;
			}
			case "Dutch":
			{
				WebViewManager.Instance.ShowWebUrl("http://nl.kids-network.example/static/info_privacy", true);
				break;
			}
			case "Russian":
			{
				WebViewManager.Instance.ShowWebUrl("http://ru.kids-network.example/footer/privacy-policy.pdf", true);
				break;
			}		
			case "Chinese":
			{
				WebViewManager.Instance.ShowWebUrl("http://asia.kids-network.example/info/privacy", true);
				break;
			}
		}
	}
}
