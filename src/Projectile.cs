/*
 * A shot that moves by its speed times GameTime.DeltaTime each Update, checking CollisionManager
 * in sub-steps and damaging the first object it hits. Activate starts it, Kill ends it when it
 * hits or leaves the camera view, and Reset returns it to inactive. With a ParticleSystem, Kill
 * stops emission and hides the sprite, and Update keeps the object active until the particles are
 * gone. Shots owned by GameManager.sInstance.Bob also drive PlaySessionData's count of enemies hit
 * in a row.
 */
using UnityEngine;
using System.Collections.Generic;



public class Projectile : VisualLevelObject
{
    public enum ProjectileTypes
    {
        Normal,
        Patty,
		Enemy01,
    }

    [StringEnum(typeof(ProjectileTypes))]
    public string ProjectileType = ProjectileTypes.Normal.ToString();


    public bool OrientProjectile = false;

    public bool Alive
    {
        get { return _alive; }
    }

    /// <summary>
    /// Filled by CollisionManager.GetCollisions through ref on every sub-step and reused across
    /// frames.
    /// </summary>
    private List<ContactInfo> _tempContacts = new List<ContactInfo>();
    

    private bool _alive = false;
    private bool _checkEndOfParticle;
    private Vector2 _speed;
    private CollisionBox _collisionBox;

    private ProjectileTypes _cachedType;
    private bool _hasCachedType;

    /// <summary>
    /// Compared with GameManager.sInstance.Bob; the as-cast turns any owner that is not a Bob into
    /// null.
    /// </summary>
    private object _owner;

    private ParticleSystem _cachedParticleSystem;

    protected void Start()
    {
        // Needs a CollisionBoxBehaviour on this object or a child; its Box getter creates the box
        // if needed.
        _collisionBox = GetComponentInChildren<CollisionBoxBehaviour>().Box;
        _cachedParticleSystem = CachedGameObject.GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (_alive)
        {
            // Check if out of the screen
            if (GetAbsoluteVisualRight() < GameCamera.sInstance.GetCameraLeft() || GetAbsoluteVisualLeft() > GameCamera.sInstance.GetCameraRight() ||
                GetAbsoluteVisualBottom() > GameCamera.sInstance.GetCameraTop() || GetAbsoluteVisualTop() < GameCamera.sInstance.GetCameraBottom())
            {
                Kill();

                // A shot of Bob's that leaves the view resets his hit streak.
                if (_owner as Bob == GameManager.sInstance.Bob)
                {
                    PlaySessionData.Instance.EnemiesHitByProjectileInARowCurrent = 0;
                }
            }
            
            

            // Check for collisions
            bool didCollide;
            ColliderTag otherTag;

            // Moves the shot as well as testing it, so the transform advances here.
            GetCollision(_speed * GameTime.DeltaTime, out didCollide, out otherTag);

            if (didCollide)
            {
                // Each hit deals 1 damage; objects with ImmuneToProjectiles are never reported as
                // hits.
                otherTag.LevelObject.HitByProjectile(1);
                if (_owner as Bob == GameManager.sInstance.Bob && otherTag.LevelObject is Enemy)
                {
                    PlaySessionData.Instance.EnemiesHitByProjectileInARowCurrent++;
                }

                Kill();
            }
        }
        else if (_checkEndOfParticle)
        {
            // Check if we need to deactivate
            if (_cachedParticleSystem != null)
            {
                // IsAlive(true) includes child systems, so the object stays active while any
                // particle remains.
                if (_cachedParticleSystem.IsAlive(true) == false)
                {
                    _cachedGameObject.SetActive(false);
                }
            }
            else
            {
                _checkEndOfParticle = false;
                _cachedGameObject.SetActive(false);
            }
        }
    }

    public void Activate(Vector3 position, Vector2 speed, object owner)
    {
        _alive = true;
        _checkEndOfParticle = false;
        _cachedTransform.position = position;
        _speed = speed;
        _owner = owner;
        // The sprite is re-enabled below because Kill may have hidden it.
        _cachedGameObject.SetActive(true);

        SpriteRenderer spriteRenderer = _cachedGameObject.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = true;
        }


        if (OrientProjectile)
        {
            // Rotate is relative, which is why Kill and Reset return rotation to identity first.
            // The angle is the speed's direction plus 90 degrees: speed (0, 1) gives 90 + 90 =
            // 180.
            _cachedTransform.Rotate(new Vector3(0, 0, 1), Mathf.Atan2(speed.y, speed.x)*Mathf.Rad2Deg + 90);
        }
    }

    public override void Reset()
    {
        base.Reset();
        _alive = false;
        _checkEndOfParticle = false;
        _cachedGameObject.SetActive(false);
        _cachedTransform.rotation = Quaternion.identity;
    }

    private void Kill()
    {
        _alive = false;
        if (_cachedParticleSystem != null)
        {
            _checkEndOfParticle = true;
            _cachedParticleSystem.Stop();
            // Hides the sprite so only the fading particles remain visible.
            _cachedGameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            _cachedGameObject.SetActive(false);
        }
        _cachedTransform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Splits the movement into steps no longer than the box's shorter side, so thin objects are
    /// not skipped: length 2.5 with a 1 by 0.5 box gives 2.5 / 0.5 = 5, plus 1, so 6 steps. Zero
    /// movement still takes one step. It stops after the first step with a contact, leaving the
    /// shot at that step's end.
    /// </summary>
    private void GetCollision(Vector2 movement, out bool didCollide, out ColliderTag otherTag)
    {
        Rect box = _collisionBox.GetBoundingBox();

        int steps = (int)(movement.magnitude / Mathf.Min(box.width, box.height)) + 1;

        Vector2 stepMovement = movement / steps;

        Vector2 newPosition = new Vector2(_cachedTransform.position.x, _cachedTransform.position.y);

        didCollide = false;
        otherTag = null;

        for (int i = 0; i < steps; i++)
        {
            if (didCollide)
            {
                break;
            }

            CollisionManager.Instance.GetCollisions(ref _tempContacts, _collisionBox, newPosition, newPosition + stepMovement);
            ContactInfo? contactInfo = null;
            foreach (var contact in _tempContacts)
            {
                var contactTag = contact.OtherObject.Tag as ColliderTag;
                // The hero's box has no tag: he finds enemy shots in his own moves.
                if (contactTag != null && !contactTag.LevelObject.ImmuneToProjectiles)
                {
                    if (contactInfo.HasValue)
                    {
                        // Keeps the contact with the smallest OutVector; on a tie the later
                        // contact replaces the earlier one.
                        if (contactInfo.Value.OutVector.sqrMagnitude < contact.OutVector.sqrMagnitude)
                        {
                            continue;
                        }
                    }
                    contactInfo = contact;
                    otherTag = contactTag;
                }
                
            }
            newPosition += stepMovement;

            if (contactInfo != null)
            {
                didCollide = true;
                break;
            }
        }

        // Only x and y come from the sweep; z is kept.
        _cachedTransform.position = new Vector3(newPosition.x, newPosition.y, _cachedTransform.position.z);
    }

    /// <summary>
    /// Parses ProjectileType on the first call only; later changes to the string are not seen.
    /// </summary>
    public ProjectileTypes GetProjectileType()
    {
        if (_hasCachedType == false)
        {
            _cachedType = ProjectileType.ToEnum<ProjectileTypes>();
            _hasCachedType = true;
        }

        return _cachedType;
    }
}
