using System;
using UnityEngine;

/// <summary>
/// Subclasses supply the shape through Type and GetBoundingBox.
/// </summary>
[Serializable]
public class CollisionObject
{
    /// <summary>
    /// Type of the collision object.
    /// </summary>
    public enum CollisionObjectType
    {
        None,
        Box
    }

    protected CollisionManager _collisionManager;

    /// <summary>
    /// If the collider is active in the collision system.
    /// Only active colliders are registered with the collision manager.
    /// </summary>
    protected bool _active = false;

    /// <summary>
    /// Layer(s) this object is on. Anything on CollideWithLayer will collide.
    /// </summary>
    protected uint _layer = uint.MaxValue;

    /// <summary>
    /// Layer(s) this object collides with. Colliders on no other layer are skipped.
    /// </summary>
    protected uint _collideWithLayer = uint.MaxValue;

    /// <summary>
    /// Ignore layer, anything on this layer will be ignored. needs the objects other layer to be added to CollideWithLayer for the other object to collide with this object.
    /// </summary>
    protected uint _ignoreLayer = 0;

    /// <summary>
    /// Debug color for the collision system.
    /// </summary>
    protected Color _color = Color.yellow;

    /// <summary>
    /// Position of the collider.
    /// </summary>
    protected Vector2 _position;

    /// <summary>
    /// Vector that express the movement of the object.
    /// </summary>
    protected Vector2 _movingVector;

    /// <summary>
    /// This variable determines whether this collider should be checked by the debug renderer or not, on the Unity Gizmos.
    /// </summary>
    protected bool _debugDraw = true;

    /// <summary>
    /// Depth of the collider.
    /// </summary>
    protected float _depth;

    /// <summary>
    /// Custom data added by the user.
    /// </summary>
    protected object _tag;
    
    public CollisionObject()
    {
    }

    public CollisionManager CollisionManager
    {
        get { return _collisionManager; }
        set
        {
            // Unregisters from the old manager, then registers with the new one only if active, so
            // inactive colliders are never listed.
            if (CollisionManager != value)
            {
                // Remove the object from the current manager.
                if (_collisionManager != null)
                    _collisionManager.UnRegisterCollider(this);

                // Set the new collision manager
                _collisionManager = value;

                // Re-register to the new collision manager
                if (_collisionManager != null && _active)
                    _collisionManager.RegisterCollider(this);
            }
        }
    }

    /// <summary>
    /// If the collider should actively collide with the other objects on the physics engine.
    /// </summary>
    public bool Active
    {
        get { return _active; }
        set
        {
            // Registration follows Active only when a manager is set; otherwise the flag waits
            // until CollisionManager is assigned.
            if (_active != value)
            {
                _active = value;

                if (_collisionManager != null)
                {
                    if (_active)
                        _collisionManager.RegisterCollider(this);
                    else
                        _collisionManager.UnRegisterCollider(this);
                }
            }
        }
    }

    /// <summary>
    /// Layer this object belongs to.
    /// </summary>
    public uint Layer
    {
        // With the defaults, all bits for Layer and CollideWithLayer and IgnoreLayer 0, every
        // object collides with every other.
        get { return _layer; }
        set { _layer = value; }
    }

    /// <summary>
    /// Layer filter for collisions.
    /// </summary>
    public uint CollideWithLayer
    {
        get { return _collideWithLayer; }
        set { _collideWithLayer = value; }
    }

    /// <summary>
    /// Layers whose colliders are ignored.
    /// </summary>
    public uint IgnoreLayer
    {
        get { return _ignoreLayer; }
        set { _ignoreLayer = value; }
    }

    /// <summary>
    /// Collider world position.
    /// </summary>
    public Vector2 Position
    {
        get { return _position; }
        set
        {
            // OnPositionChanged runs only on a real change; assigning the same value does nothing.
            if (value != _position)
            {
                _position = value;
                OnPositionChanged();
            }
        }
    }

    /// <summary>
    /// Vector that express the movement of the object.
    /// </summary>
    public Vector2 MovingVector
    {
        // When this object is hit, the manager subtracts it from the mover's direction and adds it
        // back to the out vector.
        get { return _movingVector; }
        set { _movingVector = value; }
    }

    /// <summary>
    /// Unity depth.
    /// </summary>
    public float Depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    /// <summary>
    /// Color for debug drawing.
    /// </summary>
    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    /// <summary>
    /// Attach a type of your preference.
    /// </summary>
    public object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }

    /// <summary>
    /// If the object should be draw for debug draw.
    /// </summary>
    public bool DebugDraw
    {
        get { return _debugDraw; }
        set { _debugDraw = value; }
    }

    /// <summary>
    /// Type of collision object.
    /// </summary>
    public virtual CollisionObjectType Type
    {
        get { return CollisionObjectType.None; }
    }
    
    /// <summary>
    /// Base objects have a zero-size box and type None, so the manager never reports a contact for
    /// them.
    /// </summary>
    public virtual Rect GetBoundingBox()
    {
        return new Rect(_position.x, _position.y, 0, 0);
    }
    
    protected virtual void OnPositionChanged()
    {
    }
}
