/*
 * Hides the whole platform when it is hit while enabled and records its type name in the player
 * profile; a reset shows it again.
 */
using UnityEngine;

public class PlatformBehaviourBreakable : PlatformBehaviour
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnHit()
	{
		if (base.enabled)
		{
			base.OnHit();
			_platform.CachedGameObject.SetActive(false);
			PlayerProfile.Instance.AddSafariId(GetType().ToString());
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
		_platform.CachedGameObject.SetActive(true);
	}
}
