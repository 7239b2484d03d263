/*
 * On each hit, shifts the platform sideways by a random distance and eases it there over
 * SwitchTime seconds, and the first platform hit also starts one move on each listed sibling. Move
 * sets a start and a target horizontal offset. Update then advances time and moves the platform by
 * the change in the eased offset each frame. Targets that would carry a visual edge past the
 * camera are mirrored back inside. OnReset clears the offset state, and GetData, SetData and
 * ReDoLinks save and restore the settings and siblings by platform Id.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformBehaviourJittery : PlatformBehaviour
{
    [Range(0, 4)]
    public float SwitchTime = 0.5f;

    [Range(0, 5)]
    public float MinimumMovement = 0.5f;

    [Range(0, 5)]
    public float MaximumMovement = 2f;

    public List<PlatformBehaviourJittery> SiblingJitteryPlatforms = new List<PlatformBehaviourJittery>();

    /// <summary>
    /// Eased offset already applied to the platform; Update adds only the change from this value,
    /// so position changes made elsewhere are kept.
    /// </summary>
    private Vector3 _offset;
    private bool _changing;
    private float _timeSinceStartedMoving;
    private Vector3 _startOffset;
    private Vector3 _wantedOffset;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        if (_changing)
        {
            _timeSinceStartedMoving += GameTime.DeltaTime;
            // Clamping to SwitchTime makes the last frame land exactly on the target and stops the
            // motion.
            if (_timeSinceStartedMoving >= SwitchTime)
            {
                _timeSinceStartedMoving = SwitchTime;
                _changing = false;
            }

            Vector3 totalOffset = new Vector3(GetProgress(_startOffset.x, _wantedOffset.x, SwitchTime, _timeSinceStartedMoving),
                                              GetProgress(_startOffset.y, _wantedOffset.y, SwitchTime, _timeSinceStartedMoving),
                                              GetProgress(_startOffset.z, _wantedOffset.z, SwitchTime, _timeSinceStartedMoving));

            // Only the difference since last frame is applied, since the position already includes
            // the earlier part of the offset.
            Vector3 deltaOffset = totalOffset - _offset;
            _offset = totalOffset;

            _platform.Position = _platform.Position + deltaOffset;
        }
    }

    protected override void OnHit()
    {
        if (!enabled)
        {
            return;
        }

        base.OnHit();

        Move(true);

        PlayerProfile.Instance.AddSafariId(GetType().ToString());
    }

    public void Move(bool moveSiblings)
    {
        _changing = true;
        _timeSinceStartedMoving = 0;

        _startOffset = _offset;
        _wantedOffset = _offset;
        // Random.Range(0, 2) on ints returns 0 or 1, so each direction is equally likely; with Min
        // 0.5 and Max 2 the step is somewhere in 0.5..2 to the left or right.
        _wantedOffset.x += Random.Range(MinimumMovement, MaximumMovement) * (Random.Range(0, 2) == 0 ? 1f : -1f);

        float deltaMove = _wantedOffset.x - _offset.x;

        // The edge tests use the current visual edges plus this step, that is, where the edges
        // would end up.
        if (_platform.GetAbsoluteVisualLeft() + deltaMove < GameCamera.sInstance.GetCameraLeft())
        {
            // Mirrors the overshoot: camera left 0, left edge 1, step -1.3 puts the edge at -0.3,
            // so 0.6 is added, the step becomes -0.7 and the edge ends 0.3 inside.
            _wantedOffset.x += ((GameCamera.sInstance.GetCameraLeft() - (_platform.GetAbsoluteVisualLeft() + deltaMove)) * 2f);
        }

        if (_platform.GetAbsoluteVisualRight() + deltaMove > GameCamera.sInstance.GetCameraRight())
        {
            _wantedOffset.x += ((GameCamera.sInstance.GetCameraRight() - (_platform.GetAbsoluteVisualRight() + deltaMove)) * 2f);
        }

        // Siblings are moved with false so they do not move their own siblings, and the this check
        // skips a list that contains the caller.
        if (moveSiblings)
        {
            foreach (PlatformBehaviourJittery platform in SiblingJitteryPlatforms)
            {
                if (platform != this)
                {
                    platform.Move(false);
                }
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        // _startOffset is not cleared here because Move overwrites it before Update uses it.
        _offset = Vector3.zero;
        _wantedOffset = Vector3.zero;
        _changing = false;
        _timeSinceStartedMoving = 0;
    }

    /// <summary>
    /// Quadratic ease-in-out. Time is scaled so the first half of duration is 0..1 and the second
    /// is 1..2. Start 0, end 2, duration 1: at 0.25 gives 0.25, at 0.5 gives 1, at 1.0 gives 2.
    /// </summary>
    protected float GetProgress(float startValue, float endValue, float duration, float timeSinceStarted)
    {
        float totalChange = endValue - startValue;

        timeSinceStarted = timeSinceStarted / (duration / 2);

        if (timeSinceStarted < 1)
        {
            return totalChange / 2 * timeSinceStarted * timeSinceStarted + startValue;
        }

        timeSinceStarted--;
        return -totalChange / 2 * (timeSinceStarted * (timeSinceStarted - 2) - 1) + startValue;
    }

    public void SetData(Data data)
    {
        base.SetData(data);

        SwitchTime = data.SwitchTime;
        MinimumMovement = data.MinimumMovement;
        MaximumMovement = data.MaximumMovement;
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

        data.SwitchTime = SwitchTime;
        data.MinimumMovement = MinimumMovement;
        data.MaximumMovement = MaximumMovement;

        // Null siblings are skipped, so the saved Id list can be shorter than the live list.
        for (int i = 0; i < SiblingJitteryPlatforms.Count; ++i)
        {
            if (SiblingJitteryPlatforms[i] != null)
            {
                data.SiblingJitteryPlatforms.Add(SiblingJitteryPlatforms[i].Platform.Id);
            }
        }
    }

    public override void ReDoLinks(List<LevelObject> objects)
    {
        base.ReDoLinks(objects);

        Data data = BehaviourData as Data;

        SiblingJitteryPlatforms.Clear();

        // Each saved Id links to the first object with that Id; Ids with no match are dropped.
        for (int i = 0; i < data.SiblingJitteryPlatforms.Count; ++i)
        {
            for (int j = 0; j < objects.Count; ++j)
            {
                if (objects[j].Id == data.SiblingJitteryPlatforms[i])
                {
                    SiblingJitteryPlatforms.Add((objects[j] as Platform).BehaviourJittery);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Serializable snapshot of the settings, with siblings stored as platform Ids instead of
    /// references.
    /// </summary>
    [System.Serializable]
    public class Data : PlatformBehaviourData
    {
        public float SwitchTime;
        public float MinimumMovement;
        public float MaximumMovement;

        public List<string> SiblingJitteryPlatforms = new List<string>();
    }
}
