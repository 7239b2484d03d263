/*
 * Procedurally builds a vertical level ahead of the camera and recycles it behind, moving each
 * LevelObject between an active list and a timed pool. Reset must run first: it computes jump
 * distances, caches platform odds and obstacle ranges, loads prefabs from Resources, pre-fills the
 * pool and generates the first stretch. Each frame, Update derives the fall and death floors from
 * the camera and recycles objects that dropped under the camera bottom. It then calls
 * GenerateNextElement until the generation height _currentLevelY passes the camera top plus four
 * units. Each step places either a named pattern or one random platform, may attach one pickup to
 * each placed visual object, and advances _currentLevelY; coin bubbles are released by a separate
 * timer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Other code reaches this component through sInstance, hands objects back with RecycleLevelObject,
/// and adds external ones with ManualRegisterLevelObject.
/// </summary>
public class Level : MonoBehaviour 
{
	#region Public Members

	/// <summary>
	/// Set in Awake; if several Level components wake, the last one assigned is the one every
	/// caller reaches.
	/// </summary>
	public static Level sInstance;
	
	/// <summary>
	/// Supplies what generation reads: obstacles, random ranges, platform odds, allowed object
	/// types, level height and infinite mode. UpdateLevelGeneration does nothing while this is
	/// null.
	/// </summary>
	public LevelDescription LevelDescription;
	
	public Transform CachedTransform { get { return _cachedTransform; } }

	/// <summary>
	/// Looked up by Name with List.Find, so when two entries share a name the first one wins; a
	/// name with no entry only logs a message and places nothing.
	/// </summary>
	public List<Pattern.PatternData> Patterns = new List<Pattern.PatternData>();
	
	/// <summary>
	/// Order matters: each value is also an index into _platformOdds, and because the odds loop
	/// lets a later passing entry overwrite an earlier one, later types take precedence when
	/// several pass in one step.
	/// </summary>
	public enum StandardPlatformTypes
	{
		NormalTiny,
		NormalSmall,
		NormalMedium,
		NormalBig,
		NormalLarge,
		NormalHuge,
		Broken,
		Moving,
		Undefined
	};

	/// <summary>
	/// Recomputed every Update as half a camera height plus 0.5 below the camera centre; for a
	/// camera at y 10 with height 10 this gives 4.5, and DeathFloor 2.5. Both are -1 between Reset
	/// and the next Update.
	/// </summary>
	public float FallFloor { get { return _fallFloor;} }
	public float DeathFloor { get { return _deathFloor;} }
	public float CurrentLevelY { get { return _currentLevelY; } }

	#endregion
	
	#region Private Members
	
	private float _fallFloor = -1;
	private float _deathFloor = -1;
	private Transform _cachedTransform;
	
	private List<LevelObject> _levelObjects = new List<LevelObject>();
	/// <summary>
	/// Pairs a pooled object with its time in the pool; the age restarts at 0 on each recycle and
	/// the entry is destroyed once it exceeds _timeLimitBeforeDelete.
	/// </summary>
	[Serializable]
	private class PoolObject
	{
		public LevelObject LevelObject;
		public float TimeSinceInPool;
		
		public PoolObject(LevelObject levelObject, float timeSinceInPool)
		{
			LevelObject = levelObject;
			TimeSinceInPool = timeSinceInPool;
		}
	}
	/// <summary>
	/// Inactive objects waiting for reuse; GetOrCreateLevelObject takes the first entry of a
	/// matching type before instantiating anything new.
	/// </summary>
	private List<PoolObject> _levelObjectsPool = new List<PoolObject>();
	/// <summary>
	/// Filled once per type by LoadLevelObjectsPrefabs; a type without an entry cannot be
	/// instantiated, so GetOrCreateLevelObject returns null for it when the pool has none.
	/// </summary>
	private Dictionary<LevelObject.ObjectType, GameObject> _levelObjectPrefabs = new Dictionary<LevelObject.ObjectType, GameObject>();
	
	/// <summary>
	/// Height where the next element goes; GenerateNextElement moves it to the top of what it
	/// placed plus a random gap, and generation stops once it reaches _maximumLevelY or, in finite
	/// mode, passes LevelHeight.
	/// </summary>
	private float _currentLevelY;
	private float _maximumLevelY;
	
	/// <summary>
	/// Indexed by (int)StandardPlatformTypes, holding null where the description has no odd for
	/// that type.
	/// </summary>
	private List<LevelDescription.PlatformOdd> _platformOdds = new List<LevelDescription.PlatformOdd>();
	
	/// <summary>
	/// Index of the next fixed obstacle in LevelDescription.Obstacles; only this one entry is
	/// tested per step, so obstacles are placed strictly in list order.
	/// </summary>
	private int _currentLevelObstacle;
	/// <summary>
	/// Type of the highest object from the previous step; it blocks two broken platforms in a row
	/// and decides whether a moving platform may be tried.
	/// </summary>
	private LevelObject.ObjectType _lastLevelObjectType;
	
	private bool _deleteOldLevelObjects = true;
	/// <summary>
	/// 30*60 = 1800, counted in the same units as GameTime.DeltaTime, which is what pool ages are
	/// incremented by.
	/// </summary>
	private float _timeLimitBeforeDelete = 30*60; // remove item in the pool after time
	
	// Random Obstacles Ranges
	private class ShuffleableRange
	{
		/// <summary>
		/// Index is the position of the next pattern name to use; it wraps modulo the list length,
		/// so names repeat in their shuffled order.
		/// </summary>
		public LevelDescription.LevelObstacleRange RangeData;
		public int Index;
		
		public ShuffleableRange(LevelDescription.LevelObstacleRange range, int index)
		{
			RangeData = range;
			Index = index;
		}
	};
	/// <summary>
	/// Built in RandomizeLevel and null until then, so Reset has to run before any frame that has a
	/// LevelDescription.
	/// </summary>
	private List<ShuffleableRange> _obstacleRanges;
	
	// Level Objects Proposals
	private List<LevelObject.ObjectType> _tempAllowedFriends = new List<LevelObject.ObjectType>();
	
	// Temporary lists
	private List<LevelObject> _tempCreatedObjects = new List<LevelObject>();
	/// <summary>
	/// Reused buffer so PoolLevelObject can create every copy before recycling any; recycling each
	/// at once would let the next request take the same instance straight back from the pool.
	/// </summary>
	private List<LevelObject> _tempPoolObjects = new List<LevelObject>();
	
	// Spawn the given item only at specific range
	private float _cachedDistanceBySpring = 0;
	private float _cachedDistanceByPatrick = 0;
	private bool _spawnedClamToken = false;
	/// <summary>
	/// Each _lastHeight value records the _currentLevelY where that kind of item was last placed;
	/// most checks compare it with the camera bottom, so another cannot appear until the previous
	/// spawn height has scrolled under the screen.
	/// </summary>
	private float _lastHeightTransport = 0;
	private float _lastHeightFriend = 0;
	private float _lastHeightJumpingObject = 0;
	private float _lastHeightElevationItem = 0;
	/// <summary>
	/// A countdown in time, not a height: how long until UpdateBubbleBurster may release the next
	/// coin bubble.
	/// </summary>
	private float _timeBeforeCoinBubble = 0;
	private float _lastHeightPogoStick = 0;
	private float _lastHeightGary = 0;
	private float _lastHeightShield = 0;
	private float _lastHeightMagnet = 0;
	private float _lastHeightOintment = 0;
	private float _lastHeightPatrick = 0;
	private float _lastHeightBubble = 0;
	
	#endregion
	
	#region Core Methods
	
	/// <summary>
	/// Only registers the singleton and caches the transform; no level state is prepared until
	/// Reset.
	/// </summary>
	void Awake()
	{
		sInstance = this;
		_cachedTransform = transform;
	}

	/// <summary>
	/// Floors are refreshed before generation because the transport, pattern and spring checks
	/// inside it compare against FallFloor.
	/// </summary>
	void Update() 
	{
		_fallFloor = GameCamera.sInstance.CachedTransform.position.y - GameCamera.sInstance.GetCameraHeight()/2f - 0.5f;
		_deathFloor = _fallFloor - 2f;
		
		UpdateLevelGeneration();
	}
	
	/// <summary>
	/// Restarts the level from height 0. Order matters: jump distances come before the markers that
	/// use them, odds and shuffled ranges before generation, prefabs before pooling, pooling before
	/// every active object is recycled, and the final UpdateLevelGeneration builds the first screen
	/// at once instead of on the next frame.
	/// </summary>
	public void Reset()
	{
		// We are using variables, so to be able to change them on Debug
		_cachedDistanceBySpring = Mathf.Abs((GameManager.sInstance.Bob.JumpSpeedSpring * (GameManager.sInstance.Bob.JumpSpeedSpring / GameManager.sInstance.Gravity))/2f);
		// Both use |v·(v/g)/2| = v²/(2|g|), the rise of a launch at speed v under gravity g; for v
		// = 10 and g = -20 this is 2.5 units.
		_cachedDistanceByPatrick = Mathf.Abs((GameManager.sInstance.Bob.JumpSpeedPatrick * (GameManager.sInstance.Bob.JumpSpeedPatrick / GameManager.sInstance.Gravity))/2f);
		
		_fallFloor = -1;
		_deathFloor = -1;
		_currentLevelY = 0;
		_lastLevelObjectType = LevelObject.ObjectType.Undefined;
		_currentLevelObstacle = 0;
		_timeBeforeCoinBubble = 0;
		_spawnedClamToken = false;
		_lastHeightTransport = 0;
		_lastHeightFriend = 0;
		// The jumping-object and elevation markers start below zero, the jumping one a unit
		// further, so the checks comparing them with the current height or FallFloor begin from
		// beneath the level start instead of from 0.
		_lastHeightJumpingObject = -_cachedDistanceByPatrick - 1f;
		_lastHeightElevationItem = -_cachedDistanceByPatrick;
		_lastHeightPogoStick = 0;
		_lastHeightGary = 0;
		_lastHeightShield = 0;
		_lastHeightMagnet = 0;
		_lastHeightOintment = 0;
		_lastHeightPatrick = 0;
		_lastHeightBubble = 0;
		
		CachePlatformOdds();
		RandomizeLevel();
		
		LoadLevelObjectsPrefabs();
		PoolLevelObjects();
		RecycleAllLevelObjects();
		
		UpdateLevelGeneration();
	}
	
	// Update the platform odds cache
	private void CachePlatformOdds()
	{
		// The list is refilled with one null slot per StandardPlatformTypes value, nine including
		// Undefined, and each configured odd is stored at its type's index; if two odds share a
		// type, the later one replaces the earlier.
		_platformOdds.Clear();
		
		int platformOddsSize = Enum.GetValues(typeof(Level.StandardPlatformTypes)).Length;
		while (_platformOdds.Count < platformOddsSize)
		{
			_platformOdds.Add(null);
		}
		
		foreach (LevelDescription.PlatformOdd platformOdd in LevelDescription.PlatformOdds)
		{
			_platformOdds[(int)platformOdd.GetPlatformType()] = platformOdd;
		}
	}
	
	// Randomize the level
	private void RandomizeLevel()
	{		
		// Create obstacle ranges
		_obstacleRanges = new List<ShuffleableRange>(LevelDescription.ObstacleRanges.Count);
		// Each range is wrapped with Index 0 and its LevelObjectType list goes through Shuffle
		// before any name is read, so the cycling order used in GenerateNextElement is set once
		// per Reset.
		foreach(LevelDescription.LevelObstacleRange range in LevelDescription.ObstacleRanges.Clone())
		{
			_obstacleRanges.Add(new ShuffleableRange(range, 0));
		}
		
		// shuffle each obstacle range
		for (int i = 0; i < _obstacleRanges.Count; ++i)
		{
			_obstacleRanges[i].RangeData.LevelObjectType.Shuffle();
		}
	}
	
	
	/// <summary>
	/// Runs once per frame and once from Reset: a recycle pass, the generation loop, the
	/// coin-bubble timer and then pool ageing.
	/// </summary>
	private void UpdateLevelGeneration()
	{
		if (LevelDescription == null)
			return;
		
		// Target is the camera top plus four units; for a camera at y 10 with height 10 that is
		// 19.
		_maximumLevelY = GameCamera.sInstance.CachedTransform.position.y + GameCamera.sInstance.GetCameraHeight()*0.5f + 4f; // +4 world units, so we have enought time to add the new object, for very big platforms it could be a problem, but for now it's ok
		
		// Detecting objects to recycle & recycle them
		List<LevelObject> levelObjectsToRecycle = new List<LevelObject>(_levelObjects.Count);
		
		// Candidates are gathered first and recycled in a second loop, because RecycleLevelObject
		// removes from _levelObjects and would shift indices during this scan.
		for (int i = 0; i < _levelObjects.Count; ++i)
		{
			if (_levelObjects[i].CanBeRecycled() && (_levelObjects[i].GetAbsoluteDeathTop() < GameCamera.sInstance.GetCameraBottom()))
			{
				levelObjectsToRecycle.Add(_levelObjects[i]);
			}
		}
		
		for (int i = 0; i < levelObjectsToRecycle.Count; ++i)
		{
			levelObjectsToRecycle[i].OnKilledByTheScreen();
			RecycleLevelObject(levelObjectsToRecycle[i]);
		}
		
		// We create the level a little bit ahead of the actual camera position, so the player doesnt see the creation of it
		while (_currentLevelY < _maximumLevelY)
		{
			// If we returned false, it means the level is already finished, and there is no point in continue calling the same method over and over
			if (!GenerateNextElement())
				break;
		}
		
		// Runs after generation and independent of _currentLevelY, since coin bubbles are placed
		// by time rather than by height.
		UpdateBubbleBurster();
		
		// Delete old objects in the pool
		for (int i = 0; i < _levelObjectsPool.Count; ++i)
			_levelObjectsPool[i].TimeSinceInPool += GameTime.DeltaTime;

		// Entries are walked backwards so RemoveAt does not skip the entry sliding into the
		// removed slot; each expired object is destroyed and leaves the pool for good.
		if (_deleteOldLevelObjects)
		{
			for (int i = _levelObjectsPool.Count - 1; i >= 0; --i)
			{
				if (_levelObjectsPool[i].TimeSinceInPool > _timeLimitBeforeDelete)
				{
					Destroy(_levelObjectsPool[i].LevelObject.CachedGameObject);
					_levelObjectsPool.RemoveAt(i);
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the timer down, clamped at 0, and while bubble time exceeds 3 seconds releases one
	/// coin bubble every 0.2 to 0.5 seconds. The x range subtracts the bubble's local rect from
	/// each half of the camera width so its edges start within ±half that width, and y is one unit
	/// under the camera bottom.
	/// </summary>
	private void UpdateBubbleBurster()
	{
		_timeBeforeCoinBubble = Mathf.Max(0, _timeBeforeCoinBubble-GameTime.DeltaTime);
		
		if (CanSpawnCoinBubbles() && _timeBeforeCoinBubble <= 0)
		{
			_timeBeforeCoinBubble = UnityEngine.Random.Range(0.2f, 0.5f);
			
			// Create a Bubble
			LevelObject levelObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemGameCoinBubble);
			levelObject.CachedTransform.position = new Vector3(UnityEngine.Random.Range(-GameCamera.sInstance.GetCameraWidth()/2f - ((VisualLevelObject)levelObject).LocalRect.xMin, GameCamera.sInstance.GetCameraWidth()/2f - ((VisualLevelObject)levelObject).LocalRect.xMax), GameCamera.sInstance.GetCameraBottom()-1f, levelObject.CachedTransform.position.z);
		}
	}
	
	#endregion
	
	#region Generate Levels
	
	// This method creates the next element presented in the level, it's called multiple times if needed to construct the whole level
	// Returns true if the level generation could continue, false if the level is full generate (returns true if it hits the finish line but still has some stuff to generate after it)
	private bool GenerateNextElement()
	{
		// Once finite mode has passed LevelHeight this returns false, ending the while loop in
		// UpdateLevelGeneration, so the finish object placed at the end of the previous step is
		// created only once per Reset.
		if (IsLevelFinished())
			return false;
		
		_tempCreatedObjects.Clear();
		
		LevelObject highestObject = null;
		
		// Special Pattern
		bool canCreateSpecialPattern = false;
		string patternName = null;
		
		// Fixed obstacles are tried first; a due one takes this step and the random ranges are
		// skipped. The obstacle is consumed even if its pattern name later has no match.
		if (!canCreateSpecialPattern && ArePatternAllowed())
		{
			if (_currentLevelObstacle < LevelDescription.Obstacles.Count) // if there are more obstacles to create, check if it is in the min height
			{
				if (_currentLevelY >= LevelDescription.Obstacles[_currentLevelObstacle].Height)
				{
					canCreateSpecialPattern = true;
					patternName = LevelDescription.Obstacles[_currentLevelObstacle].LevelObjectType;
					++_currentLevelObstacle;
				}
			}
		}

		// Random ranges
		if (!canCreateSpecialPattern && ArePatternAllowed())
		{
			// The loop does not stop at the first pass, so when several ranges pass in one step
			// the last one's name is used, yet each passing range still advances its own Index. A
			// MinHeight or MaxHeight of -1 leaves that side open, and PercentChance is a
			// percentage: 25 passes about one roll in four.
			for (int i = 0; i < _obstacleRanges.Count; ++i)
			{
				ShuffleableRange obstacleRange = _obstacleRanges[i];
				
				if (_currentLevelY < obstacleRange.RangeData.MinHeight && obstacleRange.RangeData.MinHeight != -1)
					continue;
				
				if (_currentLevelY > obstacleRange.RangeData.MaxHeight && obstacleRange.RangeData.MaxHeight != -1)
					continue;
				
				if (obstacleRange.RangeData.LevelObjectType.Count <= 0)
					continue;
				
				if (UnityEngine.Random.Range(0f, 100f) >= obstacleRange.RangeData.PercentChance)
					continue;
				
				canCreateSpecialPattern = true;
				patternName = obstacleRange.RangeData.LevelObjectType[obstacleRange.Index];
				obstacleRange.Index = (obstacleRange.Index+1) % obstacleRange.RangeData.LevelObjectType.Count;
			}
		}
		
		if (canCreateSpecialPattern)
		{
			Pattern.PatternData selectedPattern = Patterns.Find((Pattern.PatternData pattern) => { return pattern.Name == patternName; });
			
			if (selectedPattern != null)
			{
				for (int i = 0; i < selectedPattern.ObjectDataList.Count; ++i)
				{
					Pattern.PatternObjectData nextObjectData = selectedPattern.ObjectDataList[i];
					
					// Get a random name
					string levelObjectName = (nextObjectData.LevelObjectTypeNames.Count == 1 ? nextObjectData.LevelObjectTypeNames[0] : nextObjectData.LevelObjectTypeNames[UnityEngine.Random.Range(0, nextObjectData.LevelObjectTypeNames.Count)]);
					
					// Integer Random.Range excludes its upper bound, so any listed name can be
					// picked; the pattern data and current height are applied inside
					// GetOrCreateLevelObject, and the object is renamed after the pattern.
					LevelObject loadedObject = GetOrCreateLevelObject(levelObjectName.ToEnum<LevelObject.ObjectType>(), nextObjectData, _currentLevelY);
					loadedObject.name = selectedPattern.Name;
						
					_tempCreatedObjects.Add(loadedObject);
					
					// highestObject keeps the object with the greatest y, so the row height is
					// then measured from the top of the pattern.
					if (highestObject == null || highestObject.CachedTransform.position.y < loadedObject.CachedTransform.position.y)
						highestObject = loadedObject;
				}
			}
			else
			{
				Debug.Log("Level - cannot create pattern");
			}
			
			// redo links
			for (int i = 0; i < _tempCreatedObjects.Count; ++i)
			{
				// Links are rebuilt only after the whole pattern exists, so each object can
				// resolve references to any other object created in this step.
				_tempCreatedObjects[i].ReDoLinks(_tempCreatedObjects);
			}
		}
		else // Generate Random platform/object
		{
			// Without a size or broken roll the step places a medium normal platform; while coin
			// bubbles are active nothing is placed and only the height advances.
			LevelObject.ObjectType levelElementType = LevelObject.ObjectType.PlatformNormal;
			bool platformsAllowed = ArePlatformsAllowed();
			
			if (platformsAllowed)
			{
				bool canCreateMovingPlatform = false; // chance to create a moving platform
				
				// Check for probability
				// Test for brokens
				if (LevelDescription.IsPlatformAllowed(StandardPlatformTypes.Broken) && _lastLevelObjectType != LevelObject.ObjectType.PlatformBroken && UnityEngine.Random.Range(0, 6) == 0) // 1/6 chance to be broken (also we cannot have two broken in a row)
					levelElementType = LevelObject.ObjectType.PlatformBroken;
				
				// Diferent Sized Platform
				bool canCreateStandardPlatform = true;
				
				// Odds are tried in enum order and a passing one overwrites the result, so the
				// highest-index passing type is used. Pass chance is min(1,
				// Score/TopRatioScore)·MaxRatio: Score 500, TopRatioScore 1000 and MaxRatio 0.4
				// give 0.2. Types below StartScore or not allowed are skipped, and the loop is
				// skipped entirely once a broken platform was rolled.
				if (levelElementType == LevelObject.ObjectType.PlatformNormal)
				{
					for (int i=0; i<_platformOdds.Count; ++i) // We select them by priority, top -> down
					{
						LevelDescription.PlatformOdd platformOdd = _platformOdds[i];
						
						if (platformOdd == null)
							continue;
						
						if (!LevelDescription.IsPlatformAllowed(platformOdd.GetPlatformType()))
							continue;
						
						if (GameManager.sInstance.Bob.Score < platformOdd.StartScore)
							continue;
						
						if (UnityEngine.Random.Range(0f, 1f) >= Mathf.Min(1f, GameManager.sInstance.Bob.Score/platformOdd.TopRatioScore)*platformOdd.MaxRatio)
							continue;
						
						levelElementType = GetPlatformLevelObjectType(platformOdd.GetPlatformType());
					}
				}
				
				// Trying to create a platform with some horizontal speed
				if (LevelDescription.IsPlatformAllowed(StandardPlatformTypes.Moving) && (_lastLevelObjectType == LevelObject.ObjectType.PlatformNormal || _lastLevelObjectType == LevelObject.ObjectType.PlatformBroken))
				{					
					// Needs the previous highest object to be PlatformNormal or PlatformBroken and
					// Score above 7333, then succeeds with chance Score/40000, for example 0.25 at
					// Score 10000.
					if ((GameManager.sInstance.Bob.Score > 7333f) && (UnityEngine.Random.Range(0f, 40000f) < GameManager.sInstance.Bob.Score && canCreateStandardPlatform))
						canCreateMovingPlatform = true;
				}
				
				// Create the selected platform
				if (levelElementType != LevelObject.ObjectType.Undefined)
				{
					// The platform becomes highestObject, so the next height is measured from it.
					// A moving one must be a Platform for the SpeedX cast; its speed is
					// min(0.666667 + r·0.066667 + Score/22500, 3.33333) with r in 0..10 and a
					// random sign, 0.666667 at Score 0 and r 0, reaching the cap at r 0 near Score
					// 60000.
					LevelObject nextPlatform = GetOrCreateLevelObject(levelElementType);
					_tempCreatedObjects.Add(nextPlatform);
					highestObject = nextPlatform;
					
					if (nextPlatform is VisualLevelObject)
						nextPlatform.CachedTransform.position = new Vector3(UnityEngine.Random.Range(-GameCamera.sInstance.GetCameraWidth()/2f - ((VisualLevelObject)nextPlatform).LocalRect.xMin, GameCamera.sInstance.GetCameraWidth()/2f - ((VisualLevelObject)nextPlatform).LocalRect.xMax), _currentLevelY, nextPlatform.CachedTransform.position.z);
					else
						nextPlatform.CachedTransform.position = new Vector3(0, _currentLevelY, nextPlatform.CachedTransform.position.z);
					
					// Moving Horizontally?
					if (canCreateMovingPlatform)
						((Platform)nextPlatform).BehaviourMoving.SpeedX = Mathf.Min(0.666667f + UnityEngine.Random.Range(0f, 10f)*0.066667f + GameManager.sInstance.Bob.Score/22500f, 3.33333f)*(UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
				}
			}
		}
		
		// Each created VisualLevelObject may receive at most one extra object; the checks below
		// run in a fixed priority order, and each later one is skipped once createdObject is set.
		if (_tempCreatedObjects != null)
		{
			for (int i = 0; i < _tempCreatedObjects.Count; ++i)
			{
				VisualLevelObject visualLevelObject = _tempCreatedObjects[i] as VisualLevelObject;
				
				if (visualLevelObject == null)
					continue;
				
				LevelObject createdObject = null;
				Vector3 offset = Vector3.zero;
		
				// Create transports on first platform
				if (createdObject == null && visualLevelObject.CanSpawnTransports && _lastHeightTransport < FallFloor - 2 && _lastHeightElevationItem < FallFloor - 2 && !GameManager.sInstance.Bob.IsTransported() && !GameManager.sInstance.Bob.HasElevationItemMomentum())
				{
					// Transports need CanSpawnTransports, both transport and elevation markers
					// below FallFloor - 2, and the player neither carried nor rising. In finite
					// mode the room left, LevelHeight minus height minus 8, must exceed the
					// rocket's distance. Then 1 roll in 30 picks a transport: one in three of
					// those is a rocket when rockets are allowed, otherwise balloons when allowed.
					LevelObject.ObjectType type = LevelObject.ObjectType.Undefined;
					bool canCreateBalloon = LevelDescription.IsTransportAllowed(Transport.TransportType.Balloons);
					bool canCreateRocket = LevelDescription.IsTransportAllowed(Transport.TransportType.Rocket);
					
					if ((canCreateBalloon || canCreateRocket) && (LevelDescription.InfiniteMode || (LevelDescription.LevelHeight - _currentLevelY - 8) > GameManager.sInstance.GameData.GetTransport(Transport.TransportType.Rocket).Distance))
					{
						if (UnityEngine.Random.Range(0, 30) == 0)
						{
							if (canCreateRocket && (UnityEngine.Random.Range(0, 3)) == 0)
							{
								type = LevelObject.ObjectType.TransportRocket;
							}
							else if (canCreateBalloon)
							{
								type = LevelObject.ObjectType.TransportBalloons;
							}
							
							if (type != LevelObject.ObjectType.Undefined)
							{
								createdObject = GetOrCreateLevelObject(type);
								offset.y += 0.13f;
								if (createdObject != null)
								{
									_lastHeightTransport = _currentLevelY;
									_lastHeightElevationItem = _currentLevelY;
								}
							}
						}
					}
				}
				
				// Create TOKENS on first platform
				if (createdObject == null && !_spawnedClamToken && visualLevelObject.CanSpawnCoins && UnityEngine.Random.Range(0, 400) == 0)
				{
					// The clam token appears at most once per Reset, guarded by _spawnedClamToken,
					// on a 1 in 400 roll per eligible object.
					createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemClamToken);
					offset.y += 0.30f;
					_spawnedClamToken = true;
				}
				
				// Create SPECIAL ITEMS
				if (createdObject == null && visualLevelObject.CanSpawnCoins && _lastHeightShield < GameCamera.sInstance.GetCameraBottom() && UnityEngine.Random.Range(0, 800) == 0)
				{
					// Shield, bubble activator and magnet share one rule: a 1 in 800, 400 or 100
					// roll, and no new one until the previous spawn height is below the camera
					// bottom.
					_lastHeightShield = _currentLevelY;
					createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemShield);
					offset.y += 0.30f;
				}
				
				if (createdObject == null && visualLevelObject.CanSpawnCoins && _lastHeightBubble < GameCamera.sInstance.GetCameraBottom() && LevelDescription.IsMiscObjectAllowed(LevelDescription.MiscObjectTypes.BubbleBurster) && UnityEngine.Random.Range(0, 400) == 0)
				{
					_lastHeightBubble = _currentLevelY;
					createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemBubbleActivator);
					offset.y += 0.30f;
				}
				
				if (createdObject == null && visualLevelObject.CanSpawnCoins && _lastHeightMagnet < GameCamera.sInstance.GetCameraBottom() && LevelDescription.IsMiscObjectAllowed(LevelDescription.MiscObjectTypes.Magnet) && UnityEngine.Random.Range(0, 100) == 0)
				{
					_lastHeightMagnet = _currentLevelY;
					createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemMagnet);
					offset.y += 0.46f;
				}
				
				// Ointment ignores CanSpawnCoins and depends on the player being hurt; its
				// Animator, when present, receives the player's ointment upgrade level as the
				// integer parameter Level.
				if (createdObject == null && GameManager.sInstance.Bob.IsHurt && _lastHeightOintment < GameCamera.sInstance.GetCameraBottom() && UnityEngine.Random.Range(0, 75) == 0)
				{
					_lastHeightOintment = _currentLevelY;
					createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemOintment);
					offset.y += 0.30f;
					if(createdObject)
					{
						int level = (int)GameManager.sInstance.Bob.GetUpgrade(StoreData.StoreItemEnum.PowerUp_JellyFishStingOintment);
						Animator animator = createdObject.gameObject.GetComponent<Animator>();
						if(animator != null)
							animator.SetInteger("Level",level);
					}
				}

				// SPRINGS
				if (createdObject == null && visualLevelObject.CanSpawnSprings && _currentLevelY > _lastHeightJumpingObject + _cachedDistanceBySpring * 0.75f && _lastHeightElevationItem < FallFloor - 2)
				{
					// Springs, Patrick and the pogo stick share a gap rule: the height must exceed
					// the last jumping object by 0.75 of the spring rise, more than 1.875 units
					// for a 2.5 unit rise, with no elevation item above FallFloor - 2. A spring is
					// tried first at 1 in 20, then Patrick at 1 in 40, then the pogo stick at 1 in
					// 60.
					if (LevelDescription.IsMiscObjectAllowed(LevelDescription.MiscObjectTypes.Spring) && UnityEngine.Random.Range(0, 20) == 0)
					{
						createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.JellySpring);
					}
					else if (LevelDescription.IsMiscObjectAllowed(LevelDescription.MiscObjectTypes.Patrick) && _lastHeightPatrick < GameCamera.sInstance.GetCameraBottom() && UnityEngine.Random.Range(0, 40) == 0)
					{
						_lastHeightPatrick = _currentLevelY;
						createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.JumpingPatrick);
					}
					else if (LevelDescription.IsMiscObjectAllowed(LevelDescription.MiscObjectTypes.PogoStick) && _lastHeightPogoStick < GameCamera.sInstance.GetCameraBottom() && UnityEngine.Random.Range(0, 60) == 0)
					{
						_lastHeightPogoStick = _currentLevelY;
						createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemPogoStick);
						offset.y -= 0.045f; // Pogo Sick should be visually higher, so compensate
					}
					
					if (createdObject != null)
					{
						// Any of the three sets both markers; the pogo stick's net vertical offset
						// is 0.13 - 0.045 = 0.085.
						_lastHeightJumpingObject = _currentLevelY;
						_lastHeightElevationItem = _currentLevelY;
						offset.y += 0.13f;
					}
				}
				
				// Create COIN/BUBBLE on first platform
				if (createdObject == null && visualLevelObject.CanSpawnCoins && UnityEngine.Random.Range(0, 4) == 0)
				{
					// The coin tier passes 1 roll in 4; inside it Gary wins 1 in 30 when the
					// previous Gary is below the camera bottom, otherwise a plain coin is placed.
					if (_lastHeightGary < GameCamera.sInstance.GetCameraBottom() && UnityEngine.Random.Range(0, 30) == 0)
					{
						_lastHeightGary = _currentLevelY;
						createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemGary);
						offset.y += 0.15f;
					}
					else
					{
						createdObject = GetOrCreateLevelObject(LevelObject.ObjectType.ItemGameCoin);
						offset.y += 0.30f;
					}
				}
				
				// Create photo items
				if (createdObject == null && visualLevelObject.CanSpawnFriends && Challenges.Instance.CurrentWeeklyChallenge != null && Challenges.Instance.CurrentWeeklyChallenge.Id == "FindYourFriends" && _lastHeightFriend < GameCamera.sInstance.GetCameraBottom() - 2f && UnityEngine.Random.Range(0, 400) == 0) 
				{
					// Friends appear only during the FindYourFriends weekly challenge, on a 1 in
					// 400 roll, and only those not yet rescued this week are candidates; with all
					// three rescued nothing is created and the marker stays put.
					_tempAllowedFriends.Clear();
					
					if(!PlayerProfile.Instance.IsWeeklyFriendRescued(ItemFriend.FriendTypes.Puff.ToString()))
						_tempAllowedFriends.Add(LevelObject.ObjectType.ItemFriendPuff);
					
					if(!PlayerProfile.Instance.IsWeeklyFriendRescued(ItemFriend.FriendTypes.MrKrabs.ToString()))
						_tempAllowedFriends.Add(LevelObject.ObjectType.ItemFriendMrKrabs);
					
					if(!PlayerProfile.Instance.IsWeeklyFriendRescued(ItemFriend.FriendTypes.Squidward.ToString()))
						_tempAllowedFriends.Add(LevelObject.ObjectType.ItemFriendSquidward);
					
					if(_tempAllowedFriends.Count > 0)
						createdObject = GetOrCreateLevelObject(_tempAllowedFriends[UnityEngine.Random.Range(0, _tempAllowedFriends.Count)]);
					
					if (createdObject != null)
						_lastHeightFriend = _currentLevelY;
				}
				
				// attach created object
				if (createdObject != null)
				{
					// Range is 45% of the first collision box width on each side of the host's
					// origin, or the host's local rect without boxes, narrowed by the attached
					// object's own rect so its edges stay inside. A box 2 wide and a child rect of
					// -0.2..0.2 give -0.7..0.7.
					float minRange;
					float maxRange;
					
					if (visualLevelObject is VisualLevelObject)
					{
						List<CollisionBoxBehaviour> collisionBoxes = visualLevelObject.CollisionObjects;
						if (collisionBoxes != null && collisionBoxes.Count > 0)
						{
							minRange = -collisionBoxes[0].Size.x*0.45f;
							maxRange = collisionBoxes[0].Size.x*0.45f;
						}
						else
						{
							minRange = visualLevelObject.LocalRect.xMin;
							maxRange = visualLevelObject.LocalRect.xMax;
						}
					}
					else // This is a group so the range should be 0
					{
						minRange = 0;
						maxRange = 0;
					}
					
					if (createdObject is VisualLevelObject)
					{
						minRange -= ((VisualLevelObject)createdObject).LocalRect.xMin;
						maxRange -= ((VisualLevelObject)createdObject).LocalRect.xMax;
					}
					
					// whenever those platforms are summed it results in very small values, in order to avoid bob feeling that he is on the edge of the platform, the range will be set to 0, these small values are due to float imprecision calculation
					if (Mathf.Abs(minRange - maxRange) < 0.5f)
						minRange = maxRange = 0;
					
					// When the range is inverted by 0.5 or more, the object is centred between the
					// two ends; min 0.4 and max -0.4 give 0.
					if (minRange > maxRange)
						minRange = maxRange = (minRange + maxRange) / 2f;
					
					// Placed at the host position plus the vertical offset and random x, 0.01
					// lower in z; the host becomes Parent, and RecycleLevelObject calls
					// DetachAllObjects on a recycled host.
					createdObject.CachedTransform.position = visualLevelObject.CachedTransform.position + offset + new Vector3(UnityEngine.Random.Range(minRange, maxRange), 0, -0.01f);
					createdObject.Parent = visualLevelObject;
				}
			}
		}
		
		// Increment y
		float nextPlatformDelta = Mathf.Min(1f + UnityEngine.Random.Range(0f, (3.333f + (GameManager.sInstance.Bob.Score+LevelDescription.PlatformGenerationSpreadBaseScoreEquivalent)/45f)/150f), 2f);
		
		// The next height starts from the highest object's y plus its AdvancedY, then adds the gap
		// 1 + r, r up to (3.333 + (Score + PlatformGenerationSpreadBaseScoreEquivalent)/45)/150,
		// capped at 2: about 1 to 1.022 for a sum of 0, with the cap reachable from a sum of 6600.
		// After a broken platform the gap is capped at 1.11; a coin bubble adds 1. With nothing
		// placed, only the gap is added.
		if (highestObject != null)
		{
			if (highestObject.Type == LevelObject.ObjectType.PlatformBroken)
			{
				nextPlatformDelta = Mathf.Min(nextPlatformDelta, 1.11f);
			}
			
			if (highestObject.Type == LevelObject.ObjectType.ItemGameCoinBubble)
			{
				nextPlatformDelta ++;
			}
			
			_currentLevelY = highestObject.CachedTransform.position.y + highestObject.AdvancedY;
			_lastLevelObjectType = highestObject.Type;
		}

		_currentLevelY += nextPlatformDelta;
		
		// In finite mode, the step that pushes the height past LevelHeight also places the finish
		// object, centred at x 0 at the new height.
		if (LevelDescription.LevelHeight < _currentLevelY && !LevelDescription.InfiniteMode)
		{
			LevelObject levelFinish = GetOrCreateLevelObject(LevelObject.ObjectType.LevelFinish);
			levelFinish.CachedTransform.position = new Vector3(0, _currentLevelY, levelFinish.CachedTransform.position.z);
		}
		
		return true;
	}
	
	// This method returns the LevelObject of the given platform for efficiency
	private LevelObject.ObjectType GetPlatformLevelObjectType(StandardPlatformTypes platformType)
	{
		// NormalMedium and Moving both map to PlatformNormal; Undefined and any unmapped value
		// give Undefined, which makes GenerateNextElement skip creating a platform.
		switch(platformType)
		{
			case StandardPlatformTypes.NormalTiny:
				return LevelObject.ObjectType.PlatformNormalTiny;
				
			case StandardPlatformTypes.NormalSmall:
				return LevelObject.ObjectType.PlatformNormalSmall;
				
			case StandardPlatformTypes.NormalMedium:
				return LevelObject.ObjectType.PlatformNormal;
				
			case StandardPlatformTypes.NormalBig:
				return LevelObject.ObjectType.PlatformNormalBig;
				
			case StandardPlatformTypes.NormalLarge:
				return LevelObject.ObjectType.PlatformNormalLarge;
				
			case StandardPlatformTypes.NormalHuge:
				return LevelObject.ObjectType.PlatformNormalHuge;
				
			case StandardPlatformTypes.Broken:
				return LevelObject.ObjectType.PlatformBroken;
				
			case StandardPlatformTypes.Moving:
				return LevelObject.ObjectType.PlatformNormal;
		}
		
		return LevelObject.ObjectType.Undefined;
	}
	
	// should we create a pattern?
	private bool ArePatternAllowed()
	{
		// While the height is still under one camera height this is true regardless, so the
		// opening screen always fills.
		return (ArePlatformsAllowed() && !GameManager.sInstance.Bob.IsTransported() && !GameManager.sInstance.Bob.HasElevationItemMomentum() && _lastHeightElevationItem < FallFloor - 2) || _currentLevelY < GameCamera.sInstance.GetCameraHeight() ; // don't create level elements until a transport is off the screen, except the first time the player plays the level
	}
	
	// should we crate platforms?
	private bool ArePlatformsAllowed()
	{
		// Platforms stop only while more than 3 seconds of bubble time remain, and resume for the
		// last 3 seconds.
		return !CanSpawnCoinBubbles();
	}
	
	// should we create coin bubbles?
	private bool CanSpawnCoinBubbles()
	{
		return GameManager.sInstance.Bob.GetBubbleTimeLeft() > 3f;
	}
	
	#endregion
	
	#region Level Objects Memory Management
	
	/// <summary>
	/// Takes the last active object each time; since RecycleLevelObject removes it from
	/// _levelObjects, the loop ends when the list is empty.
	/// </summary>
	private void RecycleAllLevelObjects()
	{
		while (_levelObjects.Count > 0)
		{
			RecycleLevelObject(_levelObjects[_levelObjects.Count - 1]);
		}
	}
	
	// Put a LevelObject back to the pool
	public void RecycleLevelObject(LevelObject levelObject)
	{
		// The object is deactivated, its attachments detached and Parent cleared before it is
		// pooled with age 0 and dropped from the active list.
		levelObject.CachedGameObject.SetActive(false);
		levelObject.DetachAllObjects();

		levelObject.Parent = null;
		
		_levelObjectsPool.Add(new PoolObject(levelObject, 0));
		_levelObjects.Remove(levelObject);
	}
	
	// Create a new level object from any of the active pools, or create a new one
	public LevelObject GetOrCreateLevelObject(LevelObject.ObjectType type, Pattern.PatternObjectData data = null, float y = 0, bool resetObject = true)
	{
		// The first pooled entry of the same type is reactivated and removed from the pool;
		// otherwise a new instance is made from the cached prefab at z 1.5 under this level's
		// transform, with Type set from the request. Either way it joins the active list and gets
		// the pattern data and height; Reset runs unless resetObject is false. Returns null with
		// no pooled object and no prefab, and several callers use the result directly, so those
		// types need a prefab.
		LevelObject levelObject = null;
		
		// look into the pool
		for (int i = 0; i < _levelObjectsPool.Count; ++i)
		{
			if (_levelObjectsPool[i].LevelObject.Type == type)
			{
				levelObject = _levelObjectsPool[i].LevelObject;
				levelObject.CachedGameObject.SetActive(true);
				
				_levelObjectsPool.RemoveAt(i);
				break;
			}
		}
		
		// If unable to find one that matches
		if (levelObject == null)
		{
			// instantiate the prefab
			GameObject prefab = null;
			if (_levelObjectPrefabs.TryGetValue(type, out prefab) && prefab != null)
			{
				GameObject objContent = (GameObject)Instantiate(prefab, new Vector3(0, 0, 1.5f), Quaternion.identity);
				levelObject = objContent.GetComponentInChildren<LevelObject>();
				levelObject.Type = type;
				levelObject.CachedTransform.parent = _cachedTransform;
			}
		}

		// Reset its values
		if (levelObject != null)
		{
			_levelObjects.Add(levelObject);
			Pattern.PatternData.SetDataToLevelObject(levelObject, data, y);
			
			if (resetObject)
				levelObject.Reset();
		}
		
		return levelObject;
	}
	
	// Load prefabs from Resources/LevelObjects Directory
	private void LoadLevelObjectsPrefabs()
	{
		// Valid types come from casting each index 0..n-1 of the enum names, so this relies on
		// ObjectType values being consecutive from 0. Only uncached types are loaded, from
		// LevelObjects/<type name>, so after the first Reset this adds little; a missing resource
		// is skipped. Removals are collected first because the dictionary cannot change while it
		// is enumerated.
		List<LevelObject.ObjectType> existingObjects = new List<LevelObject.ObjectType>();
		List<LevelObject.ObjectType> prefabToAdd = new List<LevelObject.ObjectType>();
		List<LevelObject.ObjectType> prefabToRemove = new List<LevelObject.ObjectType>();
		
		// Get objects that should exists
		string[] levelObjects = Enum.GetNames(typeof(LevelObject.ObjectType));
		for (int i = 0; i < levelObjects.Length; ++i)
		{
			existingObjects.Add((LevelObject.ObjectType)i);
		}
		
		// Get the prefabs to add
		foreach (LevelObject.ObjectType type in existingObjects)
		{
			if (!_levelObjectPrefabs.ContainsKey(type))
			{
				prefabToAdd.Add(type);
			}
		}
		
		// Get the prefabs to remove
		foreach (KeyValuePair<LevelObject.ObjectType, GameObject> kvp in _levelObjectPrefabs)
		{
			if (!existingObjects.Contains(kvp.Key))
			{
				prefabToRemove.Add(kvp.Key);
			}
		}

		// remove
		foreach (LevelObject.ObjectType type in prefabToRemove)
		{
			Resources.UnloadAsset(_levelObjectPrefabs[type]);
			_levelObjectPrefabs.Remove(type);
		}
		
		// add
		foreach (LevelObject.ObjectType type in prefabToAdd)
		{
			GameObject prefab = Resources.Load<GameObject>("LevelObjects/" + type);
			if (prefab != null)
			{
				_levelObjectPrefabs[type] = prefab;
			}
		}
	}
	
	// Create x of every type of prefab, then remove it from the level, so it is recycled in the pool (this is great to pre-load memory, so the game is really performant during gameplay)
	private void PoolLevelObjects()
	{		
		// One of each type except Undefined is pooled first, then the counts below. Each
		// PoolLevelObject call draws from the pool before instantiating, so on the first Reset the
		// counts are totals, not additions: PlatformNormal ends with 15 pooled objects, not 16.
		LevelObject.ObjectType[] values = Enum.GetValues(typeof(LevelObject.ObjectType)) as LevelObject.ObjectType[];
		for (int i = 0; i < values.Length; ++i)
		{
			if (values[i] != LevelObject.ObjectType.Undefined)
				PoolLevelObject(values[i]);
		}
		
		PoolLevelObject(LevelObject.ObjectType.PlatformBase, 15);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormal, 15);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormalBig, 5);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormalHuge, 5);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormalLarge, 5);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormalSmall, 5);
		PoolLevelObject(LevelObject.ObjectType.PlatformNormalTiny, 5);
		PoolLevelObject(LevelObject.ObjectType.PlatformBroken, 5);
		PoolLevelObject(LevelObject.ObjectType.ItemGameCoin, 15);
		PoolLevelObject(LevelObject.ObjectType.ItemGameCoinBubble, 15);
		PoolLevelObject(LevelObject.ObjectType.PlatformCrumble, 3);
		PoolLevelObject(LevelObject.ObjectType.PlatformCrumbleSmall, 3);
		PoolLevelObject(LevelObject.ObjectType.PlatformCrumbleBig, 3);
		PoolLevelObject(LevelObject.ObjectType.PlatformCrumbleLarge, 3);
		PoolLevelObject(LevelObject.ObjectType.PlatformStreching, 3);
		
		// enemies
		PoolLevelObject(LevelObject.ObjectType.EnemyAnglerFish, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyAtomicFlounder, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyBubblePoppinBoy, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyDirtyBubble, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyElectricEel, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyEvilAlienJellyfishOverlord, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyFlyingDutchman, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyFrogFish, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyGreenSoil, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyHugeThug, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyJellion, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyJellyFish, 3);
		PoolLevelObject(LevelObject.ObjectType.EnemyJellyFishBlue, 3);
		PoolLevelObject(LevelObject.ObjectType.EnemyJellyFishOrange, 3);
		PoolLevelObject(LevelObject.ObjectType.EnemyJumboShrimp, 1);
		PoolLevelObject(LevelObject.ObjectType.EnemyKillerDeathRobot, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyManRay, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemyScaryToughFish, 2);
		PoolLevelObject(LevelObject.ObjectType.EnemySinisterSlug, 2);
	}
	
	/// <summary>
	/// Copies are all created before any is recycled, so each is a separate instance; null results
	/// for types without prefabs are skipped, and resetObject false keeps Reset from running on
	/// them.
	/// </summary>
	private void PoolLevelObject(LevelObject.ObjectType type, int count = 1)
	{
		_tempPoolObjects.Clear();
		
		for (int i = 0; i < count; ++i)
			_tempPoolObjects.Add(GetOrCreateLevelObject(type, null, 0, false));
		
		for (int i = 0; i < _tempPoolObjects.Count; ++i)
			if (_tempPoolObjects[i] != null)
				RecycleLevelObject(_tempPoolObjects[i]);
	}
	
	/// <summary>
	/// An object created elsewhere joins the active list, so the off-screen pass,
	/// RecycleAllLevelObjects and GetLowestPlatformHeight all see it.
	/// </summary>
	public void ManualRegisterLevelObject(LevelObject obj)
	{
		_levelObjects.Add(obj);
	}
	
	#endregion
	
	#region Query
	
	/// <summary>
	/// True only in finite mode once the generation height has passed LevelHeight, the same moment
	/// the finish object is placed.
	/// </summary>
	public bool IsLevelFinished()
	{
		return !LevelDescription.InfiniteMode && LevelDescription.LevelHeight < _currentLevelY;
	}
	
	// Get the lowest platform in the world, near the given camera height
	public float GetLowestPlatformHeight()
	{
		// Scans for the lowest Platform active in the hierarchy and above the camera y minus 2;
		// with none found it returns the camera y minus 3, below anything the scan would accept.
		float previousMin = float.MaxValue;
		bool hasFound = false;
		
		for (int i = 0; i < _levelObjects.Count; ++i)
		{
			LevelObject levelObject = _levelObjects[i];
			
			if (LevelObjectCanBeLowestCandidate(levelObject, previousMin))
			{
				previousMin = _levelObjects[i].CachedTransform.position.y;
				hasFound = true;
			}
		}
		
		return hasFound ? previousMin : GameCamera.sInstance.CachedTransform.position.y - 3;
	}
	
	private bool LevelObjectCanBeLowestCandidate(LevelObject levelObject, float currentMinY)
	{
		if (levelObject.CachedGameObject.activeInHierarchy && levelObject.CachedTransform.position.y < currentMinY && levelObject.CachedTransform.position.y > GameCamera.sInstance.CachedTransform.position.y - 2f)
		{
			
			if (levelObject is Platform)
				return true;
			
		}
		
		return false;
	}
	
	#endregion
	
	[ContextMenu("Update Database")]
	private void UpdateDatabase()
	{
	}
}
