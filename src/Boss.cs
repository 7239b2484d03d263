/*
 * Boss enemy that caps the camera's upward limit at its own height and ends the level successfully
 * once it has been killed.
 */
using UnityEngine;

public class Boss : Enemy
{
	private bool _setCameraHeight = false;

	protected override void Update()
	{
		base.Update();

		if (!_setCameraHeight)
		{
			_setCameraHeight = true;
			GameCamera.sInstance.MaxY = CachedTransform.position.y - 1;
		}

		// Uses the base check because this class's override always refuses recycling, which keeps
		// the boss in play.
		if (Killed && base.CanBeRecycled())
		{
			MusicManager.PlayMusic(string.Empty);
			PlaySessionData.Instance.WasLevelSuccessful = true;
			GameManager.sInstance.EndGame();
			GameCamera.sInstance.MaxY = float.MaxValue;
		}
	}

	public override bool CanBeRecycled()
	{
		return false;
	}

	public override void Reset()
	{
		base.Reset();
		MusicManager.PlayMusic("MU_Plankton");
        _setCameraHeight = false;
	}
}
