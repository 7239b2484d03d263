/*
 * Drives the player character each frame: it reads tilt and touch input, adds gravity and power-up
 * forces to a velocity, moves the collision box through the collision manager in substeps, and
 * reacts to whatever it touched with bounces, enemy hits, item pickups and transports. Update runs
 * a fixed sequence of private steps that all read and write the same velocity, timer and state
 * fields, so their order decides which effect wins. Timers for stun, shield, magnet and bubble
 * count down in seconds and use negative values for inactive. Public methods let other objects
 * start a whirlpool capture, a shield, death, resurrection or a full Reset of the per-run state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bob : MonoBehaviour
{
    /// <summary>
    /// Weight of the newest accelerometer reading in the low-pass filter in UpdateInput: at 0.16
    /// the filtered tilt moves 16% of the way toward the raw reading each frame, 1 disables
    /// smoothing and 0 freezes the value.
    /// </summary>
    [Range(0f, 1f)]
    public float kFilteringFactor = 0.16f;

    /// <summary>
    /// Filtered horizontal tilt, kept between frames so the filter has a previous value to blend
    /// with.
    /// </summary>
    private float _accelX = 0;
    /// <summary>
    /// Bubble grow-in scale: ActivateBubbleBurster sets it to 0.4 and UpdateMisc raises it by 5 per
    /// second up to 1, so the bubble reaches full size in 0.12 s.
    /// </summary>
    private float _bubbleScaleRatio = 1f;

    /// <summary>
    /// Multiplies gravity only while moving down or standing still (velocity.y &lt;= 0);
    /// InitUpgrade sets 0.6 for the AngelHalo costume, giving slower descents but unchanged rises.
    /// </summary>
    private float _gravityModifier = 1f;
    /// <summary>
    /// Multiplies JumpSpeed to give the minimum upward speed after stomping an enemy; InitUpgrade
    /// sets 2.5 for Cowboy and 1.5 otherwise.
    /// </summary>
    private float _monsterJumpBoost = 1f;

    /// <summary>
    /// Layer index of "GUI"; -1 means it has not been looked up yet, and UpdateInput resolves it on
    /// first use.
    /// </summary>
    private int _guiLayer = -1;

    public float ScorePerUnit = 45;
    /// <summary>
    /// Health ceiling; it is also the threshold in ManageHitsVertical, where enemies whose Damage
    /// is at least MaxLife take the stomp-or-stun path instead of subtracting health.
    /// </summary>
    public int MaxLife = 6;
    public float MaxSpeedX;
    /// <summary>
    /// Applied with Mathf.Max in UpdateMaxSpeeds, so as a negative number it is the fastest allowed
    /// fall speed; there is no matching upper cap on vertical speed.
    /// </summary>
    public float MaxSpeedYDown;
    /// <summary>
    /// Upward speed of an ordinary bounce; springs use twice this and the belly bounce about 2.33
    /// times, through the two properties below.
    /// </summary>
    public float JumpSpeed;
    public Transform PartsTransform;
    public Transform BobSpriteTransform;
    /// <summary>
    /// Pivot for the flip and whirlpool rotation of PartsTransform, and the point whose distance to
    /// a whirlpool centre sets the orbit radius.
    /// </summary>
    public Transform RotationCenter;
    public GameObject ProjectileNormalPrefab;
    public GameObject ProjectilePattyPrefab;
    public GameObject ShieldParentObject;
    public GameObject MagneticParentObject;
    public GameObject BubbleObject;
    public Transform Shield1Transform;
    public Transform Shield2Transform;
    public Transform BubbleTransform;
    public Transform SnoutTransform;
    public SpriteRenderer SnoutRenderer;
    public Transform SnoutEndTransform;
    /// <summary>
    /// Full swing of the snout in degrees: the touch offset is clamped to ±0.5 before multiplying,
    /// so shots stay within ±ShootAngle/2 of straight up.
    /// </summary>
    public float ShootAngle;
    /// <summary>
    /// Shown while _showStars is set, which happens on a stun and is cleared by Resurrect and
    /// Reset.
    /// </summary>
    public GameObject DefeatedStars;

    //class cache
    private Transform _cachedTransform;
    private GameObject _cachedGameObject;

    private SpriteRenderer _cachedBobSpriteRenderer;

    private Animator _animator;
    private BobAnimationEventReceiver _animationListener;

    private CollisionBoxBehaviour _collisionBox;

    /// <summary>
    /// Pool of fired projectiles; GetOrCreateProjectile reuses entries whose Alive is false and
    /// appends new ones, and nothing removes entries.
    /// </summary>
    private List<Projectile> _projectiles = new List<Projectile>();
    /// <summary>
    /// Effect value per store item at the owned upgrade level, filled once by InitUpgrade and read
    /// through GetUpgrade.
    /// </summary>
    private Dictionary<StoreData.StoreItemEnum, float> _inGameUpgrade = new Dictionary<StoreData.StoreItemEnum, float>();

    /// <summary>
    /// Current health, kept in 0..MaxLife by ChangeHealth.
    /// </summary>
    private int _health;
    private bool _showStars;
    /// <summary>
    /// Set by Fall after a stun or at zero health; while set, input, facing logic and
    /// collision-checked movement are skipped and the body moves freely with its velocity.
    /// </summary>
    private bool _falling;
    private bool _killed;
    private bool _resurrecting;
    /// <summary>
    /// Height that Resurrect takes from the lowest platform; below it UpdateResurrecting keeps
    /// resetting vertical speed to JumpSpeed.
    /// </summary>
    private float _resurrectHeight;
    private Vector2 _currentVelocity;
    private Vector2 _lastVelocity;
    private Vector3 _lastPosition;
    /// <summary>
    /// Remaining visual spin in degrees, increased by 360 on a belly bounce and decayed to zero in
    /// UpdateAnimation.
    /// </summary>
    private float _flipAngle;
    /// <summary>
    /// Natural facing, +1 or -1, flipped by the distance hysteresis in UpdateAnimation.
    /// </summary>
    private int _faceDirection;
    /// <summary>
    /// Facing override: 0 means none, any other value replaces _faceDirection in FaceDirection.
    /// </summary>
    private int _forcedFaceDirection;
    /// <summary>
    /// Farthest x reached in the current facing direction; the character turns once it drifts back
    /// more than 0.04 units from this value.
    /// </summary>
    private float _farthestFaceDistance;
    private Vector3 _originalPosition;
    /// <summary>
    /// Sum of vertical displacement from collision-checked movement only, so screen warps, stun
    /// drift and whirlpool motion are not counted.
    /// </summary>
    private float _currentHeight;
    private float _apogee;
    private bool _holdTouch;
    /// <summary>
    /// Touch state of the previous active frame, so only the frame a touch begins fires a shot,
    /// jump or bubble tap.
    /// </summary>
    private bool _shooting;
    private bool _inWhirlpool;
    /// <summary>
    /// Set by spring and belly bounces and read through IsPreventEnemySpawning; UpdateGravity
    /// clears it once vertical speed reaches zero or below.
    /// </summary>
    private bool _bounceSpawnImmunity;
    private float _whirlpoolAngle;
    private float _whirlpoolBobAngle;
    /// <summary>
    /// Signed orbit speed in radians per second; the sign picks the direction of the spiral.
    /// </summary>
    private float _whirlpoolRotationSpeed;
    private Vector3 _whirlpoolPosition;
    /// <summary>
    /// Multiplied into the root scale by UpdateFinalScale; it shrinks by a factor of 0.25 per
    /// second while in a whirlpool and is restored to one by Resurrect and Reset.
    /// </summary>
    private Vector3 _whirlpoolScale;
    private Vector3 _mainSpriteOffsetPogo;
    /// <summary>
    /// Seconds of hit stun left; every update step treats a negative value as not stunned, and
    /// Reset stores -1.
    /// </summary>
    private float _struckTimeLeft;
    /// <summary>
    /// Countdown to the next random velocity change during a stun.
    /// </summary>
    private float _struckTimeBeforeSpeedChange;
    private TransportObject _currentTransportObject;
    /// <summary>
    /// True while rising from a transport, resurrection or a bounce faster than JumpSpeed;
    /// UpdateTransportMovement clears it once there is no transport and speed drops below
    /// JumpSpeed.
    /// </summary>
    private bool _hasElevationItemMomentum;
    /// <summary>
    /// Set by the belly bounce and cleared once vertical speed turns negative; while set, enemy
    /// contacts do not hurt.
    /// </summary>
    private bool _hasTrampolineMomentum;
    private ItemObject _currentItemObject;
    private float _currentSquish;
    /// <summary>
    /// Target squish set to 0.25 on a landing bounce; it decays every frame while _currentSquish
    /// eases toward it.
    /// </summary>
    private float _wantedSquish;
    private Vector3 _squishScale;
    /// <summary>
    /// Power-up timers in seconds: a positive value means active, and the deactivate methods and
    /// Reset store -1.
    /// </summary>
    private float _shieldTimeLeft;
    private float _magneticTimeLeft;
    /// <summary>
    /// Decremented every frame without a floor; the coin boost only fires while it is negative,
    /// giving at most one boost per 0.05 s.
    /// </summary>
    private float _pirateCoinPickupCooldown;
    private float _bubbleTimeLeft;
    private float _bubblePhase;
    /// <summary>
    /// Horizontal knockback speed set when a weak enemy hits; _lateralRatio blends it with normal
    /// steering, 1 giving pure knockback and 0 normal movement.
    /// </summary>
    private float _lateralImpulse;
    private float _lateralRatio;
    private bool _pickedUpGoldenClam;
    /// <summary>
    /// Reused list of tags touched by the latest MoveToPosition call, with room for four before it
    /// grows.
    /// </summary>
    private List<ColliderTag> _otherTags = new List<ColliderTag>(4);

    /// <summary>
    /// True once the air jump is spent; any bounce, stomp or pogo jump clears it.
    /// </summary>
    private bool _doublejump;
    private bool _doublejumpUpgrade;
    private bool _doublonPirateBoost;
    private bool _immuneEnemyProjectile;

    /// <summary>
    /// Reused contact buffer passed by reference to CollisionManager so queries do not allocate
    /// each frame.
    /// </summary>
    private List<ContactInfo> _tempContacts = new List<ContactInfo>();

    /// <summary>
    /// Each value's ToString names a folder under Costumes/ in Resources that LoadCostume loads
    /// from, so renaming a value changes the asset path it looks for.
    /// </summary>
    public enum Costumes {
        Default,
        Sailor,
        Tuxedo,
        GloveWorldHat,
        KrabbyPattyUniform,
        Underwear,
        JellyFishingGlasses,
        HulaSkirt,
        TheQuickster,
        AngelHalo,
        CrabyPattyUniform,
        Cowboy,
        Pirate,
        FlyingDutchman
        
    }

    /// <summary>
    /// Starts with an empty delegate so Kill can raise it without a null check; it is raised only
    /// from Kill.
    /// </summary>
    public event System.Action OnDeath = delegate { };

    /// <summary>
    /// Seconds for knockback to fade: _lateralRatio falls by 1/0.75 ≈ 1.33 per second, reaching
    /// zero after 45 frames at 60 fps.
    /// </summary>
    private static float _sBouceRatioTime = 0.75f;
    /// <summary>
    /// Lower bound on knockback speed, so a slow hit still throws the character at least 8 units
    /// per second before the multipliers.
    /// </summary>
    private static float _sBouceMinSpeed = 8f;
    private static float _sBouceHorisontalMultiplier = 1.25f;
    private static float _sBouceVerticalMultiplier = 1.25f;

    #region REGION GETTERS/SETTERS

    public Transform CachedTransform
    {
        get {
            return _cachedTransform;    
        }
    }

    public bool Falling
    {
        get {
            return _falling;    
        }
    }

    public bool Killed
    {
        get {
            return _killed;    
        }
    }

    public bool Resurrecting
    {
        get {
            return _resurrecting;    
        }
    }

    /// <summary>
    /// Stored in PlayerProfile, not on this component, so the value outlives the component.
    /// </summary>
    public float Score
    {
        get
        {
            return PlayerProfile.Instance.CurrentScore;
        }
        set
        {
            PlayerProfile.Instance.CurrentScore = value;
        }
    }

    /// <summary>
    /// A nonzero forced direction always wins over the natural one.
    /// </summary>
    public int FaceDirection
    {
        get
        {
            return (_forcedFaceDirection != 0 ? _forcedFaceDirection : _faceDirection);
        }
    }

    public int ForcedFaceDirection
    {
        get
        {
            return _forcedFaceDirection;
        }
        set
        {
            _forcedFaceDirection = value;
        }
    }

    /// <summary>
    /// Only stored here and cleared by Reset; no shown method computes it.
    /// </summary>
    public float Apogee
    {
        get
        {
            return _apogee;
        }
        set
        {
            _apogee = value;
        }
    }

    public float CurrentHeight
    {
        get
        {
            return _currentHeight;
        }
    }

    public Vector3 Velocity
    {
        get
        {
            return _currentVelocity;
        }
    }

    /// <summary>
    /// Spring bounce speed, e.g. JumpSpeed 10 gives 20.
    /// </summary>
    public float JumpSpeedSpring
    {
        get { return JumpSpeed * 2.0f; }
    }

    /// <summary>
    /// Belly bounce speed, e.g. JumpSpeed 10 gives about 23.33.
    /// </summary>
    public float JumpSpeedPatrick
    {
        get { return JumpSpeed * 2.333333f; }
    }

    /// <summary>
    /// Hiding the character also hides the snout, and showing it restores the snout only while the
    /// shooting animation is running.
    /// </summary>
    public bool Visible
    {
        get
        {
            return _cachedBobSpriteRenderer.enabled;
        }
        set
        {
            _cachedBobSpriteRenderer.enabled = value;
            SnoutRenderer.enabled = (value ? _shooting : false);
        }
    }

    public bool PickedUpGoldenClam {
        get { return _pickedUpGoldenClam; }
        set { _pickedUpGoldenClam = value; }
    }

    /// <summary>
    /// True at any health below the cap, since ChangeHealth never lets health exceed MaxLife.
    /// </summary>
    public bool IsHurt
    {
        get {
            return _health != MaxLife;
        }
    }

    public bool IsPreventEnemySpawning
    {
        get {
            return _bounceSpawnImmunity;
        }
    }
    #endregion

    #region REGION MONOBEHAVIOUR METHODS

    /// <summary>
    /// Caches components, subscribes to the snout animation events, remembers the spawn point for
    /// Reset, registers colliders and reads upgrades.
    /// </summary>
    private void Awake()
    {
        _cachedTransform = transform;
        _cachedGameObject = gameObject;

        _cachedBobSpriteRenderer = BobSpriteTransform.gameObject.GetComponent<SpriteRenderer>();
        // Replaces any inspector value with the renderer found under SnoutTransform.
        SnoutRenderer = SnoutTransform.gameObject.GetComponentInChildren<SpriteRenderer>();
        _animator = BobSpriteTransform.gameObject.GetComponent<Animator>();
        _animationListener = _cachedGameObject.GetComponentInChildren<BobAnimationEventReceiver>();
        _animationListener.ShootingAnimationStarted += OnShootingAnimationStart;
        _animationListener.ShootingAnimationEnded += OnShootingAnimationEnd;

        // Spawn point restored by Reset and used as the start of the facing hysteresis.
        _originalPosition = _cachedTransform.position;

        BubbleTransform = BubbleObject.transform;

        _animator.SetTrigger("Fall");

        // Only the first registered box is used as the body box for sweeps in MoveToPosition.
        List<CollisionBoxBehaviour> collisionBoxes = GameManager.sInstance.RegisterColliders(gameObject);
        _collisionBox = collisionBoxes[0];

        // Costume modifiers are read here, so they stay fixed for this component's lifetime even
        // though Reset reloads costume art.
        InitUpgrade();
    }

    private void Update()
    {
        UpdateInput();
        UpdateAnimation();

        // Taken before gravity is added; UpdateAnimation in the next frame compares it with the
        // velocity left after all of this frame's steps to detect a change in vertical direction.
        _lastVelocity = _currentVelocity;
        UpdateGravity();

        UpdateBubbleMovement();
        UpdateTransportMovement();
        UpdateWhirlpoolMovement();
        // Caps are applied after every force source and before movement, so no force can push the
        // character past them within a frame.
        UpdateMaxSpeeds();

        UpdateResurrecting();
        UpdateStruck();

        UpdateMovement();

        // Wrapping runs after movement, and _lastPosition is stored after it, so next frame's
        // one-way and stomp tests use the wrapped position.
        UpdateScreenWarps();
        UpdateTransportObject();
        UpdateMisc();

        UpdateSquishScale();
        UpdateFinalScale();

        _lastPosition = _cachedTransform.position;
    }

    #endregion

    #region REGION UPDATE METHODS

    /// <summary>
    /// Steers from tilt and handles the frame a touch begins; it is skipped while paused, at
    /// near-zero time scale, or while stunned, killed or falling.
    /// </summary>
    private void UpdateInput()
    {
        if (GameTime.Paused || GameTime.TimeRatio <= 0.0001f)
            return;

        if (_struckTimeLeft < 0f && !_killed && !_falling)
        {
            // Low-pass filter, e.g. raw 0.5, previous 0, factor 0.16 gives 0.08; with zero
            // calibration and MaxSpeedX 10 the horizontal speed becomes 0.8.
            _accelX = Input.acceleration.x * kFilteringFactor + _accelX * (1f - kFilteringFactor);
            // The active calibration offset is added to the filtered tilt before scaling, and this
            // assignment replaces any previous horizontal speed.
            _currentVelocity.x = (_accelX + (PlayerProfile.Instance.IsCalibrateAuto ? PlayerProfile.Instance.AutoCalibration : PlayerProfile.Instance.ManualCalibration)) * MaxSpeedX;

            if (_guiLayer == -1)
            {
                _guiLayer = LayerMask.NameToLayer("GUI");
            }
            bool holdTouch;
            Vector2 touchPosition;

            // touchPosition is treated below as a 0..1 fraction of the screen, since it is
            // multiplied by Screen.width and Screen.height.
            Utilities.GetTouchInfo(out holdTouch, out touchPosition, GameHUD.Instance.UnityCamera, _guiLayer);

            if (!IsInBubble())
            {
                if (!IsTransported() && !_inWhirlpool && !HasTrampolineMomentum())
                {
                    // Fires only on the frame a touch begins, not while it is held.
                    if (holdTouch && !_holdTouch)
                    {
                        // The double-jump costume replaces shooting entirely: its taps only jump.
                        if (_doublejumpUpgrade) {
                            ForceJump();
                        } else {
                            // Makes the touch relative to the character, e.g. touch 0.8 and
                            // character 0.5 give 0.3; times 1.3 is 0.39, inside the ±0.5 clamp, so
                            // the angle is 0.39 × ShootAngle.
                            touchPosition.x -= GameCamera.sInstance.UnityCamera.WorldToScreenPoint(_cachedTransform.position).x / Screen.width;
                            _animator.SetTrigger("Shoot");


                            float angle = 0.0f;
                            angle = Mathf.Clamp(touchPosition.x * 1.3f, -0.5f, 0.5f) * ShootAngle;
                            // Rotating about -z turns a positive angle clockwise, matching the
                            // shot direction that ShootProjectiles builds from the same angle.
                            SnoutTransform.rotation = Quaternion.AngleAxis(angle, new Vector3(0f, 0f, -1f));
                            ShootProjectiles(angle);
                            
                            PlayerProfile.Instance.NumOfShotsFired++;
                        }

                    
                    }
                }
            }
            else
            {
                // Inside a bubble a tap does not shoot; it collects any coin bubble under the
                // touch point.
                if (holdTouch && !_holdTouch)
                {
                    // Converts the 0..1 touch fraction to screen pixels, then to a world point for
                    // the point query.
                    Vector3 touchWorldPosition = GameCamera.sInstance.UnityCamera.ScreenToWorldPoint(new Vector3(touchPosition.x * Screen.width, touchPosition.y * Screen.height, 0));
                    CollisionManager.Instance.GetCollisions(ref _tempContacts, new Vector2(touchWorldPosition.x, touchWorldPosition.y));

                    foreach (ContactInfo contact in _tempContacts)
                    {
                        if (contact.OtherObject.Tag != null)
                        {
                            LevelObject levelObject = (contact.OtherObject.Tag as ColliderTag).LevelObject;

                            ItemGameCoinBubble gameCoinBubble = levelObject as ItemGameCoinBubble;
                            if (gameCoinBubble != null)
                            {
                                gameCoinBubble.Collect();
                            }
                        }

                    }
                }
            }

            // Updated only inside the active branch, so during a stun or pause it keeps its old
            // value.
            _holdTouch = holdTouch;
        }
    }

    /// <summary>
    /// Fires from the snout tip with speed 20 along (sin, cos), so 0° is straight up and positive
    /// angles lean right; the KrabbyPatty costume fires three shots 10° apart, e.g. angle 20 gives
    /// 10°, 20° and 30°.
    /// </summary>
    private void ShootProjectiles(float angle)
    {
        // Small z offset puts the projectile at a different depth from the snout sprite.
        Vector3 shootFrom = SnoutEndTransform.position + new Vector3(0, 0, 0.01f);


        if (PlayerProfile.Instance.SelectedCostume == Costumes.KrabbyPattyUniform) {

            SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatties_Shoot");

            Vector2 shootToUp = new Vector2(Mathf.Sin((angle - 10) * Mathf.Deg2Rad), Mathf.Cos((angle - 10) * Mathf.Deg2Rad)) * 20.0f;
            Vector2 shootTo = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad)) * 20.0f;
            Vector2 shootToDown = new Vector2(Mathf.Sin((angle + 10) * Mathf.Deg2Rad), Mathf.Cos((angle + 10) * Mathf.Deg2Rad)) * 20.0f;

            Projectile projectileInstanceUp = GetOrCreateProjectile();
            projectileInstanceUp.Activate(shootFrom, shootToUp, this);
            Projectile projectileInstance = GetOrCreateProjectile();
            projectileInstance.Activate(shootFrom, shootTo, this);
            Projectile projectileInstanceDown = GetOrCreateProjectile();
            projectileInstanceDown.Activate(shootFrom, shootToDown, this);

        } else {

            SellariaAudioManager.PlayEvent("AudioObjectEvent_Weapon_SFX_Bubble_Shoot");

            Vector2 shootTo = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad)) * 20.0f;
            Projectile projectileInstance = GetOrCreateProjectile();
            projectileInstance.Activate(shootFrom, shootTo, this);


        }
            
    }

    /// <summary>
    /// Handles animation triggers, facing, sprite scale easing and the rotation or offset of
    /// PartsTransform; the facing and trigger part runs only while not stunned, killed or falling.
    /// </summary>
    private void UpdateAnimation()
    {
        if (_struckTimeLeft < 0f && !_killed && !_falling)
        {
            // Mathf.Sign returns 1 for zero, so a stop at zero counts as moving up and no trigger
            // fires until the speed goes negative.
            if (!_shooting && Mathf.Sign(_lastVelocity.y) != Mathf.Sign(_currentVelocity.y))
            {
                if (_currentVelocity.y < 0f)
                {
                    _animator.SetTrigger("Fall");
                }
                else
                {
                    _animator.SetTrigger("Jump");
                }
            }

            // Example: facing right with the farthest x at 2.00, moving back to 1.95 gives a gap
            // of 0.05 > 0.04 and flips facing left; next frame Min makes 1.95 the new extreme.
            if (_faceDirection > 0)
            {
                _farthestFaceDistance = Mathf.Max(_farthestFaceDistance, _cachedTransform.position.x);
            }
            else
            {
                _farthestFaceDistance = Mathf.Min(_farthestFaceDistance, _cachedTransform.position.x);
            }
            // Facing is locked while the shooting animation plays, so the snout keeps its aimed
            // direction.
            if (!_shooting)
            {
                if (Mathf.Abs(_farthestFaceDistance - _cachedTransform.position.x) > 0.04f)
                {
                    _faceDirection *= -1;
                }
            }

            Vector3 normalScale = Vector3.one;
            // Taxi and rocket transports shrink the sprite target to 85%.
            if (_currentTransportObject != null)
            {
                if (_currentTransportObject.GetTransportType() == Transport.TransportType.Taxi || _currentTransportObject.GetTransportType() == Transport.TransportType.Rocket)
                {
                    normalScale.x *= 0.85f;
                    normalScale.y *= 0.85f;
                }
            }

            Vector3 currentScale = BobSpriteTransform.localScale;
            // Mirroring is applied by sign at once; the easing below only blends the magnitude.
            normalScale.x = Mathf.Abs(normalScale.x) * (FaceDirection > 0 ? 1f : -1f);
            currentScale.x = Mathf.Abs(currentScale.x) * (FaceDirection > 0 ? 1f : -1f);

            // Frame-rate independent easing: 0.0001^dt leaves 0.01% of the old value after one
            // second; at 60 fps invLerp is about 0.858 per frame.
            float invLerp = Mathf.Pow(0.0001f, GameTime.DeltaTime);
            currentScale = currentScale * invLerp + normalScale * (1f - invLerp);

            BobSpriteTransform.localScale = currentScale;
        }

        if (_inWhirlpool)
        {
            // Converts orbit speed from radians to degrees and doubles it, so the sprite spins
            // twice per orbit.
            _whirlpoolBobAngle += _whirlpoolRotationSpeed * Mathf.Rad2Deg * 2 * GameTime.DeltaTime;
        }

        if (_flipAngle != 0f)
        {
            // At 60 fps the multiplier is about 0.926, so the step is about 7.4% of the angle,
            // capped at 270·dt (4.5°), then subtracted 2.5 times; a 360° flip loses about 11.25°
            // per frame.
            float flipAngleMultiplier = Mathf.Pow(0.01f, GameTime.DeltaTime);
            float flipAngleNext = _flipAngle - _flipAngle * flipAngleMultiplier;
            flipAngleNext = Mathf.Min(Mathf.Abs(flipAngleNext), 270f * GameTime.DeltaTime) * Mathf.Sign(flipAngleNext);
            _flipAngle -= flipAngleNext * 2.5f;
            // Snaps small leftovers to zero so the branch below can reset rotation.
            if (Mathf.Abs(_flipAngle) < 0.5f)
            {
                _flipAngle = 0f;
            }
        }

        // Rotation is rebuilt from identity every frame, so this is an absolute angle, not an
        // increment.
        float finalAngle = _flipAngle + _whirlpoolBobAngle;
        if (finalAngle != 0)
        {
            // If rotating PartsTransform moves RotationCenter, PartsTransform is shifted back by
            // that displacement so the sprite pivots around RotationCenter instead of its own
            // origin.
            Vector3 originalOffset = PartsTransform.position - RotationCenter.position;
            PartsTransform.rotation = Quaternion.identity;
            PartsTransform.Rotate(new Vector3(0f, 0f, 1), finalAngle);
            originalOffset -= PartsTransform.position - RotationCenter.position;
            PartsTransform.position -= originalOffset;
        }
        else
        {
            PartsTransform.rotation = Quaternion.identity;

            // With no rotation, the local offset eases toward the pogo-stick offset (-0.3 ×
            // facing, 0.2) or toward zero, its x sign mirrored at once by facing.
            float offsetMultiplier = Mathf.Pow(0.0001f, GameTime.DeltaTime);
            Vector3 originalOffset = PartsTransform.localPosition;
            originalOffset.x = Mathf.Abs(originalOffset.x) * -_faceDirection;
            Vector3 newOffset = _currentItemObject is ItemPogoStick ? new Vector3(-0.3f * _faceDirection, 0.2f, 0f) : Vector3.zero;

            Vector3 finalOffset = originalOffset * offsetMultiplier + newOffset * (1f - offsetMultiplier);

            PartsTransform.localPosition = finalOffset;
        }

        DefeatedStars.SetActive(_showStars);
    }

    /// <summary>
    /// Gravity is added only when not stunned, transported, captured or bubbled; knockback fades
    /// and spawn immunity ends here.
    /// </summary>
    private void UpdateGravity()
    {
        if (_struckTimeLeft < 0f && !IsTransported() && !_inWhirlpool && !IsInBubble())
        {
            // Gravity is added as given, so its sign sets the direction; the costume modifier
            // applies only when vertical speed is zero or below.
            _currentVelocity += new Vector2(0, GameManager.sInstance.Gravity * (_currentVelocity.y <= 0 ? _gravityModifier : 1f) * GameTime.DeltaTime);
        }

        if (_lateralRatio != 0f)
        {
            // Linear fade from 1 to 0 over _sBouceRatioTime, clamped at zero.
            _lateralRatio -= GameTime.DeltaTime * (1/_sBouceRatioTime);

            if (_lateralRatio <= 0f)
            {
                _lateralRatio = 0f;
            }
        }
        if (_bounceSpawnImmunity && _currentVelocity.y <= 0f)
        {
            _bounceSpawnImmunity = false;
        }
    }

    /// <summary>
    /// Inside a bubble vertical speed rises by 20 per second up to 5; Min also cuts any faster rise
    /// straight to 5, e.g. 12 becomes 5.
    /// </summary>
    private void UpdateBubbleMovement()
    {
        if (IsInBubble())
        {
            float speedAcceleration = 20f;
            float bubbleMaxSpeed = 5f;
            _currentVelocity.y = Mathf.Min(_currentVelocity.y + speedAcceleration * GameTime.DeltaTime, bubbleMaxSpeed);
        }
    }

    /// <summary>
    /// An attached transport accelerates the body up to its own maximum, while the two momentum
    /// flags expire on their conditions.
    /// </summary>
    private void UpdateTransportMovement()
    {
        if (_currentTransportObject != null && _currentTransportObject.AttachedToBob)
        {
            _currentVelocity.y = Mathf.Min(_currentVelocity.y + _currentTransportObject.GetCurrentAcceleration() * GameTime.DeltaTime, _currentTransportObject.GetCurrentMaxSpeed());
        }
        if (_hasElevationItemMomentum && _currentTransportObject == null && _currentVelocity.y < JumpSpeed)
        {
            _hasElevationItemMomentum = false;
        }
        if (_hasTrampolineMomentum && _currentVelocity.y < 0)
        {
            _hasTrampolineMomentum = false;
        }
    }

    /// <summary>
    /// Spirals the body into a captured whirlpool centre: the radius from RotationCenter shrinks
    /// 0.4 units per second, spin grows 3 rad/s² up to 10 rad/s keeping its sign, and scale shrinks
    /// by 0.25 per second.
    /// </summary>
    private void UpdateWhirlpoolMovement()
    {
        if (!_inWhirlpool)
            return;

        float whirlpoolDist = Vector2.Distance(RotationCenter.position, _whirlpoolPosition);
        Vector2 mainOffset = new Vector2(_cachedTransform.position.x - RotationCenter.position.x, _cachedTransform.position.y - RotationCenter.position.y);

        // Example: a radius of 1.0 is used up in about 2.5 s, when scale has fallen to 0.25^2.5 ≈
        // 0.031.
        float targetDist = 0.4f * GameTime.DeltaTime;

        // Once the remaining radius is smaller than one frame's step the character dies there, and
        // later frames keep returning here until Resurrect or Reset clears _inWhirlpool.
        if (targetDist > whirlpoolDist)
        {
			if (!_killed && !_falling)
			{
				GameManager.sInstance.StatDiedWhirlPool = true;
	            Kill();
			}
            return;
        }
        else
        {
            whirlpoolDist -= targetDist;
        }

        // Mathf.Sign returns 1 for zero, so a capture with no tangential speed turns in the
        // positive direction.
        _whirlpoolRotationSpeed = Mathf.Min(10f, Mathf.Abs(_whirlpoolRotationSpeed) + 3f * GameTime.DeltaTime) * Mathf.Sign(_whirlpoolRotationSpeed);
        _whirlpoolAngle += _whirlpoolRotationSpeed * GameTime.DeltaTime;

        Vector2 rotationOffset = new Vector2(1.0f, 0.0f);
        float cos = Mathf.Cos(_whirlpoolAngle);
        float sin = Mathf.Sin(_whirlpoolAngle);
        rotationOffset.Set(rotationOffset.x * cos - rotationOffset.y * sin, rotationOffset.x * sin + rotationOffset.y * cos);

        rotationOffset *= whirlpoolDist;

        // mainOffset converts the target for RotationCenter into a target for the root transform,
        // keeping their relative offset.
        _cachedTransform.position = new Vector3(rotationOffset.x + _whirlpoolPosition.x + mainOffset.x, rotationOffset.y + _whirlpoolPosition.y + mainOffset.y, _cachedTransform.position.z);

        float shrinkMultiplier = Mathf.Pow(0.25f, GameTime.DeltaTime);
        _whirlpoolScale *= shrinkMultiplier;
    }

    /// <summary>
    /// Skipped during a stun so the random stun speeds of 5–10 are not cut by MaxSpeedX.
    /// </summary>
    private void UpdateMaxSpeeds()
    {
        if (_struckTimeLeft < 0f)
        {
            _currentVelocity.x = Mathf.Min(_currentVelocity.x, MaxSpeedX);
            _currentVelocity.x = Mathf.Max(_currentVelocity.x, -MaxSpeedX);
            _currentVelocity.y = Mathf.Max(_currentVelocity.y, MaxSpeedYDown);
        }
    }

    /// <summary>
    /// While below the target height vertical speed is held at JumpSpeed each frame, cancelling
    /// gravity; above it gravity slows the rise, and resurrection ends once the speed turns
    /// negative.
    /// </summary>
    private void UpdateResurrecting()
    {
        if (_resurrecting)
        {
            if (_cachedTransform.position.y < _resurrectHeight)
            {
                _currentVelocity.y = JumpSpeed;
            }

            if (_currentVelocity.y < 0)
            {
                _resurrecting = false;
            }
        }
    }

    /// <summary>
    /// Stun: every 0.05–0.1 s each velocity axis gets a random magnitude with the opposite sign,
    /// e.g. (3, -2) becomes x in [-10, -5] and y in [1, 2]; when the timer drops below zero Fall
    /// starts.
    /// </summary>
    private void UpdateStruck()
    {
        if (_struckTimeLeft >= 0)
        {
            _struckTimeLeft -= GameTime.DeltaTime;
            _struckTimeBeforeSpeedChange -= GameTime.DeltaTime;

            if (_struckTimeBeforeSpeedChange <= 0f)
            {
                // Mathf.Sign treats zero as positive, so a zero axis becomes negative.
                _currentVelocity = new Vector2(UnityEngine.Random.Range(5f, 10f) * -Mathf.Sign(_currentVelocity.x), UnityEngine.Random.Range(1f, 2f) * -Mathf.Sign(_currentVelocity.y));
                _struckTimeBeforeSpeedChange = UnityEngine.Random.Range(0.05f, 0.1f);
            }

            if (_struckTimeLeft < 0f)
            {
                Fall();
            }
        }
    }
        
    /// <summary>
    /// Moves the body: below DeathFloor it is frozen unless resurrecting, in a whirlpool the spiral
    /// sets position, and otherwise it moves with collision checks or freely when stunned or
    /// falling.
    /// </summary>
    private void UpdateMovement()
    {       
        if(!_resurrecting)
        {
            if (_cachedTransform.position.y < Level.sInstance.DeathFloor)
            {
                return;
            }
        }

        if (_inWhirlpool)
        {
            return;
        }

        if (_struckTimeLeft < 0 && !_killed && !_falling)
        {
            float startY = _cachedTransform.position.y;
            // Example: speed 40 at dt 1/30 moves 1.33 units; 1.33/0.5 = 2.67 truncates to 2, plus
            // 1 gives 3 substeps of about 0.44 units.
            int numberOfSubsteps = (int)(_currentVelocity.magnitude * GameTime.DeltaTime / 0.5f) + 1; //how many additional positions we will calculate during this frame for movement to verify that we don't miss anything

            // Velocity changes made by the hit handlers take effect from the next frame, since
            // this step is computed once.
            Vector2 timeScaledVelocity = _currentVelocity / numberOfSubsteps;
            for (int i = 0; i < numberOfSubsteps; i++)
            {
				// Horizontal and vertical moves are swept separately so side hits only zero
				// horizontal speed and floor hits go through the bounce logic; during knockback
				// the ratio blends the impulse with normal steering.
				MoveToPosition(new Vector2(_lateralImpulse * _lateralRatio + (1f - _lateralRatio) * timeScaledVelocity.x, 0f) * GameTime.DeltaTime, ref _otherTags);
                if (_otherTags.Count > 0)
                {
                    ManageHitsHorizontal(_otherTags);
                }

                MoveToPosition(new Vector2(0, timeScaledVelocity.y) * GameTime.DeltaTime, ref _otherTags);
                if (_otherTags.Count > 0)
                {
                    ManageHitsVertical(_otherTags);
                }
            }

            _currentHeight += (_cachedTransform.position.y - startY);
        }
        else
        {
			// No collision checks here, so a stunned or falling body passes through platforms.
			_cachedTransform.position += new Vector3(_currentVelocity.x, _currentVelocity.y, 0) * GameTime.DeltaTime;
        }
    }

	/// <summary>
	/// Sweeps the body box along movement and collects touched tags; it pushes the body out along
	/// the deepest solid contact and returns whether anything was touched.
	/// </summary>
	private bool MoveToPosition(Vector2 movement, ref List<ColliderTag> otherTags)
	{
        otherTags.Clear();
       
        Vector2 bobBoundingBoxCenter = new Vector2(_cachedTransform.position.x, _cachedTransform.position.y);
        CollisionManager.Instance.GetCollisions(ref _tempContacts, _collisionBox.Box, bobBoundingBoxCenter, bobBoundingBoxCenter + movement);

        ContactInfo? bestSolidContact = null;
        foreach (ContactInfo contact in _tempContacts)
        {
            ColliderTag otherTag = contact.OtherObject.Tag as ColliderTag;
            float movingVectorY = otherTag != null ? contact.OtherObject.MovingVector.y : 0f;

            // One-way objects are ignored unless the body was above their top last frame, allowing
            // for their own vertical motion, and this is a vertical move; so rising through them
            // from below never collides.
            if (otherTag != null && otherTag.LevelObject.OneWayCollision)
            {
                Rect otherBoundingBox = contact.OtherObject.GetBoundingBox();
                if (_lastPosition.y < otherBoundingBox.yMax - movingVectorY || movement.y == 0f)
                {
                    continue;
                }
            }

            // Objects whose visual top is already below the camera bottom are ignored.
            if (otherTag != null && otherTag.LevelObject.GetAbsoluteVisualTop() < GameCamera.sInstance.GetCameraBottom())
            {
                continue;
            }

            otherTags.Add(contact.OtherObject.Tag as ColliderTag);

            if (!_inWhirlpool && !IsTransported() && otherTag.LevelObject.SolidCollision)
            {
                // Keeps the contact with the largest push-out vector; on a tie the first one found
                // stays.
                if (bestSolidContact.HasValue)
                {
                    if (!(bestSolidContact.Value.OutVector.sqrMagnitude < contact.OutVector.sqrMagnitude))
                    {
                        continue;
                    }
                }
                bestSolidContact = contact;
            }
        }

        bobBoundingBoxCenter += movement;

        if (bestSolidContact != null && !IsTransported())
        {
            // The extra 0.01 units along the push-out keeps the box from resting exactly on the
            // surface.
            bobBoundingBoxCenter += (bestSolidContact.Value.OutVector + bestSolidContact.Value.OutVector.normalized * 0.01f);
        }

        _cachedTransform.position = new Vector3(bobBoundingBoxCenter.x, bobBoundingBoxCenter.y, _cachedTransform.position.z);
        return otherTags.Count > 0;
    }

    /// <summary>
    /// A solid two-way contact stops horizontal speed; one-way contacts never block sideways
    /// motion.
    /// </summary>
    private void ManageHitsHorizontal(List<ColliderTag> otherTags)
    {
        foreach (ColliderTag tag in otherTags)
        {
            if (!_inWhirlpool && !IsTransported() && tag.LevelObject.SolidCollision && !tag.LevelObject.OneWayCollision)
            {
                _currentVelocity.x = 0f;
            }
        }
    }

    /// <summary>
    /// Resolves every touched tag after a vertical move: bounces, enemy contacts, projectiles,
    /// transports, items and statistics.
    /// </summary>
    private void ManageHitsVertical(List<ColliderTag> otherTags)
    {
        // Works on a copy and writes it back at the end, so tests of _currentVelocity see the
        // speed before the hits while bounce tests on the copy keep the strongest, e.g. a normal
        // bounce after a spring does not lower the spring speed.
        Vector2 currentVelocity = _currentVelocity;

        foreach (ColliderTag tag in otherTags)
        {
            tag.LevelObject.Hit();
            string audioEvent = null;
            bool callSquish = false;
            float movingVectorY = tag != null ? tag.Owner.MovingVector.y : 0f;

            // Treated as landing when _currentVelocity.y / DeltaTime is below the object's own
            // vertical motion on a solid object, outside transports, whirlpools and bubbles.
            if (_currentVelocity.y / GameTime.DeltaTime < movingVectorY && tag.LevelObject.SolidCollision && !IsTransported() && !_inWhirlpool && !IsInBubble())
            {
                //bounce
                if (tag.LevelObject is JumpingObject)
                {
                    float height;
                    JumpingObject jumpingTrampoline = tag.LevelObject as JumpingObject;

                    // Only JellySpring and JumpingPatrick bounce here; other jumping types give no
                    // bounce in this branch.
                    switch (jumpingTrampoline.GetJumpingType())
                    {
                        case JumpingObject.JumpingTypes.JellySpring:
                            height = JumpSpeedSpring;
                            // Each bounce applies only if it raises the copy's speed.
                            if (height > currentVelocity.y)
                            {
                                _doublejump = false;
                                _bounceSpawnImmunity = true;
                                currentVelocity.y = height;
                                audioEvent = "AudioObjectEvent_JellyFish_Platform_Bounce";
                                GameManager.sInstance.StatAddJump = 1;
                            }
                            break;
                        case JumpingObject.JumpingTypes.JumpingPatrick:
                            height = JumpSpeedPatrick;
                            if (height > currentVelocity.y)
                            {
                                _doublejump = false;
                                currentVelocity.y = height;
                                _bounceSpawnImmunity = true;
                                _flipAngle += 360;
                                _hasTrampolineMomentum = true;
                                GameManager.sInstance.StatAddJump = 1;
                                audioEvent = "AudioObjectEvent_VO_PatrickBelly_Activate";
                            }
                            break;
                    }
                }
                else if (JumpSpeed > currentVelocity.y)
                {
                    _doublejump = false;
                    _bounceSpawnImmunity = false;
                    currentVelocity.y = JumpSpeed;
                    GameManager.sInstance.StatAddJump = 1;
                    audioEvent = "AudioObjectEvent_Character_SFX_Spongebob_Jump";
                }

                if (tag.LevelObject is Platform)
                {
                    PlayerProfile.Instance.LifetimePlatformsJumped++;
                }

                // The pogo stick multiplies whatever bounce speed was set above, and is dropped
                // once it no longer reports attached.
                if (_currentItemObject != null && _currentItemObject.GetItemType() == ItemObject.ItemType.PogoStick)
                {
                    ItemPogoStick pogoStick = _currentItemObject as ItemPogoStick;
                    currentVelocity.y *= pogoStick.GetJumpMultiplier();
                    audioEvent = "AudioObjectEvent_PogoStick_Jump";
                    GameManager.sInstance.StatAddJump = 1;
                    _doublejump = false;
                    _bounceSpawnImmunity = false;


                    if (!pogoStick.AttachedToBob)
                    {
                        _currentItemObject = null;
                    }

                    // Achievement
                    PlayerProfile.Instance.NumOfPogoStickJumps++;

                    // Each tier gets the same running count; how counts map to tiers is handled by
                    // the services manager.
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Serial Springer 1", PlayerProfile.Instance.NumOfPogoStickJumps);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Serial Springer 2", PlayerProfile.Instance.NumOfPogoStickJumps);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Serial Springer 3", PlayerProfile.Instance.NumOfPogoStickJumps);
                }

                callSquish = true;
            }
            else if (_currentVelocity.y / GameTime.DeltaTime > movingVectorY && tag.LevelObject.SolidCollision && !IsTransported() && !_inWhirlpool)
            {
                currentVelocity.y = 0;
            }

            if (tag.LevelObject is Enemy && !_inWhirlpool)
            {
                // Enemies with Damage at least MaxLife can be stomped from above, destroyed while
                // protected, or cause a stun that ends in Fall.
                if ((tag.LevelObject as Enemy).Damage >= MaxLife)
                {
                    // Stomp requires being above the enemy's top last frame; the bounce is at
                    // least JumpSpeed × _monsterJumpBoost, e.g. 10 × 1.5 = 15, or 25 with Cowboy.
                    if (_lastPosition.y > tag.Owner.GetBoundingBox().yMax - movingVectorY && !IsTransported() && !IsInBubble() && (tag.LevelObject as Enemy).CanBeKilledByJump)
                    {
                        //kill monster
                        currentVelocity.y = Mathf.Max(currentVelocity.y, JumpSpeed * _monsterJumpBoost);
                        _doublejump = false;
                        _bounceSpawnImmunity = false;
                        (tag.LevelObject as Enemy).Kill();
						if ((tag.LevelObject as Enemy).IsFrogFish())
						{
							GameManager.sInstance.StatAddFrogFishJumpOn = 1;
						}
						else
						{
							GameManager.sInstance.StatAddMonsterJumpOn = 1;
						}

                        OnStatsKilledEnemy(tag.LevelObject as Enemy, true);
                    }
                    else if (IsTransported() || IsShieldActivated() || IsInBubble() || HasTrampolineMomentum())
                    {
                        (tag.LevelObject as Enemy).Kill();
                        if (IsShieldActivated()) {
                            DeactivateShield();
                        }
                        OnStatsKilledEnemy(tag.LevelObject as Enemy, false);
                    }
                    else
                    {
						if ((tag.LevelObject as Enemy).IsFrogFish())
						{
							GameManager.sInstance.StatDiedFrogFish = true;
						}
						else
						{
							GameManager.sInstance.StatDiedJumpMonster = true;
						}
                        OnHitEnemy();
                    }
                }
                else
                {
                    // For weaker enemies, protection uses up a shield; otherwise they cost health
                    // and knock the character away.
                    if (IsTransported() || IsShieldActivated() || IsInBubble()  || HasTrampolineMomentum())
                    {
                        if (IsShieldActivated()) {
                            DeactivateShield();
                        }
                        OnStatsKilledEnemy(tag.LevelObject as Enemy, false);
                    }
                    else
                    {
                        ChangeHealth(-(tag.LevelObject as Enemy).Damage);
                        if ((tag.LevelObject as Enemy).IsJellyFish())
                        {
                            SellariaAudioManager.PlayEvent("AudioObjectEvent_JellyFish_StingDamage");
                        }
                        // One hit of health left plays a warning cue.
                        if (_health == 1)
                        {
                            SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_JellyfishSting_5thSting");
                        }
                        if (_health <= 0)
                        {
                            GameManager.sInstance.StatDiedJumpMonster = true;
                        }
                        // Knockback points away from the enemy, e.g. direction (0.6, 0.8) and
                        // speed 6 raised to 8 give a lateral impulse of 0.6 × 8 × 1.25 = 6 and
                        // vertical speed 8.
                        Vector3 direction = CachedTransform.position - (tag.LevelObject as Enemy).transform.position;
                        direction.z = 0f;
                        direction.Normalize();

                        float speed = _currentVelocity.magnitude;
                        if (speed < _sBouceMinSpeed) {
                            speed = _sBouceMinSpeed;
                        }

                        _lateralImpulse = direction.x * speed * _sBouceHorisontalMultiplier;
                        currentVelocity.y = direction.y * speed * _sBouceVerticalMultiplier;
                        _lateralRatio = 1f;
                    }

                    (tag.LevelObject as Enemy).Kill();
                }
            }

            // The stun inside OnHitProjectile is skipped for the FlyingDutchman costume and during
            // resurrection.
            if (tag.LevelObject is Projectile && !IsTransported() && !_inWhirlpool && !IsInBubble())
            {
                OnHitProjectile();
            }

            if (tag.LevelObject is TransportObject && !IsTransported() && !_inWhirlpool && !IsInBubble())
            {
                TransportObject transportObject = tag.LevelObject as TransportObject;
                AttachTransport(transportObject);

                if (transportObject is TransportRocket)
                {
                    PlayerProfile.Instance.NumOfGaryJetPackUsed++;
                }

                PlayerProfile.Instance.TotalScoreWithoutHelp = 0;

                // A transport starts from at most a slow fall of -3.
                currentVelocity.y = Mathf.Max(currentVelocity.y, -3f);
            }

            if (tag.LevelObject is ItemObject)
            {
                ItemObject itemObject = tag.LevelObject as ItemObject;

                switch (itemObject.GetItemType())
                {
                    case ItemObject.ItemType.GameCoin:
                        if (_currentTransportObject != null && _currentTransportObject.GetTransportType() == Transport.TransportType.Balloons)
                            PlayerProfile.Instance.NumOfCoinsWithBalloon++;
                        // The coin boost adds 5 but never goes past max(current, JumpSpeed), e.g.
                        // JumpSpeed 10 and speed 7 give 10, while 12 stays 12.
                        if (_currentTransportObject == null && !IsInBubble() && _doublonPirateBoost && _currentVelocity.y > 0f && _pirateCoinPickupCooldown < 0f) {
                            currentVelocity.y = Mathf.Min(currentVelocity.y + 5f, Mathf.Max(currentVelocity.y, JumpSpeed));
                            _pirateCoinPickupCooldown = 0.05f;
                        }
                        break;
                    case ItemObject.ItemType.Shield:
                        if (_currentTransportObject == null && !IsInBubble())
                        {
                            // Adds 10 s to any shield time already running.
                            SetShieldTime(10f);
                            PlayerProfile.Instance.SetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstPowerup_ReceiveFirstPowerup);
                            PlayerProfile.Instance.TotalScoreWithoutHelp = 0;
                            PlaySessionData.Instance.NumberOfPowerUpsCollected += 1;
                        }
                        break;
                    case ItemObject.ItemType.PogoStick:
                        // The pogo stick is taken only when no item is held and no transport or
                        // bubble is active.
                        if (!IsTransported() && !IsInBubble() && _currentItemObject == null)
                        {
                            PlayerProfile.Instance.SetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstPowerup_ReceiveFirstPowerup);
                            _currentItemObject = itemObject;
                            (_currentItemObject as ItemPogoStick).AttachToBob();
                            _flipAngle = 0f;
                            PlaySessionData.Instance.NumberOfPowerUpsCollected += 1;
                        }
                        PlayerProfile.Instance.TotalScoreWithoutHelp = 0;
                        break;
                    case ItemObject.ItemType.ClamToken:
                        _pickedUpGoldenClam = true;
                        SellariaAudioManager.PlayEvent("AudioObjectEvent_GoldClam_Collect");
                        break;
                    case ItemObject.ItemType.Magnet:
                        SellariaAudioManager.PlayEvent("AudioObjectEvent_Magnet_Collect");
                        OnPickedUpMagnet();
                        break;
                    case ItemObject.ItemType.JellyOintement:
                        SellariaAudioManager.PlayEvent("AudioObjectEvent_StingOintment_Collect");
                        OnPickedUpOintment();
                        break;
                    case ItemObject.ItemType.BubbleActivator:
                        if (!IsTransported())
                        {
                            OnPickedUpBubble();
                        }
                        break;
                }
            }

            if (tag.LevelObject is Platform && !_inWhirlpool && !IsInBubble())
            {
                Platform platform = tag.LevelObject as Platform;
                if (platform.GetPlatformType() == Platform.PlatformTypes.Broken)
                {
                    PlayerProfile.Instance.NumOfDailyBrokenPlatforms++;
                    PlayerProfile.Instance.NumOfWeeklyBrokenPlatforms++;
                    PlayerProfile.Instance.NumOfBrokenPlatforms++;
                    PlaySessionData.Instance.PlatformBroken++;
                }
            }

            if (audioEvent != null) {
                SellariaAudioManager.PlayEvent(audioEvent);
            }

            if (callSquish) {
                _wantedSquish = 0.25f;
            }
        }

        // Any final rise faster than JumpSpeed, from a spring, belly, pogo or stomp, counts as
        // elevation momentum.
        if (currentVelocity.y > JumpSpeed)
        {
            _hasElevationItemMomentum = true;
        }

        _currentVelocity = currentVelocity;
    }

    /// <summary>
    /// One air jump between bounces, and only when it would not slow a faster rise.
    /// </summary>
    private void ForceJump() {
        if (_doublejumpUpgrade && !_doublejump && JumpSpeed > _currentVelocity.y) {
            _bounceSpawnImmunity = false;
            _doublejump = true;
            _currentVelocity.y = JumpSpeed;

            SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_SFX_Spongebob_Jump");
        }
    }
        
	/// <summary>
	/// Wraps the body horizontally around the camera view, e.g. camera x 0 and width 6 give a half
	/// width of 3, so x -3.2 moves by +6 to 2.8.
	/// </summary>
	private void UpdateScreenWarps()
	{
        if(_inWhirlpool)
        {
            return;
        }

        float cameraWidth= GameCamera.sInstance.GetCameraWidth() / 2.0f;
        bool translate = false;
        Vector3 translateVector = new Vector3 (0, 0, 0);
        if (_cachedTransform.position.x -  GameCamera.sInstance.CachedTransform.position.x < -cameraWidth)
        {
            translate = true;
            translateVector.x += cameraWidth * 2.0f;
        }
        if (_cachedTransform.position.x -  GameCamera.sInstance.CachedTransform.position.x > cameraWidth)
        {
            translate = true;
            translateVector.x -= cameraWidth * 2.0f;
        }
		if (translate)
		{
			_cachedTransform.position += translateVector;

			if (_currentTransportObject != null)
			{
                // An attached transport moves by the same vector so it stays with the body.
                _currentTransportObject.CachedTransform.position += translateVector;
			}
		}
	}

    /// <summary>
    /// Drops the reference once the transport reports it is no longer attached, e.g. after
    /// DetachCurrentTransport.
    /// </summary>
    private void UpdateTransportObject()
    {
        if (_currentTransportObject == null)
        {
            return;
        }

        if (!_currentTransportObject.AttachedToBob)
        {
            _currentTransportObject = null;
        }
    }

    /// <summary>
    /// Each power-up timer counts down and deactivates at zero; it blinks every 0.1 s in its last
    /// 1.5 s and every 0.5 s from 4 s down to 1.5 s, e.g. 1.23 % 0.1 = 0.03 hides the shield that
    /// frame.
    /// </summary>
    private void UpdateMisc()
    {
        // An infinite shield stays at infinity and always takes the final branch, so it shows
        // steadily until DeactivateShield.
        if (_shieldTimeLeft > 0)
        {
            _shieldTimeLeft -= GameTime.DeltaTime;
            if (_shieldTimeLeft <= 0)
            {
                DeactivateShield();
            }
            else if (_shieldTimeLeft <= 1.5f)
            {
                ShieldParentObject.SetActive((_shieldTimeLeft % 0.1f > 0.05f));
            }
            else if (_shieldTimeLeft <= 4f)
            {
                ShieldParentObject.SetActive((_shieldTimeLeft % 0.5f > 0.25f));
            }
            else
            {
                ShieldParentObject.SetActive(true);
            }
        }

        if (ShieldParentObject.activeInHierarchy)
        {
            Shield1Transform.localRotation = Quaternion.identity;
            Shield2Transform.localRotation = Quaternion.identity;

            // Shield sprites get a new random rotation every frame.
            Shield1Transform.Rotate(new Vector3(0f, 0f, 1), UnityEngine.Random.Range(0f, 360f));
            Shield2Transform.Rotate(new Vector3(0f, 0f, 1), UnityEngine.Random.Range(0f, 360f));
        }

        if (_magneticTimeLeft > 0)
        {
            _magneticTimeLeft -= GameTime.DeltaTime;
            if (_magneticTimeLeft <= 0)
            {
                DeactivateMagnet();
            }
            else if (_magneticTimeLeft <= 1.5f)
            {
                MagneticParentObject.SetActive((_magneticTimeLeft % 0.1f > 0.05f));
            }
            else if (_magneticTimeLeft <= 4f)
            {
                MagneticParentObject.SetActive((_magneticTimeLeft % 0.5f > 0.25f));
            }
            else
            {
                MagneticParentObject.SetActive(true);
            }
        }

        if (_bubbleTimeLeft > 0)
        {
            _bubbleTimeLeft -= GameTime.DeltaTime;
            if (_bubbleTimeLeft <= 0)
            {
                DeactivateBubbleBurster();
            }
            else if (_bubbleTimeLeft <= 1.5f)
            {
                BubbleObject.SetActive((_bubbleTimeLeft % 0.1f > 0.05f));
            }
            else if (_bubbleTimeLeft <= 4f)
            {
                BubbleObject.SetActive((_bubbleTimeLeft % 0.5f > 0.25f));
            }
            else
            {
                BubbleObject.SetActive(true);
            }
        }

        if (BubbleObject.activeInHierarchy)
        {
            _bubblePhase += GameTime.DeltaTime;
            // Wobble of ±0.07 at 6 rad/s, opposite on x and y, so the bubble stretches and
            // squashes.
            float bubblePhasedScale = Mathf.Sin(_bubblePhase * 6) * 0.07f;
            _bubbleScaleRatio += 5f * GameTime.DeltaTime;
            _bubbleScaleRatio = Mathf.Min(_bubbleScaleRatio, 1f);

            BubbleTransform.localScale = new Vector3(_bubbleScaleRatio + bubblePhasedScale, _bubbleScaleRatio - bubblePhasedScale, _bubbleScaleRatio);
        }

        _pirateCoinPickupCooldown -= GameTime.DeltaTime;
    }

    /// <summary>
    /// The target squish decays while the current value eases toward it; e.g. after a 0.25 landing
    /// the first 1/60 s frame gives about 0.03, a scale of (1.03, 0.97).
    /// </summary>
    private void UpdateSquishScale() {
        float invLerp = Mathf.Pow(0.0001f, GameTime.DeltaTime);
        _wantedSquish *= invLerp;
        _currentSquish = (1f - invLerp) * _wantedSquish + invLerp * _currentSquish;

        _squishScale = new Vector3(_currentSquish + 1f, -_currentSquish + 1f, 1f);
    }

    /// <summary>
    /// Rewrites the root scale every frame, so any other write to it is overwritten.
    /// </summary>
    private void UpdateFinalScale() {

        _cachedTransform.localScale = new Vector3(_whirlpoolScale.x * _squishScale.x, _whirlpoolScale.y * _squishScale.y, _whirlpoolScale.z * _squishScale.z); 
    }

    #endregion

    #region REGION EVENT HANDLER METHODS

    /// <summary>
    /// Adds and clamps to 0..MaxLife, calls Fall at zero, and tints toward red as health drops,
    /// e.g. 3 of 6 gives the colour halfway between red and white.
    /// </summary>
    private void ChangeHealth(int change)
    {
        _health += change;
        if (_health >= MaxLife)
        {
            _health = MaxLife;
        }
        else if (_health <= 0)
        {
            _health = 0;
            Fall();
        }

        Color color = Color.Lerp(Color.red, Color.white, (float)_health / MaxLife);

        SnoutRenderer.color = color;
        _cachedBobSpriteRenderer.color = color;
    }

    /// <summary>
    /// A 0.2 s stun that UpdateStruck ends with Fall; resurrection protects against it.
    /// </summary>
    private void OnHitEnemy()
    {
        if (!_resurrecting)
        {
            _struckTimeLeft = 0.2f;
            _showStars = true;
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_SFX_Spongebob_EnemyHit");
        }
    }

    private void OnHitProjectile() {
        if (!_immuneEnemyProjectile && !_resurrecting) {
            _struckTimeLeft = 0.2f;
            _showStars = true;
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_SFX_Spongebob_EnemyHit");
        }

    }

    /// <summary>
    /// Starts a capture unless already captured, resurrecting, transported or bubbled: it stores
    /// the centre and angle, sets spin from the tangential part of velocity clamped to ±1 rad/s and
    /// stops the body.
    /// </summary>
    public void OnHitWhirlpool(Whirlpool whirlpool)
    {
        if(!_inWhirlpool && !_resurrecting && !IsTransported() && !IsInBubble())
        {
            _inWhirlpool = true;
            _whirlpoolPosition = whirlpool.CachedTransform.position;

            
            Vector2 mainOffset = new Vector2(RotationCenter.position.x - _whirlpoolPosition.x, RotationCenter.position.y - _whirlpoolPosition.y);
            Vector2 tangent = new Vector2(-mainOffset.y, mainOffset.x);

            _whirlpoolAngle = Mathf.Atan2(mainOffset.y, mainOffset.x);
            _whirlpoolBobAngle = 0f;
            // Example: body right of the centre with offset (1, 0) gives tangent (0, 1); velocity
            // (0, -5) gives -5, clamped to -1, a clockwise start.
            _whirlpoolRotationSpeed = Vector2.Dot(_currentVelocity, tangent.normalized);
            _whirlpoolRotationSpeed = Mathf.Min(Mathf.Abs(_whirlpoolRotationSpeed), 1f) * Mathf.Sign(_whirlpoolRotationSpeed);
            _currentVelocity = Vector2.zero;

            SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_Fail_Whirlpool");
        }
    }

    /// <summary>
    /// Positive durations extend the remaining time, e.g. 3 s left plus 10 gives 13 s; zero or
    /// negative values replace it.
    /// </summary>
    public void SetShieldTime(float time)
    {
        if (time <= 0)
        {
            _shieldTimeLeft = time;
        }
        else
        {
            _shieldTimeLeft += time;
        }
        SellariaAudioManager.PlayEvent("AudioObjectEvent_Shield_Activate");
    }

    public void DeactivateShield() {
        SellariaAudioManager.PlayEvent("AudioObjectEvent_Shield_Deactivate");
        // -1 marks the shield as off for IsShieldActivated and UpdateMisc.
        _shieldTimeLeft = -1;
        ShieldParentObject.SetActive(false);
    }

    public void ActivateMagnet(float time)
    {
        // Sets the timer to the PowerUp_MagneticPersonality upgrade value.
        _magneticTimeLeft = GetUpgrade(StoreData.StoreItemEnum.PowerUp_MagneticPersonality);
    }

    public void DeactivateMagnet()
    {
        SellariaAudioManager.PlayEvent("AudioObjectEvent_Magnet_Off");
        _magneticTimeLeft = -1;
        MagneticParentObject.SetActive(false);
    }

    /// <summary>
    /// Replaces rather than extends the bubble time, and restarts the grow-in from 0.4.
    /// </summary>
    public void ActivateBubbleBurster(float time)
    {
        _bubbleTimeLeft = time;
        _bubbleScaleRatio = 0.4f;
        _bubblePhase = 0f;
        SellariaAudioManager.PlayEvent("AudioObjectEvent_BubbleBurster_BubbleTransport");
    }

    public void DeactivateBubbleBurster()
    {
        SellariaAudioManager.PlayEvent("AudioObjectEvent_BubbleBurster_BubbleEnd");
        _bubbleTimeLeft = -1;
        BubbleObject.SetActive(false);
    }

    /// <summary>
    /// Starts the uncontrolled fall: horizontal speed drops to 30% and vertical speed is scaled by
    /// 1.75, e.g. (10, -4) becomes (3, -7).
    /// </summary>
    public void Fall()
    {
        _falling = true;
        _currentVelocity.x *= 0.3f;
        _currentVelocity.y *= 1.75f;
    }

    /// <summary>
    /// Returns true only when this call kills the character; a second call or a call during
    /// resurrection changes nothing and returns false.
    /// </summary>
    public bool Kill()
    {
        if (_killed)
        {
            return false;
        }

        if (!_resurrecting)
        {
            _killed = true;
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_Killed");
            OnDeath();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears death, stun display and whirlpool state, restores full health and launches upward
    /// until the lowest platform height is reached.
    /// </summary>
    public void Resurrect()
    {
        _resurrecting = true;
        _showStars = false;
        _falling = false;
        _killed = false;
        _inWhirlpool = false;
        _whirlpoolAngle = 0f;
        _whirlpoolBobAngle = 0f;
        _lateralRatio = 0f;
        _whirlpoolScale = Vector3.one;
        PlaySessionData.Instance.UsedResurrect = true;
        _doublejump = false;
        _hasElevationItemMomentum = true;
        _hasTrampolineMomentum = false;
        _bounceSpawnImmunity = false;

        ChangeHealth(MaxLife);
        _currentVelocity.y = JumpSpeed;
        _resurrectHeight = Level.sInstance.GetLowestPlatformHeight();

        SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_ResurrectUsed");
    }

    /// <summary>
    /// Restores every per-run field to its starting value, reloads the costume art, detaches any
    /// pogo stick or transport and hides power-up visuals.
    /// </summary>
    public void Reset()
    {
        LoadCostume();
        _cachedTransform.position = _originalPosition;
        _cachedTransform.rotation = Quaternion.identity;
        PartsTransform.localScale = Vector3.one;
        BubbleTransform.localScale = Vector3.one;
        _accelX = 0;
        _currentVelocity.Set(0, JumpSpeed);
        _lastVelocity = Vector3.zero;
        _lastPosition = _originalPosition;
        _flipAngle = 0f;
        _showStars = false;
        _falling = false;
        _killed = false;
        _resurrecting = false;
        PlayerProfile.Instance.CurrentScore = 0;
        _apogee = 0f;
        _currentHeight = 0f;
        // Starting as held means a touch carried over from the menu does not fire until it is
        // released and pressed again.
        _holdTouch = true;
        _shooting = false;
        _inWhirlpool = false;
        _whirlpoolRotationSpeed = 0f;
        _whirlpoolAngle = 0f;
        _whirlpoolBobAngle = 0f;
        _whirlpoolScale = Vector3.one;
        // Negative means not stunned.
        _struckTimeLeft = -1f;
        _struckTimeBeforeSpeedChange = 0f;
        _hasElevationItemMomentum = false;
        _hasTrampolineMomentum = false;
        _faceDirection = 1;
        _forcedFaceDirection = 0;
        _farthestFaceDistance = _originalPosition.x;
        _currentSquish = 0f;
        _lateralImpulse = 0f;
        _lateralRatio = 0f;
        _wantedSquish = 0f;
        _squishScale = Vector3.one;
        _shieldTimeLeft = -1;
        _magneticTimeLeft = -1;
        _bubbleTimeLeft = -1;
        _bubbleScaleRatio = 1f;
        _bubblePhase = 0f;
        _doublejump = false;

        ChangeHealth(MaxLife);

        if (_currentItemObject != null && _currentItemObject.GetItemType() == ItemObject.ItemType.PogoStick)
        {
            (_currentItemObject as ItemPogoStick).DetachFromBob();
        }

        if (_currentTransportObject != null)
        {
            _currentTransportObject.DetachFromBob();
        }

        _currentItemObject = null;
        _currentTransportObject = null;

        SnoutRenderer.enabled = false;
        ShieldParentObject.SetActive(false);
        MagneticParentObject.SetActive(false);
        BubbleObject.SetActive(false);

        SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_AtStart");
    }

    /// <summary>
    /// Loads the profile's selected costume.
    /// </summary>
    public void LoadCostume()
    {
        LoadCostume(PlayerProfile.Instance.SelectedCostume);
    }

    /// <summary>
    /// Looks up assets with the same names as the current controller and snout sprite under
    /// Resources/Costumes/&lt;name&gt;/, and keeps the current ones when no match is found.
    /// </summary>
    public void LoadCostume(Costumes costume)
    {
        string folderPath = "Costumes/" + costume.ToString() + "/";
        RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(folderPath + _animator.runtimeAnimatorController.name);
        Sprite spriteSnout = Resources.Load<Sprite>(folderPath + SnoutRenderer.sprite.name);

        if (controller != null)
        {
            _animator.runtimeAnimatorController = controller;
        }
        else
        {
        }

        if (spriteSnout != null)
        {
            SnoutRenderer.sprite = spriteSnout;
        }
        else
        {
        }

    }

    /// <summary>
    /// Consumes start items: a shield lasts until hit or deactivated, and a head start puts a taxi
    /// at the character and attaches it.
    /// </summary>
    public void ActivateStartItems()
    {
        if (PlayerProfile.Instance.UseInventoryItem(StoreData.StoreItemEnum.Consumable_Shield))
        {
            SetShieldTime(float.PositiveInfinity);
        }

        if (PlayerProfile.Instance.UseInventoryItem(StoreData.StoreItemEnum.Consumable_HeadStart))
        {
            TransportObject taxi = Level.sInstance.GetOrCreateLevelObject(LevelObject.ObjectType.TransportTaxi, null, 0, true) as TransportObject;
            taxi.CachedTransform.position = CachedTransform.position;
            AttachTransport(taxi);
        }
    }
    #endregion

    #region REGION HELPER METHODS
    public bool IsTransported()
    {
        return (_currentTransportObject != null && _currentTransportObject.AttachedToBob );
    }

    public bool IsShieldActivated()
    {
        return _shieldTimeLeft > 0;
    }

    public bool IsMagnetActivated()
    {
        return _magneticTimeLeft > 0;
    }

    public bool IsInBubble()
    {
        return _bubbleTimeLeft > 0;
    }

    public float GetBubbleTimeLeft() {
        return _bubbleTimeLeft;
    }

    public bool HasElevationItemMomentum()
    {
        return _hasElevationItemMomentum;
    }

    public bool HasTrampolineMomentum()
    {
        return _hasTrampolineMomentum;
    }

    /// <summary>
    /// Reuses the first dead projectile of the costume's type, restarting its particle system, or
    /// instantiates the matching prefab under the level and adds it to the pool.
    /// </summary>
    private Projectile GetOrCreateProjectile()
    {
        Projectile.ProjectileTypes type;
        if (PlayerProfile.Instance.SelectedCostume == Costumes.KrabbyPattyUniform) {
            type = Projectile.ProjectileTypes.Patty;
        } else {
            type = Projectile.ProjectileTypes.Normal;
        }


        foreach (Projectile projectile in _projectiles)
        {
            if (!projectile.Alive && projectile.GetProjectileType() == type)
            {
                ParticleSystem particleSystem = projectile.GetComponent<ParticleSystem>();
                if (particleSystem != null) {
                    particleSystem.Clear();
                    particleSystem.Play();
                }
                return projectile;
            }
        }

        GameObject newInstanceSource = null;

        switch (type) {
            case Projectile.ProjectileTypes.Patty:
                newInstanceSource = ProjectilePattyPrefab;
                break;

            default:
                newInstanceSource = ProjectileNormalPrefab;
                break;
        }


        GameObject newInstance = Instantiate(newInstanceSource) as GameObject;
        Projectile newProjectile = newInstance.GetComponent<Projectile>();
        newProjectile.CachedTransform.parent = Level.sInstance.CachedTransform;
        _projectiles.Add(newProjectile);
        return newProjectile;
    }

    /// <summary>
    /// Called by the animation event receiver; the snout is visible and facing is locked while
    /// shooting.
    /// </summary>
    void OnShootingAnimationStart()
    {
        _shooting = true;
        SnoutRenderer.enabled = true;
    }

    void OnShootingAnimationEnd()
    {
        _shooting = false;
        SnoutRenderer.enabled = false;
    }

    void OnPickedUpMagnet()
    {
        ActivateMagnet(GetUpgrade(StoreData.StoreItemEnum.PowerUp_MagneticPersonality));
    }

    void OnPickedUpBubble()
    {
        ActivateBubbleBurster(GetUpgrade(StoreData.StoreItemEnum.Powerup_BubbleBlitz));
    }

    /// <summary>
    /// The upgrade value is truncated to whole health, e.g. 2.7 heals 2.
    /// </summary>
    void OnPickedUpOintment()
    {
        ChangeHealth((int)GetUpgrade(StoreData.StoreItemEnum.PowerUp_JellyFishStingOintment));
    }

    public void OnHitFinishLine()
    {
        DetachCurrentTransport();
    }

    /// <summary>
    /// Records kill statistics; the BubblePoppinBoy and JellyFish counts apply only in endless
    /// mode.
    /// </summary>
    public void OnStatsKilledEnemy(Enemy enemy, bool killedByJump) {
        if (enemy.IsBubblePoppinBoy() && PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode) {
            PlayerProfile.Instance.NumOfBubblePoppinBoysKilled++;
        }
        if (enemy.IsJellyFish() && PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode) {
            PlayerProfile.Instance.NumOfJellyFishKilled++;
        }
        if (enemy.IsJellion()) {
            PlayerProfile.Instance.NumOfJellionKilled++;
        }
        if (enemy.IsFrogFish()) {
            PlayerProfile.Instance.NumOfFrogFishKilled++;
        }

        PlayerProfile.Instance.TotalScoreWithouHarmingMonster = 0f;
        PlayerProfile.Instance.AddSafariId(enemy.EnemyType);
        PlaySessionData.Instance.EnemyPassedInARowCurrent = 0;

        if (killedByJump) {
            PlaySessionData.Instance.EnemiesJumped++;
        }

        if (_currentTransportObject != null &&  _currentTransportObject.GetTransportType() == Transport.TransportType.Balloons)
        {
            PlayerProfile.Instance.NumOfEnemiesKilledByBalloons++;
        }
    }

    #endregion

    /// <summary>
    /// For each store item with upgrade levels, stores the effect at the owned level clamped to the
    /// last one, e.g. three levels and five owned gives index 2; Dictionary.Add throws if an enum
    /// value appears twice.
    /// </summary>
    private void InitUpgrade()
    {
        foreach (StoreData.StoreItemDataCategory category in DB.Instance.StoreData.StoreItemDatabase)
        {
            foreach(StoreData.StoreItemData item in category.StoreItem)
            {
                if (item.Upgrade != null && item.Upgrade.Length > 0)
                {
                    int currentUpgrade = PlayerProfile.Instance.NumberOfOwnedItems(item.ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>());

                    if (currentUpgrade >= item.Upgrade.Length)
                    {
                        currentUpgrade = item.Upgrade.Length-1;
                    }
                    _inGameUpgrade.Add(item.ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>(), item.Upgrade[currentUpgrade].UpgradeEffect);
                }
            }
        }
        _doublejumpUpgrade = (PlayerProfile.Instance.SelectedCostume == Costumes.TheQuickster);
        _gravityModifier = (PlayerProfile.Instance.SelectedCostume == Costumes.AngelHalo) ? 0.6f : 1f;
        _monsterJumpBoost = (PlayerProfile.Instance.SelectedCostume == Costumes.Cowboy) ? 2.5f : 1.5f;
        _doublonPirateBoost = (PlayerProfile.Instance.SelectedCostume == Costumes.Pirate);
        _immuneEnemyProjectile = (PlayerProfile.Instance.SelectedCostume == Costumes.FlyingDutchman);
    }

    /// <summary>
    /// Returns 0 for items without upgrades, so a missing entry gives a zero-length power-up or no
    /// healing.
    /// </summary>
    public float GetUpgrade(StoreData.StoreItemEnum upgrade)
    {
        if (_inGameUpgrade.ContainsKey(upgrade))
        {
            return _inGameUpgrade[upgrade];
        }

        return 0.0f;
    }


    /// <summary>
    /// Records which kind of flight started, sets elevation momentum, cancels spin and knockback,
    /// and drops any pogo stick so both cannot be used together.
    /// </summary>
    public void AttachTransport(TransportObject obj) {
        PlayerProfile.Instance.SetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstPowerup_ReceiveFirstPowerup);

        if (obj != null) {
            if (obj.GetTransportType() == Transport.TransportType.Balloons)
            {
                GameManager.sInstance.StatUseBalloonFlight = 1;
            }
            else if (obj.GetTransportType() == Transport.TransportType.Rocket)
            {
                GameManager.sInstance.StatUseSandyFlight = 1;
            }
            else if (obj.GetTransportType() == Transport.TransportType.Taxi)
            {
                GameManager.sInstance.StatUseTaxiFlight = 1;
            }
        }

        _currentTransportObject = obj;
        _hasElevationItemMomentum = true;
        _flipAngle = 0f;
        _lateralRatio = 0f;
        obj.AttachToBob();

        if (_currentItemObject != null && _currentItemObject.GetItemType() == ItemObject.ItemType.PogoStick)
        {
            (_currentItemObject as ItemPogoStick).DetachFromBob();
            _currentItemObject = null;
        }
    }

    /// <summary>
    /// Only tells the transport to detach; UpdateTransportObject clears the reference once it
    /// reports it is no longer attached.
    /// </summary>
    public void DetachCurrentTransport() {
        if (_currentTransportObject != null) {
            _currentTransportObject.DetachFromBob();
        }
    }
}
