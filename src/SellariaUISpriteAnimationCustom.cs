using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite Animation Custom")]

[RequireComponent(typeof(UISprite))]
public class SellariaUISpriteAnimationCustom : MonoBehaviour
{
	public int FPS = 30;
	public bool Loop = true;
	public System.Collections.Generic.List<string> SpriteNames = new System.Collections.Generic.List<string>();

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	/// <summary>
	/// Total number of frames in the animation.
	/// </summary>
	
	public int frames { get { return SpriteNames.Count; } }

	/// <summary>
	/// Animation framerate.
	/// </summary>

	public int framesPerSecond { get { return FPS; } set { FPS = value; } }

	/// <summary>
	/// Whether the animation will loop when it reaches the end.
	/// </summary>

	public bool loop { get { return Loop; } set { Loop = value; } }

	/// <summary>
	/// Whether the animation is playing.
	/// </summary>

	public bool isPlaying { get { return mActive; } }

	/// <summary>
	/// Advance the animation.
	/// </summary>

	void Update ()
	{
		if (mSprite == null)
			mSprite = GetComponent<UISprite>();

		// Frames advance only with at least two names, in play mode and with a positive FPS, so a
		// single frame never changes and 1f / FPS never divides by zero.
		if (mActive && SpriteNames.Count > 1 && Application.isPlaying && FPS > 0)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / FPS;

			if (rate < mDelta)
			{
				// Only one rate is subtracted, so leftover time carries into later frames, but at
				// most one frame advances per Update.
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				if (++mIndex >= SpriteNames.Count)
				{
					mIndex = 0;
					// Without looping, playback stops here and the sprite keeps the last frame,
					// because the assignment below is skipped.
					mActive = loop;
				}

				if (mActive)
				{
					mSprite.spriteName = SpriteNames[mIndex];
					mSprite.MakePixelPerfect();
				}
			}
		}
	}

	/// <summary>
	/// Reset the animation to the beginning.
	/// </summary>

	public void Reset ()
	{
		mActive = true;
		mIndex = 0;

		if (mSprite != null && SpriteNames.Count > 0)
		{
			mSprite.spriteName = SpriteNames[mIndex];
			mSprite.MakePixelPerfect();
		}
	}
}
