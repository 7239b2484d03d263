/*
 * Fires once, when the player character rises above this object: an empty TutorialName advances
 * the first-level tutorial, otherwise the named tutorial starts. The component then disables
 * itself.
 */
using UnityEngine;

public class TutorialPlatformScanner : MonoBehaviour 
{
	private Transform _cachedTransform;
	public string TutorialName;

	void Start () 
	{
		_cachedTransform = transform;
	}
	
	void Update () 
	{
		if(GameManager.sInstance.Bob.CachedTransform.localPosition.y > _cachedTransform.position.y)
		{
			if(string.IsNullOrEmpty(TutorialName))
            {
				TutorialFirstLevel.TutorialNextStep();
			}
			else if(TutorialManager.Instance != null)
			{
				TutorialManager.Instance.StartTutorial(TutorialName, null);
			}
			enabled = false;
		}
	}
}
