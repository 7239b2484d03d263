/*
 * Plays queued tutorial dialogue, where each entry pairs a text key with a character sprite and an
 * optional close callback. The static ShowCutscene adds to a fixed 16-slot queue on the single
 * instance and activates it. Update then runs a per-frame state machine: it fades the panel in,
 * blocks input briefly, waits for Skip, and then either swaps the text in place or fades out and
 * pops the entry. Slot 0 is the entry on screen, and the object deactivates itself once the queue
 * is empty.
 */
using UnityEngine;


public class TutorialCutscene : MonoBehaviour
{
    public delegate void OnCloseImage();

	enum State {Init, FadeIn, DisplayImmunity, Display, ReDisplay, FadeOut, CheckStack, WaitNoText, None};
	
	struct ImageStack
	{
		public string TextName;
        public TutorialSingleBase.Script.CharImage character;
        public OnCloseImage CBOnClose;
	}

	public UILabel TextLabel;
	public GameObject TextBubble;
	public GameObject[] SpriteList;

	
	static int MAX_TEXT = 16;
	ImageStack[] _textList = new ImageStack[MAX_TEXT];
	SellariaLocalize _locText;
	/// <summary>
	/// _lastState lags _currentState by one frame, which is how Update detects that a state has
	/// just been entered.
	/// </summary>
	State _currentState = State.None, _lastState = State.None;

	static TutorialCutscene _instance;
	UITexture _imageData;
	UIPanel _panel;
	BoxCollider _col;
	int _currentImageNumber = 0;

	float _currentTime = 0f;
	
	static float FADE_IN_TIME = 0.25f;
	static float INPUT_IMMUNITY = 0.15f;
	static float FADE_OUT_TIME = 0.25f;
	bool _skip = false;

	/// <summary>
	/// Does nothing if no instance has woken yet, so calls made before Awake are lost.
	/// </summary>
	public static void ShowCutscene(string textName, TutorialSingleBase.Script.CharImage character, OnCloseImage closeCallback = null)
	{
        if (_instance == null)
		{
			return;
		}

		_instance.gameObject.SetActive(true);

        _instance.ShowCutsceneInner(textName, character, closeCallback);
	}

	void Awake()
	{
		// Only the first instance claims the singleton; later ones return before hiding
		// themselves.
		if (_instance != null)
		{
			return;
		}

		_instance = this;
		_panel = GetComponent<UIPanel>();
		if (_panel == null)
		{

		}

		if (TextLabel != null)
		{
			_locText = TextLabel.gameObject.GetComponent<SellariaLocalize>();
		}

		_col = GetComponentInChildren<BoxCollider>();
		if (_col != null)
		{
			// The collider stays off until Display, so input is ignored while the panel fades.
			_col.enabled = false;
		}

		gameObject.SetActive(false);
	}

	void Update()
	{
		// stepIn is true on the first frame in a new state; states use it to restart the shared
		// timer.
		bool stepIn = _lastState != _currentState;
		_lastState = _currentState;
		_currentTime += Time.deltaTime;

		switch(_currentState)
		{
		case State.Init:
			_panel.alpha = 0f;
            if (TextLabel != null && !string.IsNullOrEmpty(_textList[0].TextName))
			{
				TextLabel.gameObject.SetActive(true);
				TextBubble.gameObject.SetActive(true);
				TextLabel.text = _textList[0].TextName;	
				if (_locText != null)
				{
					_locText.Key = _textList[0].TextName;
				}
            }
            ShowCharacter(_textList[0].character);
			_currentState = State.FadeIn;
			break;
		case State.FadeIn:
			if (stepIn)
			{
				_currentTime = 0f;
			}
			if (_currentTime >= FADE_IN_TIME)
			{
				_currentState = State.DisplayImmunity;
			}
			else
			{
				// Lerping toward 1 by dt/0.25 each frame approaches exponentially. At 60 fps about
				// 6.7% of the remaining gap closes per frame, leaving alpha near 0.65 after 0.25
				// s, which DisplayImmunity then snaps to 1.
				_panel.alpha = Mathf.Lerp(_panel.alpha, 1f, Time.deltaTime / FADE_IN_TIME);
			}
			break;
		case State.DisplayImmunity:
			if (stepIn)
			{
				_currentTime = 0f;
				_panel.alpha = 1f;
			}
			if (_currentTime >= INPUT_IMMUNITY)
			{
				_currentState = State.Display;
			}
			break;
		case State.Display:
			if (stepIn)
			{
				_skip = false;
				if (_col != null)
				{
					_col.enabled = true;
				}
			}

			if (_skip)
			{
				// The text is swapped without a fade only when another entry is queued, it shows
				// the same character, and the current entry has text on a label.
				if (_currentImageNumber > 1 && _textList[0].character == _textList[1].character && TextLabel != null && !string.IsNullOrEmpty(_textList[0].TextName))
				{
					_currentState = State.ReDisplay;
				}
				else
				{
					_currentState = State.FadeOut;
				}
                
                if (_col != null)
				{
					_col.enabled = false;
				}
			}
			break;
		case State.ReDisplay:
			// The entry read is closed, as on a fade out, before it is popped.
			if (_textList[0].CBOnClose != null)
				_textList[0].CBOnClose();
			// Shifting the queue down makes slot 1 the new slot 0; the character sprite is left
			// alone because it already matches.
			for (int i = 0; i < _currentImageNumber - 1; ++i)
			{
				_textList[i] = _textList[i + 1];
			}
			_currentImageNumber--;

			TextLabel.text = _textList[0].TextName;		
			if (_locText != null)
			{
				_locText.Key = _textList[0].TextName;
			}
			_currentState = State.DisplayImmunity;
			break;
		case State.FadeOut:
			if (stepIn)
			{
				_currentTime = 0f;
			}
			if (_currentTime >= FADE_OUT_TIME)
			{
                if (TextLabel != null && !string.IsNullOrEmpty(_textList[0].TextName))
				{
					TextLabel.gameObject.SetActive(false);
					TextBubble.gameObject.SetActive(false);
				}
				_panel.alpha = 0f;
				_currentState = State.CheckStack;

                // The callback runs after the panel is hidden and before the pop, while slot 0
                // still holds the finished entry.
                if (_textList[0].CBOnClose != null)
					_textList[0].CBOnClose();
            }
			else
			{
				_panel.alpha = Mathf.Lerp(_panel.alpha, 0f, Time.deltaTime / FADE_OUT_TIME);
			}
			break ;
		case State.CheckStack:
			// Example: with three entries queued, the pop leaves two and the machine returns to
			// Init for the next one.
			for (int i = 0; i < _currentImageNumber - 1; ++i)
			{
				_textList[i] = _textList[i + 1];
			}
			_currentImageNumber--;

			_currentState = (_currentImageNumber <= 0 ? State.None : State.Init);
			break;
		case State.None:
			_panel.alpha = 0f;
			// Entries queued while idle start from here without passing through CheckStack.
			if (_currentImageNumber <= 0)
			{
				gameObject.SetActive(false);
			}
			else
			{
				_currentState = State.Init;
			}
			break;
		}
	}

	public void Skip()
	{
		_skip = true;
	}

	void ShowCutsceneInner(string textName, TutorialSingleBase.Script.CharImage character, OnCloseImage closeCallback)
	{
		// A full queue drops the new entry silently, and its close callback never runs.
		if (_currentImageNumber >= MAX_TEXT)
		{
			return ;
		}

		_textList[_currentImageNumber].TextName = textName;
        _textList[_currentImageNumber].character = character;
        _textList[_currentImageNumber].CBOnClose = closeCallback; ;
        _currentImageNumber++;
    }

	void ShowCharacter(TutorialSingleBase.Script.CharImage character)
	{
		foreach(var sprite in SpriteList)
		{
			if (sprite != null)
			{
				sprite.SetActive(false);
			}
		}

		// The enum value is used as the sprite index; a value past the array or an empty slot
		// leaves every sprite hidden.
		if ((int)character < SpriteList.Length && SpriteList[(int)character] != null)
		{
			SpriteList[(int)character].SetActive(true);
		}
	}
}
