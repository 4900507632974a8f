/*
 * A checkbox made of three children: "Check" shows the ticked state, "Text" shows a localized
 * label, and "Disabled" is an overlay shown while the box is disabled. Start applies the default
 * state, enable flag and text. A click toggles the state and sends MessageName with the new state
 * to TargetObject.
 */
using UnityEngine;

public class UICheckbox : MonoBehaviour {

	public bool DefaultState = false;
	public string DefaultText;
	public GameObject TargetObject = null;
	public string MessageName;
	private bool _enable = false;
	public bool DefaultEnable = true;

	private tk2dTextMesh _text = null;
	private GameObject _checkedObject = null;

	private GameObject _desabled = null;

	private bool _state = false;
	
	public bool Enable {
		get {
			return _enable;
		}
		set {
			_enable = value;
			// This setter does not call InitComponents, so setting Enable before Start or another
			// setter has run finds _desabled still null.
			_desabled.SetActiveRecursively(!_enable);
		}
	}
	
	public string Text {
		get {
			return _text.text;
		}
		
		set {
			InitComponents();
			// The given value is a localization key; the translated string is what gets displayed.
			_text.text = LocalizationManager.GetInstance().Get(value);
			_text.Commit();
		}
	}

	public bool State {
		get {
			return _state;
		}
	
		set {
			InitComponents();
			_state = value;
			_checkedObject.active = value;
		}
	}
	
	void Start() {
		InitComponents();
		State = DefaultState;
		Enable = DefaultEnable;
		Text = DefaultText;
	}
	
	void OnMouseUpAsButton() {

		ToggleState();
		
		// The message is sent only when the target exists and is active, and the state has already
		// been flipped.
		if(TargetObject != null && TargetObject.active){
			TargetObject.SendMessage(MessageName, _state);
		}
	}
	
	public void ToggleState() {
		State = !State;
		// After the State setter has set the object active, this also sets its children.
		_checkedObject.SetActiveRecursively(State);
	}
	
	public static UICheckbox From(GameObject go) {
		if (go == null) {
			return null;
		}
		
		return go.GetComponent<UICheckbox>();	
	}
	
	void InitComponents() {
		if (_checkedObject == null) {
			_checkedObject = transform.FindChild("Check").gameObject;
		}

		if (_text == null) {
			_text = transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		}

		if (_desabled == null) {
			_desabled = transform.FindChild("Disabled").gameObject;
		}

	}
}
