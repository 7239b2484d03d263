using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The level-object prefabs that Level loads from LevelObjects/&lt;type&gt;: the platforms and the
		/// level finish. The helpers below build any level object (enemies, items, transports ...).
		/// </summary>
		static void BuildLevelObjects()
		{
			// Widths follow the crumble sizes the pattern reader tells apart (up to 0.9 small, 1.9
			// normal, 3.1 big, wider large).
			BuildPlatform(LevelObject.ObjectType.PlatformBase, 1.4f);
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
		/// touches it and ends the level as won.
		/// </summary>
		static void BuildLevelFinish()
		{
			FinishToken chest = NewLevelObject<FinishToken>(LevelObject.ObjectType.LevelFinish, 2f, 1f);
			GameObject go = chest.gameObject;
			chest.LayoutClosedObject = Child(go, "ChestClosed");
			chest.LayoutOpenedObject = Child(go, "ChestOpened");
			chest.ChestIconSmall = Child(go, "ChestIconSmall");
			chest.ChestIconBig = Child(go, "ChestIconBig");
			chest.ChestCoinsSmallFxPrefab = FxPrefab("ChestCoinsSmall");
			chest.ChestCoinsBigFxPrefab = FxPrefab("ChestCoinsBig");
			chest.ImmuneToProjectiles = true;
			RegisterLevelObject(chest);
		}
	}
}
