/*
 * Orthographic camera that follows Bob upward. Each frame it takes his position, capped by MaxY
 * and, once the level is finished, by a height tied to the current level, and moves only when that
 * point sits above a fixed viewport height, easing toward that line. Screen and orthographic sizes
 * are cached in Awake and feed the world-size getters. Reset restores the start position and lifts
 * the MaxY cap.
 */
using System.Linq;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// Static reference set in Awake and read by GameCameraFollower.
    /// </summary>
    public static GameCamera sInstance;

    /// <summary>
    /// Half of the visible world width; UpdateCameraSize derives the orthographic size from it.
    /// </summary>
    public float CameraWidth = 3.5f;

    private Camera _unityCamera;
    private Transform _cachedTransform;

    private Vector3 _originalPosition;
    private Vector3 _lastPosition;

    private float _cachedScreenWidth;
    private float _cachedScreenHeight;
    private float _cachedAspectRatio;
    private float _cachedOrthigraphicsSize;

    private bool _startDeathCamera = false;
    private bool _doneDeathCamera = false;
    private float _currentDeathCameraDistance;

    public Camera UnityCamera
    {
        get { return _unityCamera; }
    }

    public Transform CachedTransform
    {
        get { return _cachedTransform; }
    }

    public Vector3 LastPosition
    {
        get { return _lastPosition; }
    }

    public Vector3 Position
    {
        get { return _cachedTransform.position; }
    }

    /// <summary>
    /// Camera's move can only be restricted to above this, compared only in the y axis
    /// </summary>
    public float MaxY { get; set; }

    private void Awake()
    {
        sInstance = this;
        _unityCamera = camera;
        _cachedTransform = transform;
        _originalPosition = _cachedTransform.position;

        _cachedScreenWidth = Screen.width;
        _cachedScreenHeight = Screen.height;
        // Screen size is read once here, so later resolution changes are not picked up.
        _cachedAspectRatio = _cachedScreenWidth / _cachedScreenHeight;

        UpdateCameraSize();
    }

    private void Update()
    {
        _lastPosition = _cachedTransform.position;

        // get the desired position
        Vector3 toPosition = GameManager.sInstance.Bob.CachedTransform.position;
        // don't go above max
        toPosition.y = Mathf.Min(toPosition.y, MaxY);

        // if we're in a good level, show the whole thing.
        if (Level.sInstance.IsLevelFinished())
        {
            // but only as far as the characters are...
            toPosition.y = Mathf.Min(toPosition.y, Level.sInstance.CurrentLevelY + 4);
        }        

        Vector3 screenPos = _unityCamera.WorldToViewportPoint(toPosition);

        // Only y is ever set and only when positive, so the camera never moves sideways or down.
        Vector3 toMove = new Vector3();

        // if pb is above 47% of the screen...
        if (screenPos.y > 0.47916f)
        {
            toMove.y = screenPos.y - 0.47916f;
        }

        if (toMove.sqrMagnitude > 0f)
        {
            // move it that percentage...
            toMove.x *= _cachedOrthigraphicsSize * _cachedAspectRatio * 2;
            // Viewport fractions become world units because the visible height is twice the
            // orthographic size, e.g. size 5 and viewport y 0.6 give about 1.21 units.
            toMove.y *= _cachedOrthigraphicsSize * 2;

            // ease into 0
            float val = 1 - Mathf.Pow(.0001f, GameTime.DeltaTime);

            // val = 1 - 0.0001^dt closes the gap at a rate independent of frame rate: at dt 1/60
            // it covers about 14% per frame and leaves 0.01% of the gap after one second.
            _cachedTransform.position += toMove * val;
            
        }
    }

    private void UpdateCameraSize()
    {
        // Example: CameraWidth 3.5 on a 640x960 screen gives size 5.25, so 10.5 units tall and 7
        // wide.
        _unityCamera.orthographicSize = _cachedOrthigraphicsSize = CameraWidth * (_cachedScreenHeight / _cachedScreenWidth);
    }

    public void Reset()
    {
        _cachedTransform.position = _originalPosition;
        _lastPosition = _originalPosition;
        MaxY = float.MaxValue;
        ResetDeathCamera();
    }

    public void ResetDeathCamera()
    {
        _startDeathCamera = false;
        _doneDeathCamera = false;
        _currentDeathCameraDistance = 0;
    }

    public float GetScreenZoom()
    {
        // Screen pixels per world unit, e.g. 960 / 10.5 ≈ 91.4.
        return _cachedScreenHeight / (_cachedOrthigraphicsSize * 2);
    }

    public float GetCameraHeight()
    {
        return _cachedOrthigraphicsSize * 2;
    }

    public float GetCameraWidth()
    {
        return _cachedOrthigraphicsSize * 2 * _cachedAspectRatio;
    }

    public float GetAspectRatio()
    {
        return _cachedAspectRatio;
    }

    public float GetCameraBottom()
    {
        return (_cachedTransform.position.y - GetCameraHeight() / 2);
    }

    public float GetCameraTop()
    {
        return (_cachedTransform.position.y + GetCameraHeight() / 2);
    }

    public float GetCameraLeft()
    {
        return ( _cachedTransform.position.x - GetCameraWidth() / 2);
    }

    public float GetCameraRight()
    {
        return (_cachedTransform.position.x + GetCameraWidth() / 2);
    }
}
