/*
 * Converts a pattern, a GameObject whose children are level objects, into serializable records,
 * and writes those records back onto level objects. GetDataFromPattern walks every LevelObject
 * under the pattern, including inactive ones. For each it copies the offset from the pattern root,
 * rotation and scale, platform flags, collision box, sprite, tutorial name and each platform
 * behaviour's settings, then picks type names for the object. SetDataToLevelObject applies one
 * such record to an existing LevelObject at a chosen height. The Pattern component itself only
 * supplies the root GameObject and Transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pattern : MonoBehaviour
{
	[Serializable]
	public class PatternObjectData
	{
		public string Id;

		/// <summary>
		/// An offset from the pattern root taken in world space; SetDataToLevelObject writes it
		/// back as a local position.
		/// </summary>
		public Vector3 LocalPosition;

		public Vector3 Scale;

		/// <summary>
		/// World rotation as captured, unlike Scale, which is the local scale.
		/// </summary>
		public Quaternion Rotation;

		/// <summary>
		/// Filled by GetDataFromPattern: a spawner can contribute several names, and every other
		/// object contributes exactly one.
		/// </summary>
		public List<string> LevelObjectTypeNames = new List<string>();

		public bool HasPlatform;

		public string PlatformType;

		public bool OneWayCollision;

		public bool SolidCollision;

		public bool CanSpawnCoins;

		public bool CanSpawnSprings;

		public bool CanSpawnTransports;

		public bool CanSpawnFriends;

		public bool HasCollisionBox;

		/// <summary>
		/// The collision fields below are only meaningful when HasCollisionBox is set.
		/// </summary>
		public LayerMask CollideWith;

		public LayerMask IgnoreAll;

		public Vector2 Center;

		public Vector2 Size;

		public bool FollowParent;

		public Sprite Sprite;

		public List<string> TriggersOnHit = new List<string>();

		/// <summary>
		/// Null or empty means no tutorial, and SetDataToLevelObject then disables the platform's
		/// tutorial scanner.
		/// </summary>
		public string TutorialName;

		/// <summary>
		/// Breakable and Broken keep only the Enabled flag, because those behaviours use the base
		/// GetData.
		/// </summary>
		public PlatformBehaviour.PlatformBehaviourData DataBreakable;

		public PlatformBehaviour.PlatformBehaviourData DataBroken;

		public PlatformBehaviourCrumbleOverTime.Data DataCrumbleOverTime;

		public PlatformBehaviour.PlatformBehaviourData DataHard;

		public PlatformBehaviourJittery.Data DataJittery;

		public PlatformBehaviourJumpingFlash.Data DataJumpingFlash;

		public PlatformBehaviourMoving.Data DataMoving;

		public PlatformBehaviourPath.Data DataPath;

		public PlatformBehaviourRevolving.Data DataRevolving;

		public PlatformBehaviourShrinking.Data DataShrinking;
	}

	[Serializable]
	public class PatternData
	{
		public string Name;

		public List<PatternObjectData> ObjectDataList = new List<PatternObjectData>();

		public static PatternData GetDataFromPattern(Pattern pattern)
		{
			PatternData patternData = new PatternData();
			patternData.Name = pattern.name;
			// Inactive children are included, so hidden objects in the pattern are captured too.
			LevelObject[] levelObjects = pattern.CachedGameObject.GetComponentsInChildren<LevelObject>(includeInactive: true);
			foreach (LevelObject levelObject in levelObjects)
			{
				if (levelObject == pattern)
				{
					continue;
				}
				PatternObjectData patternObjectData = new PatternObjectData();
				patternObjectData.Id = levelObject.Id;
				// For example, an object at (2, 5, 0) under a pattern at (0, 3, 0) gives (2, 2,
				// 0).
				patternObjectData.LocalPosition = levelObject.CachedTransform.position - pattern.CachedTransform.position;
				patternObjectData.Rotation = levelObject.CachedTransform.rotation;
				patternObjectData.Scale = levelObject.CachedTransform.localScale;
				// Platform fields are copied only for Platform instances; other objects keep
				// HasPlatform false, which later sends them to the name-based type branch.
				Platform platform = levelObject as Platform;
				if (platform != null)
				{
					patternObjectData.HasPlatform = true;
					patternObjectData.PlatformType = platform.PlatformType;
					patternObjectData.OneWayCollision = platform.OneWayCollision;
					patternObjectData.SolidCollision = platform.SolidCollision;
					patternObjectData.CanSpawnCoins = platform.CanSpawnCoins;
					patternObjectData.CanSpawnSprings = platform.CanSpawnSprings;
					patternObjectData.CanSpawnTransports = platform.CanSpawnTransports;
					patternObjectData.CanSpawnFriends = platform.CanSpawnFriends;
					platform.TriggersOnHit.Clone(patternObjectData.TriggersOnHit);
				}
				// Collision box, sprite and tutorial scanner are looked up on any level object,
				// not only on platforms.
				CollisionBoxBehaviour collisionBox = levelObject.CachedGameObject.GetComponent<CollisionBoxBehaviour>();
				if (collisionBox != null)
				{
					patternObjectData.HasCollisionBox = true;
					patternObjectData.CollideWith = collisionBox.CollideWith;
					patternObjectData.IgnoreAll = collisionBox.IgnoreAll;
					patternObjectData.Center = collisionBox.Center;
					patternObjectData.Size = collisionBox.Size;
					patternObjectData.FollowParent = collisionBox.FollowParent;
				}
				SpriteRenderer spriteRenderer = levelObject.CachedGameObject.GetComponent<SpriteRenderer>();
				if (spriteRenderer != null)
				{
					patternObjectData.Sprite = spriteRenderer.sprite;
				}
				TutorialPlatformScanner tutorialScanner = levelObject.CachedGameObject.GetComponent<TutorialPlatformScanner>();
				if (tutorialScanner != null)
				{
					patternObjectData.TutorialName = tutorialScanner.TutorialName;
				}
				// Each behaviour is looked up on its own, so a platform carrying several
				// behaviours records all of them. The typed fields rely on the overridden GetData
				// returning the matching subclass, as CrumbleOverTime's does; on a type mismatch
				// the as cast yields null.
				PlatformBehaviour platformBehaviour = null;
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourBreakable>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataBreakable = platformBehaviour.GetData();
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourBroken>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataBroken = platformBehaviour.GetData();
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourCrumbleOverTime>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataCrumbleOverTime = platformBehaviour.GetData() as PlatformBehaviourCrumbleOverTime.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourHard>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataHard = platformBehaviour.GetData();
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourJittery>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataJittery = platformBehaviour.GetData() as PlatformBehaviourJittery.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourJumpingFlash>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataJumpingFlash = platformBehaviour.GetData() as PlatformBehaviourJumpingFlash.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourMoving>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataMoving = platformBehaviour.GetData() as PlatformBehaviourMoving.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourPath>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataPath = platformBehaviour.GetData() as PlatformBehaviourPath.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourRevolving>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataRevolving = platformBehaviour.GetData() as PlatformBehaviourRevolving.Data;
				}
				platformBehaviour = levelObject.CachedGameObject.GetComponent<PlatformBehaviourShrinking>();
				if (platformBehaviour != null)
				{
					patternObjectData.DataShrinking = platformBehaviour.GetData() as PlatformBehaviourShrinking.Data;
				}
				// A spawner lists its prefab names. A platform gets a fixed name from its
				// behaviours, checked in the order Broken, CrumbleOverTime, Shrinking, then base.
				// Anything else uses its GameObject name.
				patternObjectData.LevelObjectTypeNames.Clear();
				if (levelObject is LevelObjectSpawner)
				{
					LevelObjectSpawner levelObjectSpawner = levelObject as LevelObjectSpawner;
					// The single Prefab's name comes first, followed by the Prefabs entries, which
					// are already strings.
					if (levelObjectSpawner.Prefab != null)
					{
						patternObjectData.LevelObjectTypeNames.Add(levelObjectSpawner.Prefab.name);
					}
					for (int j = 0; j < levelObjectSpawner.Prefabs.Count; j++)
					{
						patternObjectData.LevelObjectTypeNames.Add(levelObjectSpawner.Prefabs[j]);
					}
				}
				else if (patternObjectData.HasPlatform)
				{
					// The component's presence decides this, not its Enabled flag. A disabled
					// Broken behaviour therefore still yields PlatformBroken and masks any crumble
					// or shrinking behaviour on the same object.
					if (patternObjectData.DataBroken != null)
					{
						patternObjectData.LevelObjectTypeNames.Add("PlatformBroken");
					}
					else if (patternObjectData.DataCrumbleOverTime != null)
					{
						if (patternObjectData.HasCollisionBox)
						{
							// The name comes from the collision box width: 0.9 gives
							// PlatformCrumbleSmall, 1.5 PlatformCrumble, 2.5 PlatformCrumbleBig
							// and 3.5 PlatformCrumbleLarge.
							if (patternObjectData.Size.x <= 0.9f)
							{
								patternObjectData.LevelObjectTypeNames.Add("PlatformCrumbleSmall");
							}
							else if (patternObjectData.Size.x <= 1.9f)
							{
								patternObjectData.LevelObjectTypeNames.Add("PlatformCrumble");
							}
							else if (patternObjectData.Size.x <= 3.1f)
							{
								patternObjectData.LevelObjectTypeNames.Add("PlatformCrumbleBig");
							}
							else
							{
								patternObjectData.LevelObjectTypeNames.Add("PlatformCrumbleLarge");
							}
						}
						else
						{
							// Without a box the width is unknown, so an error is logged and
							// PlatformCrumble is used as the fallback.
							Debug.LogError("Error while parsing patterns, PlatformCrumble platform '" + levelObject.name + "' has no collision box.");
							patternObjectData.LevelObjectTypeNames.Add("PlatformCrumble");
						}
					}
					else if (patternObjectData.DataShrinking != null)
					{
						patternObjectData.LevelObjectTypeNames.Add("PlatformStreching");
					}
					else
					{
						patternObjectData.LevelObjectTypeNames.Add("PlatformBase");
					}
				}
				else
				{
					patternObjectData.LevelObjectTypeNames.Add(levelObject.name);
				}
				if (patternObjectData != null)
				{
					// Only a spawner with no Prefab and an empty Prefabs list reaches this case;
					// its record is still added, with no type names.
					if (patternObjectData.LevelObjectTypeNames.Count == 0)
					{
						Debug.LogError("Error while parsing patterns, unable to find levelObject type for object '" + levelObject.name + "' from pattern '" + pattern.name + "'.");
					}
					patternData.ObjectDataList.Add(patternObjectData);
				}
			}
			return patternData;
		}

		/// <summary>
		/// Applies one record to obj, and a null record leaves obj untouched. y is added to the
		/// stored offset's y: LocalPosition (2, 2, 0) with y = 10 gives localPosition (2, 12, 0).
		/// </summary>
		public static void SetDataToLevelObject(LevelObject obj, PatternObjectData data, float y)
		{
			if (data != null)
			{
				obj.Id = data.Id;
				obj.CachedTransform.localPosition = data.LocalPosition + new Vector3(0f, y, 0f);
				obj.CachedTransform.rotation = data.Rotation;
				obj.CachedTransform.localScale = data.Scale;
				// Platform settings apply only when the record came from a platform and obj is
				// also a Platform. If either check fails, platform stays null and every
				// platform-only step below is skipped, including tutorial and behaviour data.
				Platform platform = null;
				if (data.HasPlatform)
				{
					platform = (obj as Platform);
				}
				if (platform != null)
				{
					platform.PlatformType = data.PlatformType;
					platform.OneWayCollision = data.OneWayCollision;
					platform.SolidCollision = data.SolidCollision;
					platform.CanSpawnCoins = data.CanSpawnCoins;
					platform.CanSpawnSprings = data.CanSpawnSprings;
					platform.CanSpawnTransports = data.CanSpawnTransports;
					platform.CanSpawnFriends = data.CanSpawnFriends;
					data.TriggersOnHit.Clone(platform.TriggersOnHit);
				}
				if (data.HasCollisionBox)
				{
					// A platform uses its cached reference from Platform; any other object looks
					// the component up.
					CollisionBoxBehaviour collisionBoxBehaviour = platform == null ? obj.GetComponent<CollisionBoxBehaviour>() : platform.CollisionBoxBehaviour;
					collisionBoxBehaviour.CollideWith = data.CollideWith;
					collisionBoxBehaviour.IgnoreAll = data.IgnoreAll;
					collisionBoxBehaviour.Center = data.Center;
					collisionBoxBehaviour.Size = data.Size;
					collisionBoxBehaviour.FollowParent = data.FollowParent;
				}
				// A null sprite leaves the renderer's current sprite in place.
				if (data.Sprite != null)
				{
					SpriteRenderer spriteRenderer = platform == null ? obj.GetComponent<SpriteRenderer>() : platform.SpriteRenderer;
					spriteRenderer.sprite = data.Sprite;
				}
				if (platform != null)
				{
					// The scanner runs only when a tutorial name was recorded.
					platform.TutorialPlatformScanner.enabled = !string.IsNullOrEmpty(data.TutorialName);
					platform.TutorialPlatformScanner.TutorialName = data.TutorialName;
					// Behaviour data is applied only where both the record and the platform's
					// component exist; data for a component that obj lacks is dropped.
					if (data.DataBreakable != null && platform.BehaviourBreakable != null)
					{
						platform.BehaviourBreakable.SetData(data.DataBreakable);
					}
					if (data.DataBroken != null && platform.BehaviourBroken != null)
					{
						platform.BehaviourBroken.SetData(data.DataBroken);
					}
					// DataCrumbleOverTime is typed as Data, so the overload that also copies
					// TimeToCrumble and WaitForHit is the one chosen.
					if (data.DataCrumbleOverTime != null && platform.BehaviourCrumbleOverTime != null)
					{
						platform.BehaviourCrumbleOverTime.SetData(data.DataCrumbleOverTime);
					}
					if (data.DataHard != null && platform.BehaviourHard != null)
					{
						platform.BehaviourHard.SetData(data.DataHard);
					}
					if (data.DataJittery != null && platform.BehaviourJittery != null)
					{
						platform.BehaviourJittery.SetData(data.DataJittery);
					}
					if (data.DataJumpingFlash != null && platform.BehaviourJumpingFlash != null)
					{
						platform.BehaviourJumpingFlash.SetData(data.DataJumpingFlash);
					}
					if (data.DataMoving != null && platform.BehaviourMoving != null)
					{
						platform.BehaviourMoving.SetData(data.DataMoving);
					}
					if (data.DataPath != null && platform.BehaviourPath != null)
					{
						platform.BehaviourPath.SetData(data.DataPath);
					}
					if (data.DataRevolving != null && platform.BehaviourRevolving != null)
					{
						platform.BehaviourRevolving.SetData(data.DataRevolving);
					}
					if (data.DataShrinking != null && platform.BehaviourShrinking != null)
					{
						platform.BehaviourShrinking.SetData(data.DataShrinking);
					}
					// Runs last, so the height it derives from the moving, revolving and path
					// behaviours reflects the settings just applied.
					platform.AdjustLocalDeathTop();
				}
			}
		}
	}

	/// <summary>
	/// Filled lazily by the properties below on first access.
	/// </summary>
	protected GameObject _cachedGameObject;

	protected Transform _cachedTransform;

	public GameObject CachedGameObject
	{
		get
		{
			if (_cachedGameObject == null)
			{
				_cachedGameObject = base.gameObject;
			}
			return _cachedGameObject;
		}
	}

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = base.transform;
			}
			return _cachedTransform;
		}
	}
}
