/*
 * Stacks sibling sprites in two vertical columns split by the sign of their starting x, and
 * scrolls each column at 30 percent of the camera's y, wrapping so the column repeats. Awake gives
 * each element a Size of random spacing plus sprite height. Start then lays out every sibling,
 * giving each its running offset within its column and the column's total size, which Update uses.
 */
using UnityEngine;

public class ParallaxMovePlus : MonoBehaviour
{
	public Camera MainCam;
	SpriteRenderer _sRenderer;

	Transform _myTransform;
	Transform _mainCamTrans;
	float _initialPositionY;
	float _heightValue;
	float _parallaxValue;

	public float RandomSpacing;
	float _minBound;
	float _maxBound;

	public float StartBound
	{
		set
		{
			_minBound = value;
			_maxBound = _minBound + Size;
		}
	}

	float _sizeBound;

	public float TotalSize
	{
		set
		{
			_sizeBound = value;
		}
	}

	float _size;

	public float Size
	{
		get
		{
			return _size;
		}
		set
		{
			_size = value;
		}
	}

	bool _init;

	public bool Init
	{
		get
		{
			return _init;
		}
		set
		{
			_init = value;
		}
	}

	bool _leftSide;

	public bool LeftSide
	{
		get
		{
			return _leftSide;
		}
		set
		{
			_leftSide = value;
		}
	}

	Vector3 _workingVector = new Vector3();
	Vector3 _startPosition = new Vector3();

	void Awake()
	{
		_myTransform = transform;
		_mainCamTrans = MainCam.transform;
		_initialPositionY = _myTransform.position.y;
		_startPosition = _myTransform.position;
		// Elements at x 0 go to the right column.
		_leftSide = (_startPosition.x < 0) ? true:false;

		Size = Random.Range(RandomSpacing*0.5f, RandomSpacing);

		_sRenderer = GetComponent<SpriteRenderer>();

		if (_sRenderer != null)
		{
			// Without a SpriteRenderer the size is just the random spacing.
			Size += _sRenderer.sprite.bounds.max.y - _sRenderer.sprite.bounds.min.y;
		}
	}

	void Start()
	{
		InitAllParallax();
	}

	void Update()
	{
		_heightValue = _mainCamTrans.position.y;
		_parallaxValue = (_heightValue *0.3f) % _sizeBound;

		// Example: column total 30, offset 10 and camera y 0 give y = 0 - 10 + 15 = 5; at camera y
		// 100, 30 % 30 = 0 gives 105.
		float singleParallax = (_heightValue - (_parallaxValue + _minBound)) + (_sizeBound*.5f);

		_workingVector.Set(_startPosition.x, singleParallax, _startPosition.z);
		_myTransform.position = _workingVector;

		// An element that drops below local y -20 is moved up by one column height so it reappears
		// above.
		if (_myTransform.localPosition.y < -20)
		{
			_myTransform.localPosition = new Vector3(_startPosition.x, _myTransform.localPosition.y + _sizeBound, _startPosition.z);
		}
	}

	void InitAllParallax()
	{
		if (Init)
		{
			return;
		}

		// GetComponentsInChildren also includes the parent if it carries this component, and by
		// default skips inactive children.
		ParallaxMovePlus[] parallaxs = _myTransform.parent.gameObject.GetComponentsInChildren<ParallaxMovePlus>();

		float totalSizeLeft = 0f;
		float totalSizeRight = 0f;

		for (int i=0; i<parallaxs.Length; i++)
		{
			if (parallaxs[i].LeftSide)
			{
				totalSizeLeft += parallaxs[i].Size;
			}
			else
			{
				totalSizeRight += parallaxs[i].Size;
			}
		}

		float startSizeLeft = 0f;
		float startSizeRight = 0f;

		for (int i = 0; i < parallaxs.Length; i++)
		{
			if (parallaxs[i].LeftSide)
			{
				// The StartBound setter reads Size, which each sibling set in its Awake before
				// this Start ran.
				parallaxs[i].StartBound = startSizeLeft;
				parallaxs[i].TotalSize = totalSizeLeft;
				startSizeLeft += parallaxs[i].Size;
			}
			else
			{
				parallaxs[i].StartBound = startSizeRight;
				parallaxs[i].TotalSize = totalSizeRight;
				startSizeRight += parallaxs[i].Size;
			}
		}
	}
}
