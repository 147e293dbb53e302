/*
 * Base for game scripts. On Awake it finds the object tagged GameController and its
 * BubbleAgeManager, then calls Init. OnDestroy calls Clean.
 */
using UnityEngine;

public class BaseBehaviour : MonoBehaviour {

	protected GameObject _mainObject;
	protected BubbleAgeManager _mainController;

	void Awake () {
		_mainObject = GameObject.FindWithTag("GameController");
		_mainController = _mainObject.GetComponent<BubbleAgeManager>();
		Init();
	}

	void OnDestroy () {
		Clean();
	}

	protected virtual void Init () {
	}

	protected virtual void Clean () {
	}
}
