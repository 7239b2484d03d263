/*
 * Keeps a CollisionBox in step with this object's transform and inspector values. The box is made
 * on first use with Active off, and only the first Update switches it on; after that, whenever
 * Center, Size, the local scale or the position changes, Update rebuilds shape and position and
 * stores the frame's movement in MovingVector. OnEnable and OnDisable toggle Active, and
 * OnDrawGizmos outlines the box while it is active.
 */
using UnityEngine;

// This class brings the collision box to the Unity editor. When the game is running, 
// the CollisionBox class should be used directly, by assigning this one's Box property.
// The CollisionManager will use the CollisionBox class directly.
[ExecuteInEditMode]
public class CollisionBoxBehaviour : MonoBehaviour
{
    private CollisionBox _box;
    private Vector2 _oldCenter = Vector2.zero;
    private Vector2 _oldSize = new Vector2(0.0f, 0.0f);
    private Vector3 _oldPosition = Vector3.zero;
    private Vector3 _oldTransformScale = Vector3.zero;
    private Transform _cachedTransform;
    

    /// <summary>
    /// Both masks are copied into the box only when it is created, so later edits to them do not
    /// reach an existing box.
    /// </summary>
    public LayerMask IgnoreAll = 0;
    /// <summary>
    /// ~0 sets every bit, so by default the box collides with all layers.
    /// </summary>
    public LayerMask CollideWith = ~0;
    public Vector2 Center = Vector2.zero;
    public Vector2 Size = new Vector2(1.0f, 1.0f);
    public bool FollowParent = true;

    public CollisionBox Box
    {
        get
        {
            CreateBoxIfNull();
            return _box;
        }
        set
        {
            _box = value;
        }
    }

    /// <summary>
    /// Keeps the box inactive through Awake and the first OnEnable; the first Update is what turns
    /// it on.
    /// </summary>
    private bool _firstUpdate = true;
    private bool _placed = false;

    private void Awake()
    {
        _cachedTransform = transform;
        _oldPosition = _cachedTransform.position;
        _oldTransformScale = _cachedTransform.localScale;
        CreateBoxIfNull();
        _box.Active = false;
        UpdateBoxShape();
        UpdateBoxPosition();
    }

    private void CreateBoxIfNull()
    {
        if (_box == null)
        {
            _box = new CollisionBox();
            _box.Active = false;
            _box.DebugDraw = false;
            _box.Tag = this;
            // One bit per Unity layer: layer 8 gives 1 << 8 = 256.
            _box.Layer = (uint)(1 << gameObject.layer);
            _box.CollideWithLayer = (uint)CollideWith;
            _box.IgnoreLayer = (uint)IgnoreAll;
        }
    }

    void OnEnable()
    {
        _placed = false;
        if (Box != null && !_firstUpdate)
        {
            Box.Active = true;
        }
    }

    void OnDisable()
    {
        if (Box != null)
        {
            Box.Active = false;
        }
    }

    void Update()
    {
        if (Box == null)
        {
            return;
        }

        if (_firstUpdate == true)
        {
            _firstUpdate = false;
            _box.Active = true;
        }

        bool shapeNeedsUpdating = false;
        bool positionNeedsUpdating = false;
        // With FollowParent off, or while inactive, the box keeps its last shape and position.
        if (Box.Active && FollowParent)
        {
            // Any one change triggers both rebuilds, since the shape step refreshes all four
            // snapshots at once.
            if (_oldCenter != Center || _oldSize != Size || _oldTransformScale != _cachedTransform.localScale || _oldPosition != _cachedTransform.position)
            {
                shapeNeedsUpdating = true;
                positionNeedsUpdating = true;
            }
        }

        Vector2 oldPos = Box.Position;
        if (shapeNeedsUpdating)
            UpdateBoxShape();
        if (positionNeedsUpdating)
            UpdateBoxPosition();
        // Frame movement of the box; zero when nothing moved or FollowParent is off, and on the
        // first update after the box is switched on, which places it rather than moves it.
        Box.MovingVector = _placed ? Box.Position - oldPos : Vector2.zero;
        _placed = true;
    }

    private void UpdateBoxShape()
    {
        _oldCenter = Center;
        _oldSize = Size;
        _oldTransformScale = _cachedTransform.localScale;
        _oldPosition = _cachedTransform.position;

        // Absolute scale keeps a mirrored object's box unflipped: scale (-2, 1) with Center (0.5,
        // 0) and Size (1, 1) gives center (1, 0) and size (2, 1).
        Vector2 fixedCenter = new Vector2(Center.x * Mathf.Abs(_cachedTransform.localScale.x), 
                                                Center.y * Mathf.Abs(_cachedTransform.localScale.y));
        Vector2 fixedSize = new Vector2(Size.x * Mathf.Abs(_cachedTransform.localScale.x),
                                                Size.y * Mathf.Abs(_cachedTransform.localScale.y));
        
        // Passes the center, then center minus half the size as the corner, then the size: center
        // (1, 0) and size (2, 1) give corner (0, -0.5).
        Box.Set(fixedCenter.x, fixedCenter.y,
            fixedCenter.x - fixedSize.x/2,
            fixedCenter.y - fixedSize.y/2,
            fixedSize.x,
            fixedSize.y);
    }

    
    
    private void UpdateBoxPosition()
    {
        Box.Position = new Vector2(_cachedTransform.position.x, _cachedTransform.position.y);
        // Transform z becomes Depth, the plane DrawGizmos draws on.
        Box.Depth = _cachedTransform.position.z;
    }

    protected void OnDrawGizmos()
    {
        DrawGizmos(Box);
    }

    /// <summary>
    /// Skips null or inactive boxes, draws the bounding rectangle's four edges in the box's color
    /// plus a translucent yellow fill, and restores Gizmos.color afterwards.
    /// </summary>
    public static void DrawGizmos(CollisionBox box)
    {
        if (box == null || !box.Active) return;
        Rect r = box.GetBoundingBox();
        Color old = Gizmos.color;
        Gizmos.color = box.Color;
        Gizmos.DrawLine(       new Vector3(r.xMin, r.yMin, box.Depth), new Vector3(r.xMin, r.yMax, box.Depth));
        Gizmos.DrawLine(       new Vector3(r.xMin, r.yMax, box.Depth), new Vector3(r.xMax, r.yMax, box.Depth));
        Gizmos.DrawLine(       new Vector3(r.xMax, r.yMax, box.Depth), new Vector3(r.xMax, r.yMin, box.Depth));
        Gizmos.DrawLine(       new Vector3(r.xMax, r.yMin, box.Depth), new Vector3(r.xMin, r.yMin, box.Depth));
        Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.2f);
        Gizmos.DrawCube(new Vector3(r.center.x, r.center.y, box.Depth), new Vector3(r.width, r.height, 0));
        Gizmos.color = old;
    }
}
