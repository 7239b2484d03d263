/*
 * Turns a finish chest into the level's end sequence. The first hit marks the level successful and
 * moves the chest 2.5 units toward negative z. Update then slows game time and grows the chest and
 * both icons to double size. At double size the chest opens, plays the small or big coin effect,
 * pays 20 or 200 coins and starts a two-second countdown to EndGame. Reset restores the starting
 * scale, stops any countdown and picks the chest size.
 */
using UnityEngine;

public class FinishToken : VisualLevelObject
{
	public GameObject EndingFxPrefab;

	public GameObject ChestCoinsBigFxPrefab;

	public GameObject ChestCoinsSmallFxPrefab;

	public GameObject LayoutClosedObject;

	public GameObject LayoutOpenedObject;

	public GameObject ChestIconSmall;

	public GameObject ChestIconBig;

	private bool _hit;

	private FXBase _chestCoinsBigFx;

	private FXBase _chestCoinsSmallFx;

	private float _scale;

	/// <summary>
	/// A value of -1 means no countdown is running; any other value counts down in real time.
	/// </summary>
	private float _timeLeftBeforeFinish;

	private bool _smallChest;

	private Transform _chestIconSmallTransform;

	private Transform _chestIconBigTransform;

	protected override void Awake()
	{
		_chestCoinsBigFx = FXBase.InstantiatePrefab(ChestCoinsBigFxPrefab, CachedTransform);
		_chestCoinsSmallFx = FXBase.InstantiatePrefab(ChestCoinsSmallFxPrefab, CachedTransform);
		_chestIconSmallTransform = ChestIconSmall.transform;
		_chestIconBigTransform = ChestIconBig.transform;
		base.Awake();
	}

	private void Update()
	{
		if (_hit)
		{
			GameTime.TimeRatio *= Mathf.Pow(1E-05f, Time.deltaTime);
			if (_scale < 2f)
			{
				// Grows by half the current scale per second, compounding, so going from 1 to 2
				// takes about 1.4 s. The check below clamps the overshoot, and the opening happens
				// once because this block is skipped after 2.
				_scale *= 1f + 0.5f * Time.deltaTime;
				if (_scale >= 2f)
				{
					_scale = 2f;
					LayoutClosedObject.SetActive(false);
					LayoutOpenedObject.SetActive(true);
					if (_smallChest)
					{
						_chestCoinsSmallFx.Play();
						SellariaAudioManager.PlayEvent("AudioObjectEvent_ChestReward_Small");
					}
					else
					{
						_chestCoinsBigFx.Play();
						SellariaAudioManager.PlayEvent("AudioObjectEvent_ChestReward_Big");
					}
					PlayerProfile.Instance.AddVirtualCurrency(_smallChest ? 20 : 200, false);
					_timeLeftBeforeFinish = 2f;
				}
				CachedTransform.localScale = new Vector3(_scale, _scale, _scale);
				_chestIconSmallTransform.localScale = new Vector3(_scale, _scale, _scale);
				_chestIconBigTransform.localScale = new Vector3(_scale, _scale, _scale);
			}
		}
		if (_timeLeftBeforeFinish != -1f)
		{
			_timeLeftBeforeFinish -= Time.deltaTime;
			if (_timeLeftBeforeFinish <= 0f)
			{
				_timeLeftBeforeFinish = -1f;
				GameManager.sInstance.EndGame();
			}
		}
	}

	public override void Hit()
	{
		base.Hit();
		if (!_hit)
		{
			_hit = true;
			PlaySessionData.Instance.WasLevelSuccessful = true;
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Chest_Touch");
			CachedTransform.localPosition += new Vector3(0f, 0f, -2.5f);
		}
	}

	public override void Reset()
	{
		base.Reset();
		CachedTransform.localScale = Vector3.one;
		_chestIconSmallTransform.localScale = Vector3.one;
		_chestIconBigTransform.localScale = Vector3.one;
		_hit = false;
		// Must start at 1, not 0, because the growth step multiplies the scale.
		_scale = 1f;
		_timeLeftBeforeFinish = -1f;
		// True when this level was already completed, which shows the small icon and pays 20
		// instead of 200.
		_smallChest = PlayerProfile.Instance.LastCompletedLevel >= PlaySessionData.Instance.CurrentLevel;
		LayoutClosedObject.SetActive(true);
		LayoutOpenedObject.SetActive(false);
		ChestIconSmall.SetActive(_smallChest);
		ChestIconBig.SetActive(!_smallChest);
		_chestCoinsBigFx.Stop();
		_chestCoinsSmallFx.Stop();
	}

	public void PlayVFXSound()
	{
		SellariaAudioManager.PlayEvent("AudioObjectEvent_Fireworks_Pop");
	}
}
