using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays the game in a terminal: builds the scene, runs the frames, takes the player's commands
	/// from standard input and prints what the screen shows after each one.
	/// </summary>
	public static class Program
	{
		public const float FrameTime = 1f / 30f;
		const float SettleTime = 0.5f;

		public static int Main(string[] args)
		{
			string prefsPath = "playerprefs.json";
			for (int i = 0; i + 1 < args.Length; ++i)
			{
				if (args[i] == "--prefs")
				{
					prefsPath = args[i + 1];
				}
			}

			Start(prefsPath);
			Console.WriteLine("Commands: tap NAME, slide NAME X, tilt X, touch [X], back, home, wait SECONDS, look, reward NAME, quit");
			Console.Write(ShowScreen());

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
				{
					continue;
				}
				if (line == "quit" || EngineLoop.QuitRequested)
				{
					break;
				}
				Console.WriteLine("> " + line);
				Console.WriteLine(Command(line));
				Console.Write(ShowScreen());
				if (EngineLoop.QuitRequested)
				{
					break;
				}
			}

			EngineLoop.Quit();
			return 0;
		}

		/// <summary>
		/// Loads the player's data, builds the scene and runs the first second of the game.
		/// </summary>
		public static void Start(string prefsPath)
		{
			EngineLoop.Reset();
			PlayerPrefs.FilePath = prefsPath;
			Scene.Build();
			Wait(1f);
		}

		public static void Wait(float seconds)
		{
			for (float t = 0f; t < seconds - FrameTime / 2f; t += FrameTime)
			{
				EngineLoop.RunFrame(FrameTime);
			}
		}

		/// <summary>
		/// Runs one command and the frames after it; returns what happened, in a line.
		/// </summary>
		public static string Command(string line)
		{
			string verb = line.Split(' ')[0];
			string rest = line.Substring(verb.Length).Trim();
			float value;
			bool hasValue = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

			switch (verb)
			{
				case "tap":
					GameObject button = FindButton(rest);
					if (button == null)
					{
						return "There is no button " + rest + " to tap.";
					}
					string page = WebViewManager.Instance.LastUrl;
					button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					Wait(SettleTime);
					return "Tapped " + rest + "." + (WebViewManager.Instance.LastUrl != page ? " The web view shows " + WebViewManager.Instance.LastUrl : string.Empty);
				case "slide":
					// A press at X along the slider (0 one end, 1 the other) sets its value there, as
					// NGUI's slider does.
					string[] parts = rest.Split(' ');
					UISlider slider = FindSlider(parts[0]);
					float at;
					if (slider == null || parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out at))
					{
						return "slide needs the name of a slider on screen and a place from 0 to 1.";
					}
					slider.value = at;
					Wait(SettleTime);
					return "Slid " + parts[0] + " to " + parts[1] + ".";
				case "tilt":
					if (!hasValue)
					{
						return "tilt needs a number between -1 and 1.";
					}
					Input.SetAcceleration(new Vector3(value, 0f, 0f));
					Wait(SettleTime);
					return "Tilted to " + value.ToString(CultureInfo.InvariantCulture) + ".";
				case "touch":
					float x = hasValue ? value : 0.5f;
					Input.SetTouches(new Vector2(x * UnityEngine.Screen.width, UnityEngine.Screen.height * 0.5f));
					EngineLoop.RunFrame(FrameTime);
					Input.SetTouches();
					Wait(SettleTime);
					return "Touched the screen.";
				case "back":
					Input.PressKey(KeyCode.Escape);
					Wait(SettleTime);
					return "Pressed back.";
				case "wait":
					if (!hasValue || value < 0f)
					{
						return "wait needs a number of seconds.";
					}
					Wait(value);
					return "Waited " + value.ToString(CultureInfo.InvariantCulture) + " s.";
				case "look":
					return string.Empty;
				case "home":
					// The phone's home key, then back to the game: the engine pauses the application
					// and resumes it.
					EngineLoop.SendApplicationPause(true);
					EngineLoop.SendApplicationPause(false);
					Wait(SettleTime);
					return "Left the game and came back.";
				case "reward":
					// The ad network's part: it grants the named reward (e.g. outfit_cowboy).
					UpsightManager.DeliverReward(rest);
					Wait(SettleTime);
					return "The ad network grants " + rest + ".";
				default:
					return "Unknown command " + verb + ".";
			}
		}

		/// <summary>
		/// Tappable: an active object with an enabled button message, whose button and collider, if
		/// any, are enabled. With several of the same name, the one made last is on top.
		/// </summary>
		public static GameObject FindButton(string name)
		{
			GameObject found = null;
			foreach (GameObject go in Buttons())
			{
				if (string.Equals(Scene.ButtonName(go), name, StringComparison.OrdinalIgnoreCase))
				{
					found = go;
				}
			}
			return found;
		}

		public static UISlider FindSlider(string name)
		{
			UISlider found = null;
			foreach (GameObject go in SceneObjects())
			{
				UISlider slider = go.GetComponent<UISlider>();
				if (slider != null && string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
				{
					found = slider;
				}
			}
			return found;
		}

		public static List<GameObject> Buttons()
		{
			Transform cover = Cover();
			List<GameObject> buttons = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
			{
				if (cover != null && !Under(go.transform, cover))
				{
					continue;
				}
				UIButtonMessage message = go.GetComponent<UIButtonMessage>();
				UIButton button = go.GetComponent<UIButton>();
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (message != null && message.enabled && (button == null || button.isEnabled) && (box == null || box.enabled))
				{
					buttons.Add(go);
				}
			}
			return buttons;
		}

		/// <summary>
		/// What covers the screen takes the taps, as its collider does in front of the menus: the
		/// last popup, else a cutscene or a full-screen picture.
		/// </summary>
		static Transform Cover()
		{
			Transform cover = null;
			if (PopupManager.Instance != null)
			{
				foreach (GameObject go in SceneObjects())
				{
					if (go.transform.parent == PopupManager.Instance.transform)
					{
						cover = go.transform;
					}
				}
			}
			foreach (string overlay in new string[] { "UI/Cutscene", "UI/StaticImage" })
			{
				Transform t = Scene.Root.transform.Find(overlay);
				if (cover == null && t.gameObject.activeInHierarchy)
				{
					cover = t;
				}
			}
			return cover;
		}

		static bool Under(Transform t, Transform parent)
		{
			for (; t != null; t = t.parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every active object of the scene, parents before their children.
		/// </summary>
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> objects = new List<GameObject>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.parent == null)
				{
					AddActive(t, objects);
				}
			}
			return objects;
		}

		static void AddActive(Transform t, List<GameObject> objects)
		{
			if (!t.gameObject.activeSelf)
			{
				return;
			}
			objects.Add(t.gameObject);
			for (int i = 0; i < t.childCount; ++i)
			{
				AddActive(t.GetChild(i), objects);
			}
		}

		/// <summary>
		/// The open menu, the text of every shown label, and the buttons that can be tapped.
		/// </summary>
		public static string ShowScreen()
		{
			StringBuilder text = new StringBuilder();
			string menu = MenuManager.Instance != null ? MenuManager.Instance.CurrentMenuName : string.Empty;
			if (StoreManager.Instance != null && StoreManager.Instance.Visible)
			{
				menu = "Store";
			}
			text.AppendLine("== " + menu + " ==");
			if (MenuManager.Instance != null && MenuManager.Instance.IsMoviePlaying)
			{
				text.AppendLine("  (a movie is playing: back or touch skips it)");
			}
			foreach (GameObject go in SceneObjects())
			{
				UITexture image = go.GetComponent<UITexture>();
				if (image != null && image.mainTexture != null)
				{
					text.AppendLine("  " + go.name + ": " + image.mainTexture.name);
				}
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				{
					// NGUI's colour code in a text ("[FF3333]20[-]") colours it instead of showing.
					Match code = Regex.Match(label.text, @"^\[([0-9A-Fa-f]{6})\]");
					Color colour = code.Success ? new Color(Convert.ToInt32(code.Groups[1].Value.Substring(0, 2), 16) / 255f, Convert.ToInt32(code.Groups[1].Value.Substring(2, 2), 16) / 255f, Convert.ToInt32(code.Groups[1].Value.Substring(4, 2), 16) / 255f) : label.color;
					text.AppendLine("  " + go.name + ": " + Regex.Replace(label.text, @"\[([0-9A-Fa-f]{6}|-)\]", string.Empty).Replace("\n", " / ") + ColourName(colour));
				}
				// A bar shows its fill here; a slider the player can move is listed below.
				UISlider slider = go.GetComponent<UISlider>();
				if (slider != null && slider.enabled && go.GetComponent<BoxCollider>() == null)
				{
					text.AppendLine("  " + go.name + ": " + Mathf.RoundToInt(slider.value * 100f) + "%");
				}
			}
			text.Append(Field.Show());
			if (TutorialManager.Instance != null && TutorialManager.Instance.HelperArrow.gameObject.activeInHierarchy)
			{
				text.AppendLine("  arrow: " + Scene.ButtonName(TutorialManager.Instance.HelperArrow.parent.gameObject));
			}
			List<string> names = new List<string>();
			foreach (GameObject go in Buttons())
			{
				names.Add("[" + Scene.ButtonName(go) + "]");
			}
			text.AppendLine("  buttons: " + string.Join(" ", names));
			List<string> sliders = new List<string>();
			foreach (GameObject go in SceneObjects())
			{
				if (go.GetComponent<UISlider>() != null && go.GetComponent<BoxCollider>() != null)
				{
					sliders.Add("[" + go.name + " " + go.GetComponent<UISlider>().value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
				}
			}
			if (sliders.Count > 0)
			{
				text.AppendLine("  sliders: " + string.Join(" ", sliders));
			}
			return text.ToString();
		}

		static readonly string[] ColourNames = { "black", "red", "green", "blue", "yellow", "grey" };
		static readonly Color[] Colours = { new Color(0f, 0f, 0f), new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(0.5f, 0.5f, 0.5f) };

		/// <summary>
		/// Nothing for white text; else the nearest plain colour, as the player would name it.
		/// </summary>
		static string ColourName(Color colour)
		{
			if (colour.r == 1f && colour.g == 1f && colour.b == 1f)
			{
				return string.Empty;
			}
			int nearest = 0;
			for (int i = 1; i < Colours.Length; ++i)
			{
				if (Distance(colour, Colours[i]) < Distance(colour, Colours[nearest]))
				{
					nearest = i;
				}
			}
			return " (" + ColourNames[nearest] + ")";
		}

		static float Distance(Color a, Color b)
		{
			return (a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b);
		}
	}
}
