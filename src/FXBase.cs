using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Times each child particle system by its start delay and lifetime; OnFXStart and OnFXEnd are
/// raised once per system.
/// </summary>
public class FXBase : MonoBehaviour {

    /// <summary>
    /// Empty default handlers let the events be raised without a null check.
    /// </summary>
    public event Action OnFXStart = delegate { };

    public event Action OnFXEnd = delegate { };

    private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
    private DelayTable[] _timeTable;

    void Awake()
    {
        _particleSystems.AddRange(gameObject.GetComponentsInChildren<ParticleSystem>());

        // _timeTable[i] belongs to _particleSystems[i]; both are filled only here, so systems
        // added later are not tracked.
        _timeTable = new DelayTable[_particleSystems.Count];

        for (int i = 0; i < _timeTable.Length; i++)
        {
            _timeTable[i].StartDelay = _particleSystems[i].startDelay;
            _timeTable[i].StartDuration = _particleSystems[i].startLifetime;
            // Systems that play on awake start their timer at once; others wait for Play.
            _timeTable[i].Running = _particleSystems[i].playOnAwake;
            _timeTable[i].CurrentTime = 0;
            _timeTable[i].Looping = _particleSystems[i].loop;

        }
    }

    void Update()
    {
        for (int i = 0; i < _timeTable.Length; i++)
        {
            if (_timeTable[i].Running)
            {
                float before = _timeTable[i].CurrentTime;
                _timeTable[i].CurrentTime += Time.deltaTime;

                // Fires on the frame the timer crosses the start delay, so a delay of 0 fires on the
                // first frame that time passes.
                if (before <= _timeTable[i].StartDelay && _timeTable[i].CurrentTime > _timeTable[i].StartDelay)
                    OnFXStart();
                
                // End is start delay plus start lifetime, not the system's own duration.
                if (_timeTable[i].CurrentTime >= (_timeTable[i].StartDelay + _timeTable[i].StartDuration))
                {
                    OnFXEnd();
                    if (_timeTable[i].Looping)
                    {
                        // Keeps the overshoot: delay 0.5, lifetime 1, time 1.6 gives 0.1, so
                        // OnFXStart fires again at 0.5; an overshoot already past the delay (as
                        // with a delay of 0) fires it now.
                        _timeTable[i].CurrentTime = _timeTable[i].CurrentTime % (_timeTable[i].StartDelay + _timeTable[i].StartDuration);
                        if (_timeTable[i].CurrentTime > _timeTable[i].StartDelay)
                            OnFXStart();
                    }
                    else
                    {
                        _timeTable[i].CurrentTime = (_timeTable[i].StartDelay + _timeTable[i].StartDuration);
                        _timeTable[i].Running = false;
                    }
                }
            }
        }
    }

    public virtual void Play()
    {
        int i = 0;
        foreach (ParticleSystem ps in _particleSystems)
        {
            _particleSystems[i].Play();
            _timeTable[i].Running = true;
            _timeTable[i].CurrentTime = 0f;
            i++;
        }
    }

    public virtual void Stop()
    {
        int i = 0;
        foreach (ParticleSystem ps in _particleSystems)
        {
            ps.Stop();
            _timeTable[i++].Running = false;
        }
    }

    /// <summary>
    /// Uses the systems' own isPlaying, not the timers; true when there are none.
    /// </summary>
    public virtual bool IsFinished()
    {
        foreach(ParticleSystem particleSystem in _particleSystems)
        {
            if (particleSystem.isPlaying)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Convenience for doing this to a bunch of FX prefabs, in order received
    /// </summary>
    /// <param name="fxPrefabs"></param>
    /// <returns>the created FXBase</returns>
    public static List<FXBase> InstantiatePrefabs(List<GameObject> fxPrefabs, Transform parent)
    {
        List<FXBase> fxBases = new List<FXBase>();
        foreach(GameObject gameObject in fxPrefabs)
        {
            FXBase fxBase = InstantiatePrefab(gameObject, parent);
            if (fxBase != null)
            {
                fxBases.Add(fxBase);
            }
        }

        return fxBases;
    }

    /// <summary>
    /// Convenience for spawning an fx (which may simply have some particle systems on it
    /// Expects particle effect prefab to have an FXBase component on the root
    /// </summary>
    /// <param name="fxPrefab"></param>
    /// <returns>the created FXBase</returns>
    public static FXBase InstantiatePrefab(GameObject fxPrefab, Transform parent)
    {
        // Placed at the parent's origin; returns null when the root has no FXBase, and
        // InstantiatePrefabs leaves such ones out.
        GameObject fxGO = (GameObject)UnityEngine.Object.Instantiate(fxPrefab);
        Transform t = fxGO.transform;
        t.parent = parent;
        t.localPosition = Vector3.zero;

        return fxGO.GetComponent<FXBase>();
    }

    /// <summary>
    /// Array of structs, so fields are changed in place through the index.
    /// </summary>
    private struct DelayTable
    {
        public float StartDelay;
        public float StartDuration;
        public float CurrentTime;
        public bool Running;
        public bool Looping;
    }
}
