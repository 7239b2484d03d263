/*
 * Makes a platform that vanishes when hit and in exchange shows the platforms in one list and
 * hides those in another, with a sound. _onStandBy is set on reset and cleared once the platform
 * is hidden, either by a hit, by OnOffScreen, or by another such platform deactivating it.
 * OnOffScreen does only the show half of a hit, and only while still on stand-by, so the swap
 * happens at most once per reset through it. Linked platforms are saved as Ids and resolved again
 * in ReDoLinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformBehaviourJumpingFlash : PlatformBehaviour
{
    public bool ActivatedAtStart;

    public List<Platform> PlatformsToActivateOnHit = new List<Platform>();
    public List<Platform> PlatformsToDeactivateOnHit = new List<Platform>();

    /// <summary>
    /// True from reset until this platform is hidden; OnOffScreen acts only while it is true.
    /// </summary>
    private bool _onStandBy;

    /// <summary>
    /// While still on stand-by, hides this platform and shows the activate list. It does not hide
    /// the deactivate list, play the sound or record the hit.
    /// </summary>
    public void OnOffScreen()
    {
        if (!enabled || !_onStandBy)
        {
            return;
        }

        _platform.CachedGameObject.SetActive(false);
        _onStandBy = false;

        foreach (var platform in PlatformsToActivateOnHit)
        {
            if (platform != null)
            {
                platform.CachedGameObject.SetActive(true);
            }
        }
    }

    protected override void OnHit()
    {
        if (!enabled)
        {
            return;
        }

        base.OnHit();

        _platform.CachedGameObject.SetActive(false);
        // Clearing stand-by keeps a later OnOffScreen from showing the activate list a second
        // time.
        _onStandBy = false;

        foreach (Platform platform in PlatformsToActivateOnHit)
        {
            if (platform != null)
            {
                platform.CachedGameObject.SetActive(true);
            }
        }

        foreach (Platform platform in PlatformsToDeactivateOnHit)
        {
            if (platform != null)
            {
                platform.CachedGameObject.SetActive(false);

                // Clearing the other platform's stand-by stops its OnOffScreen from later showing
                // that platform's own activate list.
                if (platform.BehaviourJumpingFlash != null)
                {
                    platform.BehaviourJumpingFlash._onStandBy = false;
                }
            }
        }

        SellariaAudioManager.PlayEvent("AudioObjectEvent_OneJump_Appears", null);

        PlayerProfile.Instance.AddSafariId(GetType().ToString());
    }

    protected override void OnReset()
    {
        base.OnReset();

        // A disabled behaviour leaves the active state alone, but stand-by is set in every case.
        if (enabled)
        {
            _platform.CachedGameObject.SetActive(ActivatedAtStart);
        }
        _onStandBy = true;
    }

    public void SetData(Data data)
    {
        base.SetData(data);

        ActivatedAtStart = data.ActivatedAtStart;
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

        data.ActivatedAtStart = ActivatedAtStart;

        // Null entries are skipped, so the saved Id lists can be shorter than the live lists.
        for (int i = 0; i < PlatformsToActivateOnHit.Count; ++i)
        {
            if (PlatformsToActivateOnHit[i] != null)
            {
                data.PlatformsToActivateOnHit.Add(PlatformsToActivateOnHit[i].Id);
            }
        }

        for (int i = 0; i < PlatformsToDeactivateOnHit.Count; ++i)
        {
            if (PlatformsToDeactivateOnHit[i] != null)
            {
                data.PlatformsToDeactivateOnHit.Add(PlatformsToDeactivateOnHit[i].Id);
            }
        }
    }

    public override void ReDoLinks(List<LevelObject> objects)
    {
        base.ReDoLinks(objects);

        Data data = BehaviourData as Data;

        // Each saved Id links to the first matching object. A match that is not a Platform is
        // stored as null, which OnHit and OnOffScreen skip, and Ids with no match are dropped.
        PlatformsToActivateOnHit.Clear();
        for (int j = 0; j < data.PlatformsToActivateOnHit.Count; ++j)
        {
            for (int i = 0; i < objects.Count; ++i)
            {
                if (objects[i].Id == data.PlatformsToActivateOnHit[j])
                {
                    PlatformsToActivateOnHit.Add(objects[i] as Platform);
                    break;
                }
            }
        }

        PlatformsToDeactivateOnHit.Clear();
        for (int j = 0; j < data.PlatformsToDeactivateOnHit.Count; ++j)
        {
            for (int i = 0; i < objects.Count; ++i)
            {
                if (objects[i].Id == data.PlatformsToDeactivateOnHit[j])
                {
                    PlatformsToDeactivateOnHit.Add(objects[i] as Platform);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Serializable snapshot; the two platform lists are stored as Ids.
    /// </summary>
    [System.Serializable]
    public class Data : PlatformBehaviourData
    {
        public bool ActivatedAtStart;

        public List<string> PlatformsToActivateOnHit = new List<string>();
        public List<string> PlatformsToDeactivateOnHit = new List<string>();
    }
}
