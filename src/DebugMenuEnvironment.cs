using UnityEngine;

public class DebugMenuEnvironment : MonoBehaviour
{
	public GameManager GameManagerPrefab;
	
	// Variables to expose
	[DebugFloatAttribute(10, 40)]
	public float Gravity;
	
	// Initial values - used to determine which values have changed and so update accordingly
	private float _oldGravity;
	
	// Unity Methods
	void Awake()
	{
		// Shown positive and negated back on write, e.g. -20 shows as 20 within the 10–40 range.
		Gravity = _oldGravity = -GameManagerPrefab.Gravity;
	}
	
	void Update()
	{
		if(GameManager.sInstance != null)
		{
			if(Gravity != _oldGravity)
			{
				GameManager.sInstance.Gravity = -Gravity;
			}
			
			// Update the old values for next check
			_oldGravity = Gravity;
		}
	}
}
