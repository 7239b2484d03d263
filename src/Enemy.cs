/*
 * Base enemy that dies once health reaches zero or below, and shows its death either through
 * attached FX prefabs or, when none are attached, by falling and spinning in code. Each frame,
 * Update checks for death, moves the enemy, adds a decaying shake after hits and checks for its
 * first appearance on screen. Kill disables collisions, starts effects and sounds, and raises
 * OnDeath. Reset restores the spawn state for reuse, and CanBeRecycled waits for any death FX to
 * finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : VisualLevelObject
{
	public enum EnemyTypes
	{
		DirtyBubble,
		HugeThug,
		ScaryToughFish,
		GreenSoil,
		AnglerFish,
		FlyingDutchman,
		JellyFish,
		SinisterSlug,
		JumboShrimp,
		Jellion,
		ManRay,
		AtomicFlounder,
		ElectricEel,
		EvilAlienJellyfishOverlord,
		KillerDeathRobot,
		BubblePoppinBoy,
		FrogFish,
        Plankton,
		Undefined
	}

    /// <summary>
    /// Kept as a string chosen from EnemyTypes in the inspector; GetEnemyType parses it on first
    /// use and caches the result.
    /// </summary>
    [StringEnumAttribute(typeof(EnemyTypes))]
    public string EnemyType = System.Enum.GetName(typeof(Enemy.EnemyTypes), EnemyTypes.Undefined);
    public int Health = 0;
	public int Damage = 42;
	public bool CanBeKilledByJump = true;
	/// <summary>
	/// Without this flag, owning the shot-power upgrade makes every projectile hit deal 100 damage.
	/// </summary>
	public bool ImmuneToPowerShot;

	public List<GameObject> FXPrefabsOnKilled = new List<GameObject>();
	private bool _useCodeFX = true; // If no prefabs are added, then we will use the original code FX instead
	private List<FXBase> _fxsOnKilled = new List<FXBase>();

	// Status
	public bool Killed { get { return _killed; } }
	private bool _killed = false;
    protected EnemyTypes _cachedType;
	protected bool _hasCachedType = false;
	/// <summary>
	/// Set the first time the enemy's visual bottom is below the camera top, so that check runs
	/// only once per spawn.
	/// </summary>
	private bool _wasOnScreen = false;

	// Spawning
	private int _originalHealth;

	// Movement
	private Vector3 _speed;
	/// <summary>
	/// Degrees per second about z; zero until Kill picks a random value, and applied only with code
	/// FX.
	/// </summary>
	private float _rotationSpeed;

	// Shake on HIt
	private float _shakePhase = 0f;
	/// <summary>
	/// Decays by 0.5 per second, so a hit's 0.15 shakes for about 0.3 seconds.
	/// </summary>
	private float _shakeIntensity = 0f;
	/// <summary>
	/// Offset applied last frame; it is removed before the new one is added, so the shake does not
	/// drift the enemy.
	/// </summary>
	private Vector3 _shakeOffset = Vector3.zero;

	private SpriteRenderer _spriteRenderer;

	public delegate void OnDeathHandler();
	public event OnDeathHandler OnDeath = () => { };

	protected override void Awake()
	{
		_spriteRenderer = CachedGameObject.GetComponentInChildren<SpriteRenderer>();
		_fxsOnKilled = FXBase.InstantiatePrefabs(FXPrefabsOnKilled, CachedTransform);
		// The mode is fixed here: with no prefab FX instantiated, death uses the code-driven fall
		// and spin.
		_useCodeFX = _fxsOnKilled.Count == 0;

		base.Awake();

		// Init data
		_originalHealth = Health;
	}

	protected virtual void Update()
	{
		UpdateKillStatus();

		if (_killed && _useCodeFX)
		{
			// Only code-FX deaths fall; with prefab FX the sprite is hidden and the enemy stays in
			// place while the effects play.
			_speed.y += GameManager.sInstance.Gravity * GameTime.DeltaTime;
		}

		Vector3 cachedPosition = CachedTransform.position;
		// _speed is changed only by the gravity above and zeroed on Reset, so a live enemy gets no
		// motion from this step.
		cachedPosition += _speed * GameTime.DeltaTime;

		if (_shakeIntensity > 0f)
		{
			cachedPosition -= _shakeOffset;
			// Sine of a phase that advances 60 radians per second; e.g. after 1/60 s the phase is
			// 1 and the offset is about 0.84 times the intensity.
			_shakeOffset.x = Mathf.Sin(_shakePhase) * _shakeIntensity;
			_shakePhase += 60f * GameTime.DeltaTime;
			_shakeIntensity -= 0.5f * GameTime.DeltaTime;
			cachedPosition += _shakeOffset;
		}

		Position = cachedPosition;

		if (_useCodeFX)
		{
			// Rotation speed stays zero until Kill, so live enemies do not turn.
			CachedTransform.Rotate(new Vector3(0f, 0f, 1f), _rotationSpeed * GameTime.DeltaTime);
		}

		UpdateBounceSpawnImmunity();
	}

	/// <summary>
	/// Kills at most once per spawn, because the _killed guard stops repeat kills and repeat stats.
	/// Update and HitByProjectile both call it, so a fatal hit is handled in the same frame.
	/// </summary>
	public void UpdateKillStatus()
	{
		// Killed them ourselves
		if (!_killed && Health <= 0)
		{
			Kill();
			GameManager.sInstance.Bob.OnStatsKilledEnemy(this, false);
		}
	}

	public override void HitByProjectile(int damage)
	{
		// With the shot-power upgrade and no immunity, any hit deals 100 instead of the given
		// damage; e.g. health 150 needs two upgraded hits.
		Health -= GameManager.sInstance.Bob.GetUpgrade(StoreData.StoreItemEnum.PowerUp_ShotPower) != 0f && !ImmuneToPowerShot
						? 100
						: damage;

		// If dead, count it
		UpdateKillStatus();

		// Stats and shake are skipped only when this hit killed a prefab-FX enemy, whose sprite
		// Kill has just hidden.
		if (!_killed || _useCodeFX)
		{
			// Stats for frog fish
			if (IsFrogFish())
			{
				GameManager.sInstance.StatAddFrogFishShot = 1;
			}
			else
			{
				// Stats for monsters
				GameManager.sInstance.StatAddMonsterShot = 1;
			}

			_shakeIntensity = 0.15f;
			_shakePhase = 0f;
		}

		PlayHitSound();
	}

	public virtual void Kill()
	{
		foreach (CollisionBoxBehaviour cbb in _collisionObjects)
		{
			cbb.enabled = false;
		}

		_killed = true;
		// Picks 100 to 180 degrees per second and flips the direction at random: the int overload
		// of Random.Range excludes its max, so it returns 0 or 1.
		_rotationSpeed = Random.Range(100f, 180f) * (Random.Range(0, 2) == 0 ? 1f : -1f);

		foreach(FXBase fxBase in _fxsOnKilled)
		{
			fxBase.Play();
		}

		if (!_useCodeFX)
		{
			_spriteRenderer.enabled = false;
		}

		PlayDeathSound();

        SellariaAudioManager.PlayEvent("AudioObjectEvent_Hazard_SFX_Generic_Enemy_Death", CachedTransform);

		// Raised last, so subscribers already see Killed as true and the effects started.
		OnDeath();
	}

	public override void Reset()
	{
		base.Reset();

		// Reinitialise from other things
		Health = _originalHealth;
		_killed = false;
		_speed = Vector3.zero;
		_rotationSpeed = 0f;
		_shakePhase = 0f;
		_shakeOffset = Vector3.zero;
		ImmuneToProjectiles = false;
		_wasOnScreen = false;

		CachedTransform.rotation = Quaternion.identity;
		_spriteRenderer.enabled = true;

		foreach (CollisionBoxBehaviour cbb in _collisionObjects)
		{
			cbb.enabled = true;
		}

		foreach (FXBase fxBase in _fxsOnKilled)
		{
			fxBase.Stop();
		}

		PlaySpawnSound();
	}
	
	private void PlaySpawnSound()
	{
		// Cue priority rises down the method: jellyfish, then frogfish, then the type switch,
		// which overrides both. JellyFish, FrogFish and Undefined have no case, so they keep the
		// category cue or play nothing.
		string audioCue = null;

		// Assign generic category events
		if (IsJellyFish())
		{
			audioCue = "AudioObjectEvent_JellyFish_Activate";
		}

		if (IsFrogFish())
		{
			audioCue = "AudioObjectEvent_Frogfish_Activate";
		}

		// Enemy type specific events
		switch (GetEnemyType())
		{
			case EnemyTypes.DirtyBubble:
				audioCue = "AudioObjectEvent_DirtyBubble_Activate";
				break;
			case EnemyTypes.HugeThug:
				audioCue = "AudioObjectEvent_Hugethug_Activate";
				break;
			case EnemyTypes.ScaryToughFish:
				audioCue = "AudioObjectEvent_ScaryToughFish_Activate";
				break;
			case EnemyTypes.GreenSoil:
				audioCue = "AudioObjectEvent_GreenSoil_Activate";
				break;
			case EnemyTypes.AnglerFish:
				audioCue = "AudioObjectEvent_AnglerFish_Activate";
				break;
			case EnemyTypes.FlyingDutchman:
				audioCue = "AudioObjectEvent_FlyingDutchman_Activate";
				break;
			case EnemyTypes.SinisterSlug:
				audioCue = "AudioObjectEvent_SinisterSlug_Activate";
				break;
			case EnemyTypes.JumboShrimp:
				audioCue = "AudioObjectEvent_JumboShrimp_Activate";
				break;
			case EnemyTypes.Jellion:
				audioCue = "AudioObjectEvent_Jellion_Activate";
				break;
			case EnemyTypes.ManRay:
				audioCue = "AudioObjectEvent_ManRay_Activate";
				break;
			case EnemyTypes.AtomicFlounder:
				audioCue = "AudioObjectEvent_AtomicFlounder_Activate";
				break;
			case EnemyTypes.ElectricEel:
				audioCue = "AudioObjectEvent_ElectricEel_Activate";
				break;
			case EnemyTypes.EvilAlienJellyfishOverlord:
				audioCue = "AudioObjectEvent_EvilAlien_Activate";
				break;
			case EnemyTypes.KillerDeathRobot:
				audioCue = "AudioObjectEvent_KillerDeathRobot_Activate";
				break;
			case EnemyTypes.BubblePoppinBoy:
				audioCue = "AudioObjectEvent_BubblePoppinBoy_Activate";
				break;
		    case EnemyTypes.Plankton:
		        audioCue = "AudioObjectEvent_Plankton_Activate";
		        break;
		}

		// Play defined audio cues
		if (!string.IsNullOrEmpty(audioCue))
		{
			SellariaAudioManager.PlayEvent(audioCue, CachedTransform);
		}
	}

	private void PlayHitSound()
	{
		string audioCue = null;

		switch (GetEnemyType())
		{
            case EnemyTypes.Plankton:
                audioCue = "AudioObjectEvent_Plankton_Hit";
                break;
		}

		// Play defined audio cues
		if (!string.IsNullOrEmpty(audioCue))
		{
			SellariaAudioManager.PlayEvent(audioCue, CachedTransform);
		}
	}

	private void PlayDeathSound()
	{
		string audioCue = null;

		// Assign generic category events
		if (IsJellyFish())
		{
			audioCue = "AudioObjectEvent_JellyFish_Deactivate";
		}

		if (IsFrogFish())
		{
			audioCue = "AudioObjectEvent_Frogfish_Deactivate";
		}

		// Enemy type specific events
		switch (GetEnemyType())
		{
			case EnemyTypes.DirtyBubble:
				audioCue = "AudioObjectEvent_DirtyBubble_Deactivate";
				break;
			case EnemyTypes.HugeThug:
				audioCue = "AudioObjectEvent_Hugethug_Deactivate";
				break;
			case EnemyTypes.ScaryToughFish:
				audioCue = "AudioObjectEvent_ScaryToughFish_Deactivate";
				break;
			case EnemyTypes.GreenSoil:
				audioCue = "AudioObjectEvent_GreenSoil_Deactivate";
				break;
			case EnemyTypes.AnglerFish:
				audioCue = "AudioObjectEvent_AnglerFish_Deactivate";
				break;
			case EnemyTypes.FlyingDutchman:
				audioCue = "AudioObjectEvent_FlyingDutchman_Deactivate";
				break;
			case EnemyTypes.SinisterSlug:
				audioCue = "AudioObjectEvent_SinisterSlug_Deactivate";
				break;
			case EnemyTypes.JumboShrimp:
				audioCue = "AudioObjectEvent_JumboShrimp_Deactivate";
				break;
			case EnemyTypes.Jellion:
				audioCue = "AudioObjectEvent_Jellion_Deactivate";
				break;
			case EnemyTypes.ManRay:
				audioCue = "AudioObjectEvent_ManRay_Deactivate";
				break;
			case EnemyTypes.AtomicFlounder:
				audioCue = "AudioObjectEvent_AtomicFlounder_Deactivate";
				break;
			case EnemyTypes.ElectricEel:
				audioCue = "AudioObjectEvent_ElectricEel_Deactivate";
				break;
			case EnemyTypes.EvilAlienJellyfishOverlord:
				audioCue = "AudioObjectEvent_EvilAlien_Deactivate";
				break;
			case EnemyTypes.KillerDeathRobot:
				audioCue = "AudioObjectEvent_KillerDeathRobot_Deactivate";
				break;
			case EnemyTypes.BubblePoppinBoy:
				audioCue = "AudioObjectEvent_BubblePoppinBoy_Deactivate";
				break;
            case EnemyTypes.Plankton:
				audioCue = "AudioObjectEvent_Plankton_Deactivate";
				break;
		}

		// Play defined audio cues
		if (!string.IsNullOrEmpty(audioCue))
		{
			SellariaAudioManager.PlayEvent(audioCue, CachedTransform);
		}
	}
	
	/// <summary>
	/// On the first frame the enemy is on screen, if the player currently prevents enemy spawning,
	/// the enemy is dropped and recycled at once.
	/// </summary>
	private void UpdateBounceSpawnImmunity()
	{
		if (!_wasOnScreen && GetAbsoluteVisualBottom() < GameCamera.sInstance.GetCameraTop() )
		{
			_wasOnScreen = true;
			if (GameManager.sInstance.Bob.IsPreventEnemySpawning)
			{
				// Calls the base version, not this class's override, so no passed-enemy stats or
				// offscreen sound are recorded.
				base.OnKilledByTheScreen();
				Recycle();
			}
		}
	}

	public override void OnKilledByTheScreen()
	{
		base.OnKilledByTheScreen();
		
		if (!Killed)
		{
			PlaySessionData.Instance.EnemyPassedInARowCurrent++;
			PlaySessionData.Instance.EnemiesPassed++;

			SellariaAudioManager.PlayEvent("AudioObjectEvent_GenericEnemy_Offscreen", CachedTransform);		
		}
	}

	public override bool CanBeRecycled()
	{
		// Don't recycle if some fx are still playing
		if (!_useCodeFX)
		{
			foreach (FXBase fxBase in _fxsOnKilled)
			{
				if (!fxBase.IsFinished())
				{
					return false;
				}
			}
		}

		return base.CanBeRecycled();
	}
	
	public EnemyTypes GetEnemyType()
	{
		// The string is parsed only once. The flag is not cleared here or in Reset, so later
		// changes to EnemyType are not seen.
		if (!_hasCachedType)
		{
            _cachedType = EnemyType.ToEnum<EnemyTypes>();
			_hasCachedType = true;
		}
		return _cachedType;
	}

	public bool IsBubblePoppinBoy()
	{
		return (GetEnemyType() == EnemyTypes.BubblePoppinBoy);
	}

	public bool IsJellyFish()
	{
		return (GetEnemyType() == EnemyTypes.JellyFish);
	}

	public bool IsJellion()
	{
		return (GetEnemyType() == EnemyTypes.Jellion);
	}

	public bool IsFrogFish()
	{
		return (GetEnemyType() == EnemyTypes.FrogFish);
	}
}
