/*
 * A bubble-wrapped item that squashes and drifts in a small loop each frame. On collect it hides
 * the bubble and turns off its collision box. Reset turns both back on and randomizes the phase so
 * that bubbles are out of step.
 */
using UnityEngine;

 class ItemBubbleActivator : ItemObject
{
    protected override void Awake()
    {
        base.Awake();
        this._bubbleObjectTransform = this.BubbleObject.transform;
        this._collider = base.GetComponent<CollisionBoxBehaviour>().Box;
    }
    protected override void Update()
    {
        base.Update();
        this._phase += GameTime.DeltaTime;
        // X and y scale move in opposite directions by up to 0.07, so the bubble squashes while
        // keeping about the same area.
        float squash = Mathf.Sin(this._phase * 6f) * 0.07f;
        this._bubbleObjectTransform.localScale = new Vector3(1f + squash, 1f - squash, 0f);
        Vector3 wobble;
        wobble.x = Mathf.Sin(this._phase) * 0.2f;
        wobble.y = Mathf.Cos(this._phase * 0.923444331f) * 0.2f;
        wobble.z = 0f;
        // Only the change in wobble since the last frame is applied, so the item circles within
        // ±0.2 of its base position instead of drifting away.
        this._cachedTransform.position += (wobble - this._offset);
        this._offset = wobble;
    }
    public override void Collect()
    {
        base.Collect();
        this.BubbleObject.SetActive(false);
        this._collider.Active = false;
    }
    public override void Hit()
    {
        base.Hit();
    }
    public override void Reset()
    {
        base.Reset();

        this._phase = UnityEngine.Random.Range(0f, 10f);
        this._offset = Vector3.zero;
        this.BubbleObject.SetActive(true);
        this._collider.Active = true;
    }
    public GameObject BubbleObject;

    private float _phase;

    private Transform _bubbleObjectTransform;

    private Vector3 _offset;

    private CollisionBox _collider;
}
