/*
 * Clicking this object hides the assigned tutorial object.
 */
using UnityEngine;

public class DisableTooltiptut : MonoBehaviour {

   public GameObject _tutorial;
	
	void OnMouseDown()
   {
        _tutorial.SetActive(false);

   }
}
