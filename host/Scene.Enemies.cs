using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// An enemy whose Damage reaches the hero's MaxLife (6) strikes him down unless he stomps on
		/// it, rides, or has a shield or a bubble; a jellyfish stings for one life in six.
		/// </summary>
		const int Deadly = 6;

		/// <summary>
		/// One prefab for each enemy type, with the behaviours that make it move or shoot, the
		/// spawner, and the boss.
		/// </summary>
		static void BuildEnemies()
		{
			GameObject shot = BuildEnemyProjectile();

			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyDirtyBubble, Enemy.EnemyTypes.DirtyBubble, 0.8f, 1, Deadly), 1f, 0f, 0f));
			RegisterLevelObject(NewEnemy(LevelObject.ObjectType.EnemyHugeThug, Enemy.EnemyTypes.HugeThug, 1.2f, 3, Deadly));
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyScaryToughFish, Enemy.EnemyTypes.ScaryToughFish, 0.9f, 2, Deadly), 1.5f, 0f, 0f));
			RegisterLevelObject(Bouncing(NewEnemy(LevelObject.ObjectType.EnemyGreenSoil, Enemy.EnemyTypes.GreenSoil, 0.8f, 1, Deadly), 6f, 1.5f));
			EnemyBehaviourAttractPlayer lure = Add<EnemyBehaviourAttractPlayer>(NewEnemy(LevelObject.ObjectType.EnemyAnglerFish, Enemy.EnemyTypes.AnglerFish, 0.9f, 2, Deadly).gameObject);
			lure.MinDistance = 3f;
			lure.AttractionStrength = 10f;
			RegisterLevelObject(lure.GetComponent<Enemy>());
			Enemy ghost = TowardPlayer(NewEnemy(LevelObject.ObjectType.EnemyFlyingDutchman, Enemy.EnemyTypes.FlyingDutchman, 1f, 3, Deadly), 1f, 5f);
			ghost.CanBeKilledByJump = false;
			RegisterLevelObject(ghost);
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyJellyFish, Enemy.EnemyTypes.JellyFish, 0.6f, 1, 1), 0f, 0.5f, 1f));
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyJellyFishBlue, Enemy.EnemyTypes.JellyFish, 0.6f, 1, 1), 1f, 0f, 0f));
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyJellyFishOrange, Enemy.EnemyTypes.JellyFish, 0.6f, 1, 1), 1f, 0.5f, 1f));
			RegisterLevelObject(TowardPlayer(NewEnemy(LevelObject.ObjectType.EnemySinisterSlug, Enemy.EnemyTypes.SinisterSlug, 0.8f, 2, Deadly), 0.5f, 4f));
			RegisterLevelObject(Bouncing(NewEnemy(LevelObject.ObjectType.EnemyJumboShrimp, Enemy.EnemyTypes.JumboShrimp, 1f, 2, Deadly), 8f, 2f));
			RegisterLevelObject(Bouncing(NewEnemy(LevelObject.ObjectType.EnemyJellion, Enemy.EnemyTypes.Jellion, 0.8f, 1, Deadly), 5f, 1f));
			RegisterLevelObject(Shooting(Moving(NewEnemy(LevelObject.ObjectType.EnemyManRay, Enemy.EnemyTypes.ManRay, 1.2f, 3, Deadly), 1f, 0f, 0f), shot, 2f));
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyAtomicFlounder, Enemy.EnemyTypes.AtomicFlounder, 0.9f, 1, Deadly), 2f, 0f, 0f));
			RegisterLevelObject(Moving(NewEnemy(LevelObject.ObjectType.EnemyElectricEel, Enemy.EnemyTypes.ElectricEel, 1.2f, 2, Deadly), 2.5f, 0f, 0f));
			RegisterLevelObject(Shooting(TowardPlayer(NewEnemy(LevelObject.ObjectType.EnemyEvilAlienJellyfishOverlord, Enemy.EnemyTypes.EvilAlienJellyfishOverlord, 1f, 4, Deadly), 0.5f, 5f), shot, 2.5f));
			Enemy robot = Shooting(NewEnemy(LevelObject.ObjectType.EnemyKillerDeathRobot, Enemy.EnemyTypes.KillerDeathRobot, 1.2f, 5, Deadly), shot, 2f);
			robot.CanBeKilledByJump = false;
			RegisterLevelObject(Wreck(robot, "Scrap"));
			RegisterLevelObject(Wreck(Moving(NewEnemy(LevelObject.ObjectType.EnemyBubblePoppinBoy, Enemy.EnemyTypes.BubblePoppinBoy, 0.8f, 1, Deadly), 1f, 0f, 0f), "PoppedBubbles"));
			RegisterLevelObject(Bouncing(NewEnemy(LevelObject.ObjectType.EnemyFrogFish, Enemy.EnemyTypes.FrogFish, 0.8f, 1, Deadly), 7f, 1.5f));

			// The spawner puts one of the enemies in its list where it stands.
			GameObject spawnerObject = NewPrefab(LevelObject.ObjectType.EnemySpawner.ToString());
			LevelObjectSpawner spawner = Add<LevelObjectSpawner>(spawnerObject);
			spawner.Prefabs.AddRange(new string[] { "EnemyDirtyBubble", "EnemyScaryToughFish", "EnemyGreenSoil", "EnemyFrogFish", "EnemyJellyFish" });
			RegisterLevelObject(spawner);

			BuildBoss(shot);
		}

		static Enemy NewEnemy(LevelObject.ObjectType type, Enemy.EnemyTypes enemyType, float size, int health, int damage)
		{
			Enemy enemy = NewLevelObject<Enemy>(type, size, size);
			enemy.EnemyType = enemyType.ToString();
			enemy.Health = health;
			enemy.Damage = damage;
			return enemy;
		}

		static Enemy Moving(Enemy enemy, float speedX, float speedY, float rangeY)
		{
			EnemyBehaviourMoving moving = Add<EnemyBehaviourMoving>(enemy.gameObject);
			moving.SpeedX = speedX;
			moving.SpeedY = speedY;
			moving.RangeY = rangeY;
			return enemy;
		}

		static Enemy Bouncing(Enemy enemy, float jumpSpeed, float interval)
		{
			EnemyBehaviourBouncing bouncing = Add<EnemyBehaviourBouncing>(enemy.gameObject);
			bouncing.JumpSpeed = jumpSpeed;
			bouncing.Interval = interval;
			return enemy;
		}

		static Enemy TowardPlayer(Enemy enemy, float speed, float vision)
		{
			EnemyBehaviourMovingTowardPlayer toward = Add<EnemyBehaviourMovingTowardPlayer>(enemy.gameObject);
			toward.Speed = speed;
			toward.Vision = vision;
			toward.FlipSprite = true;
			return enemy;
		}

		static Enemy Shooting(Enemy enemy, GameObject projectile, float interval)
		{
			EnemyBehaviourShooting shooting = Add<EnemyBehaviourShooting>(enemy.gameObject);
			shooting.ProjectilePrefab = projectile;
			shooting.Interval = interval;
			shooting.ProjectileSpeed = 5f;
			return enemy;
		}

		/// <summary>
		/// What is left of the enemy shows once it is killed.
		/// </summary>
		static Enemy Wreck(Enemy enemy, string name)
		{
			Add<EnemyBehaviourObjectsOnDeath>(enemy.gameObject).ObjectsToActivate.Add(Child(enemy.gameObject, name));
			return enemy;
		}

		/// <summary>
		/// The enemies' shot: only the hero's box meets it, and he finds it in his own moves.
		/// </summary>
		static GameObject BuildEnemyProjectile()
		{
			GameObject go = NewPrefab("ProjectileEnemy");
			go.layer = LayerMask.NameToLayer("EnemyProjectile");
			Art(go, "ProjectileEnemy");
			Box(go, 0.3f, 0.3f).CollideWith = 1 << PlayerLayer;
			Projectile projectile = Add<Projectile>(go);
			projectile.ProjectileType = Projectile.ProjectileTypes.Enemy01.ToString();
			projectile.ImmuneToProjectiles = true;
			Resources.Register("Prefabs/ProjectileEnemy", go);
			return go;
		}

		/// <summary>
		/// Plankton's boss, at the top of a boss level: the camera stops under it, it shoots at the
		/// hero, and its end ends the level as won. Plankton himself sits on its edge: reached, he is
		/// surprised and escapes, which wins the level too.
		/// </summary>
		static void BuildBoss(GameObject shot)
		{
			Boss boss = NewLevelObject<Boss>(LevelObject.ObjectType.EnemyPlankton, 2f, 1.2f);
			boss.EnemyType = Enemy.EnemyTypes.Plankton.ToString();
			boss.Health = 8;
			boss.Damage = Deadly;
			boss.CanBeKilledByJump = false;
			Shooting(Moving(boss, 1f, 0f, 0f), shot, 2f);

			GameObject seat = Child(boss.gameObject, "Plankton");
			Box(seat, 0.5f, 0.8f);
			FinishPlankton plankton = Add<FinishPlankton>(seat);
			plankton.ImmuneToProjectiles = true;
			GameObject character = Child(seat, "Character");
			Art(character, "Plankton");
			plankton.PlanktonTransform = character.transform;
			plankton.CharacterAnimator = Add<Animator>(character);
			RuntimeAnimatorController controller = Controller("Plankton");
			controller.AddEvent("Surprised", 1f, "OnSurprisedAnimationFinished");
			plankton.CharacterAnimator.runtimeAnimatorController = controller;
			plankton.AnimationEventReceiver = Add<PlanktonEscapeAnimationEventReceiver>(character);
			plankton.Fire = Child(character, "Fire");
			plankton.Fire.SetActive(false);
			plankton.CoinsFxParent = seat.transform;
			plankton.CoinsFxSmallPrefab = Fx("ChestCoinsSmall");
			plankton.CoinsFxBigPrefab = Fx("ChestCoinsBig");
			// On the machine's right edge, where a hero jumping by its side reaches him.
			seat.transform.localPosition = new Vector3(1.3f, 0.5f, 0f);
			Add<BossFinishReset>(boss.gameObject);
			RegisterLevelObject(boss);
		}

		/// <summary>
		/// The level resets the boss it takes from the pool; his finish hears that reset, as the
		/// enemies' behaviours hear theirs.
		/// </summary>
		class BossFinishReset : MonoBehaviour
		{
			void Awake()
			{
				GetComponent<LevelObject>().OnReset += GetComponentInChildren<FinishPlankton>().Reset;
			}
		}
	}
}
