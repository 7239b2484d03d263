/*
 * Moves a layer with the camera but shifts it by a sawtooth offset of 30 percent of the camera's
 * y, wrapping every 20 units.
 */
using UnityEngine;

public class ParallaxMove : MonoBehaviour
{
	public Camera MainCam;

	Transform _myTransform;
	Transform _mainCamTrans;
	float _initialPositionY;
	float _heightValue;
	float _parallaxValue;
	Vector3 _workingVector = new Vector3();

	void Awake()
	{
		_myTransform = transform;
		_mainCamTrans = MainCam.transform;
		_initialPositionY = _myTransform.position.y - 10;
	}

	void Update()
	{
		_heightValue = _mainCamTrans.position.y;
		// Example: start y 15 gives _initialPositionY 5, and camera y 100 gives (30 - 5) % 20 - 10
		// = -5, placing the layer at 105.
		_parallaxValue = ((_heightValue *0.3f) - _initialPositionY)%20 - 10;

		_workingVector.Set(_myTransform.position.x, _heightValue - _parallaxValue, _myTransform.position.z);
		_myTransform.position = _workingVector;
	}
}
