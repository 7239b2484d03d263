/// <summary>
/// Plays one music track at a time through the audio events; an empty name stops the music.
/// </summary>
public static class MusicManager
{
	private static string _currentMusic = string.Empty;

	/// <summary>
	/// Asking for the track already playing leaves it running, e.g. MU_Theme on each main menu.
	/// </summary>
	public static void PlayMusic(string musicName)
	{
		if (musicName == _currentMusic)
		{
			return;
		}

		_currentMusic = musicName;
		SellariaAudioManager.PlayEvent(string.IsNullOrEmpty(musicName) ? "AudioObjectEvent_MU_Stop" : "AudioObjectEvent_" + musicName);
	}

	public static void PauseMusic()
	{
		SellariaAudioManager.PlayEvent("AudioObjectEvent_MU_Pause");
	}

	public static void UnpauseMusic()
	{
		SellariaAudioManager.PlayEvent("AudioObjectEvent_MU_Resume");
	}
}
