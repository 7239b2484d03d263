/*
 * Runs a tutorial as a list of steps, each with optional entry, per-frame and exit callbacks, an
 * optional time limit and some data. Subclasses fill the list in Init through the Add methods;
 * Start then registers the object with TutorialManager and hides it until StartTutorial activates
 * it. Each frame Update advances while a step has asked to through NextStep, so steps that finish
 * on entry chain within one frame. It stops on a step that waits for a press, a flag, a callback
 * or a timer. Past the last step it calls the finish callback, restores every item it touched and
 * deactivates.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TutorialSingleBase : MonoBehaviour 
{
	public delegate void OnLoop();
	public delegate void OnIn();
	public delegate void OnOut();
	public delegate void OnCallback();
	public delegate void OnTutorialFinish();

	public string TutorialName;
	public Script[] AllScript;

	public abstract void Init();

	/// <summary>
	/// Steps in the order the Add calls made them; _currentStep indexes this list and is -1 before
	/// the first step is entered.
	/// </summary>
	List<StepData> _list = new List<StepData>(); 
	int _currentStep = -1;
	float _currentStateTime = 0f;
	/// <summary>
	/// Starts true so the first active Update enters step 0; NextStep sets it and NextStep_Inner
	/// clears it.
	/// </summary>
	bool _nextStep = true;
	OnTutorialFinish _tutorialFinishCB;

	/// <summary>
	/// These accessors read the current step, so they are meaningful only inside that step's
	/// callbacks; at -1 or past the end the list indexer throws.
	/// </summary>
	public string StringData
	{
		get { return _list[_currentStep].StringData; }
	}
	public bool BoolData
	{
		get { return _list[_currentStep].BoolData; }
	} 
	public float FloatData
	{
		get { return _list[_currentStep].FloatData; }
	} 
	public object ObjectData
	{
		get { return _list[_currentStep].ObjectData; }
	} 

	public OnTutorialFinish TutorialFinishCB
	{
		set { _tutorialFinishCB = value; }
	}

	void Start()
	{
		// Init runs here once per object lifetime, before registration under TutorialName; the
		// manager must already exist, or Instance is null and the call throws.
		Init();
		TutorialManager.Instance.RegisterTutorial(TutorialName, this);
		gameObject.SetActive(false);
	}

	void Update () 
	{
		if(_nextStep == true)
		{
			NextStep_Inner();
		
			// Reached when the chain stepped past the last step, including with an empty list:
			// entering from -1 gives 0 >= 0.
			if(_currentStep >= _list.Count)
			{
				if(_tutorialFinishCB != null)
				{
					_tutorialFinishCB();
				}

				Debug.Log("Tutorial is over name: " + TutorialName);

				//  Remove items from tutoriale
				foreach(string itemName in _listModifiedItem)
				{
					// Every item found through GetItem during the run is listed once, so each gets
					// MassRestore once.
					TutorialItem itm = GetItem(itemName);
					if(itm != null)
					{
						itm.MassRestore();
					}
				}

				gameObject.SetActive(false);
				// Started again, a finished tutorial has no step left and ends at once.
				_list.Clear();
				_currentStep = -1;
				_nextStep = true;
				return;
			}
		}

		// Reached on every active frame that does not finish; the current step's loop runs even on
		// the frame the step was entered.
		if(_list[_currentStep].StateLoop != null)
		{
			_list[_currentStep].StateLoop();
		}
		
		// The timer resets on each step change, so TimeInState counts from entry. With 2 and 0.5 s
		// frames, the check passes on the fourth frame and the step is left on the fifth.
		_currentStateTime += Time.deltaTime;

		// Zero means no time limit, so only a callback can end the step.
		if(_list[_currentStep].TimeInState != 0f)
		{
			if( _list[_currentStep].TimeInState <= _currentStateTime)
			{
				NextStep();
			}
		}
	}

	public void AddStartOtherTutorialStep(string tutorialName)
	{
		AddStep_Inner(null,	StartOtherTutorial,	null,
            0,//TimeInState
            tutorialName, //stringData
            0,//floatData
            false,
            null//objectData
        );
	}

	public void AddDisplayStep(string item, bool ToDisplay)
	{
		AddStep_Inner(null,	DisplayStep,		null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            ToDisplay,
            null//objectData
        );
	}

	public void AddGlobalFlagStep(PlayerProfile.TutorialFlags flag, bool set = true)
	{
		AddStep_Inner(null,	GlobalFlagStep,	null,
            0,//TimeInState
            null, //stringData
            0,//floatData
            set,
            flag//objectData
        );
	}

	public void AddWaitGlobalFlagStep(PlayerProfile.TutorialFlags flag)
	{
		// The same check serves as both entry and loop, so a flag that is already set passes at
		// once; otherwise it is polled each frame.
		AddStep_Inner(WaitGlobalFlagStep,	WaitGlobalFlagStep,	null,
            0,//TimeInState
            null, //stringData
            0,//floatData
            false,
            flag//objectData
        );
	}

	public void AddLabelStep(string item, string text)
	{
		AddStep_Inner(null,	LabelStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            false,
            text//objectData
        );
	}

	public void AddRestoreStep(string item)
	{
		AddStep_Inner(null,	RestoreStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            false,
            null//objectData
        );
	}

	public void AddArrowStep(string item,  bool activate = true)
	{
		AddStep_Inner(null,	ArrowStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            activate,
			null//objectData
        );
	}

	public void AddPauseStep(bool ToPause)
	{
		AddStep_Inner(null,	PauseStep,			null,
			0,//TimeInState
			null, //stringData
			0,//floatData
			ToPause,
			null//objectData
		);
	}

	public void AddSetTagStep(string tagName)
	{
		// TagStep is also stored as the loop, and GotoTagStep finds tags by comparing each StateIn
		// with TagStep.
		AddStep_Inner(TagStep,		TagStep,			null,
            0,//TimeInState
            tagName, //stringData
            0,//floatData
            false,
            null//objectData
        );
	}

	public void AddGotoTagStep(string tagName)
	{
		AddStep_Inner(null,		GotoTagStep,			null,
            0,//TimeInState
            tagName, //stringData
            0,//floatData
            false,
            null//objectData
        );
	}

	public void AddCutsceneStep(string item)
	{
		AddStep_Inner(null,	CutsceneStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            false,
            null//objectData
        );
	}

	/// <summary>
	/// With AutoNextStep false, the step waits until something else calls NextStep.
	/// </summary>
	public void AddFonctionStep(OnCallback ToCall, bool AutoNextStep = false)
	{
		AddStep_Inner(null,	FonctionStep,			null,
            0,//TimeInState
            null, //stringData
            0,//floatData
            AutoNextStep,
			ToCall// objectData
        );
	}

	public void AddAnalyticTutorialStart()
	{
		AddStep_Inner(null,	AnalyticTutorial,			null,
			0,//TimeInState
			null, //stringData
			0,//floatData
			true,
			null// objectData
		);
	}

	public void AddAnalyticTutorialEnd()
	{
		AddStep_Inner(null,	AnalyticTutorial,			null,
			0,//TimeInState
			null, //stringData
			0,//floatData
			false,
			null// objectData
		);
	}


	public void AddButtonOverrideStep(string item, TutorialItem.OnButtonOverride callback, bool callOriginalCode = false, bool waitForpress = true)
	{
		// FloatData 1 marks a step that does not wait for the press; a waiting step ends when the
		// callback calls NextStep.
		AddStep_Inner(null,	ButtonOverrideStep,			null,
            0,//TimeInState
            item, //stringData
            waitForpress == true ? 0f : 1f,//floatData
            callOriginalCode,
			callback
        );
	}

	public void AddWaitPressButtonStep(string item, bool callOriginalCode = true)
	{
		AddStep_Inner(null,	ButtonWaitStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            callOriginalCode,
			null//objectData
        );
	}

	public void AddButtonEnableStep(string item, bool ToEnable)
	{
		AddStep_Inner(null,	ButtonEnableStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            ToEnable,
			null//objectData
        );
	}

	public void AddMoveStep(string item, Vector3 position, bool local)
	{
		AddStep_Inner(null,	MoveStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            local,
            position//objectData
        );
	}

	public void AddDebugStringStep(string item)
	{
		AddStep_Inner(null,	DebugStep,			null,
            0,//TimeInState
            item, //stringData
            0,//floatData
            false,
			null//objectData
        );
	}

	public void AddTimedStep(float timeToWait)
	{
		// With no callbacks, the step ends only when TimeInState elapses, so a time of zero never
		// ends it.
		AddStep_Inner(null,	null,null,
			timeToWait,//TimeInState
			null, //stringData
			0,//floatData
			false,
			null//objectData
        );
	}

	public void AddWait1Frame()
	{
		// NextStep is the loop: the step is entered, its loop requests the advance in that same
		// frame, and the following step starts on the next frame.
		AddStep_Inner(NextStep, null,null,
			0,//TimeInState
			null, //stringData
			0,//floatData
			false,
			null//objectData
        );
	}

	
	public void AddImageStep(string imageName, float timeToDisplay, bool skippable = false)
	{
		// Advances only when StaticImageMenu calls ImageDisplayEnd back.
		AddStep_Inner(null,	ImageDisplayInit,null,
			0,//TimeInState
			imageName, //stringData
			timeToDisplay,//floatData
			skippable,
			null//objectData
		);
	}

	/// <summary>
	/// stateIn runs once on entry, stateLoop each frame and stateOut on leaving; a nonzero
	/// timeInState also ends the step after that time.
	/// </summary>
	public void AddStateStep(OnLoop stateLoop, OnIn stateIn, OnOut stateOut, float timeInState = 0)
	{
		AddStep_Inner(
			stateLoop,
			stateIn,
			stateOut,
			timeInState, //timeInState
			null, // stringData
			0, //floatdata
			false, //boolData
			null //Some  Extra obkect
		);
	}
	#region publicUtility

	public void NextStep()
	{
		_nextStep = true;
	}

	#endregion

	#region Utility

	/// <summary>
	/// Names of items found through GetItem, each recorded once, for the restore pass at the end.
	/// </summary>
	List<string> _listModifiedItem = new List<string>();

	public TutorialItem GetItem(string itemName)
	{
		TutorialItem item = TutorialManager.Instance.GetItem(itemName);
		if(item != null)
		{
			if(!_listModifiedItem.Contains(itemName))
				_listModifiedItem.Add(itemName);
		}
		return item;
	}
	#endregion
		
	#region Global flags

	public bool GetGlobalFlag(PlayerProfile.TutorialFlags flag)
	{
		return PlayerProfile.Instance.GetTutorialFlag(flag);
	}

	#endregion
	
	#region Step Functions

	void PauseStep()
	{
		if(BoolData == true)
		{
			GameTime.Pause();
		}
		else
		{
			GameTime.UnPause();
		}
		NextStep();
	}

	void DisplayStep()
	{
		// Unlike the other item steps, a missing item here is skipped without an error log.
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			GetItem(StringData).Active(BoolData);
		}
		else
		{
		}
		NextStep();
	}

	void LabelStep()
	{
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.SetLabelText(ObjectData as string);
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}
		NextStep();
	}

	void FonctionStep()
	{
		// A callback stored as anything but OnCallback is skipped, but BoolData still decides
		// whether to advance.
		OnCallback cb = ObjectData as OnCallback;

		if(cb != null)
		{
			cb();
		}

		if(BoolData == true)
		{
			NextStep();
		}
	}

	void ArrowStep()
	{
		TutorialItem item = GetItem(StringData);
		// Turning the arrow off, or a missing item, clears the arrow; otherwise it is placed above
		// the item at GetCollisionTop.
		if(BoolData == true && item != null)
		{
			TutorialManager.Instance.SetHelperArrow(item.transform, item.GetCollisionTop() );
		}
		else
		{
			TutorialManager.Instance.ClearHelperArrow();
		}
		NextStep();
	}

	void ButtonEnableStep()
	{
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.EnableButton(BoolData);
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}
		NextStep();
	}

	void RestoreStep()
	{
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.Restore();
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}
		NextStep();
	}

	void ButtonOverrideStep()
	{
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.EnableButton(true);
			item.TakeOverButton(ObjectData as TutorialItem.OnButtonOverride, true, BoolData);
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}

        if (FloatData == 1.0f)
            NextStep();

	}

	void ButtonWaitStep()
	{
		// Leaves the step waiting until the taken-over button calls ButtonWaitStepEnd. If the item
		// is missing, only an error is logged and the step never ends.
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.EnableButton(true);
			item.TakeOverButton(ButtonWaitStepEnd, true, BoolData);
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}
	}

	void ButtonWaitStepEnd()
	{
		
		// StringData still names this step's item, because the step stays current until the press.
		TutorialItem item = GetItem(StringData);
		if(item != null)
		{
			item.Restore();
		}
		else
		{
			SELLARIADebug.LogError("can't find " + StringData);
		}
		
		NextStep();
	}

	void StartOtherTutorial()
	{
		// Moves on at once, without waiting for the other tutorial.
		TutorialManager.Instance.StartTutorial(StringData, null);
		NextStep();
	}

	void MoveStep()
	{
		// The position was boxed into ObjectData; the as Vector3? cast unboxes it, and anything
		// else gives null and leaves the item in place.
		Vector3 ?pos = ObjectData as Vector3?;
		bool local = BoolData;
		TutorialItem item = GetItem(StringData);
		if(item != null && pos != null)
        {
			if(local == true)
			{
				item.transform.localPosition = pos.Value;
			}
			else
			{
				item.transform.position = pos.Value;
			}
		}
		NextStep();
	}
	
	void DebugStep()
	{
		NextStep();
	}
	
	void WaitGlobalFlagStep()
	{
		// A non-flag ObjectData gives null, and the step then waits forever.
		PlayerProfile.TutorialFlags? flag = ObjectData as PlayerProfile.TutorialFlags?;
		if(flag != null)
		{
			if(PlayerProfile.Instance.GetTutorialFlag(flag.Value) == true)
			{
				NextStep();
			}
		}
	}

	void GlobalFlagStep()
	{
		PlayerProfile.TutorialFlags? flag = ObjectData as PlayerProfile.TutorialFlags?;
		if(flag != null)
		{
			if(BoolData == true)
			{
				PlayerProfile.Instance.SetTutorialFlag(flag.Value);
			}else
			{
				PlayerProfile.Instance.ClearTutorialFlag(flag.Value);
			}
		}
		NextStep();
	}

	void TagStep()
	{
		NextStep();
	}

	void GotoTagStep()
	{
		// The loop does not stop at a match, so with duplicate tag names the last one wins; with
		// no match, execution continues after the goto. Setting _currentStep to the tag makes the
		// chained advance leave the tag and enter the step after it: a tag at 3 and a goto at 7
		// continue at 4.
		for(int i = 0; i < _list.Count; i++)
		{	

            // Delegate equality compares target and method, so a new delegate over this instance's
            // TagStep matches the stored ones.
            if(_list[i].StateIn == new OnIn(TagStep)) 
            {
                if(_list[i].StringData == StringData)
                {
					_currentStep = i;
                }
            }
		}
		NextStep();
	}

	void CutsceneStep()
	{
		// Every line of the named script is passed to ShowCutscene in one pass; an unknown name
		// logs an error and advances rather than stalling.
		for(int i = 0; i < AllScript.Length; i++)
		{
			if(AllScript[i].ScriptName == StringData)
			{
				int count = 0;
				Script.ScriptItem[] currentScriptList = AllScript[i].ScriptContent;
				foreach(Script.ScriptItem param in currentScriptList)
				{
					count ++;
					TutorialCutscene.OnCloseImage closeCB = null;
					// Only the last line gets the close callback, so the step ends once, when the
					// whole script has been read. An empty script never advances.
					if( count == currentScriptList.Length)
					{
						closeCB = CutsceneDisplayEnd;
					}
					TutorialCutscene.ShowCutscene(param.TextToDisplay, param.SpriteImage, closeCB);
				}
				return;
			}
		}
		SELLARIADebug.LogError("Can't load cutscene : " + StringData);
		NextStep();
	}

	void AnalyticTutorial()
	{
		// True starts the timed Tutorial event tagged with TutorialName; false ends it.
		if(BoolData)
		{
			Analytics.Instance.LogTimedEventStart("Tutorial",
			new Dictionary<string, object>
			{
				{ "Name", TutorialName},
			});
		}
		else
		{
			Analytics.Instance.LogTimedEventEnd("Tutorial");
		}
		NextStep();
	}

	void ImageDisplayInit()
	{
		StaticImageMenu.ShowImage(StringData, FloatData, BoolData, ImageDisplayEnd);
	}

	public void CutsceneDisplayEnd()
	{
		NextStep();
	}

	public void ImageDisplayEnd()
	{
		NextStep();
	}

	#endregion
	#region Script Class
	[System.Serializable]
	public class Script
	{
		public enum CharImage
		{
			None,
			Krab,
			Patrick,
			SpongeBob,
			Squidwart,
			Sandy,
		}

		[System.Serializable]
		public class ScriptItem
		{
			public CharImage SpriteImage;
			public string TextToDisplay;
		}

		public string ScriptName;
		public ScriptItem[] ScriptContent;
	}
	#endregion
	#region Private struct and utility functions

	/// <summary>
	/// A value type, so reads through the list indexer work on a copy; entries are only added or
	/// cleared, never changed.
	/// </summary>
	private struct StepData
	{
		public OnLoop StateLoop;
		public OnIn StateIn;
		public OnOut StateOut;
		public float TimeInState;
		public string StringData;
		public bool BoolData;
		public float FloatData;
		public object ObjectData;
	}
	/// <summary>
	/// Appends the step, so the order of the Add calls is the order in which the steps run.
	/// </summary>
	protected void AddStep_Inner(
        OnLoop stateLoop,
        OnIn stateIn,
        OnOut stateOut,
        float timeInState,
		string stringData,
		float floatData,
		bool boolData,
		object objectData
	)
	{
		StepData data;
		data.StateLoop = stateLoop;
		data.StateIn = stateIn;
		data.StateOut = stateOut;
		data.TimeInState = timeInState;
		data.StringData = stringData;
		data.FloatData = floatData;
		data.BoolData = boolData;
		data.ObjectData = objectData;

		_list.Add(data);
	}
	
	/// <summary>
	/// Leaves the current step and runs its StateOut, then enters the next step and runs its
	/// StateIn. If that StateIn called NextStep, it recurses into the following step, so one call
	/// can pass through many instant steps, one stack frame each.
	/// </summary>
	void NextStep_Inner()
	{
		// Cleared before the callbacks, so a NextStep call inside them counts as a fresh request.
		_nextStep = false;
		
		if(_currentStep != -1)
		if(_list[_currentStep].StateOut != null)
		{
			_list[_currentStep].StateOut();
		}
		
		_currentStep ++;
		_currentStateTime = 0;
		
		if(_currentStep < _list.Count)
		if(_list[_currentStep].StateIn != null)
		{
			_list[_currentStep].StateIn();
		}
		
		// Stops at the end of the list and leaves Update to finish the tutorial.
		if(_nextStep == true && _currentStep < _list.Count)
		{
			NextStep_Inner();
		}
	}

	#endregion
	
}
