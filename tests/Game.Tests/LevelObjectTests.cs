using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The level objects in a run of level 1: each is put by the level's own spawning where the hero
	/// meets it, and what it did is read from the game.
	/// </summary>
	public class LevelObjectTests
	{
		/// <summary>
		/// A player past the tutorials of the first level, the first death and the first power-up.
		/// </summary>
		static Play NewRun()
		{
			Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":395269},\"floats\":{},\"strings\":{}}");
			play.Do("tap Story", "tap 1", "tap Play");
			return play;
		}

		static Bob Hero
		{
			get { return GameManager.sInstance.Bob; }
		}

		static void WaitUntil(Play play, Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); ++i)
			{
				play.Do("wait 0.1");
			}
		}

		static void WaitDropping(Play play)
		{
			WaitUntil(play, () => Hero.Velocity.y < -2f);
		}

		/// <summary>
		/// An object of that type, from the level's pool, that far from the hero.
		/// </summary>
		static T Put<T>(LevelObject.ObjectType type, float dx, float dy) where T : LevelObject
		{
			LevelObject levelObject = Level.sInstance.GetOrCreateLevelObject(type);
			levelObject.Position = Hero.CachedTransform.position + new Vector3(dx, dy, 0f);
			return (T)levelObject;
		}

		/// <summary>
		/// The level's pattern of that name, placed as the level places it, with its origin that far
		/// from the hero.
		/// </summary>
		static List<LevelObject> Place(string name, float dx, float dy)
		{
			Vector3 origin = Hero.CachedTransform.position + new Vector3(dx, dy, 0f);
			List<LevelObject> placed = new List<LevelObject>();
			foreach (Pattern.PatternObjectData data in Level.sInstance.Patterns.Find(pattern => pattern.Name == name).ObjectDataList)
			{
				LevelObject levelObject = Level.sInstance.GetOrCreateLevelObject((LevelObject.ObjectType)Enum.Parse(typeof(LevelObject.ObjectType), data.LevelObjectTypeNames[0]), data, origin.y);
				levelObject.Position += new Vector3(origin.x, 0f, 0f);
				placed.Add(levelObject);
			}
			placed.ForEach(levelObject => levelObject.ReDoLinks(placed));
			return placed;
		}

		[Fact]
		public void PatternPlatformsGiveWayBreakAndAreShotThrough()
		{
			using (Play play = NewRun())
			{
				WaitDropping(play);
				List<LevelObject> stairs = Place("Breakable", 2f, -0.4f);
				play.Do("wait 0.3");
				Assert.False(stairs[0].gameObject.activeSelf);
				Assert.True(Hero.Velocity.y > 0f);
				Assert.Contains(" breakable", play.Screen);

				// One whose breaking the pattern switched off lets the hero through without breaking
				// or counting for the safari; the next one does both.
				WaitDropping(play);
				int found = PlayerProfile.Instance.GetSafariIdCount();
				Put<Platform>(LevelObject.ObjectType.PlatformBroken, 0f, -0.4f).BehaviourBroken.SetData(new PlatformBehaviour.PlatformBehaviourData());
				play.Do("wait 0.3");
				Assert.Equal(1, PlayerProfile.Instance.NumOfBrokenPlatforms);
				Assert.Equal(found, PlayerProfile.Instance.GetSafariIdCount());
				Put<Platform>(LevelObject.ObjectType.PlatformBroken, 0f, -1f);
				play.Do("wait 0.1");
				Assert.Equal(2, PlayerProfile.Instance.NumOfBrokenPlatforms);
				Assert.Equal(found + 1, PlayerProfile.Instance.GetSafariIdCount());
				Assert.True(Hero.Velocity.y < 0f);

				List<LevelObject> ceiling = Place("HardBlocks", 0f, 0f);
				Assert.Equal(5, ceiling.FindAll(block => block.GetComponent<CollisionBoxBehaviour>().enabled && ((Platform)block).BehaviourHard.enabled).Count);
				play.Do("touch");
				Assert.Single(ceiling.FindAll(block => ((Platform)block).BehaviourHard.enabled && !block.GetComponent<CollisionBoxBehaviour>().enabled));
			}
		}

		[Fact]
		public void ALiftKeepsToItsRangeAndAPlatformWithNoTimeToCrumbleDropsAtOnce()
		{
			using (Play play = NewRun())
			{
				// The pattern's lift rises 1.2 above its start and comes back down.
				LevelObject lift = Place("MovingPlatforms", 0f, 1f)[2];
				float start = lift.Position.y;
				for (int frame = 0; frame < 100; ++frame)
				{
					play.Do("wait 0.03");
					Assert.InRange(lift.Position.y - start, -0.01f, 1.21f);
				}

				// A platform with no time to crumble drops all its pieces at once.
				PlatformBehaviourCrumbleOverTime.Data crumble = Level.sInstance.Patterns.Find(pattern => pattern.Name == "Crumble").ObjectDataList[0].DataCrumbleOverTime;
				crumble.WaitForHit = false;
				crumble.TimeToCrumble = 0f;
				Platform crumbling = (Platform)Place("Crumble", 0f, 4f)[0];
				play.Do("wait 0.5");
				Assert.True(crumbling.BehaviourCrumbleOverTime.Crumbles.TrueForAll(list => list.Crumbles[0].GameObject.transform.localPosition.y < 0f));
			}
		}

		[Fact]
		public void ATouchShotOrAStompKillsAnEnemyAndAnEnemyMetKillsTheHero()
		{
			using (Play play = NewRun())
			{
				Enemy shot = Put<Enemy>(LevelObject.ObjectType.EnemyDirtyBubble, 0f, 4f);
				play.Do("touch");
				Assert.True(shot.Killed);
				Assert.Equal(1, PlayerProfile.Instance.NumOfShotsFired);

				WaitDropping(play);
				Enemy stomped = Put<Enemy>(LevelObject.ObjectType.EnemyHugeThug, 0f, -1.5f);
				WaitUntil(play, () => stomped.Killed);
				Assert.True(stomped.Killed);
				Assert.True(Hero.Velocity.y > Hero.JumpSpeed);

				WaitUntil(play, () => Hero.Velocity.y > 5f);
				Enemy met = Put<Enemy>(LevelObject.ObjectType.EnemyHugeThug, 0f, 1f);
				Assert.Contains(" dead", play.Do("wait 3"));
				Assert.False(met.Killed);
				Assert.Contains("FailText", play.Do("wait 6"));
			}
		}

		[Fact]
		public void ACoinPaysAndAShieldTakesTheBlowOfAnEnemy()
		{
			using (Play play = NewRun())
			{
				WaitDropping(play);
				Put<LevelObject>(LevelObject.ObjectType.ItemGameCoin, 0f, -0.3f);
				Assert.Contains("Coins: 10", play.Do("wait 0.3"));

				WaitDropping(play);
				Put<LevelObject>(LevelObject.ObjectType.ItemShield, 0f, -0.3f);
				Assert.Contains(", shielded", play.Do("wait 0.3"));
				Enemy enemy = Put<Enemy>(LevelObject.ObjectType.EnemyHugeThug, 0f, 0.5f);
				string screen = play.Do("wait 0.3");
				Assert.True(enemy.Killed);
				Assert.DoesNotContain(", shielded", screen);
				Assert.False(Hero.Falling);
			}
		}

		[Fact]
		public void ASpringThrowsTheHeroHigherAndBalloonsCarryHimUpAndLetGo()
		{
			using (Play play = NewRun())
			{
				WaitDropping(play);
				Put<LevelObject>(LevelObject.ObjectType.JellySpring, 0f, -0.4f);
				WaitUntil(play, () => Hero.Velocity.y > 0f);
				Assert.True(Hero.Velocity.y > 1.5f * Hero.JumpSpeed);

				WaitDropping(play);
				Put<LevelObject>(LevelObject.ObjectType.TransportBalloons, 0f, -0.5f);
				float start = Hero.CachedTransform.position.y;
				Assert.Contains(", carried", play.Do("wait 0.5"));
				WaitUntil(play, () => !Hero.IsTransported());
				// Carried for the balloons' distance (GameData: 30).
				Assert.InRange(Hero.CachedTransform.position.y - start, 29f, 33f);
				Assert.DoesNotContain(", carried", play.Screen);
			}
		}

		[Fact]
		public void PlanktonReachedIsSurprisedAndEscapesWhichWinsTheLevel()
		{
			using (Play play = NewRun())
			{
				// Plankton sits on the right edge of his machine, which moves to the right: the hero
				// jumps by its side.
				WaitUntil(play, () => Hero.Velocity.y > 5f);
				Boss boss = Put<Boss>(LevelObject.ObjectType.EnemyPlankton, -1.8f, 0.5f);
				FinishPlankton plankton = boss.GetComponentInChildren<FinishPlankton>();
				play.Do("wait 0.3");
				Assert.False(Hero.Falling);
				// His surprised animation ends, then he flies off.
				Assert.False(plankton.Fire.activeSelf);
				string screen = play.Do("wait 1", "wait 2");
				Assert.True(plankton.Fire.activeSelf);
				Assert.Contains("WinText", screen);
				Assert.Contains("Coins: 200", screen);
			}
		}

		[Fact]
		public void PlanktonReachedOnALevelAlreadyWonPaysTwentyAndSitsBackOnTheBossForTheNextTry()
		{
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":395269,\"PlayerProfile.Game.Level\":1},\"floats\":{},\"strings\":{}}"))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				WaitUntil(play, () => Hero.Velocity.y > 5f);
				Boss boss = Put<Boss>(LevelObject.ObjectType.EnemyPlankton, -1.8f, 0.5f);
				FinishPlankton plankton = boss.GetComponentInChildren<FinishPlankton>();
				Vector3 seated = plankton.PlanktonTransform.localPosition;
				string screen = play.Do("wait 0.3", "wait 1", "wait 2");
				Assert.True(plankton.Fire.activeSelf);
				Assert.Contains("Coins: 20\n", screen);

				// The next try pools a new boss as it starts; the one after it is the boss he flew off.
				play.Do("tap TryAgain");
				Put<Boss>(LevelObject.ObjectType.EnemyPlankton, 1.8f, 5f);
				Assert.Same(boss, Put<Boss>(LevelObject.ObjectType.EnemyPlankton, -1.8f, 5f));
				Assert.False(plankton.Fire.activeSelf);
				Assert.Equal(seated, plankton.PlanktonTransform.localPosition);
			}
		}

		[Fact]
		public void AHeroCarriedToTheFinishIsLetGoAtItsLineAndOpensTheChest()
		{
			using (Play play = NewRun())
			{
				WaitDropping(play);
				Put<LevelObject>(LevelObject.ObjectType.TransportRocket, 0f, -0.5f);
				play.Do("wait 0.2");
				Assert.True(Hero.IsTransported());
				// The rocket would go 80 units; level 1 is 50 high.
				WaitUntil(play, () => !Hero.IsTransported());
				Assert.InRange(Hero.CachedTransform.position.y, 48f, 53f);
				Assert.Contains("WinText", play.Do("wait 5"));
			}
		}

		[Fact]
		public void TheBossDestroyedEndsTheLevelAsWon()
		{
			using (Play play = NewRun())
			{
				// A shield destroys the enemy it meets, the boss too.
				Hero.SetShieldTime(float.PositiveInfinity);
				WaitUntil(play, () => Hero.Velocity.y > 5f);
				Boss boss = Put<Boss>(LevelObject.ObjectType.EnemyPlankton, 0f, 1f);
				string screen = play.Do("wait 1");
				Assert.True(boss.Killed);
				Assert.Contains("WinText", screen);
			}
		}
	}
}
