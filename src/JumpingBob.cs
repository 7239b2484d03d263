using UnityEngine;

public class JumpingBob : MonoBehaviour
{
	public SpriteRenderer SpriteMain;

	private float _offset;
	private Vector3 _positionBase;
	private Transform _cachedTransform;

	private float _currentVelocity = 0;
	private Animator _animator;

	void Awake()
	{
		_cachedTransform = SpriteMain.transform;
		_positionBase = _cachedTransform.localPosition;
		_animator = SpriteMain.GetComponent<Animator>();
	}

	/// <summary>
	/// Hand-rolled bounce: gravity 19.2 pulls the offset down, and each landing relaunches at 9.5,
	/// giving a peak of 9.5²/(2·19.2) ≈ 2.35 units roughly once a second.
	/// </summary>
	void Update()
	{
		_currentVelocity += -19.2f * Time.deltaTime;
		_offset += _currentVelocity * Time.deltaTime;

		// Clamping at zero keeps the sprite from sinking below its base position before the next
		// jump.
		if (_offset <= 0.0f)
		{
			_offset = 0.0f;
			_currentVelocity = 9.5f;
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_SFX_Spongebob_Jump");
		}
		
		_cachedTransform.localPosition = new Vector3(_positionBase.x, (_positionBase.y + _offset), _positionBase.z);
		
		// Each trigger is set once, on the frame the sprite turns (Fall at the top, Jump at the
		// landing), so none is left set for a later transition.
		if (_currentVelocity < 0.0f)
		{
			if (_currentVelocity + 19.2f * Time.deltaTime >= 0.0f)
			{
				_animator.SetTrigger("Fall");
			}
		}
		else if (_offset == 0.0f)
		{
			_animator.SetTrigger("Jump");
		}
	}
}
