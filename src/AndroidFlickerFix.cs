/*
 * Disables the camera on pause; on resume re-enables it, clears the screen to black and renders
 * one frame at once.
 */
using UnityEngine;

public class AndroidFlickerFix : MonoBehaviour {

	Camera _camera;

	// Use this for initialization
	void Start () 
	{
		_camera = GetComponent<Camera>();
	}
	
	void OnApplicationPause(bool isPaused)
	{
		if(_camera != null)
		{
			_camera.enabled = false;
			if(!isPaused)
			{		
				_camera.enabled = true;
				GL.Clear(true, true, Color.black);
				_camera.Render();
			}
		}
	}
}
