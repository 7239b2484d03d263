using UnityEngine;

public class DebugMenuBob : MonoBehaviour
{
	public Bob BobPrefab;
	
	// Variables to expose
	[DebugFloatAttribute(1, 50)]
    public float MaxSpeedX;
	[DebugFloatAttribute(5, 20)]
    public float MaxSpeedYDown;
	[DebugFloatAttribute(5, 20)]
    public float JumpSpeed;
	
	// Initial values - used to determine which values have changed and so update accordingly
	private float _oldMaxSpeedX;
	private float _oldMaxSpeedYDown;
	private float _oldJumpSpeed;
	
	// Unity Methods
	void Awake()
	{
		MaxSpeedX = _oldMaxSpeedX = BobPrefab.MaxSpeedX;
		// Bob stores this speed negative; the menu shows it positive so the 5–20 range applies,
		// e.g. -12 shows as 12.
		MaxSpeedYDown = _oldMaxSpeedYDown = -(BobPrefab.MaxSpeedYDown);
		JumpSpeed = _oldJumpSpeed = BobPrefab.JumpSpeed;
	}
	
	void Update()
	{
		if(GameManager.sInstance != null && GameManager.sInstance.Bob != null)
		{
			// Only changed fields are written, so values set on Bob elsewhere are not overwritten
			// each frame.
			if(MaxSpeedX != _oldMaxSpeedX)
			{
				GameManager.sInstance.Bob.MaxSpeedX = MaxSpeedX;
			}
			if(MaxSpeedYDown != _oldMaxSpeedYDown)
			{
				GameManager.sInstance.Bob.MaxSpeedYDown = -(MaxSpeedYDown);
			}
			if(JumpSpeed != _oldJumpSpeed)
			{
				GameManager.sInstance.Bob.JumpSpeed = JumpSpeed;
			}
			
			// Update the old values for next check
			_oldMaxSpeedX = MaxSpeedX;
			_oldMaxSpeedYDown = MaxSpeedYDown;
			_oldJumpSpeed = JumpSpeed;
		}
	}
}
