using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
	// the popup on the screen first (while _isShown), then the ones waiting for it to hide
	private List<GameObject> _popups = new List<GameObject>();
	private bool _isShown;

	public GameObject CreatePopup(string name)
	{
		return Instantiate(Resources.Load("Popups/" + name)) as GameObject;
	}

	// a popup asked for while another one is on the screen comes right after it
	public void ShowPopup(GameObject popup)
	{
		if(_isShown)
		{
			AddPopup(popup, 1);
		}
		else
		{
			AddPopup(popup, 0);
			showFirst();
		}
	}

	public void AddPopup(GameObject popup)
	{
		AddPopup(popup, _popups.Count);
	}

	public void AddPopup(GameObject popup, int order)
	{
		popup.SetActive(false);
		_popups.Insert(Mathf.Min(order, _popups.Count), popup);
	}

	public void StartPopups()
	{
		if(!_isShown)
		{
			showFirst();
		}
	}

	public void HideLastPopup()
	{
		if(!_isShown)
		{
			return;
		}

		GameObject popup = _popups[0];
		_popups.RemoveAt(0);
		_isShown = false;

		if(popup != null)
		{
			StartCoroutine(hidePopup(popup));
		}
		showFirst();
	}

	public void RemoveAll()
	{
		foreach(GameObject popup in _popups)
		{
			if(popup != null)
			{
				Destroy(popup);
			}
		}
		_popups.Clear();
		_isShown = false;
	}

	// the popup on the screen no longer counts (it leaves with its scene); the next one shows at once
	public void Reset()
	{
		_isShown = false;
	}

	private void showFirst()
	{
		_popups.RemoveAll(popup => popup == null);
		if(_popups.Count == 0)
		{
			return;
		}

		GameObject first = _popups[0];
		_isShown = true;
		first.SetActive(true);

		Tween tween = first.GetComponent<Tween>();
		if(tween != null)
		{
			tween.TweenIn();
		}
	}

	private IEnumerator hidePopup(GameObject popup)
	{
		Tween tween = popup.GetComponent<Tween>();
		if(tween != null)
		{
			tween.TweenOut();
			yield return new WaitForSeconds(tween.tweenTime);
		}

		if(popup != null)
		{
			PopupDelegate state = popup.GetComponent<PopupDelegate>();
			if(state != null && state.onPopupFinishEnd != null)
			{
				state.onPopupFinishEnd();
			}
			Destroy(popup);
		}
	}
}
