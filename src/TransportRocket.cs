/*
 * Rocket ride that snaps Bob onto the rocket's anchor and carries him for a distance scaled by the
 * owned upgrade level. While attached, it records its own velocity. After detaching, it coasts at
 * that velocity and recycles once well above the camera. Use and pass counts go to the play
 * session data.
 */
using UnityEngine;
using System;

internal class TransportRocket : TransportObject 
{
	public GameObject RocketObject;
	public GameObject RocketParticleFXPrefab;
	Transform _rocketTransform;
	Vector3 _firstAttachOffset;
	Vector3 _speed;
	float _angularSpeed;
	bool _beenAttached = false;
	Animator _rocketAnimator;
    FXBase _jetFX;
	
	protected override void Awake() 
	{
		_transportPhaseRatios = new float[] { 0.6809816f };
		_transportPhaseAccelerationRatio = new float[] { 1.0f, -0.096f };
		_transportPhaseSpeedRatio = new float[] { 1.0f, 1.0f };
		_rocketAnimator = RocketObject.GetComponentInChildren<Animator>();
		_rocketTransform = RocketObject.transform;
        _jetFX = FXBase.InstantiatePrefab(RocketParticleFXPrefab, _rocketTransform);

        var upgradeItem = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.PowerUp_Taxi);
        var ownerLevelOfUpgrade = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.PowerUp_Taxi);

        // The ratio is the effect at the owned level over the base level's effect, so an effect of
        // 15 against 10 extends the ride to 1.5 times Distance. The owned count must index within
        // Upgrade.
        _transportDistanceRatio = upgradeItem.Upgrade[ownerLevelOfUpgrade].UpgradeEffect / upgradeItem.Upgrade[0].UpgradeEffect;

        base.Awake();
	}
	
	protected override void Update()
	{		
		if (_attachedToBob)
		{
			Vector3 lastPos = Position;
			Vector3 bobAnchor = GameManager.sInstance.Bob.CachedTransform.position - BobAnchor.localPosition;
			Position = bobAnchor;
			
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
				// Only a rocket that was ridden is recycled here, 10 units above the camera top.
				if (Position.y > GameCamera.sInstance.GetCameraTop() + 10.0f)
				{
					Recycle();
				}
			}
		}
		
		base.Update();
	}
	
	public override void AttachToBob()
	{
		base.AttachToBob();

       
        // Bob is moved to the anchor in x and y and keeps his own z. The offset is taken after
        // this move, and DetachFromBob later uses only its z.
        GameManager.sInstance.Bob.CachedTransform.position = new Vector3(BobAnchor.position.x, BobAnchor.position.y, GameManager.sInstance.Bob.CachedTransform.position.z);
		_firstAttachOffset = Position - GameManager.sInstance.Bob.CachedTransform.position + BobAnchor.localPosition;
		_beenAttached = true;
		GameManager.sInstance.Bob.ForcedFaceDirection = -1;
		_rocketAnimator.SetTrigger("Rocketing");
        _jetFX.Play();
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = false;
		}


	    SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_RocketPoweredGary_Activate");
        PlaySessionData.Instance.RocketsUsed++;
        // The pass count restarts on each use and rises in OnKilledByTheScreen.
        PlaySessionData.Instance.RocketsPassed = 0;
	}
	
	public override void DetachFromBob()
	{
		base.DetachFromBob();
		_angularSpeed = UnityEngine.Random.Range(-90.0f, 90.0f);
		Position += new Vector3(0, 0, _firstAttachOffset.z);
		GameManager.sInstance.Bob.ForcedFaceDirection = 0;
		_rocketAnimator.SetTrigger("Falling");
        _jetFX.Stop();
        SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_RocketPoweredGary_Deactivate");
	}
	
	public override void Reset ()
	{
		base.Reset ();
		_speed = Vector3.zero;
		_angularSpeed = 0;
		_beenAttached = false;
		_rocketAnimator.SetTrigger("Reset");
        _jetFX.Stop();
        _rocketTransform.localRotation = Quaternion.identity;
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = true;
		}
	}

    public override void OnKilledByTheScreen()
    {
        base.OnKilledByTheScreen();
        PlaySessionData.Instance.RocketsPassed ++;
    }
}
