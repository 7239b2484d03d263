using UnityEngine;

/// <summary>
/// Swings the platform round a pivot at Speed degrees per second; the pivot is an offset from
/// where the platform was placed, and its length is the radius.
/// </summary>
public class PlatformBehaviourRevolving : PlatformBehaviour
{
	public Vector2 Pivot;

	[Range(-360, 360)]
	public float Speed = 90f;

	/// <summary>
	/// Distance from the platform to its pivot, e.g. a pivot at (0, 1.5) gives 1.5.
	/// </summary>
	public float OriginalDistance;

	private float _angle;
	private Vector2 _offset;

	protected override void Awake()
	{
		base.Awake();
		OriginalDistance = Pivot.magnitude;
	}

	private void Update()
	{
		_angle += Speed * GameTime.DeltaTime;

		// The start is at -Pivot from the pivot; rotating that arm gives the new offset.
		float radians = _angle * Mathf.Deg2Rad;
		Vector2 arm = -Pivot;
		Vector2 offset = Pivot + new Vector2(arm.x * Mathf.Cos(radians) - arm.y * Mathf.Sin(radians),
		                                     arm.x * Mathf.Sin(radians) + arm.y * Mathf.Cos(radians));

		Vector2 delta = offset - _offset;
		_offset = offset;
		_platform.Position = _platform.Position + new Vector3(delta.x, delta.y, 0f);
	}

	protected override void OnReset()
	{
		base.OnReset();

		_angle = 0f;
		_offset = Vector2.zero;
	}

	public void SetData(Data data)
	{
		base.SetData(data);

		Pivot = data.Pivot;
		Speed = data.Speed;
		OriginalDistance = Pivot.magnitude;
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

		data.Pivot = Pivot;
		data.Speed = Speed;
	}

	[System.Serializable]
	public class Data : PlatformBehaviourData
	{
		public Vector2 Pivot;
		public float Speed;
	}
}
