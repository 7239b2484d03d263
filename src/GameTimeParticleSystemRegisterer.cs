/*
 * Registers the object's ParticleSystem with GameTime on enable and removes it on disable, so only
 * enabled systems have their playback speed set by the time ratio and pause; without one it does
 * nothing.
 */
using UnityEngine;

public class GameTimeParticleSystemRegisterer : MonoBehaviour
{
    private ParticleSystem _cachedParticleSystem;
    
    private void Awake()
    {
        _cachedParticleSystem = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        if (_cachedParticleSystem != null)
        {
            GameTime.RegisterParticleSystem(_cachedParticleSystem);
        }
    }

    private void OnDisable()
    {
        if (_cachedParticleSystem != null)
        {
            GameTime.UnregisterParticleSystem(_cachedParticleSystem);
        }
    }
}
