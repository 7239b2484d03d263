/*
 * Global game clock: DeltaTime scales Unity's frame time by a settable ratio and by a pause factor
 * that is 0 while any pause is active. Registered animators and particle systems get their speed
 * set to the same product when registered and whenever either factor changes.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameTime
{
    private static float _timeRatio = 1;
    private static float _timeRatioFromPause = 1;
    /// <summary>
    /// Counts active pauses; the pause factor returns to 1 only when UnPause brings this back to 0,
    /// so two Pause calls need two UnPause calls.
    /// </summary>
    private static int _paused = 0;
    
    public static float TimeRatio
    {
        get
        {
            return _timeRatio;
        }

        set
        {
            // The comparison uses the raw value while the stored ratio is clamped at 0, so a
            // negative ratio freezes time like 0.
            if (value != _timeRatio)
            {
                _timeRatio = Mathf.Max(value, 0);

                UpdateSpeeds();
            }
        }
    }

    public static float DeltaTime
    {
        get
        {
            // With ratio 0.5 and no pause, a 0.02 second frame gives 0.01.
            return Time.deltaTime * _timeRatio * _timeRatioFromPause;
        }
    }

    public static bool DeltaTimeNotZero()
    {
        // Anything up to a millionth of a second counts as zero.
        return DeltaTime > 0.000001f;
    }

    public static bool Paused
    {
        get
        {
            return _paused > 0;
        }
    }

    private static List<Animator> _animators = new List<Animator>();
    private static List<ParticleSystem> _particleSystems = new List<ParticleSystem>();

    public static void RegisterAnimator(Animator animator)
    {
        _animators.Add(animator);
        animator.speed = _timeRatio * _timeRatioFromPause;
    }

    public static void RegisterParticleSystem(ParticleSystem particleSystem)
    {
        _particleSystems.Add(particleSystem);
        particleSystem.playbackSpeed = _timeRatio * _timeRatioFromPause;
    }

    public static void UnregisterAnimator(Animator animator)
    {
        _animators.Remove(animator);
    }

    public static void UnregisterParticleSystem(ParticleSystem particleSystem)
    {
        _particleSystems.Remove(particleSystem);
    }

    private static void UpdateSpeeds()
    {
        foreach (Animator animator in _animators)
        {
            animator.speed = _timeRatio * _timeRatioFromPause;
        }

        foreach (ParticleSystem particleSystem in _particleSystems)
        {
            particleSystem.playbackSpeed = _timeRatio * _timeRatioFromPause;
        }
    }

    public static void Pause()
    {
        _paused ++;
        _timeRatioFromPause = 0;

        UpdateSpeeds();
    }

    public static void UnPause()
    {
        _paused --;

        if (!Paused)
        {
            _timeRatioFromPause = 1;

            UpdateSpeeds();
        }
    }
}
