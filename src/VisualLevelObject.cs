using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level object that is drawn and collided with: its collision boxes are registered with the
/// game, its visual rect is kept relative to its position, and hits by the hero or by projectiles
/// are raised as events for its behaviours.
/// </summary>
public class VisualLevelObject : LevelObject
{
	public delegate void HitHandler();

	public delegate void HitByProjectileHandler(int damage);

	public event HitHandler OnHit = delegate
	{
	};

	public event HitByProjectileHandler OnHitByProjectile = delegate
	{
	};

	public bool ImmuneToProjectiles;

	public bool OneWayCollision;

	public bool SolidCollision;

	public bool CanSpawnCoins;

	public bool CanSpawnSprings;

	public bool CanSpawnTransports;

	public bool CanSpawnFriends;

	public List<string> TriggersOnHit = new List<string>();

	protected Rect _localRect;

	protected List<CollisionBoxBehaviour> _collisionObjects = new List<CollisionBoxBehaviour>();

	private Animator _animator;

	/// <summary>
	/// Visual bounds relative to the object's position, e.g. a 2x1 box centred on the object gives
	/// xMin -1, xMax 1, yMin -0.5, yMax 0.5.
	/// </summary>
	public Rect LocalRect
	{
		get
		{
			return _localRect;
		}
		set
		{
			_localRect = value;
		}
	}

	public List<CollisionBoxBehaviour> CollisionObjects
	{
		get
		{
			return _collisionObjects;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_collisionObjects = GameManager.sInstance.RegisterColliders(CachedGameObject, this);
		_localRect = ComputeLocalRect();
		_animator = CachedGameObject.GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// The art is sized to the collision boxes, so the visual rect is the union of the boxes, scaled
	/// by the object's scale; an object without boxes has an empty rect at its position. The box of a
	/// level object held inside this one is that object's own.
	/// </summary>
	private Rect ComputeLocalRect()
	{
		bool first = true;
		float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
		Vector3 scale = CachedTransform.localScale;
		foreach (CollisionBoxBehaviour box in _collisionObjects)
		{
			VisualLevelObject owner = box.GetComponent<VisualLevelObject>();
			if (owner != null && owner != this)
			{
				continue;
			}
			Vector3 offset = box.transform.position - CachedTransform.position;
			float centerX = offset.x + box.Center.x * Mathf.Abs(scale.x);
			float centerY = offset.y + box.Center.y * Mathf.Abs(scale.y);
			float halfWidth = box.Size.x * Mathf.Abs(scale.x) / 2f;
			float halfHeight = box.Size.y * Mathf.Abs(scale.y) / 2f;
			xMin = first ? centerX - halfWidth : Mathf.Min(xMin, centerX - halfWidth);
			xMax = first ? centerX + halfWidth : Mathf.Max(xMax, centerX + halfWidth);
			yMin = first ? centerY - halfHeight : Mathf.Min(yMin, centerY - halfHeight);
			yMax = first ? centerY + halfHeight : Mathf.Max(yMax, centerY + halfHeight);
			first = false;
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	/// <summary>
	/// Sets the TriggersOnHit on the object's animator, then raises OnHit.
	/// </summary>
	public virtual void Hit()
	{
		if (_animator != null)
		{
			foreach (string trigger in TriggersOnHit)
			{
				_animator.SetTrigger(trigger);
			}
		}
		OnHit();
	}

	public virtual void HitByProjectile(int damage)
	{
		OnHitByProjectile(damage);
	}

	public float GetAbsoluteVisualLeft()
	{
		return CachedTransform.position.x + _localRect.xMin;
	}

	public float GetAbsoluteVisualRight()
	{
		return CachedTransform.position.x + _localRect.xMax;
	}

	public float GetAbsoluteVisualTop()
	{
		return CachedTransform.position.y + _localRect.yMax;
	}

	public float GetAbsoluteVisualBottom()
	{
		return CachedTransform.position.y + _localRect.yMin;
	}
}
