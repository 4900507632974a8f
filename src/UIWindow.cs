/*
 * Base window that stacks open windows in depth. Static state shared by all windows holds the
 * current z and a stack of previous ones. Each Open places the window 4 units further along z than
 * the last window and saves the earlier z. Close pops that value back and moves the window far
 * away on z. Subclasses override InitWindow and Save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWindow : MonoBehaviour {

	#region constants
	public const float VisiblePosition = -4f;
	private const float HiddenPosition = -1000000f;
	#endregion constants

	#region static
	/// <summary>
	/// Starting at -81, the first window opens at z -85, the next at -89, and each Close restores
	/// the previous value.
	/// </summary>
	static float _currentZ = VisiblePosition - 77.0f;
	static Stack<float> _zLayers = null;

	public string Title;
	protected float _titleHeight;
	#endregion static


	public virtual void Open() {
		
		if (_zLayers == null) {
			_zLayers = new Stack<float>(5);
		}
		
		Vector3 pos = gameObject.transform.position;
		pos.z = _currentZ + VisiblePosition;
		// Every Open pushes exactly one value, so Open and Close calls must pair up to keep the
		// layers in step.
		_zLayers.Push(_currentZ);
		_currentZ = pos.z;
		gameObject.transform.position = pos;	
		
		gameObject.active = true;
		
		InitWindow();
	}
	
	public virtual void InitWindow() {
		
	}

	public virtual void Close() {
		Vector3 pos = gameObject.transform.position;
		pos.z = HiddenPosition;
		
		// Close on an empty stack leaves the current z unchanged.
		if (_zLayers != null && _zLayers.Count > 0) {
			_currentZ = _zLayers.Pop();		
		}
		
		gameObject.transform.position = pos;
		gameObject.active = false;
	}
	
	public virtual void Save() {
		
	}
	
	/// <summary>
	/// This looks up the "Title" child and shows Title as a localized key.
	/// </summary>
	public virtual void InitText() {
		Transform titleTransform = transform.FindChild("Title");
			
		if (titleTransform != null) {
			tk2dTextMesh textMesh = titleTransform.GetComponent<tk2dTextMesh>();
				
			if (textMesh != null) {
				textMesh.text = LocalizationManager.GetInstance().Get(Title);
				textMesh.Commit();
				
				//при локализации изменилась высота заголовка
				float tmp;
				textMesh.CalcSize(out tmp, out _titleHeight);
			}
		}
	}

	#region static finctions
	/// <summary>
	/// This returns the shared z of the most recently opened window, not this window's own
	/// position.
	/// </summary>
	public float GetZLayer() {
		return _currentZ;
	}
	#endregion static functions
}
