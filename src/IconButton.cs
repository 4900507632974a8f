/*
 * Drives one action button: it shows an action's sprite and runs the action on a context object
 * when pressed. SetAction binds the action and context, works out which resources the action
 * needs, and finds the "icon" child sprite. UpdateActionButtons then picks the active or
 * "_inactive" sprite and sets this button's status from the context's lock and resource state. The
 * button registers with ResourceManager in Start, and OnResourceUpdate repeats that check when
 * resources change.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleTD;

public class IconButton : MonoBehaviour {

	#region fields	

	private GameObject _context;
	private BaseAction _action;

	/// <summary>
	/// Lock state is read from the context object's behaviour, while the status that gets written
	/// goes to this button's own behaviour.
	/// </summary>
	private BaseBehaviour _contextBaseBehaviour;
	private BaseBehaviour _iconBaseBehaviour;

	private string _iconActiveSprite;
	private string _iconInactiveSprite;
	private tk2dSprite _iconSprite;

	/// <summary>
	/// This stays null when the action has no ResourceRequire; that null is passed straight to
	/// HasResourcesWithoutWorkers.
	/// </summary>
	private Dictionary<ResourceManager.ResourceType, int> _resources = null;

	#endregion fields
	
	#region public methods
	
	void Start () {
		ResourceManager.GetInstance().RegisterObject(gameObject);
		_iconBaseBehaviour = GetComponent<BaseBehaviour>();
		// Nothing changes here until SetAction has found the icon sprite, because
		// UpdateActionButtons returns while _iconSprite is null.
		UpdateActionButtons();
	}

	void Update () {}

	public void OnResourceUpdate(ResourceManager.ResourceType type) {
		UpdateActionButtons();
	}

	public void Act() {
		if (_action == null) {
			return;
		}
		
		_action.Act(_context);
	}

	void OnPointerDown() {
		Act();
	}

	public void UpdateActionButtons() {		
		if (_iconSprite == null) {
			return;
		}

		bool inactive = IsIconInactive();
		// For example, an action whose spriteId is "tower" shows "tower_inactive" when locked or
		// unaffordable, and "tower" otherwise.
		_iconSprite.spriteId = _iconSprite.GetSpriteIdByName(inactive ? _iconInactiveSprite : _iconActiveSprite);
		_iconBaseBehaviour.Status = inactive ? BaseBehaviour.ActionStatus.DISABLED : BaseBehaviour.ActionStatus.NORMAL;
	}
	
	#endregion public methods

	#region private methods

	/// <summary>
	/// The button is inactive when the context object is locked or the required resources are not
	/// available.
	/// </summary>
	bool IsIconInactive() {
		return (_contextBaseBehaviour != null && _contextBaseBehaviour.IsObjectLocked ())
				|| !ResourceManager.GetInstance().HasResourcesWithoutWorkers(_resources);
	}

	void SetContext(GameObject o) {
		_context = o;
		
		_contextBaseBehaviour = BaseBehaviour.GetBaseBehaviour(o);
		// This reads _action, so it must run after _action is assigned; SetAction keeps that
		// order.
		_iconActiveSprite = _action.spriteId;
		_iconInactiveSprite = _action.spriteId + "_inactive";
	}
	
	#endregion private methods

	#region public functions

	public void SetAction(BaseAction baseAction, GameObject context) {
		// The behaviour is fetched here as well as in Start, because SetAction can run before
		// Start.
		_iconBaseBehaviour = GetComponent<BaseBehaviour>();
		
		_action = baseAction;		
		_resources = GetRequireResources(_action);

		if (_iconSprite == null) {
			// The sprite is looked up only once and then cached, so later calls to SetAction reuse
			// it.
			_iconSprite = transform.FindChild("icon").GetComponent<tk2dSprite>();
		}

		SetContext(context);
	}

	static Dictionary<ResourceManager.ResourceType, int> GetRequireResources(BaseAction action) {
		if (action != null) {
			// The cast requires every action to be a MonoBehaviour; any other BaseAction makes the
			// cast throw.
			ResourceRequire rr = ResourceRequire.GetResourceRequire(((MonoBehaviour) action).gameObject);
			if (rr == null) {
				return null;
			} else {
				return rr.needResourceTypeAndAmount;
			}
		}

		return null;
	}
	
	public BaseAction GetAction() {
		return _action;	
	}

	public GameObject GetContext() {
		return _context;
	}

	public static IconButton GetIconButton(GameObject go) {
		if (go == null) {
			return null;
		}
		
		return go.GetComponent<IconButton>();
	}

	public bool IsContextObjectLocked() {
		if (_contextBaseBehaviour == null) {
			return false;
		}

		return _contextBaseBehaviour.IsObjectLocked();
	}

	public bool IsLocked() {
		if (_iconBaseBehaviour == null) {
			return false;
		}

		return _iconBaseBehaviour.IsObjectLocked();
	}

	#endregion public functions
}
