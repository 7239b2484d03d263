using UnityEngine;

/// <summary>
/// Lives in the game engine and gives each run the music of its theme: Themes holds one entry per
/// PlayerProfile.GameTheme, in the enum's order.
/// </summary>
public class ThemeManager : MonoBehaviour
{
	public static ThemeManager Instance;

	public SingleThemeData[] Themes;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		InitThemeLimit();
	}

	/// <summary>
	/// Starts a run in its theme's music, whatever played before, e.g. the boss music on a retry.
	/// </summary>
	public void InitThemeLimit()
	{
		RestoreMusic();
	}

	/// <summary>
	/// Plays the current theme's music again after something else took over, e.g. the shell game;
	/// a theme with no entry uses the first one.
	/// </summary>
	public void RestoreMusic()
	{
		int index = (int)PlayerProfile.Instance.SelectedTheme;
		if (index < 0 || index >= Themes.Length)
		{
			index = 0;
		}
		MusicManager.PlayMusic(Themes[index].Music);
	}
}
