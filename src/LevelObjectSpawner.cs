/*
 * Spawns one level object at its own position. On the first Update after Awake or Reset, it picks
 * a random name from Prefabs, parses it as an ObjectType and requests that object from the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class LevelObjectSpawner : LevelObject
{
	public GameObject Prefab = null;

	[StringEnum( typeof(LevelObject.ObjectType) )]
	public List<string> Prefabs = new List<string>( );

	private bool _objectSpawned = false;

	protected override void Awake()
	{
		if( Prefab != null )
		{
			// The prefab's name joins the candidates, so it has to parse as an ObjectType name.
			Prefabs.Add( Prefab.name );
		}
		
		base.Awake();
	}

	private void Update()
	{
		if( !_objectSpawned )
		{
			_objectSpawned = true;

			if( Prefabs.Count > 0 )
			{
				int r = UnityEngine.Random.Range( 0, Prefabs.Count );

				LevelObject.ObjectType type = Prefabs[ r ].ToEnum< LevelObject.ObjectType >( );

				LevelObject obj = Level.sInstance.GetOrCreateLevelObject( type, null, 0f, true );
				if( obj != null )
				{
					obj.Position = CachedTransform.position;
				}
			}
		}
	}

	public override void Reset( )
	{
		base.Reset();

		_objectSpawned = false;
	}
	
	private void OnDrawGizmos( )
	{
		Gizmos.DrawIcon(this.transform.position, "Foe", true);
	}
}
