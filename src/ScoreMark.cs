/*
 * Caches its own transform and game object in Awake and exposes them through read-only properties
 * for other code.
 */
using UnityEngine;

public class ScoreMark : MonoBehaviour {
	
	public UILabel ScoreLabel;
	
	/* Internal Handling */
	Transform _cachedTransform;
	GameObject _cachedGameObject;
	
	public Transform CachedTransform
	{
		get {return _cachedTransform;}
	}
	
	public GameObject CachedGameObject {
		get {return _cachedGameObject;}
	}

	void Awake() {
		_cachedTransform = transform;
		_cachedGameObject = gameObject;
	}
}
