/*
 * Drives one map button on the level select screen; the button's GameObject name is parsed as its
 * level number. Init builds the unlocked and locked sprite names from the theme and records
 * whether the level starts locked. UpdateButton then either shows the unlocked look at once or
 * starts a cross-fade. Update runs that fade until the unlocked sprite is opaque and the locked
 * one transparent.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
	/// <summary>
	/// Sprite names are built as prefix + theme, an optional End suffix, then the lock state; e.g.
	/// Theme1 with EndLevel gives map_button_Theme1End_lock for the locked sprite.
	/// </summary>
	private const string kMap = "map_button_";
	private const string kEnd = "End";
	private const string kButtonLocked = "_lock";
	private const string kButtonUnlocked = "_unlock";
	
	public UISprite Background;
	public UISprite BackgroundLocked;
	public bool EndLevel;
	public GameObject LevelDisplay;
	
	private int _btnLevelNumber;
	private string _levelImageName;
	private bool _doUnlockAnimation;

	[StringEnum(typeof(PlayerProfile.GameTheme))]
	public string LevelTheme = "Theme1";

	public float CrossFadeSpeed = 1.0f;
	
	private bool _wasLocked = true;
	
	void Start()
	{
		if(LevelDisplay == null)
		{
			//Default to the first child component
			UILabel label = GetComponentInChildren<UILabel>();
			if(label != null)
			{
				LevelDisplay = label.gameObject;
				// With no label set in the inspector, the first child label is used, and it is
				// hidden while the level is locked.
				if(LevelDisplay != null && !UnlockLevel())
				{
					LevelDisplay.SetActive(false);
				}
			}
		}
	}

	void Update()
	{
		if (_doUnlockAnimation)
		{
			Background.transform.localPosition = Vector3.zero;
			Color col = BackgroundLocked.color;
			Color bgCol = Background.color;
			// The two alphas move in opposite directions at CrossFadeSpeed per second, so at the
			// default 1.0 a fade from fully locked takes about one second.
			float tempBgA = Mathf.Clamp01(bgCol.a + (CrossFadeSpeed * Time.deltaTime));
			float tempA = Mathf.Clamp01( col.a - (CrossFadeSpeed * Time.deltaTime));

			bgCol.a = tempBgA;
			col.a = tempA;
			Background.color = bgCol;
			BackgroundLocked.color = col;
			
			// Both clamped values must reach their ends before the fade stops and the level label
			// appears.
			if (tempBgA >= 1.0f && tempA <= 0.0f)
			{
				_doUnlockAnimation = false;
				Background.transform.localPosition = Vector3.zero;
				if(LevelDisplay != null)
				{
					LevelDisplay.SetActive(true);
				}
			}
		}
	}

	
	private bool UnlockLevel()
	{
		int levelCompleted = PlayerProfile.Instance.LastCompletedLevel;

		// Button 0 unlocks after level 40 is completed or once the endless flag is set.
		if(_btnLevelNumber == 0)
		{
			return levelCompleted >= 40 || PlayerProfile.Instance.IsEndlessModeUnlocked;
		}
		else
		{
			return (_btnLevelNumber <= levelCompleted + 1 && PlayerProfile.Instance.GetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot)) // Unlock level if we've done the tutorial popup and it's just after the last level completed
				|| (levelCompleted >= 10 && _btnLevelNumber == 101) // Unlock world 2
				|| (levelCompleted >= 20 && _btnLevelNumber == 102) // Unlock world 3
				|| (levelCompleted >= 30 && _btnLevelNumber == 103) // Unlock world 4
				|| (levelCompleted >= 40 && _btnLevelNumber == 104) // Unlock world 5
				|| _btnLevelNumber == 9999; // Unlock tutorial level
		}
	}
	

	public void Init()
	{
		// Throws if the GameObject name is not an integer, so each button must be named by its
		// level number; 0, 101 to 104 and 9999 have their own rules.
		_btnLevelNumber = System.Convert.ToInt32(gameObject.name);
		
		_levelImageName = kMap + LevelTheme;
		if(EndLevel)
			_levelImageName += kEnd;
		
		Background.spriteName = _levelImageName + kButtonUnlocked;
		BackgroundLocked.spriteName = _levelImageName + kButtonLocked;
		Background.MakePixelPerfect();
		BackgroundLocked.MakePixelPerfect();
		
		// Remembered so that UpdateButton fades in only a level that was locked when the menu was
		// built and has been unlocked since.
		_wasLocked = !UnlockLevel();

		if(LevelDisplay != null)
		{
			LevelDisplay.SetActive(false);
		}
	}


	public void UpdateButton(bool skipAnimation = false)
	{
		if (UnlockLevel())
		{
			// The fade is skipped when asked, when the level was already unlocked, or for level
			// numbers 1 and below; the final alphas are then set directly.
			if(skipAnimation || !_wasLocked || _btnLevelNumber <= 1)
			{
				Color col = BackgroundLocked.color;
				col.a = 0.0f;
				BackgroundLocked.color = col;

				col = Background.color;
				col.a = 1.0f;
				Background.color = col;

				if (LevelDisplay != null)
				{
					LevelDisplay.SetActive(true);
				}
			}
			else
			{
				_doUnlockAnimation = true;
			}
			// Cleared in both branches, so later calls on a still-unlocked level skip the fade.
			_wasLocked = false;
		}
		else
		{
			if(LevelDisplay != null)
			{
				LevelDisplay.SetActive(false);
			}
		}
	}
}
