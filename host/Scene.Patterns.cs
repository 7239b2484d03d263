using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// Level.Patterns, the data that the editor's tool read from the pattern prefabs: the level
		/// places a pattern by name where its description's obstacles and obstacle ranges say, each
		/// object at its offset from the level's height, platforms with the data of each behaviour
		/// the pattern platform carries (switched off unless the pattern uses it).
		/// </summary>
		static List<Pattern.PatternData> BuildPatterns()
		{
			List<Pattern.PatternData> patterns = new List<Pattern.PatternData>();

			// Platforms
			patterns.Add(NewPattern("MovingPlatforms", Moves(Ground(-1.5f, 0f), 1.2f, 0f, 0f), Moves(Ground(1.5f, 1.4f), -1.2f, 0f, 0f), Moves(Ground(0f, 2.6f), 0f, 0.8f, 1.2f)));
			patterns.Add(NewPattern("PathPlatform", Ground(-2f, 0f), Path(Ground(0f, 1.4f), 1.5f, new Vector2(2f, 0f), new Vector2(2f, 1f), new Vector2(0f, 1f)), Ground(-1.5f, 2.8f)));
			patterns.Add(NewPattern("RevolvingPlatform", Ground(-1.5f, 0f), Revolves(Ground(1f, 1.2f), new Vector2(0f, 0.8f), 90f), Ground(-1f, 3.2f)));
			patterns.Add(NewPattern("Shrinking", Shrinks(-1f, 0f), Shrinks(1.2f, 1.4f), Ground(-0.5f, 2.8f)));
			patterns.Add(NewPattern("Breakable", Breaks(Ground(-2f, 0f)), Breaks(Ground(0f, 1.3f)), Breaks(Ground(2f, 2.6f))));
			patterns.Add(NewPattern("Jittery", Jitters(Ground(-1.5f, 0f), "A", "B", "C"), Jitters(Ground(1.5f, 1.4f), "B", "A", "C"), Jitters(Ground(-1f, 2.8f), "C", "A", "B")));
			patterns.Add(NewPattern("JumpingFlash", Flashes(Ground(0f, 0f), "A", true, "B"), Flashes(Ground(1.5f, 1.4f), "B", false, "C"), Flashes(Ground(-1.5f, 2.8f), "C", false)));
			patterns.Add(NewPattern("Crumble", Crumbles("PlatformCrumble", -1.5f, 0f), Crumbles("PlatformCrumbleSmall", 1.5f, 1.4f), Crumbles("PlatformCrumbleBig", -0.5f, 2.8f)));
			patterns.Add(NewPattern("CrumbleLarge", Crumbles("PlatformCrumbleLarge", 0f, 0f), Ground(1.5f, 1.5f)));
			patterns.Add(NewPattern("Broken", Ground(0f, 0f), Broken(-1.5f, 1.1f), Ground(1.5f, 2.2f)));
			// A ceiling of blocks: a shot breaks a way through.
			patterns.Add(NewPattern("HardBlocks", Scans(Ground(0f, 0f), "HardBlocksCutscene"), Hard(-2.8f, 2f), Hard(-1.4f, 2f), Hard(0f, 2f), Hard(1.4f, 2f), Hard(2.8f, 2f), Ground(1f, 3.2f)));

			// Items, jumpers, transports
			patterns.Add(NewPattern("Friends", Ground(-2f, 0f), At("ItemFriendPuff", -2f, 0.3f), Ground(0f, 1.4f), At("ItemFriendMrKrabs", 0f, 1.7f), Ground(2f, 2.8f), At("ItemFriendSquidward", 2f, 3.1f)));
			patterns.Add(NewPattern("PowerUps", Ground(-1.5f, 0f), At("ItemShield", -1.5f, 0.3f), Ground(1.5f, 1.4f), At("ItemMagnet", 1.5f, 1.86f), Ground(0f, 2.8f), At("ItemBubbleActivator", 0f, 3.1f)));
			patterns.Add(NewPattern("Treasure", Ground(-1.5f, 0f), At("ItemClamToken", -1.5f, 0.3f), Ground(1.5f, 1.4f), At("ItemGary", 1.5f, 1.55f), Ground(0f, 2.8f), At("ItemGameCoin", -0.4f, 3.1f), At("ItemGameCoin", 0.4f, 3.1f)));
			patterns.Add(NewPattern("Pogo", Ground(0f, 0f), At("ItemPogoStick", 0f, 0.085f), Ground(-1.5f, 1.5f)));
			patterns.Add(NewPattern("Springs", Ground(0f, 0f), At("JellySpring", 0f, 0.13f), Ground(-1.5f, 1.4f), At("JumpingPatrick", -1.5f, 1.53f), Ground(1.5f, 2.8f)));
			patterns.Add(NewPattern("Taxi", Ground(0f, 0f), At("TransportTaxi", 0f, 0.13f), Ground(-1.5f, 1.4f)));
			patterns.Add(NewPattern("Whirlpool", Scans(Ground(-2f, 0f), "WhirlpoolCutscene"), At("Whirlpool", 1.3f, 1.4f), Ground(-1.5f, 1.5f), Ground(0.5f, 2.9f)));

			// Enemies
			patterns.Add(NewPattern("Jellyfish", Ground(-2f, 0f), At("EnemyJellyFish", 1f, 1f), Ground(1.5f, 1.4f), At("EnemyJellyFishBlue", -1f, 2.2f), At("EnemyJellyFishOrange", 1f, 3f), Ground(-1f, 2.8f), At("ItemOintment", -1f, 3.1f)));
			foreach (string enemy in new string[] { "DirtyBubble", "HugeThug", "ScaryToughFish", "GreenSoil", "AnglerFish", "FlyingDutchman", "SinisterSlug", "JumboShrimp", "Jellion",
				"ManRay", "AtomicFlounder", "ElectricEel", "EvilAlienJellyfishOverlord", "KillerDeathRobot", "BubblePoppinBoy", "FrogFish", "Spawner" })
			{
				patterns.Add(NewPattern(enemy, Ground(-1.8f, 0f), Ground(1.8f, 1.4f), At("Enemy" + enemy, 0f, 2.4f), Ground(-1.2f, 2.8f)));
			}
			// One of several, as the editor's tool turns a spawner into the names it could spawn.
			Pattern.PatternObjectData either = At("EnemyFrogFish", 0.5f, 2.4f);
			either.LevelObjectTypeNames.AddRange(new string[] { "EnemyGreenSoil", "EnemyJumboShrimp" });
			patterns.Add(NewPattern("Hoppers", Ground(-1.8f, 0f), Ground(1.8f, 1.4f), either, Ground(-1.2f, 2.8f)));

			// Plankton's boss above a field of platforms, at the top of a boss level.
			patterns.Add(NewPattern("PlanktonBoss", Scans(Ground(-2.2f, 0f), "BossCutscene"), Ground(0f, 0f), Ground(2.2f, 0f), Ground(-1.1f, 1.4f), Ground(1.1f, 1.4f),
				Ground(-2.5f, 2.8f), Ground(2.5f, 2.8f), At("EnemyPlankton", 0f, 5f)));
			return patterns;
		}

		static Pattern.PatternData NewPattern(string name, params Pattern.PatternObjectData[] objects)
		{
			Pattern.PatternData pattern = new Pattern.PatternData();
			pattern.Name = name;
			pattern.ObjectDataList.AddRange(objects);
			return pattern;
		}

		/// <summary>
		/// A level object of that type at that offset.
		/// </summary>
		static Pattern.PatternObjectData At(string type, float x, float y)
		{
			Pattern.PatternObjectData data = new Pattern.PatternObjectData();
			data.LevelObjectTypeNames.Add(type);
			data.LocalPosition = new Vector3(x, y, 0f);
			data.Scale = Vector3.one;
			data.Rotation = Quaternion.identity;
			return data;
		}

		/// <summary>
		/// A platform landed on from above, with its behaviours off.
		/// </summary>
		/// <summary>
		/// The platform starts that tutorial when the hero climbs past it.
		/// </summary>
		static Pattern.PatternObjectData Scans(Pattern.PatternObjectData platform, string tutorial)
		{
			platform.TutorialName = tutorial;
			return platform;
		}

		static Pattern.PatternObjectData Ground(float x, float y, string type = "PlatformBase")
		{
			Pattern.PatternObjectData data = At(type, x, y);
			data.HasPlatform = true;
			data.PlatformType = "Normal";
			data.OneWayCollision = data.SolidCollision = true;
			data.CanSpawnCoins = data.CanSpawnSprings = data.CanSpawnTransports = data.CanSpawnFriends = true;
			data.DataBreakable = new PlatformBehaviour.PlatformBehaviourData();
			data.DataBroken = new PlatformBehaviour.PlatformBehaviourData();
			data.DataCrumbleOverTime = new PlatformBehaviourCrumbleOverTime.Data();
			data.DataHard = new PlatformBehaviour.PlatformBehaviourData();
			data.DataJittery = new PlatformBehaviourJittery.Data();
			data.DataJumpingFlash = new PlatformBehaviourJumpingFlash.Data();
			data.DataMoving = new PlatformBehaviourMoving.Data();
			data.DataPath = new PlatformBehaviourPath.Data();
			data.DataRevolving = new PlatformBehaviourRevolving.Data();
			data.DataShrinking = new PlatformBehaviourShrinking.Data();
			return data;
		}

		static Pattern.PatternObjectData Moves(Pattern.PatternObjectData data, float speedX, float speedY, float rangeY)
		{
			data.DataMoving.Enabled = true;
			data.DataMoving.SpeedX = speedX;
			data.DataMoving.SpeedY = speedY;
			data.DataMoving.RangeY = rangeY;
			return data;
		}

		static Pattern.PatternObjectData Path(Pattern.PatternObjectData data, float speed, params Vector2[] points)
		{
			data.DataPath.Enabled = true;
			data.DataPath.Speed = speed;
			data.DataPath.Points.AddRange(points);
			return data;
		}

		static Pattern.PatternObjectData Revolves(Pattern.PatternObjectData data, Vector2 pivot, float speed)
		{
			data.DataRevolving.Enabled = true;
			data.DataRevolving.Pivot = pivot;
			data.DataRevolving.Speed = speed;
			return data;
		}

		static Pattern.PatternObjectData Breaks(Pattern.PatternObjectData data)
		{
			data.DataBreakable.Enabled = true;
			return data;
		}

		/// <summary>
		/// A block, solid from every side, that a shot breaks.
		/// </summary>
		static Pattern.PatternObjectData Hard(float x, float y)
		{
			Pattern.PatternObjectData data = Ground(x, y);
			data.OneWayCollision = false;
			data.CanSpawnCoins = data.CanSpawnSprings = data.CanSpawnTransports = data.CanSpawnFriends = false;
			data.DataHard.Enabled = true;
			return data;
		}

		/// <summary>
		/// Landed on, it and its siblings (by Id) are shoved sideways.
		/// </summary>
		static Pattern.PatternObjectData Jitters(Pattern.PatternObjectData data, string id, params string[] siblings)
		{
			data.Id = id;
			data.DataJittery.Enabled = true;
			data.DataJittery.SwitchTime = 0.5f;
			data.DataJittery.MinimumMovement = 0.5f;
			data.DataJittery.MaximumMovement = 2f;
			data.DataJittery.SiblingJitteryPlatforms.AddRange(siblings);
			return data;
		}

		/// <summary>
		/// Good for one jump: landed on, it goes and the platforms it names (by Id) appear.
		/// </summary>
		static Pattern.PatternObjectData Flashes(Pattern.PatternObjectData data, string id, bool atStart, params string[] activates)
		{
			data.Id = id;
			data.DataJumpingFlash.Enabled = true;
			data.DataJumpingFlash.ActivatedAtStart = atStart;
			data.DataJumpingFlash.PlatformsToActivateOnHit.AddRange(activates);
			return data;
		}

		static Pattern.PatternObjectData Crumbles(string type, float x, float y)
		{
			Pattern.PatternObjectData data = Ground(x, y, type);
			data.DataCrumbleOverTime.Enabled = true;
			data.DataCrumbleOverTime.TimeToCrumble = 1.5f;
			data.DataCrumbleOverTime.WaitForHit = true;
			return data;
		}

		static Pattern.PatternObjectData Shrinks(float x, float y)
		{
			Pattern.PatternObjectData data = Ground(x, y, "PlatformStreching");
			data.DataShrinking.Enabled = true;
			data.DataShrinking.MinimumScale = 0.3f;
			data.DataShrinking.Period = 3f;
			return data;
		}

		/// <summary>
		/// A broken platform gives no bounce: it breaks under the hero.
		/// </summary>
		static Pattern.PatternObjectData Broken(float x, float y)
		{
			Pattern.PatternObjectData data = Ground(x, y, "PlatformBroken");
			data.PlatformType = "Broken";
			data.SolidCollision = false;
			data.CanSpawnCoins = data.CanSpawnSprings = data.CanSpawnTransports = data.CanSpawnFriends = false;
			data.DataBroken.Enabled = true;
			data.DataMoving.Enabled = true;
			return data;
		}
	}
}
