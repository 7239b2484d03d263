using UnityEngine;

/// <summary>
/// Base for add-on behaviours; requires an Enemy on the same GameObject, and OnReset runs once in
/// Awake to set the initial state.
/// </summary>
class EnemyBehaviour : MonoBehaviour
{
	#region Members

	protected Enemy _enemy;

	#endregion
	protected virtual void Awake()
	{
		// Cache reference to enemy
		_enemy = GetComponent<Enemy>();
		_enemy.OnHit += OnHit;
		_enemy.OnReset += OnReset;
		_enemy.OnDeath += OnDeath;

		// Call the reset method to configure the initial state of the enemy
		OnReset();
	}

	protected virtual void OnHit() {}
	protected virtual void OnDeath() {}
	protected virtual void OnReset() {}
}
