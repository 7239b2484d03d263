// Stand-in for NGUI's UITweener: the base of the tweens. While enabled, a tween runs its value from
// 'from' to 'to' (or back) over duration seconds of real time (NGUI's tweens ignore Time.timeScale
// by default), one sample a frame in Update, after waiting its delay on the first play (and the
// first after Reset). At the end it disables itself and sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Seconds between the first play (or the first after Reset) and the first change of the
	/// value.
	/// </summary>
	public float delay = 0f;
	/// <summary>
	/// Seconds the value takes from one end to the other.
	/// </summary>
	public float duration = 1f;
	/// <summary>
	/// Who gets callWhenFinished, with this tween as the argument, when a play ends.
	/// </summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	// 0 at 'from', 1 at 'to'.
	private float _factor = 0f;
	// 1 when playing towards 'to', -1 when playing back towards 'from'.
	private float _direction = 1f;
	private bool _playStarted = false;
	private float _delayLeft = 0f;

	/// <summary>
	/// Plays from where the tween stands towards 'to'.
	/// </summary>
	public void PlayForward()
	{
		Play(true);
	}

	/// <summary>
	/// Plays from where the tween stands back towards 'from'.
	/// </summary>
	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Puts the tween back at the start of its current direction ('from' when playing forward,
	/// 'to' when playing back) and shows that value; the next play waits its delay again.
	/// </summary>
	public void Reset()
	{
		_playStarted = false;
		_factor = _direction > 0f ? 0f : 1f;
		Sample(_factor);
	}

	private void Play(bool forward)
	{
		_direction = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		if (!_playStarted)
		{
			_playStarted = true;
			_delayLeft = delay;
		}
		if (_delayLeft > 0f)
		{
			_delayLeft -= delta;
			if (_delayLeft > 0f)
			{
				return;
			}
			// What is left of this frame after the delay moves the tween.
			delta = -_delayLeft;
			_delayLeft = 0f;
		}

		_factor += (duration > 0f ? delta / duration : 1f) * _direction;
		bool finished = false;
		if (_direction > 0f && _factor >= 1f)
		{
			_factor = 1f;
			finished = true;
		}
		else if (_direction < 0f && _factor <= 0f)
		{
			_factor = 0f;
			finished = true;
		}
		Sample(_factor);

		if (finished)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Shows the value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void Sample(float factor);

	/// <summary>
	/// For Begin: a fresh forward play from 'from' over the given duration, without the
	/// callback of any earlier play.
	/// </summary>
	internal void Restart(float newDuration)
	{
		duration = newDuration;
		delay = 0f;
		eventReceiver = null;
		callWhenFinished = null;
		_direction = 1f;
		_factor = 0f;
		_playStarted = false;
		if (newDuration <= 0f)
		{
			_factor = 1f;
			Sample(1f);
			enabled = false;
		}
		else
		{
			enabled = true;
		}
	}
}
