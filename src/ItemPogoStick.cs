/*
 * A pogo stick item. Once attached to Bob it rides at the BobAnchor offset, mirrors his facing and
 * tracks its own velocity. GetJumpMultiplier returns 1.5 for a number of jumps set by Bob's pogo
 * upgrade at reset, and detaches the stick on the last of them. A detached stick falls under
 * gravity from a launch velocity taken from Bob. It cannot be recycled while attached, and
 * recycling an attached stick detaches it.
 */
using UnityEngine;

 class ItemPogoStick : ItemObject
{
    public bool AttachedToBob
    {
        get
        {
            return this._attachedToBob;
        }
    }
    protected override void Awake()
    {
        this._cachedSpriteTransform = base.CachedGameObject.GetComponentInChildren<SpriteRenderer>().transform;
        base.Awake();
    }
    protected override void Update()
    {
        if (this._attachedToBob)
        {
            if (GameTime.DeltaTimeNotZero())
            {
                // Skipped on frames with zero time to avoid dividing by zero.
                this._speed = (this.Position - this._lastPosition) / GameTime.DeltaTime;
            }
            this._cachedSpriteTransform.localScale = new Vector3(GameManager.sInstance.Bob.FaceDirection, 1f, 1f);
            Vector3 anchoredPosition;
            // Offsets by the anchor's x size in the FaceDirection: with anchor x 0.5 and
            // FaceDirection -1, x is Bob's x minus 0.5, while y and z subtract the anchor's local
            // values.
            anchoredPosition.x = GameManager.sInstance.Bob.CachedTransform.position.x - Mathf.Abs(this.BobAnchor.localPosition.x) * -GameManager.sInstance.Bob.FaceDirection;
            anchoredPosition.y = GameManager.sInstance.Bob.CachedTransform.position.y - this.BobAnchor.localPosition.y;
            anchoredPosition.z = GameManager.sInstance.Bob.CachedTransform.position.z - this.BobAnchor.localPosition.z;
            this.Position = anchoredPosition;
            this._lastPosition = this.Position;
        }
        else
        {
            // A stick that has never been attached stays where it is; only a stick that has been
            // detached falls.
            if (this._beenAttached)
            {
                this._speed.y = this._speed.y + GameManager.sInstance.Gravity * GameTime.DeltaTime;
                this.Position += this._speed * GameTime.DeltaTime;
            }
        }
        base.Update();
    }
    public override void Recycle()
    {
        base.Recycle();
        // Detaches so that a recycled stick does not stay flagged as attached to Bob.
        if (this._attachedToBob)
        {
            this.DetachFromBob();
        }
    }
    public void AttachToBob()
    {
        this._attachedToBob = true;
        this._beenAttached = true;
        if (!this.WithinPattern)
        {
            this.Parent = null;
        }
        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = false;
        }
    }
    public void DetachFromBob()
    {
        this._attachedToBob = false;
        // Launch velocity is Bob's horizontal velocity, and vertically 0.75 of his boosted jump
        // speed, which is 1.125 × JumpSpeed.
        this._speed = new Vector3(GameManager.sInstance.Bob.Velocity.x, GameManager.sInstance.Bob.JumpSpeed * kJumpMultiplier * 0.75f, 0f);
    }
    public float GetJumpMultiplier()
    {
        if (this._jumpCountLeft <= 0)
        {
            return 1f;
        }
        // The boost is counted down. With 3 jumps left, the first two calls return 1.5 and the
        // third returns 1.5 and detaches the stick; calls after that return 1.
        if (--this._jumpCountLeft == 0)
        {
            this.DetachFromBob();
        }
        return kJumpMultiplier;
    }
    public override void Reset()
    {
        base.Reset();
        this._attachedToBob = false;
        this._beenAttached = false;
        this._speed = Vector3.zero;
        // The upgrade value is cast to int and gives the number of boosted jumps; a value below 1
        // gives none.
        this._jumpCountLeft = (int)GameManager.sInstance.Bob.GetUpgrade(StoreData.StoreItemEnum.Powerup_PogoStick);
        this._cachedSpriteTransform.localScale = Vector3.one;
        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = true;
        }
    }
    public override bool CanBeRecycled()
    {
        return base.CanBeRecycled() && !this._attachedToBob;
    }

    private const float kJumpMultiplier = 1.5f;

    public Transform BobAnchor;

    private bool _attachedToBob;

    private bool _beenAttached;

    private Vector3 _lastPosition;

    private Vector3 _speed;

    private int _jumpCountLeft;

    private Transform _cachedSpriteTransform;
}
