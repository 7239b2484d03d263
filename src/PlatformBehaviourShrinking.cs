using UnityEngine;

/// <summary>
/// Narrows the platform to MinimumScale of its width and stretches it back, once every Period
/// seconds, from the width it had when it was reset.
/// </summary>
public class PlatformBehaviourShrinking : PlatformBehaviour
{
	[Range(0, 1)]
	public float MinimumScale = 0.3f;

	[Range(0.1f, 10)]
	public float Period = 3f;

	private float _time;
	private float _baseScaleX;
	private float _factor = 1f;

	private void Update()
	{
		_time += GameTime.DeltaTime;

		// Eased both ways: full width at 0 and Period, narrowest at half the period.
		float progress = (1f - Mathf.Cos(_time / Period * 2f * Mathf.PI)) / 2f;
		_factor = 1f - (1f - MinimumScale) * progress;

		Vector3 scale = _platform.CachedTransform.localScale;
		scale.x = _baseScaleX * _factor;
		_platform.CachedTransform.localScale = scale;
	}

	protected override void OnReset()
	{
		base.OnReset();

		// A reused platform is given its full width back before that width is taken again.
		Vector3 scale = _platform.CachedTransform.localScale;
		if (_factor != 1f)
		{
			scale.x = _baseScaleX;
			_platform.CachedTransform.localScale = scale;
		}
		_baseScaleX = scale.x;
		_factor = 1f;
		_time = 0f;
	}

	public void SetData(Data data)
	{
		base.SetData(data);

		MinimumScale = data.MinimumScale;
		Period = data.Period;
		// The pattern has just set a fresh scale, which becomes the full width.
		_factor = 1f;
	}

	public override PlatformBehaviourData GetData()
	{
		Data data = new Data();
		FillData(data);

		return data;
	}

	protected void FillData(Data data)
	{
		base.FillData(data);

		data.MinimumScale = MinimumScale;
		data.Period = Period;
	}

	[System.Serializable]
	public class Data : PlatformBehaviourData
	{
		public float MinimumScale;
		public float Period;
	}
}
