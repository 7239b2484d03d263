/*
 * Runs the options screen; each setting is stored on the player profile and shown by tinting
 * labels with the Enabled or Disabled colour from Menu. Open repaints every group from the
 * profile, and each click handler writes the profile and repaints its own group, so the labels
 * follow the stored values. Score markers are four exclusive choices, while leaderboard submission
 * and calibration are two-label pairs. Sound and music are single labels whose text switches
 * between localised On and Off. Reset and manual calibration go through popups.
 */
using UnityEngine;

public class OptionsMenu : Menu
{
	public UILabel ScoreMarkersOff;
	public UILabel ScoreMarkersGlobal;
	public UILabel ScoreMarkersFriends;
	public UILabel ScoreMarkersLocal;
	public UILabel LeaderboardSubmissionAuto;
	public UILabel LeaderboardSubmissionOff;
	public UILabel SoundLbl;
	public UILabel MusicLbl;
	public UILabel CalibrateAuto;
	public UILabel CalibrateManual;

	/// <summary>
	/// Reads every setting on each opening, so values changed while the menu was closed are shown
	/// correctly.
	/// </summary>
	public override void Open(string subMenuName)
	{
		SetScoreMarkers();
		EnableLeaderboardSubmissionAuto(PlayerProfile.Instance.IsLeaderboardSubmissionAuto);
		EnableSound(PlayerProfile.Instance.IsSoundOn);
		EnableMusic(PlayerProfile.Instance.IsMusicOn);
		EnableCalibrateAuto(PlayerProfile.Instance.IsCalibrateAuto);
	}

	void OnAboutClicked()
	{
		_menuManager.ChangeMenu("About");
	}



	void OnEULAClicked()
	{
		// Logs before opening the page. English and unlisted languages get the default page, and
		// French and Italian open the same pages as the title screen's privacy link.
		Analytics.Instance.LogEvent("ViewEULA");
		// Localised EULA
		switch (SellariaLocalization.Instance.CurrentLanguage)
		{
			case "English":
			default:
			{
				WebViewManager.Instance.ShowWebUrl("http://www.kids-network.example/info/eula.html", true);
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
				WebViewManager.Instance.ShowWebUrl("http://de.kids-network.example/static/info_contests", true);
				break;
			}
			case "Spanish":
			{
				WebViewManager.Instance.ShowWebUrl("http://es.kids-network.example/info/aviso-legal", true);
				break;
			}
			case "LatSpanish":
			{
				WebViewManager.Instance.ShowWebUrl("http://mx.kids-network.example/legal/AcuerdodeEntregadeContenidosPorPartedeUsuarios.pdf", true);
				break;
			}
			case "Portuguese":
			{
				WebViewManager.Instance.ShowWebUrl("http://br.kids-network.example/legal/termosdeuso.pdf", true);
				break;
			}
			case "Dutch":
			{
				WebViewManager.Instance.ShowWebUrl("http://nl.kids-network.example/static/info_algemene_voorwaarden", true);
				break;
			}
			case "Russian":
			{
				WebViewManager.Instance.ShowWebUrl("http://ru.kids-network.example/footer/terms-and-conditions.pdf", true);
				break;
			}		
			case "Chinese":
			{
				WebViewManager.Instance.ShowWebUrl("http://asia.kids-network.example/info/terms", true);
				break;
			}
		}
	}
	
		
	void OnScoreMarkerOffClicked()
	{
		// Stores the marker, then repaints all four labels, leaving the chosen one Enabled and the
		// other three Disabled.
		PlayerProfile.Instance.ScoreMarker = PlayerProfile.ScoreMarkerType.Off;
		SetScoreMarkers();
	}
	
	
	
	void OnScoreMarkerGlobalClicked()
	{
		PlayerProfile.Instance.ScoreMarker = PlayerProfile.ScoreMarkerType.Global;
		SetScoreMarkers();
	}
	
	
	void OnScoreMarkerFriendsClicked()
	{
		PlayerProfile.Instance.ScoreMarker = PlayerProfile.ScoreMarkerType.Friends;
		SetScoreMarkers();
	}
	
	
	void OnScoreMarkerLocalClicked()
	{
		PlayerProfile.Instance.ScoreMarker = PlayerProfile.ScoreMarkerType.Local;
		SetScoreMarkers();
	}
	
	
	void OnLeaderboardSubmissionAutoClicked()
	{
		// The repaint uses its argument rather than the profile, so painting before storing gives
		// the same result.
		EnableLeaderboardSubmissionAuto(true);
		PlayerProfile.Instance.IsLeaderboardSubmissionAuto = true;
	}
	
	
	void OnLeaderboardSubmissionOffClicked()
	{
		EnableLeaderboardSubmissionAuto(false);
		PlayerProfile.Instance.IsLeaderboardSubmissionAuto = false;
	}
	
	
	void OnResetClicked()
	{
		// Nothing is reset unless Yes is chosen; Yes logs an event and then clears the stats and
		// the local leaderboards, and No has no callback.
		PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Option_ResetConfirmationTitle"), SellariaLocalization.Instance.GetValue("Option_ResetConfirmationText"),
			SellariaLocalization.Instance.GetValue("Common_Yes"),
			() =>
			{
				Analytics.Instance.LogEvent("ResetStatsAndLocalScores");
				PlayerProfile.Instance.ResetStats();
				PlayerProfile.Instance.ResetLocalLeaderboards();
			}, 
			SellariaLocalization.Instance.GetValue("Common_No"),
			null);
	}
	
	
	void OnSoundClicked()
	{
		// Flips the stored flag and reads it back for the label, so the label and the flag match.
		PlayerProfile.Instance.IsSoundOn = !PlayerProfile.Instance.IsSoundOn;
		EnableSound(PlayerProfile.Instance.IsSoundOn);
	}
	
	
	void OnMusicClicked()
	{
		PlayerProfile.Instance.IsMusicOn = !PlayerProfile.Instance.IsMusicOn;
		EnableMusic(PlayerProfile.Instance.IsMusicOn);
	}
	
	
	void OnCalibrateAutoClicked()
	{
		EnableCalibrateAuto(true);
		PlayerProfile.Instance.IsCalibrateAuto = true;
	}
	
	
	void OnCalibrateManualClicked()
	{
		// Manual mode is stored at once. The popup's calibrate button then saves the negated
		// current x acceleration as ManualCalibration; e.g. a reading of 0.1 stores -0.1.
		EnableCalibrateAuto(false);
		PlayerProfile.Instance.IsCalibrateAuto = false;
		PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Option_ManualCalibrationTitle"), SellariaLocalization.Instance.GetValue("Option_ManualCalibrationText"),
			SellariaLocalization.Instance.GetValue("Option_Calibrate"), () => { PlayerProfile.Instance.ManualCalibration = -Input.acceleration.x; }, null, null);
	}
	
	
	/// <summary>
	/// Called by Open and by each marker handler to repaint the group.
	/// </summary>
	private void SetScoreMarkers()
	{
		// Each label gets index 0 (Enabled) when it matches the stored marker and 1 (Disabled)
		// otherwise.
		ScoreMarkersOff.color = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Off ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersGlobal.color = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Global ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersFriends.color = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Friends ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersLocal.color = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Local ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		
        // The effect colour follows the same rule, so a label's outline or shadow matches its
        // text.
        ScoreMarkersOff.effectColor = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Off ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersGlobal.effectColor = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Global ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersFriends.effectColor = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Friends ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
		ScoreMarkersLocal.effectColor = _buttonStateColour[PlayerProfile.Instance.ScoreMarker == PlayerProfile.ScoreMarkerType.Local ? (int)OptionsMenu.ButtonState.Enabled : (int)OptionsMenu.ButtonState.Disabled];
	}
	
	
	private void EnableLeaderboardSubmissionAuto(bool isLeaderboardSubmissionAuto)
	{
		// One of the two labels gets the Enabled colour: true lights Auto and false lights Off.
		if (isLeaderboardSubmissionAuto)
		{   
			LeaderboardSubmissionAuto.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			LeaderboardSubmissionAuto.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			LeaderboardSubmissionOff.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			LeaderboardSubmissionOff.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
		}
		else 
		{  
			LeaderboardSubmissionAuto.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			LeaderboardSubmissionAuto.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			LeaderboardSubmissionOff.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			LeaderboardSubmissionOff.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
		}
	}
	
	
	private void EnableSound(bool isSndOn)
	{
		// Text and colour change together: the label reads On in the Enabled colour or Off in the
		// Disabled colour.
		if (isSndOn)
		{    
            SoundLbl.text = SellariaLocalization.Instance.GetValue("Option_On");
			SoundLbl.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			SoundLbl.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
		}
		else 
		{     
            SoundLbl.text = SellariaLocalization.Instance.GetValue("Option_Off");
			SoundLbl.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			SoundLbl.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
		}
	}
	
	
	private void EnableMusic(bool isMusicOn)
	{
		if (isMusicOn)
		{    
            MusicLbl.text = SellariaLocalization.Instance.GetValue("Option_On");
			MusicLbl.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			MusicLbl.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
		}
		else 
		{     
            MusicLbl.text = SellariaLocalization.Instance.GetValue("Option_Off");
            MusicLbl.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			MusicLbl.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
		}
	}
	
	private void EnableCalibrateAuto(bool isCalibrateAuto)
	{
		// Same two-label scheme as leaderboard submission: true lights Auto and false lights
		// Manual.
		if (isCalibrateAuto)
		{   
			CalibrateAuto.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			CalibrateAuto.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			CalibrateManual.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			CalibrateManual.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
		}
		else
		{  
			CalibrateAuto.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			CalibrateAuto.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Disabled];
			CalibrateManual.color = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
			CalibrateManual.effectColor = _buttonStateColour[(int)OptionsMenu.ButtonState.Enabled];
		}
	}
}
