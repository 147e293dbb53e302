/*
 * Shows one short message popup at a time. ShowPopup hides all of them, shows the chosen one and
 * restarts a one-second coroutine that hides everything again and resets actualPopupID to -1.
 * Start fills the texts from the game model, and indices 4 to 7 hold the counts 1 to 4 followed by
 * localized text.
 */
using UnityEngine;
using System.Collections;

public class GamePlayPopUp : MonoBehaviour {

    public HellpersController _helpers;

    public GameObject[] popup;
    public int actualPopupID = -1;
	/// <summary>
	/// Static so GamePlayUserData can switch it off at level end; Start sets it back to true.
	/// </summary>
	public static bool isActivate = true;

	// Use this for initialization
	void Start () {
        isActivate = true;
        popup[0].GetComponent<TextMesh>().text = _helpers.GetTextFromGameModel("text_pop_1");
        popup[1].GetComponent<TextMesh>().text = _helpers.GetTextFromGameModel("text_drop_1");
        popup[2].GetComponent<TextMesh>().text = _helpers.GetTextFromGameModel("text_pop_2");
        popup[3].GetComponent<TextMesh>().text = _helpers.GetTextFromGameModel("text_drop_2");
        // Remove(0, 7) drops the first seven characters of the localized text, so that text must
        // be at least seven characters long or Remove throws.
        popup[4].GetComponent<TextMesh>().text = "1 "+_helpers.GetTextFromGameModel("text_hole").Remove(0, 7);
        popup[5].GetComponent<TextMesh>().text = "2 " + _helpers.GetTextFromGameModel("text_holes").Remove(0, 7);
        popup[6].GetComponent<TextMesh>().text = "3 " + _helpers.GetTextFromGameModel("text_holes").Remove(0, 7);
        popup[7].GetComponent<TextMesh>().text = "4 " + _helpers.GetTextFromGameModel("text_holes").Remove(0, 7);
	}
	
	// Update is called once per frame
	void Update () {

        // Number keys 1 to 4 show popups 4 to 7.
        if (Input.GetKeyDown("1"))
            ShowPopup(4);
        if (Input.GetKeyDown("2"))
            ShowPopup(5);
        if (Input.GetKeyDown("3"))
            ShowPopup(6);
        if (Input.GetKeyDown("4"))
            ShowPopup(7);
	}

    public void DisablePopUps()
    {
        foreach (GameObject aPopup in popup)
        {
            aPopup.SetActive(false);
        }
    }

	public void ShowPopup(int  popupID) {

		// Both branches end in the same state, with popupID shown and the timer restarted. The
		// flags only decide whether the stop comes before or after the show. Stopping by name
		// works because the coroutine is always started by name.
		if (actualPopupID != -1 && isActivate) {
			StopCoroutine ("DeactivatePopup");
			
			foreach (GameObject aPopup in popup) {
				aPopup.SetActive (false);
			}
			popup [popupID].SetActive (true);			
			
			StartCoroutine ("DeactivatePopup");		
			actualPopupID = popupID;		
		} 
        
		else {

            foreach (GameObject aPopup in popup)
            {
                aPopup.SetActive(false);
            }

            popup[popupID].SetActive(true);

            StopCoroutine("DeactivatePopup");

            StartCoroutine("DeactivatePopup");
            actualPopupID = popupID;
		}
		
		
	}
    private IEnumerator DeactivatePopup( )
    {
		
        yield return new WaitForSeconds(1f);
		
		actualPopupID = -1;
        ClearScreen();
    }
    public void ClearScreen()
    {
        foreach (GameObject aPopup in popup)
        {
            aPopup.SetActive(false);
        }
    }
}
