using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The debug overlay: closed, a Debug button and the frame rate; open, a table with a slider
		/// row for each tuned value of the hero prefab and of the game engine's GameManager, and
		/// buttons to close it and reset the values.
		/// </summary>
		static void BuildDebugMenu(GameObject go)
		{
			DebugMenu menu = Add<DebugMenu>(go);
			GameObject mini = Child(go, "Anchor Mini");
			Button(mini, "Debug", menu, "OnOpen");
			Add<FPS>(Label(mini, "FPS", string.Empty).gameObject);

			GameObject main = Child(go, "Anchor Main");
			main.SetActive(false);
			Button(main, "CloseDebug", menu, "OnClose");
			Button(main, "ResetDebug", menu, "OnReset");
			GameObject panel = Child(main, "Panel");
			Add<UIPanel>(panel);
			Add<UIDraggablePanel>(panel);
			GameObject table = Child(panel, "Table");
			Add<UITable>(table);

			// The template item: a title, and under "Tween" a slider row with its field's name and value.
			menu.FirstListItem = Child(table, "FirstListItem");
			Label(menu.FirstListItem, "Label - Title", string.Empty);
			GameObject slider = Child(Child(menu.FirstListItem, "Tween"), "Slider");
			Label(slider, "Label - Description", string.Empty);
			Label(slider, "Label - Value", string.Empty);
			Add<BoxCollider>(slider);
			Add<UISlider>(slider).eventReceiver = slider;

			DebugMenuBob bob = Add<DebugMenuBob>(Child(go, "Bob"));
			bob.BobPrefab = Resources.Load<GameObject>("Prefabs/Bob").GetComponent<Bob>();
			DebugMenuEnvironment environment = Add<DebugMenuEnvironment>(Child(go, "Environment"));
			environment.GameManagerPrefab = Resources.Load<GameObject>("Prefabs/GameEngine").transform.Find("GameManager").GetComponent<GameManager>();
			menu.ObjectsToDebug = new List<GameObject> { bob.gameObject, environment.gameObject };
		}
	}
}
