/*
 * Makes a platform crumble in stages. A countdown starts at once, or on the first hit when
 * WaitForHit is set; when it ends, the platform's collision boxes are disabled. During the
 * countdown, groups of parts detach and then fall and spin. Parts are grouped in CrumbleLists, and
 * as the remaining time shrinks, lists detach from the last index down. OnReset must run before
 * the countdown, since it sets the timer, the phase and the part poses. Data carries TimeToCrumble
 * and WaitForHit for saving and loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformBehaviourCrumbleOverTime : PlatformBehaviour
{
	[Serializable]
	public class Data : PlatformBehaviourData
	{
		public float TimeToCrumble;

		public bool WaitForHit;
	}

	[Serializable]
	public class CrumblePart
	{
		public GameObject GameObject;

		private Transform _cachedTransform;

		private bool _detached;

		private float _speedAngular;

		private Vector3 _speed;

		private Vector3 _originalLocalPosition;

		private Quaternion _originalLocalRotation;

		public Transform CachedTransform
		{
			get
			{
				if (_cachedTransform == null)
				{
					_cachedTransform = GameObject.transform;
				}
				return _cachedTransform;
			}
		}

		public void Init()
		{
			_originalLocalPosition = CachedTransform.localPosition;
			_originalLocalRotation = CachedTransform.localRotation;
		}

		public void Update()
		{
			if (_detached)
			{
				_speed.y += GameManager.sInstance.Gravity * GameTime.DeltaTime;
				// Moves in world space, while Reset restores the local pose.
				CachedTransform.position += _speed * GameTime.DeltaTime;
				CachedTransform.Rotate(new Vector3(0f, 0f, 1f), _speedAngular * GameTime.DeltaTime);
			}
		}

		public void Detach()
		{
			_detached = true;
			_speedAngular = UnityEngine.Random.Range(-90f, 90f);
			// Starts with no vertical speed and a sideways speed of up to 0.5 either way; gravity
			// supplies the fall.
			_speed = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, 0f);
		}

		public void Reset()
		{
			_detached = false;
			CachedTransform.localPosition = _originalLocalPosition;
			CachedTransform.localRotation = _originalLocalRotation;
		}
	}

	[Serializable]
	public class CrumbleList
	{
		public List<CrumblePart> Crumbles = new List<CrumblePart>();
	}

	[Range(0f, 10f)]
	public float TimeToCrumble = 1.5f;

	public bool WaitForHit;

	public List<CrumbleList> Crumbles = new List<CrumbleList>();

	private float _timeBeforeCrumble;

	private bool _hit;

	private bool _startedToCrumble;

	private bool _crumbled;

	/// <summary>
	/// Lists at or above this index have detached; OnReset sets it to Crumbles.Count so that none
	/// have.
	/// </summary>
	private int _oldPhase;

	protected override void Awake()
	{
		IterateCrumbles(delegate(CrumblePart part)
		{
			part.Init();
		});
		base.Awake();
	}

	private void Update()
	{
		// Counts down each frame once hit, or from the start when WaitForHit is off, and stops
		// once crumbled.
		if (!_crumbled && (_hit || !WaitForHit))
		{
			_timeBeforeCrumble -= GameTime.DeltaTime;
			if (_timeBeforeCrumble <= 0f)
			{
				_crumbled = true;
				_platform.CollisionObjects.ForEach(delegate(CollisionBoxBehaviour collisionBox)
				{
					collisionBox.enabled = false;
				});
				SellariaAudioManager.PlayEvent("AudioObjectEvent_CrumblingPlatform_Break");
			}
			// The remaining fraction picks the phase, e.g. 3 lists with 0.75 of 1.5 seconds left
			// gives (int)(0.5 * 3) = 1, so list 2 detaches. Past zero (or with a TimeToCrumble of
			// zero) the phase is 0, so every list left detaches.
			float remainingRatio = _timeBeforeCrumble / TimeToCrumble;
			int phase = Mathf.Max((int)(remainingRatio * Crumbles.Count), 0);
			// Detaches every list between the new phase and the previous one, so a long frame
			// never skips a list.
			for (int i = phase; i < _oldPhase; i++)
			{
				IterateCrumbles(i, delegate(CrumblePart part)
				{
					part.Detach();
				});
			}
			_oldPhase = phase;
			if (!_startedToCrumble)
			{
				_startedToCrumble = true;
				SellariaAudioManager.PlayEvent("AudioObjectEvent_CrumblingPlatform_Cracking_Loop");
			}
		}
		// Parts keep falling after the platform has crumbled, because this runs every frame.
		IterateCrumbles(delegate(CrumblePart part)
		{
			part.Update();
		});
	}

	protected override void OnHit()
	{
		if (base.enabled)
		{
			base.OnHit();
			_hit = true;
			PlayerProfile.Instance.AddSafariId(GetType().ToString());
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
		_timeBeforeCrumble = TimeToCrumble;
		_hit = false;
		_crumbled = false;
		_startedToCrumble = false;
		_oldPhase = Crumbles.Count;
		IterateCrumbles(delegate(CrumblePart part)
		{
			part.Reset();
		});
		_platform.CollisionObjects.ForEach(delegate(CollisionBoxBehaviour collisionBox)
		{
			collisionBox.enabled = true;
		});
	}

	public void IterateCrumbles(Action<CrumblePart> function)
	{
		foreach (CrumbleList crumbleList in Crumbles)
		{
			foreach (CrumblePart crumble in crumbleList.Crumbles)
			{
				function(crumble);
			}
		}
	}

	public void IterateCrumbles(int listIndex, Action<CrumblePart> function)
	{
		foreach (CrumblePart crumble in Crumbles[listIndex].Crumbles)
		{
			function(crumble);
		}
	}

	/// <summary>
	/// This is an overload, not an override. It is chosen only when the argument is typed as Data,
	/// and then it also copies the two crumble settings.
	/// </summary>
	public void SetData(Data data)
	{
		base.SetData(data);
		TimeToCrumble = data.TimeToCrumble;
		WaitForHit = data.WaitForHit;
	}

	public override PlatformBehaviourData GetData()
	{
		Data data = new Data();
		FillData(data);
		return data;
	}

	protected void FillData(Data data)
	{
		base.FillData(data);
		data.TimeToCrumble = TimeToCrumble;
		data.WaitForHit = WaitForHit;
	}
}
