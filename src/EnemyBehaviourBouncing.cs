using UnityEngine;

class EnemyBehaviourBouncing : EnemyBehaviour
{
	protected override void Awake()
	{
		base.Awake();

		// Extend the enemy's collision range to make sure he hits Bob if the jump is strong enough.
		float jumpHeight = Mathf.Abs(JumpSpeed * (JumpSpeed / GameManager.sInstance.Gravity) / 2);
		Rect localRect = _enemy.LocalRect;
		localRect.yMax += jumpHeight;
		_enemy.LocalRect = localRect;
	}

	void Update()
	{
		if (_enemy.Killed)
		{
			return;
		}

		// Decrement time before next jump if enemy is still on the ground.
		if (_currentSpeedY == 0.0f && _currentOffsetY == 0.0f)
		{
			_timeBeforeJump -= GameTime.DeltaTime;
		}

		if (_timeBeforeJump < 0.0f)
		{
			_currentSpeedY = JumpSpeed;
			_timeBeforeJump = Interval;
		}

		_currentSpeedY += GameManager.sInstance.Gravity * GameTime.DeltaTime;
		float offsetY = _currentSpeedY * GameTime.DeltaTime;

		// Landing snaps the offset back to exactly zero and stops the fall, so the enemy never
		// sinks below its start height.
		if (_currentOffsetY + offsetY < 0.0f)
		{
			_currentSpeedY = 0.0f;
			offsetY = -_currentOffsetY;
			_currentOffsetY = 0.0f;
		}
		else
		{
			_currentOffsetY += offsetY;
		}

		_enemy.Position += new Vector3(0, offsetY, 0);
	}

	protected override void OnReset()
	{
		base.OnReset();

		// Clear current jump info.
		_currentSpeedY = 0.0f;
		_currentOffsetY = 0.0f;
		_timeBeforeJump = 0.0f;
	}

	float _currentSpeedY;
	float _currentOffsetY;
	float _timeBeforeJump;

	[Range(2.0f, 20.0f)]
	public float JumpSpeed = 9;
	[Range(0.0f, 10.0f)]
	public float Interval = 2;
}
