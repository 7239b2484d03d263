/*
 * Moves an enemy at a constant speed and bounces it off limits. Horizontally it bounces off the
 * camera edges or off a band of ±RangeX around its start, and vertically it stays between its
 * start and RangeY above it. _currentOffsetPosition tracks the displacement from the start. When a
 * step crosses a limit, the overshoot is mirrored back and the speed's sign is flipped. Editing
 * SpeedX or SpeedY at run time restarts motion with the new values, and OnReset restores the
 * values stored in Awake.
 */
using UnityEngine;

class EnemyBehaviourMoving : EnemyBehaviour
{
	protected override void Awake()
	{
		// Stored so that OnReset can undo any run-time change to SpeedX and SpeedY.
		_originalSpeed.x = SpeedX;
		_originalSpeed.y = SpeedY;

		base.Awake();

		// Extend the enemy's collision range vertically.
		Rect localRect = _enemy.LocalRect;
		localRect.yMax += RangeY;
		_enemy.LocalRect = localRect;
	}

	void Update()
	{
		if (_enemy.Killed)
		{
			return;
		}

		// _speed is zero after a reset, so the first frame, or any edit of SpeedX or SpeedY,
		// copies the speeds in and discards the signs flipped by earlier bounces.
		if (_speed.x != SpeedX || _speed.y != SpeedY)
		{
			_speed.x = SpeedX;
			_speed.y = SpeedY;
			_currentSpeed = _speed;
		}

		Vector2 offsetSpeed = _currentSpeed * GameTime.DeltaTime;
		_currentOffsetPosition += offsetSpeed;
		_enemy.Position += new Vector3(offsetSpeed.x, offsetSpeed.y, 0);

		// Find clamping x from range.
		float clampOffsetX = 0.0f;
		float clampOffsetY = 0.0f;

		if (UseScreenEdgeX)
		{
			if (_enemy.GetAbsoluteVisualLeft() < GameCamera.sInstance.GetCameraLeft())
			{
				// Mirrors the overshoot: if the left edge is 0.2 past the camera, shifting by 0.4
				// leaves it 0.2 inside, as if it had bounced.
				clampOffsetX = (GameCamera.sInstance.GetCameraLeft() - _enemy.GetAbsoluteVisualLeft()) * 2.0f;
				_currentSpeed.x = Mathf.Abs(_currentSpeed.x);
			}
			if (_enemy.GetAbsoluteVisualRight() > GameCamera.sInstance.GetCameraRight())
			{
				clampOffsetX = (GameCamera.sInstance.GetCameraRight() - _enemy.GetAbsoluteVisualRight()) * 2.0f;
				_currentSpeed.x = Mathf.Abs(_currentSpeed.x) * -1.0f;
			}
		}
		else if (Mathf.Abs(_currentOffsetPosition.x) > RangeX)
		{
			// With RangeX 2 and an offset of -2.5, this gives (-2 + 2.5) * 2 = 1, so the offset
			// ends at -1.5 and the x speed turns positive.
			clampOffsetX = (Mathf.Abs(RangeX) * Mathf.Sign(_currentOffsetPosition.x) - _currentOffsetPosition.x) * 2.0f;
			_currentSpeed.x = Mathf.Abs(_currentSpeed.x) * Mathf.Sign(_currentOffsetPosition.x) * -1.0f;
		}

		// Find clamping y from range.
		if (_currentOffsetPosition.y > RangeY)
		{
			// The vertical band runs from the start position (offset 0) up to RangeY, so the enemy
			// never moves below where it began.
			clampOffsetY = (RangeY - _currentOffsetPosition.y) * 2.0f;
			_currentSpeed.y = Mathf.Abs(_currentSpeed.y) * -1.0f;
		}
		if (_currentOffsetPosition.y < 0.0f)
		{
			clampOffsetY = -_currentOffsetPosition.y * 2.0f;
			_currentSpeed.y = Mathf.Abs(_currentSpeed.y);
		}

		// The correction is applied to both the tracked offset and the real position so that the
		// two stay in step.
		_currentOffsetPosition.x += clampOffsetX;
		_currentOffsetPosition.y += clampOffsetY;
		_enemy.Position += new Vector3(clampOffsetX, clampOffsetY, 0);
	}

	protected override void OnReset()
	{
		base.OnReset();

		// Reset movement.
		_currentSpeed = Vector2.zero;
		_speed = Vector2.zero;
		SpeedX = _originalSpeed.x;
		SpeedY = _originalSpeed.y;
		_currentOffsetPosition = Vector2.zero;
	}

	public bool UseScreenEdgeX = true;

	public Sprite SpriteWhenMoving;

	[Range(-5.0f, 5.0f)]
	public float SpeedX;
	[Range(-5.0f, 5.0f)]
	public float SpeedY;

	[Range(0.0f, 10.0f)]
	public float RangeX;
	[Range(0.0f, 10.0f)]
	public float RangeY;

	Sprite _originalSprite;
	Vector2 _originalSpeed;
	Vector2 _speed;
	Vector2 _currentSpeed;
	Vector2 _currentOffsetPosition;
}
