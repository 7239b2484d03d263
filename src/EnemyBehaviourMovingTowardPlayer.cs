/*
 * Each frame while the enemy is alive, moves it straight toward Bob at Speed units per second if
 * Bob is closer than Vision, and otherwise holds it still.
 */
using UnityEngine;

class EnemyBehaviourMovingTowardPlayer : EnemyBehaviour
{
	void Update()
	{
		if (_enemy.Killed)
		{
			return;
		}

		Vector2 playerPos = new Vector2(GameManager.sInstance.Bob.CachedTransform.position.x - _enemy.Position.x, GameManager.sInstance.Bob.CachedTransform.position.y - _enemy.Position.y);

		// Squared values are compared so that no square root is needed.
		if (playerPos.sqrMagnitude < Vision * Vision)
		{
			_currentSpeed = playerPos.normalized * Speed;
		}
		else
		{
			_currentSpeed = Vector2.zero;
		}

		Vector2 offsetSpeed = _currentSpeed * GameTime.DeltaTime;
		_enemy.Position += new Vector3(offsetSpeed.x, offsetSpeed.y, 0);

		if (FlipSprite)
		{
			// Faces the sprite by the sign of this frame's step. A zero step counts as facing
			// positive (scale 1), and OnReset restores the unflipped scale.
			_enemy.CachedTransform.localScale = new Vector3(offsetSpeed.x >= 0.0f ? 1.0f : -1.0f, 1.0f, 1.0f);
		}
	}

	protected override void OnReset()
	{
		base.OnReset();

		_currentSpeed = Vector2.zero;
		_enemy.CachedTransform.localScale = Vector3.one;
	}

	public bool FlipSprite;
	[Range(0.0f, 10.0f)]
	public float Speed = 1.0f;
	[Range(0.0f, 20.0f)]
	public float Vision = 10.0f;

	Vector2 _currentSpeed;
}
