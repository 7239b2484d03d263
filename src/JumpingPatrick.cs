/*
 * A Patrick bounce target that tracks a hit streak. Each hit raises the session's in-a-row count
 * and disables his collision, and leaving the screen without being hit resets the count to zero.
 * Once the hit animation signals its end he falls under gravity. Reset makes him stand still again
 * with collision on.
 */
using UnityEngine;

public class JumpingPatrick : JumpingObject
{
    private void Update()
    {
        if (this._falling)
        {
            this._speed.y = this._speed.y + GameManager.sInstance.Gravity * GameTime.DeltaTime;
        }
        // _speed starts at zero and only gravity changes it, so he stays still until he starts
        // falling.
        this._cachedTransform.position += this._speed * GameTime.DeltaTime;
    }
    public override void Hit()
    {
        base.Hit();
        this._hit = true;

        PlaySessionData.Instance.PatrickJumpedInARowCurrent++;

        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = false;
        }
    }
    public override void Reset()
    {
        base.Reset();
        this._falling = false;
        this._speed = Vector3.zero;
        this._hit = false;
        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = true;
        }
    }
    public override void OnKilledByTheScreen()
    {
        base.OnKilledByTheScreen();
        // Only a Patrick that was never hit breaks the streak.
        if (!this._hit)
        {
            PlaySessionData.Instance.PatrickJumpedInARowCurrent = 0;
        }
    }
    private void OnHitAnimationFinished()
    {
        this._falling = true;
    }
    private bool _falling;

    private Vector3 _speed;

    private bool _hit;
}
