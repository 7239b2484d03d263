using UnityEngine;

/// <summary>
/// A block that breaks on its first projectile hit and stays broken until the next reset, with no
/// health count.
/// </summary>
public class PlatformBehaviourHard : PlatformBehaviour
{
    public GameObject BreakFXPrefab;

    private FXBase _breakFX;
    private SpriteRenderer _renderer;

    private bool _broke;

    protected override void Awake()
    {
        base.Awake();

        _renderer = _platform.CachedGameObject.GetComponent<SpriteRenderer>();
        _breakFX = FXBase.InstantiatePrefab(BreakFXPrefab, _platform.CachedTransform);
    }

    private void Update()
    {
        if (_broke)
        {
        }
    }

    protected override void OnHit()
    {
        base.OnHit();
    }

    protected override void OnHitByProjectile(int damage)
    {
        base.OnHitByProjectile(damage);

        // The guard makes later hits after breaking do nothing, so the effect and sound play once
        // per reset; a disabled behaviour still receives hits through its subscription.
        if (enabled && !_broke)
        {
            _broke = true;
            _renderer.enabled = false;

            // Disabling every collision box lets the player pass through the broken block, not
            // just stop seeing it.
            foreach (CollisionBoxBehaviour cb in _platform.CollisionObjects)
            {
                cb.enabled = false;
            }

            _breakFX.Play();

            SellariaAudioManager.PlayEvent("AudioObjectEvent_DestructableBlock_Break", null);
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        _broke = false;

        // Reset clears projectile immunity so a rebuilt block can be shot again; a platform whose
        // block behaviour is off lets shots through.
        this._platform.ImmuneToProjectiles = !enabled;

        foreach (CollisionBoxBehaviour cb in _platform.CollisionObjects)
        {
            cb.enabled = true;
        }

        if (_renderer != null)
        {
            _renderer.enabled = true;
        }

        // The null checks cover a reset that runs before Awake has cached these.
        if (_breakFX != null)
        {
            _breakFX.Stop();
        }
    }
}
