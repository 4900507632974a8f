/*
 * Shows a progress bar made of a "bg" child and a "progress" sprite. Create instantiates it from
 * the prefab. Show places it at a position or above a given object, Hide deactivates it, and
 * UpdateProgress scales the progress sprite horizontally from a percent value.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

	#region fields

	public bool IsShowText;

	tk2dSprite _progressBarSprite;
	float _progress;

	bool _isShown = false; 

	#endregion fields


	public static ProgressBar Create () {
		GameObject progressBar = (GameObject) Instantiate(Init.GreenProgressBarPrefab);
		return progressBar.GetComponent<ProgressBar>();
	}

	public void Show(Vector3 pos) {
		// Show first hides the bar, so the bar is reset before it is placed again.
		Hide();
		
		_isShown = true;
		Transform bg = transform.FindChild("bg");
									  
		gameObject.SetActiveRecursively(true);
		// The x position is shifted left by half of the bg renderer's width.
		pos.x -= bg.renderer.bounds.size.x / 2;
		transform.localPosition = pos;
	}

	public void Show(GameObject go){
		Hide();
		
		_isShown = true;		  
		gameObject.SetActiveRecursively(true);
		
		SetOriginalPosition(go);
	}

	public void Hide() {
		_isShown = false;

		_progressBarSprite = GetProgressBar();
		if (_progressBarSprite == null) {
			return;
		}

		gameObject.SetActiveRecursively(false);
	}

	public void UpdateProgress(float progress) {
		_progressBarSprite = GetProgressBar();
		if (_progressBarSprite == null) {
			return;
		}

		// The percent is truncated before scaling, so 57.9 becomes 57, and the bar's x scale
		// becomes 0.57.
		int p = (int) progress;
		float np = (float) p / 100;
		ScaleBar(np);
	}

	#region private methods

	void ScaleBar(float np) {
		_progressBarSprite.scale = new Vector3(np, 1.0f, 1.0f);
	}

	public bool IsShow() {
		return _isShown;
	}

	void SetOriginalPosition(GameObject go) {

		// These 60-unit offsets are used only when the object has neither a BoxCollider nor a
		// MeshRenderer.
		float distX = 60f;
		float distY = 60f;

		BoxCollider col = go.GetComponent<BoxCollider>();
		if (col != null) {
			distX = col.bounds.size.x / 2;
			distY = col.bounds.size.y - 20;
		}
		
		MeshRenderer renderer = (MeshRenderer) go.GetComponent("MeshRenderer");
		// The collider's bounds take precedence, and the renderer is used only when there is no
		// collider.
		if (col == null && renderer != null) {
			distX = renderer.bounds.size.x / 2;
			distY = renderer.bounds.size.y - 20;
		}

		// Parenting the bar to the object makes it follow that object; the offsets below are then
		// local.
		gameObject.transform.parent = go.transform;
		Vector3 pos = Vector3.zero;
		pos.x -= distX;
		pos.y = distY;
		pos.z = go.transform.position.z;
		transform.localPosition = pos;

		Util.SetGlobalZLayer(gameObject, Init.ProgressBarZLayer);
	}

	tk2dSprite GetProgressBar() {
		// Unity's overloaded equality makes this true once the component has been destroyed.
		if (this == null) {
			return null;
		}

		if (_progressBarSprite == null && transform != null) {
			Transform childTransform = transform.FindChild("progress");
			if (childTransform != null) {
				_progressBarSprite = transform.FindChild("progress").GetComponent<tk2dSprite>();
			}
		}

		return _progressBarSprite;
	}

	#endregion private methods
}
