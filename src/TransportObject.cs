/*
 * Base for rideable objects that Bob attaches to and rides for a set climb. Each Update checks
 * whether the ride is over and handles recycling. The current phase is the fraction of the
 * transport's Distance climbed since attaching, and it picks per-phase multipliers for
 * acceleration and max speed. Subclasses fill the phase arrays in their own Awake.
 */
using UnityEngine;

public class TransportObject : VisualLevelObject 
{
	[StringEnum(typeof(Transport.TransportType))]
	public string TransportType = Transport.TransportType.Undefined.ToString();
	public Transform BobAnchor;

	Transport.TransportType _cachedType;
	bool _hasCachedType;
	protected bool _attachedToBob;
	protected float _attachedStartHeight;
	/// <summary>
	/// This flag starts true, so an object that has never been Reset is recycled on its first
	/// Update. Reset clears it, and the animation receiver's disappearance event sets it again.
	/// </summary>
	bool _toRecycle = true;

	protected float _transportDistanceRatio = 1.0f;
	protected float[] _transportPhaseRatios = {};
	protected float[] _transportPhaseAccelerationRatio = new float[] {1.0f};
	protected float[] _transportPhaseSpeedRatio = new float[] {1.0f};
	

	protected TransportAnimationEventReceiver _animationListener;
	
	
	public bool AttachedToBob
	{
		get {return _attachedToBob;}
	}
	
	protected override void Awake() 
	{
		base.Awake();
		_animationListener = (TransportAnimationEventReceiver)_cachedGameObject.GetComponentInChildren(typeof(TransportAnimationEventReceiver));
		
		if (_animationListener != null)
		{
			_animationListener.TransportDissappeared += delegate {OnTransportDissappeared();};
		}

		if (BobAnchor == null)
		{
			BobAnchor = _cachedTransform;
		}
	}
	
	protected virtual void Update()
	{
		// INFO: Open transport will get detached from Bob, if it is too high already
		if (_attachedToBob) 
		{
			Transport transport = GetTransportData();
			// The ride ends after a set climb or on Bob's death; with Distance 100, ratio 1.25 and
			// a start height of 40, detachment comes at height 165.
			if (GameManager.sInstance.Bob.CurrentHeight - _attachedStartHeight >= transport.Distance * _transportDistanceRatio || GameManager.sInstance.Bob.Killed)
			{
				DetachFromBob();
			}
		}
		
		if (_toRecycle)
		{
			Recycle();
			if (_attachedToBob)
			{
				DetachFromBob();
			}
		}
	}
	
	public Transport GetTransportData()
	{
		return GameManager.sInstance.GameData.GetTransport(GetTransportType());
	}
	
	public Transport.TransportType GetTransportType()
	{
		if (!_hasCachedType)
		{
			// The string is parsed only once, so later changes to TransportType are not seen.
			_cachedType = TransportType.ToEnum<Transport.TransportType>();
			_hasCachedType = true;
		}
		return _cachedType;
	}
	
	public virtual float GetCurrentAcceleration()
	{
		int phase = GetCurrentPhase();
		return GetTransportData().Acceleration * _transportPhaseAccelerationRatio[phase];
	}
	
	public virtual float GetCurrentMaxSpeed()
	{
		int phase = GetCurrentPhase();
		return GetTransportData().MaxSpeed * _transportPhaseSpeedRatio[phase];
	}

	protected int GetCurrentPhase()
	{
		// The phase is the first index whose ratio is at least the climbed fraction, else the
		// array length, so each multiplier array needs one more entry than _transportPhaseRatios;
		// with a boundary of 0.8440367, a fraction of 0.9 gives phase 1.
		float heightInTransport = (GameManager.sInstance.Bob.CurrentHeight - _attachedStartHeight) / GetTransportData().Distance;
		for (int i=0; i<_transportPhaseRatios.Length; ++i)
		{
			if (heightInTransport <= _transportPhaseRatios[i])
			{
				return i;
			}
		}
		return _transportPhaseRatios.Length;
	}
	
	
	public virtual void AttachToBob()
	{
		_attachedToBob = true;
		if (!WithinPattern)
		{
			Parent = null;
		}

		_attachedStartHeight = GameManager.sInstance.Bob.CurrentHeight;
	}
	
	public virtual void DetachFromBob()
	{
		_attachedToBob = false; 
	}
	
	public virtual void OnTransportDissappeared()
	{
		_toRecycle = true;
	}
	
	public override void Reset()
	{
		base.Reset();
		_attachedToBob = false;
		_toRecycle = false;
	}
	
	public override bool CanBeRecycled ()
	{
		return base.CanBeRecycled () && !_attachedToBob;
	}
}
