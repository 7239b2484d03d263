/*
 * Moves the platform at SpeedX and SpeedY units per second. It bounces horizontally off the camera
 * edges and vertically between its height at reset and RangeY above it. Update watches SpeedX and
 * SpeedY: when they differ from the last seen values it starts moving, resets the velocity to them
 * and shows SpriteWhenMoving. OnReset clears the motion state, restores the themed or original
 * sprite and raises the top of LocalRect to RangeY. A static list of up to eight platforms keeps
 * repeat landings on the same moving platforms from raising the jump count.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformBehaviourMoving : PlatformBehaviour
{
    public Sprite SpriteWhenMoving;

    [Range(-5, +5)]
    public float SpeedX;
    [Range(-5, +5)]
    public float SpeedY;
    [Range(0, 10)]
    public float RangeY;

    private Sprite _originalSprite;
    private Vector2 _originalSpeed;

    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// Last seen SpeedX and SpeedY, compared each frame to detect a change of settings.
    /// </summary>
    private Vector2 _speed;
    /// <summary>
    /// Actual velocity, whose signs flip on each bounce.
    /// </summary>
    private Vector2 _currentSpeed;
    /// <summary>
    /// Travel since reset; the y part is kept within 0..RangeY.
    /// </summary>
    private Vector2 _currentOffsetPosition;

    private bool _isMoving;

    private AssetThemeSelector _assetSelector;

    /// <summary>
    /// Shared by all instances, oldest first; a reset removes only the reset platform.
    /// </summary>
    public static List<PlatformBehaviourMoving> sPreviousPlatforms = new List<PlatformBehaviourMoving>(8);

    protected override void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _assetSelector = GetComponent<AssetThemeSelector>();
        base.Awake();
    }

    private void Update()
    {
        // With both speeds zero nothing moves, even if the platform moved before, and the moving
        // sprite and _isMoving are left as they were.
        if (SpeedX == 0 && SpeedY == 0)
        {
            return;
        }

        Vector3 position = _platform.Position;

        // After reset _speed is zero, so the first frame with a nonzero speed starts the motion. A
        // later edit also restarts it, dropping any bounce direction.
        if (_speed.x != SpeedX || _speed.y != SpeedY)
        {
            _isMoving = true;

            _speed.x = SpeedX;
            _speed.y = SpeedY;

            _currentSpeed = _speed;

            if (_spriteRenderer != null && SpriteWhenMoving != null)
            {
                _spriteRenderer.sprite = SpriteWhenMoving;
            }
        }

        Vector2 deltaMovement = _currentSpeed * GameTime.DeltaTime;

        _currentOffsetPosition += deltaMovement;

        position += new Vector3(deltaMovement.x, deltaMovement.y, 0);

        // Pushes back by the overshoot and reverses x: camera right 10, visual right 9.95, step
        // 0.1 overshoots by 0.05, so 0.05 is taken off and the edge ends on 10.
        if (_platform.GetAbsoluteVisualLeft() + deltaMovement.x < GameCamera.sInstance.GetCameraLeft())
        {
            position += new Vector3(GameCamera.sInstance.GetCameraLeft() - (_platform.GetAbsoluteVisualLeft() + deltaMovement.x), 0, 0);
            _currentSpeed.x *= -1f;
        }

        if (_platform.GetAbsoluteVisualRight() + deltaMovement.x > GameCamera.sInstance.GetCameraRight())
        {
            position += new Vector3(GameCamera.sInstance.GetCameraRight() - (_platform.GetAbsoluteVisualRight() + deltaMovement.x), 0, 0);
            _currentSpeed.x *= -1f;
        }

        // RangeY 2 and offset 2.1: position is pulled down 0.1, offset becomes 2 and the y speed
        // flips. The bottom bound at 0 works the same way.
        if (_currentOffsetPosition.y > RangeY)
        {
            position += new Vector3(0, RangeY - _currentOffsetPosition.y, 0);
            _currentOffsetPosition.y = RangeY;
            _currentSpeed.y *= -1f;
        }

        if (_currentOffsetPosition.y < 0)
        {
            position += new Vector3(0, -_currentOffsetPosition.y, 0);
            _currentOffsetPosition.y = 0;
            _currentSpeed.y *= -1f;
        }

        _platform.Position = position;
    }

    protected override void OnReset()
    {
        base.OnReset();

        if (_spriteRenderer != null)
        {
            _originalSprite = _spriteRenderer.sprite;
        }

        _originalSpeed.x = SpeedX;
        _originalSpeed.y = SpeedY;

        // Zeroing _speed lets the first Update after reset see the configured speeds as a change
        // and start moving in the set direction.
        _currentSpeed = Vector2.zero;
        _speed = Vector2.zero;

        SpeedX = _originalSpeed.x;
        SpeedY = _originalSpeed.y;

        _currentOffsetPosition = Vector2.zero;

        _isMoving = false;

        if (_spriteRenderer != null)
        {
            if (_assetSelector != null)
            {
                // With a theme selector, the sprite is swapped for the selected theme's version,
                // looked up by the current sprite's name.
                _spriteRenderer.sprite = _assetSelector.GetThemeSprite(_spriteRenderer.sprite.name, PlayerProfile.Instance.SelectedTheme);
            }
            else
            {
                _spriteRenderer.sprite = _originalSprite;
            }
        }

        Rect rect = _platform.LocalRect;
        // Raises the top of the local rect to at least RangeY.
        rect.yMax = Mathf.Max(rect.yMax, RangeY);
        _platform.LocalRect = rect;

        // Removing this platform lets its next landing count again.
        if (sPreviousPlatforms.Contains(this))
        {
            sPreviousPlatforms.Remove(this);
        }
    }

    protected override void OnHit()
    {
        base.OnHit();

        // Counts a landing only while moving and not among the last eight. When the list is full
        // the oldest entry is dropped, so a ninth distinct platform makes the first one count
        // again.
        if (_isMoving && !sPreviousPlatforms.Contains(this))
        {
            PlayerProfile.Instance.NumOfMovingPlatformsJumped++;

            if (sPreviousPlatforms.Count == 8)
            {
                sPreviousPlatforms.RemoveAt(0);
            }
            sPreviousPlatforms.Add(this);
        }

        PlayerProfile.Instance.AddSafariId(GetType().ToString());
    }

    public void SetData(Data data)
    {
        base.SetData(data);

        SpriteWhenMoving = data.SpriteWhenMoving;
        SpeedX = data.SpeedX;
        SpeedY = data.SpeedY;
        RangeY = data.RangeY;
    }

    public override PlatformBehaviourData GetData()
    {
        Data data = new Data();
        FillData(data);

        return data;
    }

    protected void FillData(Data data)
    {
        base.FillData(data);

        data.SpriteWhenMoving = SpriteWhenMoving;
        data.SpeedX = SpeedX;
        data.SpeedY = SpeedY;
        data.RangeY = RangeY;
    }

    /// <summary>
    /// Serializable snapshot of the sprite, speeds and vertical range.
    /// </summary>
    [System.Serializable]
    public class Data : PlatformBehaviourData
    {
        public Sprite SpriteWhenMoving;
        public float SpeedX;
        public float SpeedY;
        public float RangeY;
    }
}
