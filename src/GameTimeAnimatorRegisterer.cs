/*
 * Keeps the object's Animator registered with GameTime only while this component is enabled, so
 * its speed follows the time ratio and pause; without an Animator it does nothing.
 */
using UnityEngine;

public class GameTimeAnimatorRegisterer : MonoBehaviour
{
    private Animator _cachedAnimator;
    
    private void Awake()
    {
        _cachedAnimator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        if (_cachedAnimator != null)
        {
            GameTime.RegisterAnimator(_cachedAnimator);
        }
    }

    private void OnDisable()
    {
        if (_cachedAnimator != null)
        {
            GameTime.UnregisterAnimator(_cachedAnimator);
        }
    }
}
