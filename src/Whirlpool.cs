/*
 * A whirlpool that hands collision handling to Bob, spins at 47 degrees per second of game time,
 * and plays its activation sound on every reset.
 */
using UnityEngine;

public class Whirlpool : VisualLevelObject
{
	public override void Hit()
	{
		// Let Bob deal with collision.
		GameManager.sInstance.Bob.OnHitWhirlpool(this);
	}

	void Update()
	{
		// Animate rotation.
		_angle -= 47.0f * GameTime.DeltaTime;
		// Resetting to identity before rotating makes _angle an absolute angle rather than one
		// added to last frame's rotation.
		CachedTransform.rotation = Quaternion.identity;
		CachedTransform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), _angle);
	}

	public override void Reset()
	{
		base.Reset();

		CachedTransform.rotation = Quaternion.identity;
		_angle = 0.0f;

		// Ooooh whirly whoo!
		SellariaAudioManager.PlayEvent("AudioObjectEvent_WhirlPool_Activate", CachedTransform);
	}

	private float _angle;
}
