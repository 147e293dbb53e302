/*
 * Closes the language popup by deactivating it when clicked.
 */
using UnityEngine;

public class LanguagePopUp : MonoBehaviour
{
	
    void Start()
    {
	    
    }
    
    void OnMouseUp()
    {
        this.gameObject.SetActive(false);
    }
}
