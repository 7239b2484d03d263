/*
 * Snaps its object to the game camera's position every frame, or to the world origin when no
 * camera instance exists.
 */
using UnityEngine;

public class GameCameraFollower : MonoBehaviour
{
    private Transform _cachedTransform;

    private void Awake()
    {
        _cachedTransform = transform;
    }

    private void Update()
    {
        if (GameCamera.sInstance != null)
            _cachedTransform.position = GameCamera.sInstance.CachedTransform.position;
        else _cachedTransform.position = new Vector3(0, 0, 0); 
    }
}
