/*
 * Builds the GameEngine prefab: the level object prefabs first, then a root holding the collision
 * manager, a camera with a parallax background, the level with its patterns, the game manager with
 * its hero prefab, and four themes. The finished prefab is registered for Resources.Load. The
 * ScoreMark prefab is built and registered separately.
 */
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
			BuildLevelObjects();
			GameObject engine = NewPrefab("GameEngine");
			// Waking order: the collision manager before the hero (GameManager's Awake makes him),
			// the camera before the layers that read it.
			Add<CollisionManager>(engine);

			GameObject cameraObject = Child(engine, "GameCamera");
			// A z of -10 keeps the camera in front of the field, and the side art at z 5 sits
			// behind it.
			cameraObject.transform.position = new Vector3(0f, 0f, -10f);
			Camera camera = Add<Camera>(cameraObject);
			Add<GameCamera>(cameraObject).CameraWidth = 3.5f;

			GameObject background = Child(engine, "Background");
			Add<ParallaxGround>(Child(background, "Ground")).MainCam = camera;
			Add<ParallaxMove>(Child(background, "FarLayer")).MainCam = camera;
			GameObject sides = Child(background, "Sides");
			Add<GameCameraFollower>(sides);
			// Gives one side at x -3, named LeftSide, and one at x 3, named RightSide.
			foreach (float x in new float[] { -3f, 3f })
			{
				GameObject side = Child(sides, x < 0f ? "LeftSide" : "RightSide");
				side.transform.localPosition = new Vector3(x, 0f, 5f);
				Art(side, "Background_Side");
				ParallaxMovePlus layer = Add<ParallaxMovePlus>(side);
				layer.MainCam = camera;
				layer.RandomSpacing = 4f;
			}

			Add<Level>(Child(engine, "Level")).Patterns = BuildPatterns();

			GameManager manager = Add<GameManager>(Child(engine, "GameManager"));
			manager.GameData = Resources.Load<GameData>("GameData");
			manager.BobPrefab = BuildHero();
			manager.Gravity = -19.2f;

			// One theme a PlayerProfile.GameTheme, in its order.
			ThemeManager themes = Add<ThemeManager>(Child(engine, "ThemeManager"));
			themes.Themes = new SingleThemeData[4];
			// Index i becomes theme i + 1; for example, i = 0 gives Theme1 playing "MU_Theme1".
			for (int i = 0; i < themes.Themes.Length; ++i)
			{
				themes.Themes[i] = Add<SingleThemeData>(Child(themes.gameObject, "Theme" + (i + 1)));
				themes.Themes[i].Music = "MU_Theme" + (i + 1);
			}

			// This is the path that BuildDebugMenu loads to reach the GameManager prefab.
			Resources.Register("Prefabs/GameEngine", engine);
			return engine;
		}

		static GameObject BuildScoreMarkPrefab()
		{
			GameObject mark = NewPrefab("ScoreMark");
			// Field.Show reads this label's text through ScoreLabel.
			Add<ScoreMark>(mark).ScoreLabel = Label(mark, "ScoreMark", string.Empty);
			Resources.Register("UI/ScoreMark", mark);
			return mark;
		}
	}
}
