/*
 * Hides the listed objects on the first Update after start or after each reset, then shows all of
 * them when the enemy dies. Clearing the flag in OnReset makes the next Update hide them again.
 */
using System.Collections.Generic;
using UnityEngine;

class EnemyBehaviourObjectsOnDeath : EnemyBehaviour
{
	protected override void OnDeath()
	{
		base.OnDeath();

		// Enable objects.
		foreach (GameObject go in ObjectsToActivate)
		{
			go.SetActive(true);
		}
	}

	protected void Update()
	{
		if (!_initedObjects)
		{
			_initedObjects = true;

			// Disable at start.
			foreach (GameObject go in ObjectsToActivate)
			{
				go.SetActive(false);
			}
		}
	}

	protected override void OnReset()
	{
		base.OnReset();

		_initedObjects = false;
	}

	private bool _initedObjects = false;

	public List<GameObject> ObjectsToActivate = new List<GameObject>();
}
