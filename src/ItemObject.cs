/*
 * The base class for collectible level items. When CollectOnHit is set, a hit collects the item
 * once. Collecting plays the collect effects, hides the sprite if any effects exist, disables
 * collision and marks the item for recycling. Update then recycles it once every effect has
 * finished and the base class allows it. An animation event relayed by a child
 * ItemAnimationEventReceiver can also mark the item for recycling, and Reset undoes all of this so
 * the item can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

class ItemObject : VisualLevelObject
{
    protected override void Awake()
    {
        base.Awake();
        this._animationListener = base.CachedGameObject.GetComponentInChildren<ItemAnimationEventReceiver>();
        this._spriteRenderer = base.CachedGameObject.GetComponent<SpriteRenderer>();
        if (this._animationListener != null)
        {
            // The receiver is optional; items without one are recycled only through Collect.
            this._animationListener.ItemDissappeared += delegate
            {
                this.OnItemDissappeared();
            };
        }
        // The collect effects are created once under the item and reused across resets through
        // Play and Stop.
        this._fxsOnCollect = FXBase.InstantiatePrefabs(this.FXPrefabsOnCollect, this.CachedTransform);
    }
    protected virtual void Update()
    {
        if (this._toRecycle && this.CanBeRecycled())
        {
            this.Recycle();
        }
    }
    public ItemObject.ItemType GetItemType()
    {
        if (!this._hasCachedType)
        {
            // Parsed on the first call only, so a change to Item after that is not picked up.
            this._cachedType = Extensions.ToEnum<ItemObject.ItemType>(this.Item);
            this._hasCachedType = true;
        }
        return this._cachedType;
    }
    public override void Hit()
    {
        base.Hit();
        // _collected makes collection happen once per reset, and subclasses check it before
        // calling base.Hit so that rewards are also given only once.
        if (!this._collected && this.CollectOnHit)
        {
            this._collected = true;
            this.Collect();
        }
    }
    public virtual void Collect()
    {
        foreach (FXBase fx in this._fxsOnCollect)
        {
            fx.Play();
        }
        // With no collect effects the sprite stays visible; it is hidden only when an effect plays
        // in its place.
        if (this._fxsOnCollect.Count > 0 && this._spriteRenderer != null)
        {
            this._spriteRenderer.enabled = false;
        }
        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = false;
        }
        this._toRecycle = true;
    }
    public virtual void OnItemDissappeared()
    {
        this._toRecycle = true;
    }
    public override void Reset()
    {
        base.Reset();
        this._toRecycle = false;
        this._collected = false;
        foreach (FXBase fx in this._fxsOnCollect)
        {
            fx.Stop();
        }
        foreach (CollisionBoxBehaviour collisionObject in this._collisionObjects)
        {
            collisionObject.enabled = true;
        }
        if (this._spriteRenderer != null)
        {
            this._spriteRenderer.enabled = true;
        }
        this.CachedGameObject.SetActive(true);
    }
    public override bool CanBeRecycled()
    {
        // Waits until every collect effect has finished so that recycling does not cut an effect
        // short.
        foreach (FXBase fx in this._fxsOnCollect)
        {
            if (!fx.IsFinished())
            {
                return false;
            }
        }

        return base.CanBeRecycled();
    }
    [StringEnum(typeof(ItemType))]
    public string Item = "Undefined";

    public bool CollectOnHit = true;

    public List<GameObject> FXPrefabsOnCollect = new List<GameObject>();

    private ItemObject.ItemType _cachedType;

    private bool _hasCachedType;

    protected bool _collected;

    /// <summary>
    /// Starts as true, so an item that has never been Reset is recycled on its first Update if
    /// CanBeRecycled allows it; Reset clears the flag.
    /// </summary>
    protected bool _toRecycle = true;

    protected ItemAnimationEventReceiver _animationListener;

    protected SpriteRenderer _spriteRenderer;

    protected List<FXBase> _fxsOnCollect = new List<FXBase>();

    public enum ItemType
    {
        PogoStick,
        GameCoin,
        GameCoinBubble,
        Shield,
        Gary,
        Friend,
        ClamToken,
        Magnet,
        JellyOintement,
        BubbleActivator,
        Undefined
    }
}
