/*
 * Clones a template button once per entry, arranges the clones in a grid inside a reference 720 by
 * 1280 area, and forwards clicks to one target by SendMessage. Start lays out the grid and then
 * disables the component. A radio click turns Update back on, and Update then animates the
 * selected button larger and the others smaller.
 */
using UnityEngine;

public class IconButtonGroup : MonoBehaviour
{
	public IconButtonReq TemplateButton;
	public bool AffectScale;
	public bool ShadeOnNullQuantity;
	public bool RadioButton;

	static Vector3 sRadioSelected = new Vector3(1.2f, 1.2f, 1.2f);
	static Vector3 sRadioUnSelected = new Vector3(0.8f, 0.8f, 0.8f);
	
	public ButtonInfo[] AllButton;
	
	public GameObject target;
	public string functionName;
	
	public float VerticalRatio = 0.5f;
	public float HorisontalRatio = 0.8f;
	public int Column = 1;
	
	int _selectedRadio = -1;
	
	/// <summary>
	/// Example: five buttons in two columns with 200 by 150 backgrounds and the default ratios. The
	/// area is 576 by 640 with scale 1, steps are 376 across and 245 down, and the first icon sits
	/// at (-188, 245).
	/// </summary>
	void Start ()
	{
		if (TemplateButton == null || AllButton.Length == 0)
			return;
		
		Transform trans = transform;
		for (int i=0; i<AllButton.Length; ++i)
		{
			GameObject newObject = Instantiate(TemplateButton.gameObject) as GameObject;
			newObject.SetActive(true);
			// Each clone needs an IconButtonReq, and the first one must have it, because the
			// layout reads its background size.
			IconButtonReq req = newObject.GetComponent<IconButtonReq>();
			if (req)
			{
				AllButton[i].ButtonObject = req;
				req.InitIconButton(this, i);
				AllButton[i].BGSprite = newObject.GetComponentInChildren<UISprite>();
			}
		}
		
		// Ceiling division, so five buttons in two columns need 5 / 2 + 1 = 3 rows.
		int rowNumber = AllButton.Length/Column;
		rowNumber += (AllButton.Length%Column == 0)?0:1;
		
		int screenHeight = (int)(VerticalRatio * 1280f);
		int screenWidth = (int)(HorisontalRatio * 720f);
		
		int width = AllButton[0].ButtonObject.Background.width;
		int height = AllButton[0].ButtonObject.Background.height;
		
		float scale = 1.0f;
		if (AffectScale)
		{
			// Scaling only ever shrinks the buttons, by the tighter of the two ratios, and only
			// when the grid would overflow the area.
			if (screenWidth < Column*width || screenHeight< rowNumber*height)
			{
				float widthScale = (float)screenWidth/ (Column*width);
				float heightScale = (float)screenHeight/ (rowNumber*height);
				scale = Mathf.Min(widthScale, heightScale);
			}
		}
		
		Vector2 offset = Vector2.zero;
		offset.x = screenWidth-Column*width*scale;
		// With several columns the leftover width is shared between the gaps, so the outer buttons
		// touch the edges. A single column keeps its raw offset, which is never used because there
		// is no second column.
		offset.x = (Column>1)?offset.x / (Column-1) + width*scale:offset.x;
		offset.y = screenHeight-rowNumber*height*scale;
		offset.y = (rowNumber>1)?offset.y /(rowNumber-1) + height*scale:offset.y;
		
		// Shifting right by one halves these integers, which puts the first icon's centre half a
		// button in from the top-left corner.
		Vector2 worldFirstIconVectorOffset = new Vector2(((int)(width*scale)>>1)-(screenWidth>>1), ((int)(height*scale)>>1)-(screenHeight>>1));
		// A single column or row is centred on zero instead.
		worldFirstIconVectorOffset.x = (Column==1)?0:worldFirstIconVectorOffset.x;
		worldFirstIconVectorOffset.y = (rowNumber==1)?0:worldFirstIconVectorOffset.y;
		
		int currentColumn = 0;
		int currentRow = 0;
		Vector3 localScale = new Vector3(scale, scale, scale);
		Vector3 localPosition = new Vector3(worldFirstIconVectorOffset.x, -worldFirstIconVectorOffset.y, 0f);
		
		for (int i = 0; i < AllButton.Length; ++i)
		{
			// When a row fills up, x returns to the first column and y moves down one step.
			if (currentColumn >= Column)
			{
				currentRow++;
				currentColumn = 0;
				localPosition.x = worldFirstIconVectorOffset.x;
				localPosition.y -= offset.y;
			}
			
			Transform iconTransform = AllButton[i].ButtonObject.transform;
			iconTransform.parent = trans;
			iconTransform.localScale = localScale;
			iconTransform.localRotation = Quaternion.identity;
			iconTransform.localPosition = localPosition;
			
			AllButton[i].ButtonObject.gameObject.SetActive(true);
			AllButton[i].Trans = iconTransform;
			currentColumn++;
			
			// Local avance
			localPosition.x += offset.x;
		}
		
		RefreshAll ();
		// The grid is static, so Update stays off until a radio click turns it on.
		enabled = false;
	}
	
	void Update()
	{
		// The store manager can ask for the selection to be cleared. The flag is reset here so it
		// acts only once.
		if (StoreManager.Instance.ForceUnselect)
		{
			StoreManager.Instance.ForceUnselect = false;
			_selectedRadio = -1;
		}
		
		for (int i=0; i<AllButton.Length; ++i)
		{
			if (_selectedRadio != -1)
			{
				if (i == _selectedRadio)
					AllButton[i].Trans.localScale = Vector3.Lerp(AllButton[i].Trans.localScale, sRadioSelected, Time.deltaTime*4);
				else
					AllButton[i].Trans.localScale = Vector3.Lerp(AllButton[i].Trans.localScale, sRadioUnSelected, Time.deltaTime*4);
			}
			else
			{
				AllButton[i].Trans.localScale = Vector3.Lerp(AllButton[i].Trans.localScale, Vector3.one, Time.deltaTime*4);
			}
		}
		
	}
	
	void OnDisable()
	{
		_selectedRadio = -1;
	}
	
	public void MainSendClickButton(int index)
	{
		// Clicks are ignored when no function name is set.
		if (string.IsNullOrEmpty(functionName))
			return;
		
		if (target == null)
			target = gameObject;
		
		if (RadioButton)
		{
			// Clicking the selected radio button again clears the selection and sends this game
			// object instead of an entry.
			if (_selectedRadio != index)
			{
				_selectedRadio = index;
				target.SendMessage(functionName, AllButton[index], SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				_selectedRadio = -1;
				target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
			
			enabled = true;
		}
		else
		{
			target.SendMessage(functionName, AllButton[index], SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void RefreshAll()
	{
		foreach (ButtonInfo info in AllButton)
		{
			// Every entry must have its button by now, because this loop has no null check.
			info.ButtonObject.Refresh();
		}
	}
	
	/// <summary>
	/// Per-entry settings. BoolData marks entries whose click needs a server connection, which the
	/// button checks before forwarding the click.
	/// </summary>
	[System.Serializable]
	public class ButtonInfo
	{
		[StringEnum(typeof(StoreData.StoreItemEnum))]
		public string ItemTypeEnum;
		public string TutorialKey;
		public string StringData;
		public int IntData;
		public bool BoolData;
		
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
