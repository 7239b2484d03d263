/*
 * Base for objects placed in a level. It caches its GameObject and Transform, carries a type and
 * an id, and keeps a list of attached objects that follow it. Moving a parent through Position or
 * LocalPosition moves each attached object by the same delta, and this recurses through their own
 * setters. The death top is the highest of its own value and its attachments' values. Reset fires
 * OnReset and then detaches everything, and Recycle either deactivates the object or hands it to
 * the level.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelObject : MonoBehaviour
{
    public enum ObjectType
    {
        JellySpring,
        JumpingPatrick,
        TransportBalloons,
        TransportTaxi,
        TransportRocket,
        ItemPogoStick,
        ItemGameCoin,
        ItemGameCoinBubble,
        ItemBubbleActivator,
        ItemClamToken,
        ItemGary,
        ItemFriendPuff,
        ItemFriendMrKrabs,
        ItemFriendSquidward,
        ItemMagnet,
        ItemOintment,
        ItemShield,
        LevelFinish,
        PlatformBase,
        PlatformNormal,
        PlatformNormalBig,
        PlatformNormalHuge,
        PlatformNormalLarge,
        PlatformNormalSmall,
        PlatformNormalTiny,
        PlatformBroken,
        PlatformCrumble,
        PlatformCrumbleSmall,
        PlatformCrumbleBig,
        PlatformCrumbleLarge,
        PlatformStreching,
        EnemyAnglerFish,
        EnemyAtomicFlounder,
        EnemyBubblePoppinBoy,
        EnemyDirtyBubble,
        EnemyElectricEel,
        EnemyEvilAlienJellyfishOverlord,
        EnemyFlyingDutchman,
        EnemyFrogFish,
        EnemyGreenSoil,
        EnemyHugeThug,
        EnemyJellion,
        EnemyJellyFish,
        EnemyJellyFishBlue,
        EnemyJellyFishOrange,
        EnemyJumboShrimp,
        EnemyKillerDeathRobot,
        EnemyManRay,
        EnemyScaryToughFish,
        EnemySinisterSlug,
        EnemySpawner,
        EnemyPlankton,
        Whirlpool,
        Undefined
    }

    public string Id;

    public List<string> TriggersOnReset = new List<string>();

    protected GameObject _cachedGameObject;

    protected Transform _cachedTransform;

    protected float _localDeathTop;

    protected float _advancedY;

    /// <summary>
    /// Objects whose Parent is this one; the Parent setter and DetachAllObjects keep this list in
    /// sync.
    /// </summary>
    protected List<LevelObject> _attachedObjects = new List<LevelObject>();

    protected LevelObject _parent;

    public delegate void ResetHandler();

    /// <summary>
    /// The empty handler lets Reset invoke the event without a null check.
    /// </summary>
    public event ResetHandler OnReset = delegate
    {
    };

    public ObjectType Type
    {
        get;
        set;
    }

    public bool WithinPattern
    {
        get;
        set;
    }

    public GameObject CachedGameObject
    {
        get
        {
            if (_cachedGameObject == null)
            {
                _cachedGameObject = base.gameObject;
            }
            return this._cachedGameObject;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = base.transform;
            }
            return this._cachedTransform;
        }
    }

    public float AdvancedY
    {
        get
        {
            return _advancedY;
        }
        set
        {
            _advancedY = value;
        }
    }

    public float LocalDeathTop
    {
        get
        {
            return _localDeathTop;
        }
        set
        {
            _localDeathTop = value;
        }
    }

    public virtual Vector3 Position
    {
        get
        {
            return CachedTransform.position;
        }
        set
        {
            // The delta is taken before assigning, e.g. moving from (0,5,0) to (0,7,0) shifts a
            // child at (1,6,0) to (1,8,0), and that child's setter moves its own attachments too.
            Vector3 delta = value - CachedTransform.position;
            CachedTransform.position = value;
            foreach (LevelObject attachedObject in _attachedObjects)
            {
                attachedObject.Position += delta;
            }
        }
    }

    public virtual Vector3 LocalPosition
    {
        get
        {
            // Reads _cachedTransform directly, so this property needs Awake to have run first.
            return _cachedTransform.localPosition;
        }
        set
        {
            Vector3 delta = value - _cachedTransform.localPosition;
            _cachedTransform.localPosition = value;
            foreach (LevelObject attachedObject in _attachedObjects)
            {
                attachedObject.LocalPosition += delta;
            }
        }
    }

    public LevelObject Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            // Reassigning removes the object from the old parent's list before adding it to the
            // new one; assigning null only detaches.
            if (_parent != null)
            {
                _parent.DetachObject(this);
            }
            _parent = value;
            if (_parent != null)
            {
                _parent.AttachObject(this);
            }
        }
    }

    protected virtual void Awake()
    {
        _cachedGameObject = base.gameObject;
        _cachedTransform = base.transform;
    }

    public virtual void Reset()
    {
        // Handlers run before detaching, so they still see the attached objects.
        this.OnReset();
        DetachAllObjects();
    }

    public virtual void OnKilledByTheScreen()
    {
    }

    public virtual float GetAbsoluteDeathTop()
    {
        // World y plus the local offset, raised to any attachment's higher value, e.g. y 10 and
        // offset 2 give 12, but a child reporting 15 makes the result 15.
        float deathTop = _cachedTransform.position.y + _localDeathTop;
        foreach (LevelObject attachedObject in _attachedObjects)
        {
            deathTop = Mathf.Max(deathTop, attachedObject.GetAbsoluteDeathTop());
        }
        return deathTop;
    }

    protected void AttachObject(LevelObject obj)
    {
        _attachedObjects.Add(obj);
    }

    protected void DetachObject(LevelObject obj)
    {
        _attachedObjects.Remove(obj);
    }

    public virtual void Recycle()
    {
        // Objects inside a pattern are only deactivated; the others go back to the level through
        // RecycleLevelObject.
        if (WithinPattern)
        {
            CachedGameObject.SetActive(false);
        }
        else
        {
            Level.sInstance.RecycleLevelObject(this);
        }
    }

    public void DetachAllObjects()
    {
        // Clears each child's _parent directly instead of using the Parent setter, which would
        // call DetachObject and change the list while it is being enumerated.
        foreach (LevelObject attachedObject in _attachedObjects)
        {
            attachedObject._parent = null;
        }
        _attachedObjects.Clear();
    }

    public virtual bool CanBeRecycled()
    {
        return true;
    }

    public virtual void ReDoLinks(List<LevelObject> objects)
    {
    }
}
