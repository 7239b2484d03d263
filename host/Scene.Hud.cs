/*
 * Fills in the GameHUD component of the in-game screen. It links the UI camera and the menu
 * background, builds the GameEngine prefab, and then creates the top bar, pause menu, revive
 * screen and results panel as named children with labels and buttons. Each button names its
 * GameHUD handler as a string, so renaming a handler is not caught by the compiler. The three
 * sub-screens are switched off once they are built, and the shell game and score-mark prefab are
 * built last.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The in-game screen: score bar, pause menu, revive screen, results and the shell game;
		/// its GameEngine prefab is instantiated for every run.
		/// </summary>
		static void BuildGameHUD(GameObject go)
		{
			GameHUD hud = MenuOf<GameHUD>(go, "GameHUD");
			hud.UnityCamera = UICamera;
			// Looks two levels up for the background, so go must sit under both a parent and a
			// grandparent; on a root or first-level object this line throws.
			hud.MenuBackground = Child(go.transform.parent.parent.gameObject, "MenuBackground");
			hud.GameEngine = BuildGameEngine();
			hud.KrabbyPattyTime = 5f;

			GameObject topBar = Child(go, "TopBar");
			hud.TopBarSprite = Add<UISprite>(topBar);
			hud.ScoreLabel = Label(topBar, "Score", "0");
			hud.CoinLabel = Label(topBar, "Coins", "0");
			hud.PauseBtn = Button(topBar, "Pause", hud, "OnPauseBtnClicked").GetComponent<UIButton>();
			hud.ScoreMarkParent = Child(go, "ScoreMarks").transform;

			hud.PauseSubMenu = Child(go, "PauseMenu");
			Label(hud.PauseSubMenu, "Paused", "Paused");
			Button(hud.PauseSubMenu, "Resume", hud, "OnResumeBtnClicked");
			// Uses the same "Menu" name and handler as the results panel's button, and the two
			// differ only by their parent.
			Button(hud.PauseSubMenu, "Menu", hud, "OnMenuBtnClicked");

			hud.KrabbyPatty = Child(go, "ReviveScreen");
			GameObject revive = Button(hud.KrabbyPatty, "KrabbyPatty", hud, "ClickOnKrabbyPatty");
			hud.KrabbyPattyLabel = Label(revive, "KrabbyPattyPrice", string.Empty);
			hud.KrabbyPattySprite = Add<UISprite>(Child(revive, "KrabbyPattySprite"));
			hud.KrabbyPattyBubbleAnimation = Add<SellariaUISpriteAnimationCustom>(Child(revive, "KrabbyPattyBubble"));
			Add<UISprite>(hud.KrabbyPattyBubbleAnimation.gameObject);
			hud.BubbleGroup = Child(hud.KrabbyPatty, "Bubbles");
			hud.BubbleTemplate = Add<SellariaUISpriteAnimationCustom>(Child(hud.BubbleGroup, "Bubble"));
			Add<UISprite>(hud.BubbleTemplate.gameObject);
			// The bubbles pop once: the countdown ends when the big one's pop has played.
			foreach (SellariaUISpriteAnimationCustom bubble in new SellariaUISpriteAnimationCustom[] { hud.KrabbyPattyBubbleAnimation, hud.BubbleTemplate })
			{
				bubble.Loop = false;
				// Six frames: i running from 1 to 6 gives bubble_pop_01 through bubble_pop_06, and
				// the fixed "0" prefix only holds for single-digit i.
				for (int i = 1; i <= 6; ++i)
				{
					bubble.SpriteNames.Add("bubble_pop_0" + i);
				}
			}

			hud.TallySubMenu = Child(go, "Results");
			hud.Win = Child(hud.TallySubMenu, "Win");
			Label(hud.Win, "WinText", "Level complete!");
			hud.Fail = Child(hud.TallySubMenu, "Fail");
			Label(hud.Fail, "FailText", "Game over");
			hud.FinalScoreLabel = Label(hud.TallySubMenu, "FinalScore", string.Empty);
			hud.FinalHighScore = Child(hud.TallySubMenu, "HighScore");
			hud.FinalHighScoreLabel = Label(hud.FinalHighScore, "HighScoreValue", string.Empty);
			hud.DailyChallengeDescrition = Label(hud.TallySubMenu, "DailyChallenge", string.Empty);
			hud.DailyChallengeProgress = Label(hud.TallySubMenu, "DailyProgress", string.Empty);
			hud.DailyChallengeProgressBar = Add<UISlider>(Child(hud.TallySubMenu, "DailyProgressBar"));
			hud.WeeklyChallengeDescrition = Label(hud.TallySubMenu, "WeeklyChallenge", string.Empty);
			hud.WeeklyChallengeProgress = Label(hud.TallySubMenu, "WeeklyProgress", string.Empty);
			hud.WeeklyChallengeProgressBar = Add<UISlider>(Child(hud.TallySubMenu, "WeeklyProgressBar"));
			Button(hud.TallySubMenu, "Continue", hud, "OnContinueClicked");
			Button(hud.TallySubMenu, "TryAgain", hud, "OnTryAgainBtnClicked");
			Button(hud.TallySubMenu, "Menu", hud, "OnMenuBtnClicked");

			// The sub-screens are shown by the HUD when their time comes.
			hud.PauseSubMenu.SetActive(false);
			hud.KrabbyPatty.SetActive(false);
			hud.TallySubMenu.SetActive(false);
			// The shell game receives hud and is left as its builder sets it; unlike the three
			// screens above, it is not switched off here.
			hud.ShellGame = BuildShellGame(Child(go, "ShellGame"), hud);
			hud.ScoreMarkPrefab = BuildScoreMarkPrefab();
		}
	}
}
