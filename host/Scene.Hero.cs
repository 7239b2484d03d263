using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The hero's layer: his own projectiles do not collide with it.
		/// </summary>
		public static readonly int PlayerLayer = LayerMask.NameToLayer("Player");

		/// <summary>
		/// The hero prefab that GameManager instantiates: his collision box, the parts drawn and
		/// turned, the anchors of the snout and of the power-up effects, his projectiles, and his
		/// speeds (a jump of 10 units/s against a gravity of 19.2 rises 2.6 units, over the widest
		/// gap of 2 the level generator leaves).
		/// </summary>
		static GameObject BuildHero()
		{
			GameObject go = NewPrefab("Bob");
			go.layer = PlayerLayer;
			// His position is at his feet: a platform holds him once his feet were above its top.
			Box(go, 0.6f, 0.9f).Center = new Vector2(0f, 0.45f);
			Bob bob = Add<Bob>(go);
			bob.ScorePerUnit = 45f;
			bob.MaxLife = 6;
			bob.MaxSpeedX = 15f;
			bob.MaxSpeedYDown = -12f;
			// A jump of 11 under the level's gravity of 19.2 rises 3.15: over the widest gap the level
			// makes, a gap of 2 to a broken platform and 1.11 past it (Level.cs).
			bob.JumpSpeed = 11f;
			bob.ShootAngle = 90f;

			bob.RotationCenter = Child(go, "RotationCenter").transform;
			bob.PartsTransform = Child(go, "Parts").transform;
			GameObject sprite = Child(bob.PartsTransform.gameObject, "Sprite");
			bob.BobSpriteTransform = sprite.transform;
			Art(sprite, "Bob_Idle");
			Add<Animator>(sprite).runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/Bob/Bob_Controller");
			Add<BobAnimationEventReceiver>(sprite);

			GameObject snout = Child(bob.PartsTransform.gameObject, "Snout");
			bob.SnoutTransform = snout.transform;
			bob.SnoutRenderer = Art(Child(snout, "SnoutSprite"), "Bob_Snout");
			GameObject snoutEnd = Child(snout, "SnoutEnd");
			snoutEnd.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			bob.SnoutEndTransform = snoutEnd.transform;

			bob.ShieldParentObject = Child(go, "Shield");
			bob.Shield1Transform = Child(bob.ShieldParentObject, "Shield1").transform;
			bob.Shield2Transform = Child(bob.ShieldParentObject, "Shield2").transform;
			bob.MagneticParentObject = Child(go, "Magnet");
			bob.BubbleObject = Child(go, "Bubble");
			bob.DefeatedStars = Child(go, "DefeatedStars");

			bob.ProjectileNormalPrefab = BuildProjectile("ProjectileNormal", Projectile.ProjectileTypes.Normal);
			bob.ProjectilePattyPrefab = BuildProjectile("ProjectilePatty", Projectile.ProjectileTypes.Patty);
			Resources.Register("Prefabs/Bob", go);
			return go;
		}

		/// <summary>
		/// A projectile of the hero: it hits anything but him, and other projectiles let it pass.
		/// </summary>
		static GameObject BuildProjectile(string name, Projectile.ProjectileTypes type)
		{
			GameObject go = NewPrefab(name);
			go.layer = LayerMask.NameToLayer("PlayerProjectile");
			Art(go, name);
			Box(go, 0.3f, 0.3f).CollideWith = ~(1 << PlayerLayer);
			Projectile projectile = Add<Projectile>(go);
			projectile.ProjectileType = type.ToString();
			projectile.ImmuneToProjectiles = true;
			Resources.Register("Prefabs/" + name, go);
			return go;
		}
	}
}
