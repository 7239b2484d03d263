using UnityEngine;

public class StaticImageMenu : MonoBehaviour
{
    private static StaticImageMenu _instance;
    
    /// <summary>
    /// Images are loaded through Resources, so the asset name is a path under this folder without
    /// an extension.
    /// </summary>
    private static string BASE_PATH = "Textures/UI/SingleImage/";
    /// <summary>
    /// A fixed queue; requests beyond eight are silently dropped.
    /// </summary>
    private static int MAX_IMAGE = 8;
    /// <summary>
    /// Left at zero, so FadeIn finishes on its first frame and the divide in its Lerp is never
    /// reached.
    /// </summary>
    private static float FADE_IN_TIME;
    private static float FADE_OUT_TIME = 0.25f;
    
    public delegate void OnDisplayImage();
	public delegate void OnCloseImage();

     // Game logic
    enum State
    {
		Init,
        FadeIn,
		Display,
		FadeOut,
		CheckStack,
		WaitNoImage,
		None
    }

	struct ImageStack
	{
		public string AssetName;
		public float DisplayTime;
		public bool Skippable;
		public OnDisplayImage CBOnOpen;
		public OnCloseImage CBOnClose;
	}

    // Binding
    private UITexture _imageData;
    private UIPanel _panel;
    private BoxCollider _col;

    // State stuff
    State _currentState = State.None;
    State _lastState = State.None; // To know when to init timer.stacks..
	int _currentImageNumber;        // our data stacks.
	ImageStack[] _imageList = new ImageStack[MAX_IMAGE]; // our requested data stacks.
	float _currentTime;
	bool _skip;

	// API!
    static public void ShowImage(string imageName, float displayTime, bool skippable, OnDisplayImage openCallback = null, OnCloseImage closeCallback = null)
    {
        // Requests are ignored until a StaticImageMenu has run Awake.
        if (_instance == null)
        {
            return;
        }

        _instance.gameObject.SetActive(true);
		_instance.ShowImageInner(imageName, displayTime, skippable, openCallback, closeCallback);
    }

    void Awake()
    {
        // Only the first instance binds and hides itself; later copies stay inert.
        if (_instance != null)
        {
            return;
        }
        _instance = this;

        _imageData = GetComponentInChildren<UITexture>();
        _panel = GetComponent<UIPanel>();

        _col = GetComponentInChildren<BoxCollider>();
        if (_col != null)
            _col.enabled = false;

        // Starts hidden; ShowImage reactivates the object before queuing.
        gameObject.SetActive(false);
    }

    void Update()
    {
        // A state sees resetCounter only on the first frame after it is entered, which is where
        // timers restart and the open callback fires.
        bool resetCounter = (_lastState != _currentState); // reset timer and all if we went to another state.
        _lastState = _currentState;

		// = Time step
		_currentTime += Time.deltaTime;

        switch (_currentState)
        {
		case State.Init:

			_panel.alpha = 0.0f;
			// A missing name or texture goes to WaitNoImage, which keeps the entry's timing and
			// callbacks without showing anything.
			if (string.IsNullOrEmpty(_imageList[0].AssetName))
			{
				_currentState = State.WaitNoImage;
			}
			else
			{
				Texture texture = string.IsNullOrEmpty(_imageList[0].AssetName) ? null : Resources.Load<Texture> (BASE_PATH + _imageList[0].AssetName);
				if(texture != null)
				{
					_imageData.mainTexture = texture;
					_currentState = State.FadeIn;
				}
				else
				{
					_currentState = State.WaitNoImage;
					Debug.LogWarning("StaticImageMenu: Texture Asset with name <" + BASE_PATH +_imageList[0].AssetName + "> Not found in the ressource folder");
				}
			}
			break;

		case State.FadeIn:

			if (resetCounter)
				_currentTime = 0.0f;

			if (_currentTime >= FADE_IN_TIME) // fade on over Fade_In_Time seconds
			{
				_panel.alpha = 1.0f;
				_currentState = State.Display;
			}
			else
			{
                // An eased fade, not linear; the snap to 1 happens when the timer runs out.
                _panel.alpha = Mathf.Lerp(_panel.alpha, 1.0f, Time.deltaTime / FADE_IN_TIME);
			}
			break;

		case State.Display:

			if (resetCounter)
			{
				_skip = false;
				// Open the collision of the first image only if it's skippable
				if(_col != null && _imageList[0].Skippable)
					_col.enabled = true;

				_currentTime = 0.0f;
				_panel.alpha = 1.0f;
				if(_imageList[0].CBOnOpen != null) _imageList[0].CBOnOpen();
			}
			
			// If display time is 0, we only hide with a touch, else we display for the requested timer
			if ((_currentTime >= _imageList[0].DisplayTime && _imageList[0].DisplayTime != 0.0f) || _skip)
			{
				_currentState = State.FadeOut;

				if(_col != null)
					_col.enabled = false;
			}
			break;

		case State.FadeOut: 

			if (resetCounter)
				_currentTime = 0.0f;

			if (_currentTime >= FADE_OUT_TIME) // after Fade_Out_Time, we remove the panel alpha at 0
			{
				_panel.alpha = 0.0f;
				_currentState = State.CheckStack;
				// The close callback fires after alpha reaches zero and before the entry is
				// removed from the queue.
				if(_imageList[0].CBOnClose != null) _imageList[0].CBOnClose();
			}
			else
			{
                _panel.alpha = Mathf.Lerp(_panel.alpha, 0.0f, Time.deltaTime / FADE_OUT_TIME); // fade OFF in Fade_Out_Time.
			}
			break;

		case State.CheckStack:

			// make sure to delete first element of list.
			for(int i = 0; i < _currentImageNumber - 1; i++)
			{
				_imageList[i] = _imageList[i+1]; 		// move stack by one.
			}
			_currentImageNumber--;					// remove image from the list.

			_currentState = (_currentImageNumber > 0) ? State.Init : State.None;
            break;
          
        case State.WaitNoImage:

            if (resetCounter)
            {
				_skip = false;
				// Open the collision of the first image only if it's skippable
				if(_col != null && _imageList[0].Skippable)
					_col.enabled = true;
				
				_currentTime = 0.0f;
				if(_imageList[0].CBOnOpen != null) _imageList[0].CBOnOpen();
            }

            if ((_currentTime >= _imageList[0].DisplayTime && _imageList[0].DisplayTime != 0.0f) || _skip ) 
            {
				if(_col != null)
					_col.enabled = false;

				_currentState = State.CheckStack;
				if(_imageList[0].CBOnClose != null) _imageList[0].CBOnClose();
            }
        break;

        // make sure dormant panel is inactive.
		case State.None:
			_panel.alpha = 0.0f;
			if (_currentImageNumber <= 0)
			{
				_imageData.mainTexture = null;
				gameObject.SetActive(false);
			}
			else _currentState = State.Init;
		break;   
		}
    }

    public void Skip()
    {
        _skip = true;
    }
    
    void ShowImageInner(string imageName, float displayTime, bool skippable, OnDisplayImage openCallback, OnCloseImage closeCallback)
	{
		// Requests past the eighth queued image are dropped without notice.
		if (_currentImageNumber >= MAX_IMAGE)
			return;

		_imageList[_currentImageNumber].AssetName = imageName;
		_imageList[_currentImageNumber].DisplayTime = displayTime;
		_imageList[_currentImageNumber].Skippable = displayTime > 0 ? skippable : true; // If displayTime <= 0, we auto set to skippable
		_imageList[_currentImageNumber].CBOnOpen = openCallback;
		_imageList[_currentImageNumber].CBOnClose = closeCallback;

		_currentImageNumber++;
	}
}
