using UnityEngine;

 /// <summary>
 /// A coin that wobbles in place, awards currency on its first hit, and can be drawn to Bob by the
 /// magnet. While the magnet is on, a coin within 3 units latches into a picked-up state. From then
 /// on it slides toward a point 0.4 above Bob every frame, even after the magnet ends.
 /// </summary>
 class ItemGameCoin : ItemObject
{
    private static float _sMagneticDistancePickedup = 3f;
    private static float _sTimeToCollect = 2f;
    /// <summary>
    /// Squared once so that the distance check can compare against sqrMagnitude without a square
    /// root.
    /// </summary>
    private static float _sMagneticDistancePickedupSQ = ItemGameCoin._sMagneticDistancePickedup * ItemGameCoin._sMagneticDistancePickedup;
    /// <summary>
    /// Taking the reciprocal of the 2-second collect time gives a rate of 0.5 per second.
    /// </summary>
    private static float _sCollectRatio = 1f / ItemGameCoin._sTimeToCollect;
    protected override void Update()
    {
        base.Update();
        this._phase += GameTime.DeltaTime;
        this.CachedTransform.localRotation = Quaternion.identity;
        this.CachedTransform.Rotate(new Vector3(0f, 0f, 1f), Mathf.Sin(this._phase * 5f) * 10f);
        Vector3 target = Vector3.zero;
        if (GameManager.sInstance.Bob.IsMagnetActivated() || this._magneticPickedUp)
        {
            target = GameManager.sInstance.Bob.CachedTransform.position;
            target.y += 0.4f;
        }
        if (this._magneticPickedUp)
        {
            // While Bob is dead, a latched coin stays where it is but remains latched.
            if (!GameManager.sInstance.Bob.Killed)
            {
                // The lerp factor grows by DeltaTime / 2 and reaches 1 after 2 seconds. Because
                // each frame lerps from the coin's current position, it covers most of the gap
                // well before then.
                this._pickedUpTime += GameTime.DeltaTime * ItemGameCoin._sCollectRatio;
                this.CachedTransform.position = Vector3.Lerp(this.CachedTransform.position, target, this._pickedUpTime);
            }
            return;
        }
        if (GameManager.sInstance.Bob.IsMagnetActivated())
        {
            target -= this.CachedTransform.position;
            // Rechecked on every magnet frame, so the coin latches on the first frame it is within
            // 3 units, and the slide restarts from a factor of 0.
            this._magneticPickedUp = (target.sqrMagnitude < ItemGameCoin._sMagneticDistancePickedupSQ);
            this._pickedUpTime = 0f;
        }
    }
    public override void Hit()
    {
        if (!this._collected)
        {
            int i = (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler) >= 1) ? 1 : 0;
            // Gives 10 coins, or 20 with a coin doubler.
            PlayerProfile.Instance.AddVirtualCurrency(10 << i, true);
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Collectible_SFX_Coin_Collect", null);
        }
        base.Hit();
    }
    public override void Reset()
    {
        base.Reset();
        this.CachedTransform.rotation = Quaternion.identity;
        // A random horizontal flip so that coins do not all look the same.
        this.CachedTransform.localScale = new Vector3((UnityEngine.Random.Range(0, 2) == 0) ? -1f : 1f, 1f, 1f);
        this._phase = UnityEngine.Random.Range(0f, 1f);
        this._magneticPickedUp = false;
    }
    private float _phase;
    private bool _magneticPickedUp;
    private float _pickedUpTime;

}
