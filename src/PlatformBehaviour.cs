/*
 * Base for components that add behaviour to a Platform on the same GameObject. Awake subscribes to
 * the platform's hit, projectile-hit and reset events. GetData and SetData copy settings to and
 * from a serializable record whose base part holds only the enabled state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Platform))]
public class PlatformBehaviour : MonoBehaviour
{
	[Serializable]
	public class PlatformBehaviourData
	{
		public bool Enabled;
	}

	protected Platform _platform;

	public Platform Platform
	{
		get
		{
			if (_platform == null)
			{
				_platform = GetComponent<Platform>();
			}
			return _platform;
		}
	}

	public PlatformBehaviourData BehaviourData
	{
		get;
		protected set;
	}

	/// <summary>
	/// Subclasses must call this from their own Awake, or they receive no events.
	/// </summary>
	protected virtual void Awake()
	{
		_platform = GetComponent<Platform>();
		_platform.OnHit += OnHit;
		_platform.OnHitByProjectile += OnHitByProjectile;
		_platform.OnReset += OnReset;
	}

	/// <summary>
	/// These handlers still fire while the component is disabled, so overrides test enabled
	/// themselves.
	/// </summary>
	protected virtual void OnHit()
	{
	}

	protected virtual void OnHitByProjectile(int damage)
	{
	}

	protected virtual void OnReset()
	{
	}

	public virtual void SetData(PlatformBehaviourData data)
	{
		BehaviourData = data;
		base.enabled = data.Enabled;
	}

	public virtual PlatformBehaviourData GetData()
	{
		PlatformBehaviourData platformBehaviourData = new PlatformBehaviourData();
		FillData(platformBehaviourData);
		return platformBehaviourData;
	}

	protected void FillData(PlatformBehaviourData data)
	{
		data.Enabled = base.enabled;
	}

	public virtual void ReDoLinks(List<LevelObject> objects)
	{
	}
}
