/*
 * A coin in a bubble that rises at a random 6 to 12 units per second while swaying sideways. The
 * coin wobbles while the bubble and arrow sprites pulse. Collecting it awards currency, counts a
 * bubble coin in the profile and hides all three parts. Because CanBeRecycled returns false, the
 * base Update never recycles it. Instead it keeps rising and recycles itself once it is more than
 * one unit above the camera top.
 */
using UnityEngine;

 class ItemGameCoinBubble : ItemObject
{
    protected override void Awake()
    {
        base.Awake();
        this._coinObjectTransform = this.CoinObject.transform;
        this._bubbleObjectTransform = this.BubbleObject.transform;
        this._arrowsObjectTransform = this.ArrowsObject.transform;
    }
    protected override void Update()
    {
        base.Update();
        this._phase += GameTime.DeltaTime;
        this._coinObjectTransform.localRotation = Quaternion.identity;
        this._coinObjectTransform.Rotate(new Vector3(0f, 0f, 1f), Mathf.Sin(this._phase * 5f) * 10f);
        float scaleDelta = Mathf.Sin(this._phase * 6f) * 0.07f;
        this._bubbleObjectTransform.localScale = new Vector3(1f + scaleDelta, 1f - scaleDelta, 0f);
        Vector3 step;
        step.x = 0f;
        // Sway frequency scales with speed: at speed 10 the phase is doubled, and the amplitude is
        // 0.3.
        step.x += Mathf.Sin(this._phase * 1f * (this._speed / 5f)) * 0.3f;
        step.y = 0f;
        step.z = 0f;
        // sway holds only the sideways part. The rise is added to step afterwards, so the rise
        // builds up while the previous sway is undone each frame.
        Vector3 sway = step;
        step.y += this._speed * GameTime.DeltaTime;
        // Subtracting last frame's sway keeps x swinging around the rising path instead of
        // drifting.
        this._cachedTransform.position += (step - this._offset);
        this._offset = sway;
        // The arrows pulse uniformly and twice as strongly (±0.15), unlike the bubble's squash.
        scaleDelta = Mathf.Sin(this._phase * 6f) * 0.15f;
        this._arrowsObjectTransform.localScale = new Vector3(1f + scaleDelta, 1f + scaleDelta, 0f);
        if (this._cachedTransform.position.y > GameCamera.sInstance.GetCameraTop() + 1f)
        {
            this.Recycle();
        }
    }
    public override void Collect()
    {
        base.Collect();
        // Gives 10 coins, or 20 when a coin doubler is owned.
        int i = (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler) >= 1) ? 1 : 0;
        PlayerProfile.Instance.AddVirtualCurrency(10 << i, true);
        SellariaAudioManager.PlayEvent("AudioObjectEvent_BubbleBurster_BubbleCoinPop", null);

        // Every collected bubble coin adds one to the profile's bubble-coin count.
        PlayerProfile.Instance.NumOfBubbleCoins++;

        this.CoinObject.SetActive(false);
        this.BubbleObject.SetActive(false);
        this.ArrowsObject.SetActive(false);
    }
    public override void Hit()
    {
        base.Hit();
    }
    public override void Reset()
    {
        base.Reset();

        this._coinObjectTransform.rotation = Quaternion.identity;
        this._coinObjectTransform.localScale = new Vector3((UnityEngine.Random.Range(0, 2) == 0) ? -1f : 1f, 1f, 1f);
        this._phase = UnityEngine.Random.Range(0f, 10f);
        this._offset = Vector3.zero;
        this._speed = UnityEngine.Random.Range(6f, 12f);

        this.CoinObject.SetActive(true);
        this.BubbleObject.SetActive(true);
        this.ArrowsObject.SetActive(true);
    }
    public override bool CanBeRecycled()
    {
        return false;
    }
    public GameObject CoinObject;

    public GameObject BubbleObject;

    public GameObject ArrowsObject;

    private float _phase;

    private Transform _coinObjectTransform;

    private Transform _bubbleObjectTransform;

    private Transform _arrowsObjectTransform;

    private Vector3 _offset;

    private float _speed;
}
