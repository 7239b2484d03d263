/*
 * Fires a projectile toward Bob's current position every Interval seconds while the enemy is
 * alive. It shoots from ShootPosition, or from the enemy's own transform if none is set.
 * Projectiles come from a per-enemy pool: any that is no longer Alive is reused, and otherwise a
 * new one is instantiated from the prefab and kept. A shoot sound plays only for the two enemy
 * types that have one.
 */
using System.Collections.Generic;
using UnityEngine;

class EnemyBehaviourShooting : EnemyBehaviour
{
	protected override void Awake()
	{
		base.Awake();

		// Use enemy's transform if no transform is assigned.
		if (ShootPosition == null)
		{
			ShootPosition = _enemy.CachedTransform;
		}
	}

	void Update()
	{
		if (_enemy.Killed)
		{
			return;
		}

		// Shoot if we can!
		if (_timeLeftBeforeShooting > 0)
		{
			// The timer starts at zero and is only counted down while positive, so shooting begins
			// only after OnReset has set it to Interval.
			_timeLeftBeforeShooting -= GameTime.DeltaTime;
			if (_timeLeftBeforeShooting <= 0)
			{
				Vector2 playerPos = new Vector2(GameManager.sInstance.Bob.CachedTransform.position.x - _enemy.Position.x, GameManager.sInstance.Bob.CachedTransform.position.y - _enemy.Position.y);

				Projectile projectile = GetOrCreateProjectile();
				// The direction is normalized, so ProjectileSpeed alone sets how fast the shot
				// travels.
				projectile.Activate(ShootPosition.position, playerPos.normalized * ProjectileSpeed, _enemy);

				_timeLeftBeforeShooting = Interval;

				PlayShootSound();
			}
		}
	}

	private void PlayShootSound()
	{
		string audioEvent = null;

		// Set audio event based on enemy type.
		switch (_enemy.GetEnemyType())
		{
			case Enemy.EnemyTypes.ManRay:
				audioEvent = "AudioObjectEvent_ManRay_Shoot";
				break;

			case Enemy.EnemyTypes.Plankton:
				audioEvent = "AudioObjectEvent_Plankton_Shoot";
				break;
		}

		// Play shoot sound if set.
		if (!string.IsNullOrEmpty(audioEvent))
		{
			SellariaAudioManager.PlayEvent(audioEvent, _enemy.CachedTransform);
		}
	}

	protected override void OnReset()
	{
		base.OnReset();

		_timeLeftBeforeShooting = Interval;
	}

	private Projectile GetOrCreateProjectile()
	{
		// Find inactive projectile in list...
		foreach (Projectile projectile in _projectiles)
		{
			// Returns the first projectile in list order that is free; the pool never shrinks.
			if (!projectile.Alive)
			{
				return projectile;
			}
		}

		// ...or create it!
		GameObject go = Instantiate(ProjectilePrefab) as GameObject;
		Projectile newProjectile = go.GetComponent<Projectile>();
		// Parenting under the level rather than the enemy means live shots do not follow the
		// enemy's transform.
		newProjectile.CachedTransform.parent = Level.sInstance.CachedTransform;
		_projectiles.Add(newProjectile);

		return newProjectile;
	}

	public GameObject ProjectilePrefab;
	public Transform ShootPosition;

	private float _timeLeftBeforeShooting;

	private List<Projectile> _projectiles = new List<Projectile>();

	[Range(0.5f, 10.0f)]
	public float Interval = 1;
	[Range(1, 30.0f)]
	public float ProjectileSpeed = 1;
}
