using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The GameEngine prefab that GameHUD instantiates for every run.
		/// </summary>
		static GameObject BuildGameEngine()
		{
			GameObject engine = NewPrefab("GameEngine");
			Resources.Register("Prefabs/GameEngine", engine);
			return engine;
		}

		static ShellGame BuildShellGame(GameObject go, GameHUD hud)
		{
			go.SetActive(false);
			ShellGame shellGame = Add<ShellGame>(go);
			shellGame.ShellObject = new Transform[0];
			Fill(shellGame);
			return shellGame;
		}

		static GameObject BuildScoreMarkPrefab()
		{
			GameObject mark = NewPrefab("ScoreMark");
			Add<ScoreMark>(mark).ScoreLabel = Label(mark, "Score", string.Empty);
			Resources.Register("UI/ScoreMark", mark);
			return mark;
		}
	}
}
