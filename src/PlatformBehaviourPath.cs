using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the platform at Speed along a closed path: from where it was placed through each of the
/// Points (offsets from that place) and back to the start.
/// </summary>
public class PlatformBehaviourPath : PlatformBehaviour
{
	public List<Vector2> Points = new List<Vector2>();

	[Range(0, 10)]
	public float Speed = 1f;

	/// <summary>
	/// How far above its start the path takes the platform, e.g. points at y 1 and 3 give 3.
	/// </summary>
	public float MaxVisualHeight;

	private Vector2 _offset;
	private int _target;

	protected override void Awake()
	{
		base.Awake();
		UpdateMaxVisualHeight();
	}

	private void Update()
	{
		if (Points.Count == 0)
		{
			return;
		}

		// The point after the last one is the start itself.
		Vector2 target = _target < Points.Count ? Points[_target] : Vector2.zero;
		Vector2 toTarget = target - _offset;
		float step = Speed * GameTime.DeltaTime;

		Vector2 delta;
		if (toTarget.magnitude <= step)
		{
			delta = toTarget;
			_target = (_target + 1) % (Points.Count + 1);
		}
		else
		{
			delta = toTarget.normalized * step;
		}

		_offset += delta;
		_platform.Position = _platform.Position + new Vector3(delta.x, delta.y, 0f);
	}

	protected override void OnReset()
	{
		base.OnReset();

		_offset = Vector2.zero;
		_target = 0;
	}

	private void UpdateMaxVisualHeight()
	{
		MaxVisualHeight = 0f;
		foreach (Vector2 point in Points)
		{
			MaxVisualHeight = Mathf.Max(MaxVisualHeight, point.y);
		}
	}

	public void SetData(Data data)
	{
		base.SetData(data);

		Speed = data.Speed;
		Points.Clear();
		Points.AddRange(data.Points);
		UpdateMaxVisualHeight();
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

		data.Speed = Speed;
		data.Points.AddRange(Points);
	}

	[System.Serializable]
	public class Data : PlatformBehaviourData
	{
		public float Speed;
		public List<Vector2> Points = new List<Vector2>();
	}
}
