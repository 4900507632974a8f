/*
 * A horizontal slider whose pointer moves between local x -200 and 200 and maps that range onto
 * Min..Max. The setters for Value, Min and Max clamp the value and move the pointer. Dragging
 * converts the mouse position into a value and sends MessageName with that value to TargetObject.
 */
using UnityEngine;
using SimpleTD;

public class UISlider : MonoBehaviour {

	public string Label = "Text";

	public float min;
	public float max = 1.0f;
	public float defaltValue;
	public GameObject TargetObject = null;
	public string MessageName;

	private float _value;
	private float _min = 0;
	private float _max = 1.0f;

	private GameObject textChild = null;
	GameObject _pointer = null;
	/// <summary>
	/// These two ends fix the pointer's travel range, and setVal relies on the same -200 and 200.
	/// </summary>
	private readonly Vector3 _minPos = new Vector3 (-200, 2, -1);
	private readonly Vector3 _maxPos = new Vector3 (200, 2, -1);

	public float Value {
		get {
			return _value;
		}
		set {
			_value = value;
			UpdateValue ();
		}
	}

	public float Min {
		get {
			return _min;
		}
		set {
			_min = value;
			UpdateValue ();
		}
	}
	
	public float Max {
		get {
			return _max;
		}
		set {
			_max = value;
			UpdateValue ();
		}
	}
	
	void Start() {
		InitComponents ();
		TextCommit();
		// Max is set before Min, and each setter clamps and repositions against the limits set so
		// far.
		Max = max;
		Min = min;
		Value = defaltValue;
	}

	void InitComponents() {
		if (_pointer == null) {
			Transform del = transform.FindChild("Label");
			if(del != null) {
				textChild = del.gameObject;
			}
			_pointer = transform.FindChild("pointer").gameObject;
		}
	}

	void OnMouseDrag() {

		// The mouse is converted to world space and divided by the slider's x scale, then held on
		// the pointer's fixed y and z.
		Vector3 targetPos = Camera.main.ScreenToWorldPoint (Input.mousePosition) / transform.localScale.x;
		targetPos.y = 2;
		targetPos.z = -1;

		if (targetPos.x > _maxPos.x) {
			targetPos.x = _maxPos.x;
		}

		if (targetPos.x < _minPos.x) {
			targetPos.x = _minPos.x;
		}

		setVal (targetPos.x);

		_pointer.transform.localPosition = targetPos;

		if (TargetObject != null && TargetObject.active) {
			TargetObject.SendMessage (MessageName, _value);
		}

	}


	void setVal(float val){

		// x is mapped from -200..200 onto 0..1. For example, x = 0 gives 0.5, which with Min 0 and
		// Max 10 gives a value of 5.
		float proc = (val + 200) / 400;
		_value = ((_max - _min) * proc) + _min;
	}

	void UpdateValue() {
		if (_value > _max) {
			_value = _max;
		}
	
		if (_value < _min) {
			_value = _min;
		}

		float valueInterval = _max - _min;
		// For example, Min 0, Max 10 and value 2.5 give 0.25, so the pointer goes to x = -100.
		float valueMultiplier = (_value - _min) / valueInterval;
		
		InitComponents();
		_pointer.transform.localPosition = Vector3.Lerp (_minPos, _maxPos, valueMultiplier);
	}

	public void TextCommit() { 
		if (textChild == null) {
			return;
		}
		tk2dTextMesh textMesh = textChild.GetComponent<tk2dTextMesh>();

		textMesh.text = LocalizationManager.GetInstance().Get(Label);
		textMesh.Commit ();
	}
}
