/*
 * Ties one int, float or bool field, read and written by reflection on FieldInstance, to a
 * UISlider on the same object and to a UILabel. Start sets bounds from a DebugIntAttribute or
 * DebugFloatAttribute, or guesses them from the start value, and places the slider. Update polls
 * the field each frame, widens guessed bounds when the value leaves them and moves the slider to
 * match. OnSliderChange maps the slider back into the field and shows the value, tagged red when
 * it differs from the start value. FieldToUpdate and FieldInstance must be set before Start.
 */
using UnityEngine;
using System.Reflection;

public class DebugMenuFieldUpdate : MonoBehaviour {
	public UILabel ValueLabel;
	public FieldInfo FieldToUpdate;
	public MonoBehaviour FieldInstance;

	private float _startValF;
	private float _minBoundF;
	private float _maxBoundF;
	private float _lastValF;

	private int _startValI;
	private int _minBoundI;
	private int _maxBoundI;
	private int _lastValI;

	private bool _startValB;
	private bool _lastValB;

	/// <summary>
	/// Cleared when an attribute gives the bounds, so those bounds never widen.
	/// </summary>
	private bool _autoResize = true;

	private UISlider _slider;
	/// <summary>
	/// Set only when InitializeBound ends, so until then Refresh, Reset and OnSliderChange do
	/// nothing, including the first OnEnable, which runs before Start.
	/// </summary>
	private bool _init;

	void Awake () {
		_slider = GetComponent<UISlider>();
	}
	
	void Start () {
		InitializeBound();
	}

	void Update () {
		if(FieldToUpdate.FieldType == typeof(int)){
			// The field is polled and acted on only when it changes, so the slider follows edits
			// made elsewhere.
			if((int)FieldToUpdate.GetValue(FieldInstance) != _lastValI){
				_lastValI = (int)FieldToUpdate.GetValue(FieldInstance);
				if(_autoResize && _lastValI < _minBoundI)
					_minBoundI = _lastValI - Mathf.Abs(_lastValI)/4;
				if(_autoResize && _lastValI > _maxBoundI)
					_maxBoundI = _lastValI + _lastValI/4;
				// One step per whole number, as at start.
				_slider.numberOfSteps = _maxBoundI - _minBoundI +1;
				Refresh();
			}
		}
		else if(FieldToUpdate.FieldType == typeof(float)){
			if((float)FieldToUpdate.GetValue(FieldInstance) != _lastValF){
				_lastValF = (float)FieldToUpdate.GetValue(FieldInstance);
				if(_autoResize && _lastValF < _minBoundF)
					_minBoundF = _lastValF - Mathf.Abs(_lastValF)/4f;
				if(_autoResize && _lastValF > _maxBoundF)
					_maxBoundF = _lastValF + _lastValF/4f;
				Refresh();
			}
		}
		else if(FieldToUpdate.FieldType == typeof(bool)){
			if((bool)FieldToUpdate.GetValue(FieldInstance) != _lastValB){
				_lastValB = (bool)FieldToUpdate.GetValue(FieldInstance);
				Refresh();
			}
		}
	}

	void OnEnable(){
		Refresh();
		OnSliderChange();
    }

	public void OnSliderChange(){
		if(!_init)
			return;
		float perc = _slider.value;

		if(FieldToUpdate.FieldType == typeof(int)){
			// The cast truncates toward zero: bounds -10..20 at 0.5 give -10 + 15 = 5.
			int newVal = _minBoundI + (int)(perc* (_maxBoundI - _minBoundI));
			FieldToUpdate.SetValue(FieldInstance, newVal);
			
			if(_startValI != newVal)
				ValueLabel.text = "[FF3333]" + newVal + "[-]";
			else
				ValueLabel.text = ""+newVal;
		}
		else if(FieldToUpdate.FieldType == typeof(float)){
			float newVal = _minBoundF + (perc* (_maxBoundF - _minBoundF));
			FieldToUpdate.SetValue(FieldInstance, newVal);

			// Floats within 0.01 of the start value still show plain.
			if(_startValF - newVal < -0.01f || _startValF - newVal > 0.01f)
				ValueLabel.text = "[FF3333]" + newVal + "[-]";
			else
				ValueLabel.text = ""+newVal;
		}
		else if(FieldToUpdate.FieldType == typeof(bool)){
			// The left half of the slider means false, and the right half true.
			bool newVal = perc < 0.5f?false:true;
			FieldToUpdate.SetValue(FieldInstance, newVal);
			
			if(_startValB != newVal)
				ValueLabel.text = "[FF3333]" + newVal + "[-]";
			else
				ValueLabel.text = ""+newVal;
		}
	}

	private void InitializeBound(){
		float percent = 0.5f;
		int steps = 0;
		// Without an attribute, small starts get a fixed range and larger ones span zero to five
		// times the value: 4 gives -10..20 (31 steps, slider at 14/30), 1060 gives 0..5300 with
		// the slider at 0.2.
		if(FieldToUpdate.FieldType == typeof(int)){
			_lastValI = _startValI = (int)FieldToUpdate.GetValue(FieldInstance);

			DebugIntAttribute[] attributes = FieldToUpdate.GetCustomAttributes(typeof(DebugIntAttribute), true) as DebugIntAttribute[];
			if(attributes.Length > 0){
				_minBoundI = attributes[0].MinValue;
				_maxBoundI = attributes[0].MaxValue;
				_autoResize = false;
			}else{
				if(_startValI < 0){
					if(_startValI > -5){
						_minBoundI = -20;
						_maxBoundI = 10;
					}else{
						_minBoundI = 5 * _startValI;
						_maxBoundI = 0;
					}
				}else{
					if(_startValI < 5){
						_maxBoundI = 20;
						_minBoundI = -10;
					}else{
						_minBoundI = 0;
						_maxBoundI = 5 * _startValI;
					}
				}
			}
			steps = _maxBoundI - _minBoundI + 1;
			percent = (_startValI -_minBoundI)/((float)(_maxBoundI - _minBoundI));
		}else if(FieldToUpdate.FieldType == typeof(float)){
			_lastValF = _startValF = (float)FieldToUpdate.GetValue(FieldInstance);
			
			DebugFloatAttribute[] attributes = FieldToUpdate.GetCustomAttributes(typeof(DebugFloatAttribute), true) as DebugFloatAttribute[];
			if(attributes.Length > 0){
				_minBoundF = attributes[0].MinValue;
				_maxBoundF = attributes[0].MaxValue;
				_autoResize = false;
			}else{
				// Starts in 0..1 get a 0..1 range before the sign checks; 9.7 gives 0..48.5 with
				// the slider at 0.2. Floats leave steps at 0.
				if(_startValF >= 0 && _startValF <= 1){
					_minBoundF = 0f;
					_maxBoundF = 1f;
				}else if(_startValF < 0){
					if(_startValF > -5){
						_minBoundF = -20f;
						_maxBoundF = 10f;
					}else{
						_minBoundF = 5f * _startValF;
						_maxBoundF = 0f;
					}
				}else{
					if(_startValF < 5f){
						_maxBoundF = 20f;
						_minBoundF = -10f;
					}else{
						_minBoundF = 0f;
						_maxBoundF = 5f * _startValF;
					}
				}
			}

			percent = (_startValF - _minBoundF)/(_maxBoundF - _minBoundF);
		}else if(FieldToUpdate.FieldType == typeof(bool)){
			_lastValB = _startValB = (bool)FieldToUpdate.GetValue(FieldInstance);
            // A bool uses two steps, with the slider at 0 for false and 1 for true.
            percent = _startValB? 1:0;
            steps = 2;
        }
        _init = true;
        _slider.numberOfSteps = steps;
        _slider.value = percent;
    }

	/// <summary>
	/// Puts the field and slider back to the start value but keeps any widened bounds.
	/// </summary>
	public void Reset(){
		if(!_init)
			return;
		float percent = 0.5f;
		if(FieldToUpdate.FieldType == typeof(int)){
			percent = (_startValI -_minBoundI)/((float)(_maxBoundI - _minBoundI));
			FieldToUpdate.SetValue(FieldInstance, _startValI);
		}else if(FieldToUpdate.FieldType == typeof(float)){
			percent = (_startValF - _minBoundF)/(_maxBoundF - _minBoundF);
			FieldToUpdate.SetValue(FieldInstance, _startValF);
		}else if(FieldToUpdate.FieldType == typeof(bool)){
			percent = _startValB? 1:0;
			FieldToUpdate.SetValue(FieldInstance, _startValB);
		}
		_slider.value = percent;
		
	}

	/// <summary>
	/// Turns the field's current value into a slider fraction within the present bounds.
	/// </summary>
	private void Refresh(){
		if(!_init)
			return;
		// Fields of other types leave the slider in the middle.
		float percent = 0.5f;
		if(FieldToUpdate.FieldType == typeof(int)){
			percent = ((int)FieldToUpdate.GetValue(FieldInstance) -_minBoundI)/((float)(_maxBoundI - _minBoundI));
		}else if(FieldToUpdate.FieldType == typeof(float)){
			percent = ((float)FieldToUpdate.GetValue(FieldInstance) -_minBoundF)/(_maxBoundF - _minBoundF);
		}else if(FieldToUpdate.FieldType == typeof(bool)){
			percent = (bool)FieldToUpdate.GetValue(FieldInstance)? 1:0;
		}
		_slider.value = percent;
		
	}
}
