/*
 * Each frame while the enemy is alive, nudges Bob toward it with an inverse-square pull: the step
 * falls off with the square of (distance + MinDistance) and scales with frame time.
 */
using UnityEngine;

class EnemyBehaviourAttractPlayer : EnemyBehaviour
{
	void Update ()
	{
		if (_enemy.Killed)
		{
			return;
		}

		Vector2 distance = new Vector2(_enemy.Position.x - GameManager.sInstance.Bob.CachedTransform.position.x, _enemy.Position.y - GameManager.sInstance.Bob.CachedTransform.position.y);

		float correctedDistance = distance.magnitude + MinDistance;
		// With the defaults 10 and 3 and Bob 2 units away, the pull is 10 / 25 = 0.4 units per
		// second, and MinDistance keeps the divisor from reaching zero.
		float currentStrength = AttractionStrength / (correctedDistance * correctedDistance) * GameTime.DeltaTime;

		distance = distance.normalized * currentStrength;

		GameManager.sInstance.Bob.CachedTransform.position += new Vector3(distance.x, distance.y, 0.0f);

	}

	[Range(1.0f, 10.0f)]
	public float MinDistance = 3.0f;
	[Range(1.0f, 30.0f)]
	public float AttractionStrength = 10.0f;
}
