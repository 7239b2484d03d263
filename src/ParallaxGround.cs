/*
 * Keeps a ground sprite tied to the game camera's height, lagging by 5 percent of the camera's y
 * so it slides down slowly as the camera rises.
 */
using UnityEngine;

public class ParallaxGround : MonoBehaviour
{
	public Camera MainCam;

	Transform _myTransform;
	float _initialPositionY;
	float _heightValue;
	float _parallaxValue;
	Vector3 _workingVector = new Vector3();

	void Awake()
	{
		_myTransform = transform;

		_initialPositionY = GameCamera.sInstance.GetCameraHeight() * (-0.5f);
		_workingVector.Set(_myTransform.position.x, _initialPositionY, _myTransform.position.z);

		_myTransform.position = _workingVector;
	}

	void Update()
	{
		_heightValue = GameCamera.sInstance.CachedTransform.position.y;
		_parallaxValue = _heightValue * 0.05f;

		// Example: camera y 100 places it at 100 plus the start offset minus 5.
		_workingVector.Set(_myTransform.position.x, _heightValue + _initialPositionY - _parallaxValue, _myTransform.position.z);
		_myTransform.position = _workingVector;
	}
}
