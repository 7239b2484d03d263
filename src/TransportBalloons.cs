/*
 * Carries Bob on a five-balloon bundle that eases onto his anchor and pops a balloon at each of
 * several rising heights. When not attached, the bundle wobbles and drifts on its leftover speed.
 * Position, _lastPosition and _phase are kept between frames to drive the speed, the tilt and the
 * sway. Reset restores the full balloon count and the colliders.
 */
using UnityEngine;


class TransportBalloons : TransportObject 
{
	public GameObject BalloonObject;
	Transform _balloonsTransform;
	Vector3 _attachOffset;
	int _balloonCount;
	Animator _balloonAnimator;
	float _phase;
	Vector3 _speed;
	Vector3 _lastPosition;
	float _currentAngle;

	readonly int kBalloonCount = 5;
	readonly float kWobbleX = 0.05f;
	readonly float kWobbleY = 0.05f;

	protected override void Awake() 
	{
		_transportPhaseRatios = new float[] { 0.8440367f };
		_transportPhaseAccelerationRatio = new float[] { 1.0f, 0.013333334f };
		_transportPhaseSpeedRatio = new float[] { 1.0f, 1.0f };
		_balloonAnimator = BalloonObject.GetComponent<Animator>();
		_balloonsTransform = BalloonObject.transform;
		base.Awake();

		_localDeathTop += kWobbleY;
	}


	protected override void Update () 
	{
		_phase += GameTime.DeltaTime;

		// When x jumps by more than the camera width minus one, _lastPosition shifts twice the
		// width toward the other side, keeping the delta small: width 10, last x -9 and new x 9.5
		// give last x 11 and a delta of -1.5.
		if (Mathf.Abs(Position.x - _lastPosition.x) > GameCamera.sInstance.CameraWidth - 1.0f)
		{
			_lastPosition.x += GameCamera.sInstance.CameraWidth * 2.0f * (_lastPosition.x < 0.0f ? 1.0f : -1.0f);
		}
	
		if (_attachedToBob)
		{
            // This factor compounds to 0.0001 over one second whatever the frame rate, about 0.858
            // per frame at 60 fps, so the attach offset and the leftover wobble fade.
            float ratio = Mathf.Pow(0.0001f, GameTime.DeltaTime);
            _attachOffset *= (ratio);
            Vector3 bobAnchor = GameManager.sInstance.Bob.CachedTransform.position - BobAnchor.localPosition;

			Position = new Vector3(bobAnchor.x + _attachOffset.x, bobAnchor.y + _attachOffset.y, Position.z);
			_balloonsTransform.localPosition = Vector3.Scale(_balloonsTransform.localPosition, new Vector3(ratio, ratio, 1.0f));
			CachedTransform.localScale = GameManager.sInstance.Bob.CachedTransform.localScale;
			
			if (GameTime.DeltaTimeNotZero())
			{
				_speed = (Position - _lastPosition) / GameTime.DeltaTime;
			}

			// INFO: Arbitrary metrics to find popping height
			float kRatio = 0.5f;
			// With Distance D, the next pop is at start + D/2 + (6 - count) * D/12: 7D/12 with
			// five balloons left, up to 11D/12 for the last, and at most one pop per frame.
			float popHeight = (GetTransportData().Distance * (1.0f - kRatio) / (kBalloonCount + 1)) * (kBalloonCount + 1 - _balloonCount) + _attachedStartHeight + (GetTransportData().Distance * kRatio);

			if (GameManager.sInstance.Bob.CurrentHeight > popHeight)
			{
				PopBalloon();
			}
		}
		else
		{
			_balloonsTransform.localPosition = new Vector3(Mathf.Cos(_phase * 0.8f) * kWobbleX, Mathf.Sin(_phase * 0.7333f) * kWobbleY, _balloonsTransform.localPosition.z);
            
            float ratio = Mathf.Pow(0.0001f, GameTime.DeltaTime);
            _speed *= (ratio);
            Position += _speed * GameTime.DeltaTime;
        }

        Vector3 bobDelta = GameTime.DeltaTimeNotZero() ? (Position - _lastPosition) / GameTime.DeltaTime : Vector3.zero;
        float angleRatio = Mathf.Pow(0.00000001f, GameTime.DeltaTime);
		// The tilt eases toward horizontal velocity plus a sine sway of amplitude 4, keeping about
		// 74 percent of the old angle per frame at 60 fps.
		_currentAngle = (bobDelta.x + Mathf.Sin(_phase * 6.0f) * 4.0f) * (1.0f - angleRatio) + _currentAngle * angleRatio;
		CachedTransform.localRotation = Quaternion.identity;
		CachedTransform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), _currentAngle);

		_lastPosition = Position;
		base.Update();
	}


	public override void AttachToBob()
	{
		base.AttachToBob();
		_attachOffset = Position - GameManager.sInstance.Bob.CachedTransform.position + BobAnchor.localPosition;
		_phase = 0;
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = false;
		}

		SellariaAudioManager.PlayEvent("AudioObjectEvent_Balloons_Transport");
        PlaySessionData.Instance.BalloonBundles++;
	}

	public override void DetachFromBob()
	{
		base.DetachFromBob();
	}

	public int PopBalloon()
	{
		if (_balloonCount > 0)
		{
			_balloonCount--;
			_balloonAnimator.SetTrigger("PopBalloon");
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Balloons_Pop");
		}
		return _balloonCount;
	}
	
	public override void Reset ()
	{
		base.Reset ();
		_balloonAnimator.SetTrigger("Reset");
		CachedTransform.localRotation = Quaternion.identity;
		_balloonsTransform.localPosition = Vector3.zero;
		_balloonCount = kBalloonCount;
		_phase = 0;
		_speed = Vector3.zero;
		_lastPosition = Position;
		_currentAngle = 0;
		foreach(CollisionBoxBehaviour collisionObject in _collisionObjects)
		{
			collisionObject.enabled = true;
		}
	}
}
