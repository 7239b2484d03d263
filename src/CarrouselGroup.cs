/*
 * Lays out clones of a template button as a horizontal carrousel that the player drags and flings,
 * and tells listeners which entry is centred. Update reads the pointer, moves a target slider
 * position in slot units and eases the shown position toward it. UpdateFromSliderPosition then
 * places and scales the buttons around that position. Any change of the rounded index goes through
 * CurrentSelected, which calls OnCarrouselIndexUpdate to send the chosen entry to every target.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarrouselGroup : MonoBehaviour
{
	
	public Camera GUICamera;
	
	public IconButtonReq TemplateButton;
	public bool AffectScale;
	public bool ShadeOnNullQuantity;
	public bool RadioButton;
	
	/// <summary>
	/// Slider positions in slot units: target is where the carrousel heads, current is what is
	/// drawn, and last is used to skip relayout on frames when nothing moved.
	/// </summary>
	public float _currentSlider;
	public float _targetSlider;
	public float _lastSlider;
	
	public ButtonInfo[] AllButton;
	
	public int Column = 1;
	public float VerticalOffset = 75.0f;
	public float HorizontalOffset = 200.0f;
	public float MinimumScale = 0.3f;
	
	public int _currentSelected = -1;
	public List<CallBackMessage> Targets = new List<CallBackMessage>();
	public bool SendScrollMenu;
	
	static Vector3 sRadioSelected = new Vector3(1.2f, 1.2f, 1.2f);
	static Vector3 sRadioUnSelected = new Vector3(0.8f, 0.8f, 0.8f);
	int _selectedRadio = -1;
	float _height;
	BoxCollider _dragCollider;
	
	List<FrameDeltaInfo> _touchLastDeltas = new List<FrameDeltaInfo>(5);
	Vector3 _touchLastPosition;
	Vector2 _touchSpeed;
	bool _touching;
	bool _firstUpdateDone;
	
	/// <summary>
	/// Setting a different index notifies the targets at once; setting the same index sends
	/// nothing.
	/// </summary>
	public int CurrentSelected
	{
		get
		{
			return _currentSelected;
		}
		set
		{
			if (value != _currentSelected)
			{
				_currentSelected = value;
				OnCarrouselIndexUpdate();
			}
		}
	}
	
	/// <summary>
	/// Both slider values jump straight to the clamped value, so there is no easing. For example,
	/// 2.6 with five buttons gives slot 2.6 and selects index 3.
	/// </summary>
	public float Slider
	{
		get
		{
			return _targetSlider;
		}
		set
		{
			// For a hard jump at the carrousel
			_targetSlider = _currentSlider = Mathf.Clamp(value, 0.0f, AllButton.Length-1);
			_currentSelected = Mathf.RoundToInt(_currentSlider);
		}
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start, when no button exists yet, so RefreshAll relies on its null
		// check, and the update call is skipped because the index is still -1.
		RefreshAll();
		OnCarrouselIndexUpdate();
	}
	
	void Start()
	{
		if (TemplateButton == null || AllButton.Length == 0)
			return;
		
		Transform trans = transform;
		for (int i=0; i<AllButton.Length; ++i)
		{
			GameObject newObject = Instantiate(TemplateButton.gameObject) as GameObject;
			newObject.SetActive(true);
			IconButtonReq req = newObject.GetComponent<IconButtonReq>();
			
			if (req)
			{
				AllButton[i].ButtonObject = req;
				req.InitIconButton(this, i);
				AllButton[i].BGSprite = newObject.GetComponentInChildren<UISprite>();
				AllButton[i].BGSprite.spriteName = AllButton[i].Variation;
				AllButton[i].ButtonObject.gameObject.SetActive(true);
				AllButton[i].Trans = AllButton[i].ButtonObject.gameObject.transform;
				AllButton[i].Trans.parent = trans;
				AllButton[i].Trans.localRotation = Quaternion.identity;
			}
		}

		// Add collider for the drag look
		_dragCollider = gameObject.AddComponent<BoxCollider>();
		// The drag area is 2.5 times the spacing in each direction, e.g. 500 by 187.5 with the
		// default offsets.
		_dragCollider.size = new Vector3(HorizontalOffset * 2.5f, VerticalOffset * 2.5f);
		
		RefreshAll();
		UpdateFromSliderPosition();
		enabled = true;
		// The index starts at -1, so this change to 0 always notifies the targets once the buttons
		// exist.
		CurrentSelected = 0;
	}
	
	void Update() 
	{
		_firstUpdateDone = true;
		// Fraction of the old value kept per frame, chosen so that 0.0001 of any gap remains after
		// one second. At 60 fps this is about 0.858, so each frame closes about 14% of the gap.
		float boost = Mathf.Pow(0.0001f, Time.deltaTime);
		
		// Detect user touch
		Vector3 point = Vector3.zero;
		
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			// The mouse button takes priority over a touch when both are present.
			if (Input.GetMouseButton(0))
			{
				point = Input.mousePosition;
			}
			else
			{
				point = Input.GetTouch(0).position;
			}
		}
		
		bool isRaycastCorrectTarget = false;
		
		var hits = Physics.RaycastAll(GUICamera.ScreenPointToRay(point));
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider == _dragCollider)
			{
				isRaycastCorrectTarget = true;
				break;
			}
		}
		
		// A drag has to start on the drag collider, but once it is under way it continues even if
		// the pointer leaves it.
		if ((Input.touchCount > 0 || Input.GetMouseButton(0)) && (isRaycastCorrectTarget || _touching))
		{
			point = GUICamera.ScreenToWorldPoint(point);
			point = transform.worldToLocalMatrix.MultiplyPoint(point);
			if (!_touching)
			{
				_touchLastDeltas.Clear();
			}
			else
			{
				// Dragging left gives a positive delta. Dividing by half the spacing means that
				// moving 100 units with a spacing of 200 shifts the slider by one slot.
				float horizontalDelta = (_touchLastPosition.x - point.x) / (HorizontalOffset/2.0f);
				_touchLastDeltas.Add(new FrameDeltaInfo( new Vector3(horizontalDelta, 0.0f, 0.0f), Time.deltaTime));
				
				_touchSpeed.x = GetAverageSpeed().x;
				_targetSlider += horizontalDelta;
			}
			
			// While touching, the drawn position follows the finger exactly, with no easing.
			_currentSlider = _targetSlider;
			_touching = true;
			_touchLastPosition = point;
			
			// Keeps at most five samples for the fling speed.
			if (_touchLastDeltas.Count > 5)
			{
				_touchLastDeltas.RemoveAt(1);
			}
		}
		else
		{
			_touching = false;
			// The fling speed drops by a fixed 0.3 slots per second each frame, and the sign keeps
			// the same direction until the speed reaches zero.
			float deceleration = 0.3f * Mathf.Sign(_touchSpeed.x);
			if (Mathf.Abs(_touchSpeed.x) < Mathf.Abs(deceleration))
				_touchSpeed.x = 0.0f;
			else
				_touchSpeed.x -= deceleration;
			
			_targetSlider += _touchSpeed.x * Time.deltaTime;
			
			// Once the fling is slow, the target is pulled toward the selected slot so the
			// carrousel settles on a whole index.
			if (Mathf.Abs(_touchSpeed.x) < 0.6f) _targetSlider = (_targetSlider * boost) + (_currentSelected * (1.0f-boost));
		}
		
		_targetSlider = Mathf.Clamp (_targetSlider, 0.0f, AllButton.Length - 1);
		_currentSlider = (_currentSlider * boost) + (_targetSlider * (1.0f-boost));
		_currentSlider = Mathf.Clamp (_currentSlider, 0.0f, AllButton.Length - 1);
		
		if (_lastSlider != _currentSlider)
			UpdateFromSliderPosition();
		_lastSlider = _currentSlider;
		
		// Adding 0.5 before truncating rounds to the nearest slot, so 1.5 becomes 2. Each
		// assignment that changes the value notifies the targets.
		CurrentSelected = (int)(_currentSlider + 0.5f);
		CurrentSelected = Mathf.Clamp (CurrentSelected, 0, AllButton.Length - 1);
	}
	
	/// <summary>
	/// Returns the summed drag deltas divided by the summed frame times, in slots per second. For
	/// example, three deltas of 0.1 over three 1/60 s frames give 6.
	/// </summary>
	Vector3 GetAverageSpeed()
	{	
		if (_touchLastDeltas.Count == 0)
			return Vector3.zero;
		
		Vector3 pos = Vector3.zero;
		float time = 0.0f;
		
		_touchLastDeltas.ForEach( (a)=> {
			pos += a.DeltaPosition;
			time += a.DeltaTime;
		});
		
		return pos / time;
	}
	
	/// <summary>
	/// Buttons more than 2.5 slots from the slider are hidden. The others follow a sine curve, so
	/// distances -2 to 2 from the centre map to -1 to 1 spacing: distance 1 gives x = 0.707 * 200 =
	/// 141 and scale (1 - 0.707) * (1.3 - 0.3) + 0.3 = 0.59, and distance 0 gives scale 1.3.
	/// Distances beyond 2 add half a spacing per slot, and vertical offset grows by half of
	/// VerticalOffset per slot.
	/// </summary>
	void UpdateFromSliderPosition()
	{
		for (int i=0; i<AllButton.Length; ++i)
		{
			if (i < _currentSlider - 2.5f  || i > _currentSlider + 2.5f)
			{
				AllButton[i].ButtonObject.gameObject.SetActive(false);
				continue;
			}
			else
			{
				AllButton[i].ButtonObject.gameObject.SetActive(true);
			}
			
			float relativePosition = Mathf.Clamp(i - _currentSlider, -2.0f, 2.0f);
				
			float remainingDistance = i-_currentSlider- relativePosition;
			float scaledX = Mathf.Sin(relativePosition / 2.0f * Mathf.PI/2);
			float position = ((scaledX*2.0f) + remainingDistance) / 2.0f * HorizontalOffset;
			float verticalOffset = Mathf.Abs((i - _currentSlider)/2) * VerticalOffset;
			float scale = (1.0f - Mathf.Abs(scaledX)) * (1.3f - MinimumScale) + MinimumScale;
			
			AllButton[i].Trans.localPosition = new Vector3(position, _height + verticalOffset, 0.0f);
			AllButton[i].Trans.localScale = new Vector3(scale, scale, scale);
		}
	}
	
	void OnDisable()
	{
		// The carrrousel resets to the first entry, so re-enabling starts there, and this may
		// notify the targets while it is being disabled.
		CurrentSelected = 0;
		Slider = 0;
	}
	
	public void MainSendClickButton(int index)
	{
		CurrentSelected = index;
		// A click selects that entry and jumps the slider there without easing.
		Slider = index;
	}

	void OnCarrouselIndexUpdate()
	{
		// The radio entry is toggled once for all the targets.
		int selectedRadio = _selectedRadio;
		for (int i=0; i<Targets.Count; ++i)
		{
			if (string.IsNullOrEmpty(Targets[i].Function))
				continue;
			
			// Out-of-range indices, such as -1 before Start, send nothing.
			if (_currentSelected < 0 || _currentSelected >= AllButton.Length)
				continue;
			
			// A target left empty falls back to this object.
			if (Targets[i].Target == null)
				Targets[i].Target = gameObject;
			
			if (SendScrollMenu)
			{
				// Scroll-menu mode sends only the item's enum string rather than the whole entry.
				Targets[i].Target.SendMessage(Targets[i].Function, AllButton[_currentSelected].ItemTypeEnum, SendMessageOptions.DontRequireReceiver);
			}
			else if (RadioButton)
			{
				// Selecting the same radio entry again clears the selection and sends this game
				// object instead of an entry.
				if (selectedRadio != _currentSelected)
				{
					_selectedRadio = _currentSelected;
					Targets[i].Target.SendMessage(Targets[i].Function, AllButton[_currentSelected], SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					_selectedRadio = -1;
					Targets[i].Target.SendMessage(Targets[i].Function, gameObject, SendMessageOptions.DontRequireReceiver);
				}
				
				enabled = true;
			}
			else
			{
				Targets[i].Target.SendMessage(Targets[i].Function, AllButton[_currentSelected], SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// No sound plays until the first Update, so selections made during setup are silent.
		if (_firstUpdateDone)
			AudioController.Play("SFX_UI_Select");
		
	}
	
	public void RefreshAll()
	{
		foreach (ButtonInfo info in AllButton)
		{
			if (info.ButtonObject != null)
				info.ButtonObject.Refresh();
		}
	}
	
	/// <summary>
	/// One drag sample: the slider change in slots and the frame time it took.
	/// </summary>
	struct FrameDeltaInfo
	{
		public Vector3 DeltaPosition;
		public float DeltaTime;
		
		public FrameDeltaInfo(Vector3 deltaPosition, float deltaTime)
		{
			DeltaPosition = deltaPosition;
			DeltaTime = deltaTime;
		}
	}
	
	[System.Serializable]
	public class CallBackMessage
	{
		public GameObject Target;
		public string Function;
	}
	
	/// <summary>
	/// Inspector settings for one entry, plus runtime references that Start fills in. Variation
	/// holds the background sprite name picked by the button.
	/// </summary>
	[System.Serializable]
	public class ButtonInfo
	{
		[StringEnum(typeof(StoreData.StoreItemEnum))]
		public string ItemTypeEnum;
		public string TutorialKey;
		public bool NotBuyable;
		
		IconButtonReq _button;
		Transform _cachedTrans; 
		string _variation;
		UISprite _sprite;
		
		public IconButtonReq ButtonObject
		{
			get {return _button;}
			set {_button = value;}
		}
		
		public Transform Trans
		{
			get {return _cachedTrans;}
			set {_cachedTrans = value;}
		}
		
		public string Variation
		{
			get {return _variation;}
			set {_variation = value;}
		}
		
		public UISprite BGSprite
		{
			get {return _sprite;}
			set {_sprite = value;}
		}
	}
}
