/*
 * Builds the tutorial objects and their cutscene scripts from flat string lists, and tags menu
 * buttons with the TutorialItem keys that tutorials look them up by. Tutorial<T> turns a list such
 * as "Part01", "Krab:Key1", "Krab:Key2" into one Script named Part01 that holds two ScriptItems.
 * KeyButtons finds its buttons by path, so it can only run once the menus holding them are built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The tutorials, each with the lines of its cutscenes (string keys, by part); they register
		/// themselves at start and wait inactive until started.
		/// </summary>
		static void BuildTutorials(GameObject parent)
		{
			// The names given here become TutorialName, and Build's StartTutorials list refers to
			// four of them by these same strings.
			Tutorial<TutorialFirstLevel>(parent, "FirstLevelTutorial",
				"Part01", "Krab:Tutorial_FirstLevel_1", "Krab:Tutorial_FirstLevel_2",
				"Part02", "SpongeBob:Tutorial_FirstLevel_3", "SpongeBob:Tutorial_FirstLevel_4");
			Tutorial<TutorialImmortal>(parent, "ImmortalTutorial",
				"Part01", "Krab:Tutorial_Immortal_1");
			Tutorial<TutorialFail>(parent, "FailTutorial",
				"Part01", "Krab:Tutorial_Fail_1",
				"Part02", "Krab:Tutorial_Fail_2");
			// Part names are labels only; this script has just two parts, Part01 and Part04.
			Tutorial<TutorialPowerup>(parent, "PowerupTutorial",
				"Part01", "Sandy:Tutorial_Powerup_1",
				"Part04", "Sandy:Tutorial_Powerup_2");
			Tutorial<TutorialForceShop>(parent, "ForceShopTutorial",
				"Part06", "Krab:Tutorial_ForceShop_1",
				"Part07", "Krab:Tutorial_ForceShop_2",
				"Part08", "Krab:Tutorial_ForceShop_3");
			// The cutscenes that level patterns start the first time the hero meets them.
			Tutorial<TutorialGenericCutscene>(parent, "HardBlocksCutscene", "Part01", "Sandy:Tutorial_HardBlocks").SaveGenericFlag = "Tutorial_GenericCutscene1";
			Tutorial<TutorialGenericCutscene>(parent, "WhirlpoolCutscene", "Part01", "Patrick:Tutorial_Whirlpool").SaveGenericFlag = "Tutorial_GenericCutscene2";
			Tutorial<TutorialGenericCutscene>(parent, "BossCutscene", "Part01", "Krab:Tutorial_Boss").SaveGenericFlag = "Tutorial_GenericCutscene3";
		}

		/// <summary>
		/// A part's name is followed by its lines, each "Character:text key".
		/// </summary>
		static T Tutorial<T>(GameObject parent, string name, params string[] script) where T : TutorialSingleBase
		{
			T tutorial = Add<T>(Child(parent, name));
			tutorial.TutorialName = name;
			List<TutorialSingleBase.Script> parts = new List<TutorialSingleBase.Script>();
			// Stays null until the first part name, so a script must begin with a part name before
			// any line.
			List<TutorialSingleBase.Script.ScriptItem> lines = null;
			foreach (string entry in script)
			{
				// A part name has no colon and splits into one element. A line splits into a
				// character name (parsed by Enum.Parse, which throws for an unknown name) and its
				// text key at line[1].
				string[] line = entry.Split(':');
				if (line.Length == 1)
				{
					// A fresh list per part keeps one part's lines out of the next one.
					lines = new List<TutorialSingleBase.Script.ScriptItem>();
					parts.Add(new TutorialSingleBase.Script { ScriptName = entry });
					continue;
				}
				lines.Add(new TutorialSingleBase.Script.ScriptItem { SpriteImage = (TutorialSingleBase.Script.CharImage)System.Enum.Parse(typeof(TutorialSingleBase.Script.CharImage), line[0]), TextToDisplay = line[1] });
				// Rewritten after every line, so the part ends up with all of its lines. A part
				// named with no lines keeps ScriptContent unset.
				parts[parts.Count - 1].ScriptContent = lines.ToArray();
			}
			tutorial.AllScript = parts.ToArray();
			return tutorial;
		}

		/// <summary>
		/// Marks a button with the key its tutorials look it up by.
		/// </summary>
		public static GameObject Key(GameObject button, string key)
		{
			Add<TutorialItem>(button).Key = key;
			// Returns the button so a call can wrap Button(...) directly, as the store code does.
			return button;
		}

		static void KeyButtons(GameObject menus)
		{
			// Paths are relative to Menus. A missing path makes Find return null, and the
			// .gameObject access then throws.
			Transform main = menus.transform.Find("MainMenu");
			Key(main.Find("Story").gameObject, "Story");
			Key(main.Find("Store").gameObject, "Store");
			Key(main.Find("Achievements").gameObject, "Achievement");
			Key(main.Find("Options").gameObject, "Option");
			Key(main.Find("MoreGames").gameObject, "MoreNick");
			Transform map = menus.transform.Find("LevelSelect");
			Key(map.Find("Back").gameObject, "BackStoryMap");
			// These children are named by level number in BuildLevelSelect.
			Key(map.Find("LevelButtons/1").gameObject, "TutorialLevel1");
			Key(map.Find("LevelButtons/9999").gameObject, "TutorialLevelMain");
			Transform items = menus.transform.Find("ItemSelect");
			Key(items.Find("KrabbyPatty").gameObject, "Item1");
			Key(items.Find("Shield").gameObject, "Item2");
			Key(items.Find("HeadStart").gameObject, "Item3");
			Key(items.Find("Back").gameObject, "BackItem");
			Key(items.Find("Play").gameObject, "ItemPlay");
			// This button comes from BuildGameHUD, so KeyButtons must run after it.
			Key(menus.transform.Find("GameHUD/ReviveScreen/KrabbyPatty").gameObject, "KrabbyButton");
		}
	}
}
