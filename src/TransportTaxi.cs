/*
 * Taxi ride that faces and stays on Bob's side as he turns, easing its attach offset toward zero.
 * While ridden, it records its velocity. After detaching, it coasts at that velocity and recycles
 * above the camera. From its first attach on, it squashes and stretches vertically.
 */
using UnityEngine;
using System;

internal class TransportTaxi : TransportObject 
{
	public GameObject TaxiObject;
	Transform _taxiTransform;
	Vector3 _speed;
	float _angularSpeed;
	bool _beenAttached = false;
	float _phase;
	Vector3 _attachOffset;
	Vector3 _firstAttachOffset;
	
	protected override void Awake() 
	{
		_taxiTransform = TaxiObject.transform;
		// The costume gives a ride 1.25 times as long.
		_transportDistanceRatio = PlayerProfile.Instance.SelectedCostume == Bob.Costumes.GloveWorldHat ? 1.25f : 1.0f;
		base.Awake();
	}

	protected override void Update()
	{		
		if (_attachedToBob)
		{
			Vector3 lastPos = Position;
			_cachedTransform.localScale = new Vector3(GameManager.sInstance.Bob.FaceDirection, 1, 1);			// set taxi tranform to flip
			float ratio = Mathf.Pow(0.0001f, GameTime.DeltaTime);
			_attachOffset *= ratio;
			// The anchor's x uses the absolute local x times the facing sign, so it stays on the
			// correct side when the taxi is flipped by the scale above.
			var bobAnchor = new Vector3(GameManager.sInstance.Bob.CachedTransform.position.x - Mathf.Abs(BobAnchor.localPosition.x) * GameManager.sInstance.Bob.FaceDirection, GameManager.sInstance.Bob.CachedTransform.position.y - BobAnchor.localPosition.y, GameManager.sInstance.Bob.CachedTransform.position.z - BobAnchor.localPosition.z);
			Position = new Vector3(bobAnchor.x + _attachOffset.x, bobAnchor.y + _attachOffset.y, bobAnchor.z);
			if (GameTime.DeltaTimeNotZero())
			{
				_speed = (Position - lastPos) / GameTime.DeltaTime;
			}
		}
		else
		{
			Position += _speed * GameTime.DeltaTime;
			if (_beenAttached)
			{
				if (Position.y > GameCamera.sInstance.GetCameraTop() + 10.0f)
				{
					Recycle();
				}
			}
		}

		if (_beenAttached)
		{
			// The y scale swings between 0.95 and 1.05 at 15 radians per second, a period of about
			// 0.42 seconds.
			_taxiTransform.localScale = new Vector3 (_taxiTransform.localScale.x, 1.0f + Mathf.Sin (_phase * 15.0f) * 0.05f, 1.0f);
			_phase += GameTime.DeltaTime;
		}
		
		base.Update();
	}
	
	public override void AttachToBob()
	{
		base.AttachToBob();
		_firstAttachOffset = _attachOffset = Position - GameManager.sInstance.Bob.CachedTransform.position + BobAnchor.localPosition;
		_beenAttached = true;
		_phase = 0;
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = false;
		}

        SellariaAudioManager.PlayEvent("AudioObjectEvent_BikiniBottomTaxi_Activate");
	}
	
	public override void DetachFromBob()
	{
		base.DetachFromBob();
		_angularSpeed = UnityEngine.Random.Range(-40.0f, 40.0f);
		// The z of the first offset is added on detach because Update places the taxi at the
		// anchor's z while ridden.
		Position += new Vector3(0, 0, _firstAttachOffset.z);

        SellariaAudioManager.PlayEvent("AudioObjectEvent_BikiniBottomTaxi_Deactivate");
	}
	
	public override void Reset()
	{
		base.Reset();
		_taxiTransform.rotation = Quaternion.identity;
		_angularSpeed = 0;
		_speed = Vector3.zero;
		_beenAttached = false;
		_phase = 0;
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = true;
		}
	}
}
