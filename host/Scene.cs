/*
 * Builds the whole scene in code under one inactive root: managers, tutorials, the UI camera,
 * menus, store, popups, loading panel, static image, cutscene and debug menu. It then activates
 * the root. Order matters in Build. UICamera is set before any costume carrousel reads it, buttons
 * are keyed only after the menus holding them exist, and the store follows the item select whose
 * BuyCoins button it retargets. The helpers make objects (Child, NewPrefab), components (Add,
 * Label, Button, MenuOf) and blank wiring for unset fields (Fill). Prefabs are built inactive
 * outside the root and registered with Resources.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds in code the game's single scene and its prefabs, which were engine assets and are not
	/// in the sources: the managers, the menus with their buttons, the popup, and (in the other
	/// Scene files) the game engine, the hero and the level objects. Everything is built under an
	/// inactive root, so that every Awake runs once the whole scene exists, parents first.
	/// </summary>
	public static partial class Scene
	{
		/// <summary>
		/// Set by Build and used afterwards for path lookups, as BuildStore does for
		/// UI/Menus/ItemSelect/BuyCoins.
		/// </summary>
		public static GameObject Root;

		public static void Build()
		{
			Root = new GameObject("Scene");
			// The root is deactivated before any child exists, so everything made below stays
			// inactive in the hierarchy until the last step of Build.
			Root.SetActive(false);

			GameObject managers = Child(Root, "Managers");
			PlayerProfile profile = Add<PlayerProfile>(Child(managers, "PlayerProfile"));
			profile.DailyRewardBase = 50;
			profile.MaxConsectuiveDays = 3;
			// Matches the 40 story levels that BuildLevelSelect creates.
			profile.TotalStoryModeLevels = 40;
			Add<Analytics>(Child(managers, "Analytics")).TestCustomerId = "test-customer";
			Add<DB>(Child(managers, "DB")).StoreData = Resources.Load<StoreData>("StoreData");
			Add<QualityManager>(Child(managers, "QualityManager"));
			Add<LowBatteryHandler>(Child(managers, "LowBatteryHandler"));
			BuildChallenges(Add<Challenges>(Child(managers, "Challenges")));
			Add<PlayHavenEvents>(Child(managers, "PlayHavenEvents"));
			Add<PlayHavenReward>(Child(managers, "PlayHavenReward"));
			Add<Crashlytics>(Child(managers, "Crashlytics"));
			Add<QuitOnHome>(Child(managers, "QuitOnHome"));
			// Fill gives the tutorial manager blank children for its unset fields; the tutorials
			// themselves go under their own Tutorials object.
			Fill(Add<TutorialManager>(Child(managers, "TutorialManager")));
			BuildTutorials(Child(managers, "Tutorials"));

			GameObject uiCamera = Child(Root, "UICamera");
			// Must be set before the menus, because BuildCostumeCarrousel (called from
			// BuildItemSelect and BuildStore) copies it into each carrousel.
			UICamera = Add<Camera>(uiCamera);
			UICamera.orthographicSize = 1f;
			Add<AndroidFlickerFix>(uiCamera);

			GameObject ui = Child(Root, "UI");
			GameObject menus = Child(ui, "Menus");
			Add<MenuManager>(menus);
			BuildMainMenu(Child(menus, "MainMenu"));
			BuildLevelSelect(Child(menus, "LevelSelect"));
			BuildItemSelect(Child(menus, "ItemSelect"));
			BuildGameHUD(Child(menus, "GameHUD"));
			BuildOptions(Child(menus, "Options"));
			// C# evaluates arguments left to right, so Child creates About before MenuOf finds it
			// by path and puts the AboutMenu on it.
			Button(Child(menus, "About"), "Back", MenuOf<AboutMenu>(menus.transform.Find("About").gameObject, "About"), "OnBack");
			Add<Version>(Label(menus.transform.Find("About").gameObject, "Version", string.Empty).gameObject);
			BuildScores(Child(menus, "ScoresAchivements"));
			BuildStoreMenu(Child(menus, "StoreMenu"));
			KeyButtons(menus);
			// These strings must equal the TutorialName values set in BuildTutorials.
			menus.GetComponent<MenuManager>().StartTutorials.AddRange(new string[] { "FirstLevelTutorial", "FailTutorial", "PowerupTutorial", "ForceShopTutorial" });

			// Must follow BuildItemSelect, since BuildStore finds the item select's BuyCoins
			// button from Root and points it at the store.
			BuildStore(Child(ui, "Store"));
			BuildPopups(Child(ui, "Popups"));
			GameObject loading = Child(ui, "Loading");
			Add<LoadingManager>(loading);
			GameObject loadingPanel = Child(loading, "LoadingPanel");
			Label(loadingPanel, "LoadingLabel", "Loading...");
			// The panel starts hidden, while LoadingManager on its parent is still woken when the
			// root is activated.
			loadingPanel.SetActive(false);
			BuildStaticImage(Child(ui, "StaticImage"));
			BuildCutscene(Child(ui, "Cutscene"));
			BuildDebugMenu(Child(ui, "DebugMenu"));

			// Activating the root wakes every component at once. By then every reference assigned
			// above is in place.
			Root.SetActive(true);
		}

		/// <summary>
		/// BuildCostumeCarrousel copies this into each carrousel's GUICamera, so a carrousel built
		/// before it is assigned would get null.
		/// </summary>
		public static Camera UICamera;

		// ---------------------------------------------------------------------------------------
		// Menus

		static void BuildMainMenu(GameObject go)
		{
			MainMenu menu = MenuOf<MainMenu>(go, "MainMenu");
			menu.FirstMenuShown = true;
			Button(go, "Story", menu, "OnStoryBtnClick");
			Button(go, "Store", menu, "OnStoreBtnClick");
			Button(go, "Achievements", menu, "OnAchievementsBtnClick");
			Button(go, "Options", menu, "OnOptionsBtnClick");
			menu.MoreNickBtn = Button(go, "MoreGames", menu, "OnMoreNickBtnClick");
			Button(go, "Privacy", menu, "OnPrivacyClicked");
			Add<Dubloons>(Label(go, "Coins", string.Empty).gameObject);
			Add<Version>(Label(go, "Version", string.Empty).gameObject);
		}

		static void BuildLevelSelect(GameObject go)
		{
			LevelSelectMenu menu = MenuOf<LevelSelectMenu>(go, "LevelSelect");
			menu.LevelButtonsRoot = Child(go, "LevelButtons");
			// Builds 46 buttons: 9999, levels 1 to 40, then 0 and 101 to 104. Each button is named
			// by its number, which KeyButtons relies on for "1" and "9999".
			List<int> levels = new List<int> { 9999 };
			for (int i = 1; i <= 40; ++i)
			{
				levels.Add(i);
			}
			levels.AddRange(new int[] { 0, 101, 102, 103, 104 });
			foreach (int level in levels)
			{
				GameObject button = Button(menu.LevelButtonsRoot, level.ToString(), menu, "OnLevelBtnClicked");
				// Only levels below 100 get their own height (level 7 sits at y 700); 0, 9999 and
				// 101 to 104 all sit at y 0.
				button.transform.localPosition = new Vector3(0f, level < 100 ? level * 100f : 0f, 0f);
				LevelSelectButton levelButton = Add<LevelSelectButton>(button);
				levelButton.Background = Add<UISprite>(Child(button, "Background"));
				levelButton.BackgroundLocked = Add<UISprite>(Child(button, "BackgroundLocked"));
				levelButton.LevelTheme = LevelTheme(level).ToString();
				// True only for 10, 20, 30 and 40.
				levelButton.EndLevel = level > 0 && level <= 40 && level % 10 == 0;
				// The level's label is its display, shown only while the level is open.
				Label(button, "Open", level == 9999 ? "Tutorial" : level == 0 ? "Endless" : level > 100 ? "World " + (level - 99) : "Level " + level);
			}
			menu.DubloonsLabel = Label(go, "Coins", string.Empty);
			Button(go, "Back", menu, "OnBack");
			// Runs after LevelButtonsRoot and DubloonsLabel are set, so only the remaining empty
			// fields get blanks.
			Fill(menu);
		}

		/// <summary>
		/// Levels 1-10 and world 101 are the first theme, 11-20 and 102 the second, and so on;
		/// endless and the tutorial use the first.
		/// </summary>
		public static PlayerProfile.GameTheme LevelTheme(int level)
		{
			if (level >= 101 && level <= 104)
			{
				// 101 to 104 map to theme indexes 0 to 3; for example, 103 gives index 2.
				return (PlayerProfile.GameTheme)(level - 101);
			}
			if (level >= 1 && level <= 40)
			{
				// Ten levels per theme: 25 gives (25 - 1) / 10 = 2, the same index as world 103.
				return (PlayerProfile.GameTheme)((level - 1) / 10);
			}
			// Covers 0, 9999 and any other number.
			return PlayerProfile.GameTheme.Theme1;
		}

		static void BuildItemSelect(GameObject go)
		{
			ItemSelectMenu menu = MenuOf<ItemSelectMenu>(go, "ItemSelect");
			menu.BoostButtonKrabby = Button(go, "KrabbyPatty", menu, "OnBoostKrabbyClick");
			menu.BoostButtonShield = Button(go, "Shield", menu, "OnBoostShieldClick");
			menu.BoostButtonHeadstart = Button(go, "HeadStart", menu, "OnBoostHeadStartClick");
			Label(menu.BoostButtonKrabby, "KrabbyPatties", string.Empty);
			Label(menu.BoostButtonShield, "Shields", string.Empty);
			Label(menu.BoostButtonHeadstart, "HeadStarts", string.Empty);
			// The boost box starts on the Krabby Patty entry of the catalogue.
			menu.BoostBuyGroup = BuildShopItemButton(Child(go, "BoostBuy"), StoreData.StoreItemEnum.Consumable_KrabbyPatty, "Owned", "Buy");
			GameObject costumes = Child(go, "Costumes");
			ShopItemButton costume = BuildShopItemButton(Child(go, "Costume"), StoreData.StoreItemEnum.Costume_Default, "Owned", "BuyCostume");
			// Purchases in this costume box call back to the item select object, through
			// OnCostumeBought.
			costume.BoughtCallbackTarget = go;
			costume.BoughtCallbackFunction = "OnCostumeBought";
			// Passing the menu adds OnCostumeChanged ahead of the box's OnUpdateItem in the
			// carrousel's targets.
			menu.CostumesCarrousel = BuildCostumeCarrousel(costumes, costume, menu);
			Add<Dubloons>(Label(go, "Coins", string.Empty).gameObject);
			// The coin icon opens the store's coin packs; its target, the store, is built later.
			Button(go, "BuyCoins", null, "ClickCoinIcon");
			Button(go, "Play", menu, "OnPlayBtnClick");
			Button(go, "Back", menu, "OnBack");
		}

		static void BuildOptions(GameObject go)
		{
			OptionsMenu menu = MenuOf<OptionsMenu>(go, "Options");
			// Each state label is a child of its button, so it is part of what the player taps.
			menu.SoundLbl = Label(Button(go, "Sound", menu, "OnSoundClicked"), "SoundState", string.Empty);
			menu.MusicLbl = Label(Button(go, "Music", menu, "OnMusicClicked"), "MusicState", string.Empty);
			menu.CalibrateAuto = Label(Button(go, "CalibrateAuto", menu, "OnCalibrateAutoClicked"), "CalibrateAutoState", "Auto");
			menu.CalibrateManual = Label(Button(go, "CalibrateManual", menu, "OnCalibrateManualClicked"), "CalibrateManualState", "Manual");
			menu.LeaderboardSubmissionAuto = Label(Button(go, "SubmitAuto", menu, "OnLeaderboardSubmissionAutoClicked"), "SubmitAutoState", "Auto");
			menu.LeaderboardSubmissionOff = Label(Button(go, "SubmitOff", menu, "OnLeaderboardSubmissionOffClicked"), "SubmitOffState", "Off");
			menu.ScoreMarkersOff = Label(Button(go, "MarkersOff", menu, "OnScoreMarkerOffClicked"), "MarkersOffState", "Off");
			menu.ScoreMarkersGlobal = Label(Button(go, "MarkersGlobal", menu, "OnScoreMarkerGlobalClicked"), "MarkersGlobalState", "Global");
			menu.ScoreMarkersFriends = Label(Button(go, "MarkersFriends", menu, "OnScoreMarkerFriendsClicked"), "MarkersFriendsState", "Friends");
			menu.ScoreMarkersLocal = Label(Button(go, "MarkersLocal", menu, "OnScoreMarkerLocalClicked"), "MarkersLocalState", "Local");
			Button(go, "Reset", menu, "OnResetClicked");
			Button(go, "About", menu, "OnAboutClicked");
			Button(go, "EULA", menu, "OnEULAClicked");
			Button(go, "Back", menu, "OnBack");
		}

		static void BuildStoreMenu(GameObject go)
		{
			StoreMenu menu = MenuOf<StoreMenu>(go, "StoreMenu");
			Button(go, "Back", menu, "OnClickBack");
			// Fill only after the Back button is wired, so the menu's set fields are kept.
			Fill(menu);
		}

		// ---------------------------------------------------------------------------------------
		// Popups, loading, full-screen images, cutscenes

		static void BuildPopups(GameObject go)
		{
			// Registered before the popup prefab that holds a reference to it.
			GameObject buttonPrefab = NewPrefab("PopupButton");
			Add<BoxCollider>(buttonPrefab);
			Add<UIButton>(buttonPrefab);
			Add<UIButtonMessage>(buttonPrefab);
			Label(buttonPrefab, "Text", string.Empty);
			Resources.Register("UI/PopupButton", buttonPrefab);

			GameObject popupPrefab = NewPrefab("Popup");
			PopUp popup = Add<PopUp>(popupPrefab);
			popup.PopupButtonPrefab = buttonPrefab;
			popup.TitleLbl = Label(popupPrefab, "Title", string.Empty);
			popup.BodyLbl = Label(popupPrefab, "Body", string.Empty);
			foreach (string position in new string[] { "Center", "Left", "Right" })
			{
				// Positions are added in this order, so index 0 is Center, 1 is Left and 2 is
				// Right.
				popup.ButtonPositions.Add(Child(popupPrefab, position).transform);
			}
			// Runs after the title, body and button fields are set, so Fill only adds blanks for
			// the rest.
			Fill(popup);
			Resources.Register("UI/Popup", popupPrefab);

			// PopupManager receives the inactive prefab itself, which lives outside the scene
			// root.
			Add<PopupManager>(go).PopupPrefab = popupPrefab;
		}

		static void BuildStaticImage(GameObject go)
		{
			Add<UIPanel>(go);
			StaticImageMenu menu = Add<StaticImageMenu>(go);
			Add<UITexture>(Child(go, "Image"));
			// Skippable images are dismissed with a tap on them.
			Button(go, "Skip", menu, "Skip");
		}

		static void BuildCutscene(GameObject go)
		{
			Add<UIPanel>(go);
			TutorialCutscene cutscene = Add<TutorialCutscene>(go);
			cutscene.TextBubble = Child(go, "TextBubble");
			cutscene.TextLabel = Label(cutscene.TextBubble, "Text", string.Empty);
			Add<SellariaLocalize>(cutscene.TextLabel.gameObject);
			Button(go, "Next", cutscene, "Skip");
			// SpriteList has one slot per CharImage name. Slot 0, the first name, gets no speaker
			// object, and each later name gets a labelled object at its own position.
			string[] characters = System.Enum.GetNames(typeof(TutorialSingleBase.Script.CharImage));
			cutscene.SpriteList = new GameObject[characters.Length];
			for (int i = 1; i < characters.Length; ++i)
			{
				cutscene.SpriteList[i] = Label(go, "Speaker", characters[i]).gameObject;
			}
		}

		// ---------------------------------------------------------------------------------------
		// Helpers

		/// <summary>
		/// A new object under parent; it is parented before anything is added to it, so nothing
		/// wakes while the inactive scene or prefab is being built.
		/// </summary>
		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			// A null parent yields a root object that is active at once.
			if (parent != null)
			{
				go.transform.parent = parent.transform;
			}
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component
		{
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The root of a prefab, built inactive and registered with Resources when complete.
		/// </summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			// Inactive from the start, so components added later do not wake; being outside Root,
			// it is also never activated along with the scene.
			go.SetActive(false);
			return go;
		}

		public static UILabel Label(GameObject parent, string name, string text)
		{
			UILabel label = Add<UILabel>(Child(parent, name));
			// The text is set on the label directly after it is added.
			label.text = text;
			return label;
		}

		/// <summary>
		/// An NGUI button: a collider, the button and its message, sent to target's function with
		/// the button as argument when tapped.
		/// </summary>
		public static GameObject Button(GameObject parent, string name, Component target, string function)
		{
			GameObject go = Child(parent, name);
			Add<BoxCollider>(go);
			Add<UIButton>(go);
			UIButtonMessage message = Add<UIButtonMessage>(go);
			// A null target leaves the message without one, as used by the buy-coins button that
			// BuildStore retargets later.
			message.target = target != null ? target.gameObject : null;
			message.functionName = function;
			return go;
		}

		static T MenuOf<T>(GameObject go, string name) where T : Menu
		{
			// A menu component already on the object is reused rather than doubled; either way its
			// Name is set again.
			T menu = go.GetComponent<T>();
			if (menu == null)
			{
				menu = Add<T>(go);
			}
			menu.Name = name;
			return menu;
		}

		/// <summary>
		/// What the scene would have wired and the code only needs to exist: every empty field of
		/// the component that holds a GameObject or a component gets a blank child of that type,
		/// named after the field.
		/// </summary>
		public static void Fill(Component component)
		{
			// The walk goes up the base types, stopping before MonoBehaviour. With DeclaredOnly,
			// each class's private serialized fields are reached once, which GetFields on the
			// derived type alone would not return.
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					// Any field that is not serialized, or already holds a live Unity object, is
					// left untouched. Arrays, lists and other types fall through every branch
					// below.
					if (!serialized || field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}
					if (field.FieldType == typeof(GameObject))
					{
						field.SetValue(component, Child(component.gameObject, field.Name));
					}
					else if (field.FieldType == typeof(Transform))
					{
						field.SetValue(component, Child(component.gameObject, field.Name).transform);
					}
					else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
					{
						field.SetValue(component, Child(component.gameObject, field.Name).AddComponent(field.FieldType));
					}
				}
			}
		}
	}
}
