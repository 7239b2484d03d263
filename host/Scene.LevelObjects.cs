using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The level-object prefabs that Level loads from LevelObjects/&lt;type&gt;, one for each type:
		/// platforms, items, jumpers, transports, enemies, the whirlpool and the level finish.
		/// </summary>
		static void BuildLevelObjects()
		{
			_fxPrefabs.Clear();
			// Widths follow the crumble sizes the pattern reader tells apart (up to 0.9 small, 1.9
			// normal, 3.1 big, wider large).
			BuildPatternPlatform();
			BuildPlatform(LevelObject.ObjectType.PlatformNormalTiny, 0.5f);
			BuildPlatform(LevelObject.ObjectType.PlatformNormalSmall, 0.8f);
			BuildPlatform(LevelObject.ObjectType.PlatformNormal, 1.4f);
			BuildPlatform(LevelObject.ObjectType.PlatformNormalBig, 2.5f);
			BuildPlatform(LevelObject.ObjectType.PlatformNormalLarge, 3.5f);
			BuildPlatform(LevelObject.ObjectType.PlatformNormalHuge, 4.5f);

			// A broken platform gives no bounce: it breaks in two under the hero.
			Platform broken = NewPlatform(LevelObject.ObjectType.PlatformBroken, 1.4f, "Broken");
			broken.SolidCollision = false;
			broken.CanSpawnCoins = broken.CanSpawnSprings = broken.CanSpawnTransports = broken.CanSpawnFriends = false;
			PlatformBehaviourBroken halves = Add<PlatformBehaviourBroken>(broken.gameObject);
			halves.LeftPart = Child(broken.gameObject, "LeftPart");
			halves.RightPart = Child(broken.gameObject, "RightPart");
			Add<PlatformBehaviourMoving>(broken.gameObject);
			RegisterLevelObject(broken);

			BuildCrumble(LevelObject.ObjectType.PlatformCrumbleSmall, 0.8f);
			BuildCrumble(LevelObject.ObjectType.PlatformCrumble, 1.4f);
			BuildCrumble(LevelObject.ObjectType.PlatformCrumbleBig, 2.5f);
			BuildCrumble(LevelObject.ObjectType.PlatformCrumbleLarge, 3.5f);

			Platform stretching = NewPlatform(LevelObject.ObjectType.PlatformStreching, 1.4f, "Normal");
			Add<PlatformBehaviourShrinking>(stretching.gameObject);
			RegisterLevelObject(stretching);

			BuildLevelFinish();
			BuildItems();
			BuildJumpers();
			BuildTransports();
			BuildEnemies();
			BuildAnimationEvents();

			// The whirlpool draws in a hero who touches it.
			Whirlpool whirlpool = NewLevelObject<Whirlpool>(LevelObject.ObjectType.Whirlpool, 1.6f, 1.6f);
			whirlpool.ImmuneToProjectiles = true;
			RegisterLevelObject(whirlpool);
		}

		/// <summary>
		/// The platform of the patterns: it carries every behaviour a pattern may switch on, each off
		/// until the pattern's data says otherwise.
		/// </summary>
		static void BuildPatternPlatform()
		{
			Platform platform = NewPlatform(LevelObject.ObjectType.PlatformBase, 1.4f, "Normal");
			GameObject go = platform.gameObject;
			Add<PlatformBehaviourBreakable>(go).enabled = false;
			PlatformBehaviourHard hard = Add<PlatformBehaviourHard>(go);
			hard.BreakFXPrefab = Fx("BlockBreak");
			hard.enabled = false;
			Add<PlatformBehaviourJittery>(go).enabled = false;
			Add<PlatformBehaviourJumpingFlash>(go).enabled = false;
			Add<PlatformBehaviourMoving>(go).enabled = false;
			Add<PlatformBehaviourPath>(go).enabled = false;
			Add<PlatformBehaviourRevolving>(go).enabled = false;
			RegisterLevelObject(platform);
		}

		/// <summary>
		/// A platform of the standard kinds: it can be set moving by the level generator.
		/// </summary>
		static void BuildPlatform(LevelObject.ObjectType type, float width)
		{
			Platform platform = NewPlatform(type, width, "Normal");
			Add<PlatformBehaviourMoving>(platform.gameObject);
			RegisterLevelObject(platform);
		}

		static void BuildCrumble(LevelObject.ObjectType type, float width)
		{
			Platform platform = NewPlatform(type, width, "Normal");
			PlatformBehaviourCrumbleOverTime crumble = Add<PlatformBehaviourCrumbleOverTime>(platform.gameObject);
			crumble.WaitForHit = true;
			// Three pieces, dropping one after the other.
			for (int i = 0; i < 3; ++i)
			{
				PlatformBehaviourCrumbleOverTime.CrumbleList list = new PlatformBehaviourCrumbleOverTime.CrumbleList();
				PlatformBehaviourCrumbleOverTime.CrumblePart part = new PlatformBehaviourCrumbleOverTime.CrumblePart();
				part.GameObject = Child(platform.gameObject, "Piece" + i);
				part.GameObject.transform.localPosition = new Vector3((i - 1) * width / 3f, 0f, 0f);
				list.Crumbles.Add(part);
				crumble.Crumbles.Add(list);
			}
			RegisterLevelObject(platform);
		}

		/// <summary>
		/// A platform landed on from above, on which coins, springs, transports and friends may be
		/// placed; projectiles fly through it. Add its behaviours, then RegisterLevelObject.
		/// </summary>
		public static Platform NewPlatform(LevelObject.ObjectType type, float width, string platformType)
		{
			Platform platform = NewLevelObject<Platform>(type, width, 0.3f);
			platform.PlatformType = platformType;
			platform.OneWayCollision = true;
			platform.SolidCollision = true;
			platform.ImmuneToProjectiles = true;
			platform.CanSpawnCoins = platform.CanSpawnSprings = platform.CanSpawnTransports = platform.CanSpawnFriends = true;
			// Patterns switch the scanner on for the platforms that start a tutorial.
			Add<TutorialPlatformScanner>(platform.gameObject).enabled = false;
			return platform;
		}

		/// <summary>
		/// The root of a level-object prefab of that type, with its art and a collision box of that
		/// size around its position, and the component T; set its fields, then RegisterLevelObject.
		/// </summary>
		public static T NewLevelObject<T>(LevelObject.ObjectType type, float width, float height) where T : LevelObject
		{
			GameObject go = NewPrefab(type.ToString());
			Art(go, type.ToString());
			Box(go, width, height);
			return Add<T>(go);
		}

		/// <summary>
		/// Registers the prefab as LevelObjects/&lt;type&gt;, after filling the component links its
		/// OnValidate fills in the editor.
		/// </summary>
		public static void RegisterLevelObject(LevelObject levelObject)
		{
			Validate(levelObject);
			Resources.Register("LevelObjects/" + levelObject.name, levelObject.gameObject);
		}

		/// <summary>
		/// What the editor does when a prefab is saved: runs the component's OnValidate, if any.
		/// </summary>
		public static void Validate(Component component)
		{
			MethodInfo onValidate = component.GetType().GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (onValidate != null)
			{
				onValidate.Invoke(component, null);
			}
		}

		public static CollisionBoxBehaviour Box(GameObject go, float width, float height)
		{
			CollisionBoxBehaviour box = Add<CollisionBoxBehaviour>(go);
			box.Size = new Vector2(width, height);
			return box;
		}

		/// <summary>
		/// A sprite renderer showing a blank sprite of that name.
		/// </summary>
		public static SpriteRenderer Art(GameObject go, string spriteName)
		{
			SpriteRenderer renderer = Add<SpriteRenderer>(go);
			renderer.sprite = Resources.Load<Sprite>("Textures/" + spriteName);
			return renderer;
		}

		static readonly Dictionary<string, GameObject> _fxPrefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// The effect prefab of that name, built the first time it is asked for.
		/// </summary>
		public static GameObject Fx(string name)
		{
			GameObject fx;
			if (!_fxPrefabs.TryGetValue(name, out fx))
			{
				fx = _fxPrefabs[name] = FxPrefab(name);
			}
			return fx;
		}

		/// <summary>
		/// An effect prefab (FXBase over a particle system that plays once, for a second, when told).
		/// </summary>
		public static GameObject FxPrefab(string name)
		{
			GameObject fx = NewPrefab(name);
			ParticleSystem particles = Add<ParticleSystem>(fx);
			particles.loop = false;
			particles.playOnAwake = false;
			particles.startLifetime = 1f;
			Add<FXBase>(fx);
			Resources.Register("FX/" + name, fx);
			return fx;
		}

		/// <summary>
		/// The finish of a story level: the token chest at LevelHeight, which opens when the hero
		/// touches it and ends the level as won. The level spawns this one prefab; a boss level's
		/// Plankton rides the boss (EnemyPlankton).
		/// </summary>
		static void BuildLevelFinish()
		{
			FinishToken chest = NewLevelObject<FinishToken>(LevelObject.ObjectType.LevelFinish, 2f, 1f);
			GameObject go = chest.gameObject;
			chest.LayoutClosedObject = Child(go, "ChestClosed");
			chest.LayoutOpenedObject = Child(go, "ChestOpened");
			chest.ChestIconSmall = Child(go, "ChestIconSmall");
			chest.ChestIconBig = Child(go, "ChestIconBig");
			chest.ChestCoinsSmallFxPrefab = Fx("ChestCoinsSmall");
			chest.ChestCoinsBigFxPrefab = Fx("ChestCoinsBig");
			chest.ImmuneToProjectiles = true;
			// The chest stands on the finish line, across the screen: a hero carried there by a
			// transport is let go of at the finish.
			GameObject line = Child(go, "FinishLine");
			line.transform.localPosition = new Vector3(0f, -0.6f, 0f);
			Box(line, 7f, 0.2f);
			Add<FinishLine>(line).ImmuneToProjectiles = true;
			RegisterLevelObject(chest);
		}
	}
}
