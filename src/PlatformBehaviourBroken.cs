/*
 * Splits a platform into a left and a right part that tumble away when it is hit while enabled.
 * OnHit gives the parts random outward speeds. Update then adds gravity each frame, moves the
 * parts and spins them in opposite directions, and OnReset puts them back.
 */
using System;
using UnityEngine;

public class PlatformBehaviourBroken : PlatformBehaviour
{
	public GameObject LeftPart;

	public GameObject RightPart;

	private Transform _leftTransform;

	private Transform _rightTransform;

	private Vector3 _leftPartOriginalPosition;

	private Vector3 _rightPartOriginalPosition;

	private bool _broke;

	private Vector3 _leftPartSpeed;

	private Vector3 _rightPartSpeed;

	/// <summary>
	/// Part transforms and starting positions are cached before base.Awake subscribes to events, so
	/// OnReset always has positions to restore.
	/// </summary>
	protected override void Awake()
	{
		_leftTransform = LeftPart.transform;
		_rightTransform = RightPart.transform;
		_leftPartOriginalPosition = _leftTransform.localPosition;
		_rightPartOriginalPosition = _rightTransform.localPosition;
		base.Awake();
	}

	private void Update()
	{
		if (_broke)
		{
			_leftPartSpeed.y += GameManager.sInstance.Gravity * GameTime.DeltaTime;
			_rightPartSpeed.y += GameManager.sInstance.Gravity * GameTime.DeltaTime;
			_leftTransform.localPosition += _leftPartSpeed * GameTime.DeltaTime;
			_rightTransform.localPosition += _rightPartSpeed * GameTime.DeltaTime;
			// Spin is 300 degrees per second, with opposite signs for the two parts.
			_leftTransform.Rotate(new Vector3(0f, 0f, 1f), 300f * GameTime.DeltaTime);
			_rightTransform.Rotate(new Vector3(0f, 0f, 1f), -300f * GameTime.DeltaTime);
		}
	}

	protected override void OnHit()
	{
		base.OnHit();
		// Only the first hit breaks the platform, and only while enabled; later hits are ignored
		// until reset.
		if (base.enabled && !_broke)
		{
			// The left part moves left and the right part moves right, each at 0.5 to 1 units per
			// second, and both start downward at 1.
			_leftPartSpeed = new Vector3(UnityEngine.Random.Range(-1f, -0.5f), -1f, 0f);
			_rightPartSpeed = new Vector3(UnityEngine.Random.Range(0.5f, 1f), -1f, 0f);
			_broke = true;
			_platform.DetachAllObjects();
			SellariaAudioManager.PlayEvent("AudioObjectEvent_BreakablePlatform_Break");
			PlayerProfile.Instance.AddSafariId(GetType().ToString());
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
		_leftTransform.localPosition = _leftPartOriginalPosition;
		_rightTransform.localPosition = _rightPartOriginalPosition;
		// Rotation returns to identity rather than to a stored value.
		_leftTransform.rotation = Quaternion.identity;
		_rightTransform.rotation = Quaternion.identity;
		_broke = false;
	}
}
