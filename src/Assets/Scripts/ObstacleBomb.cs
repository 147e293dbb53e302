/*
 * Each DecreaseCounter call takes one from the counter while the bomb is active and the counter is
 * above zero, and shows the new count. The call that reaches zero freezes shooting, shows the
 * disaster message and opens the lose popup.
 */
using UnityEngine;

// bomb: counts the shots down on its "New Text"; at zero the level is lost
public class ObstacleBomb : MonoBehaviour {

	public int timeCounter = 30;
	public bool isActive = true;

	void Start () {
		transform.FindChild("New Text").GetComponent<TextMesh>().text = timeCounter.ToString();
	}

	public void DecreaseCounter () {
		// The counter stops at zero, so the lose popup opens only once.
		if (isActive && timeCounter > 0) {
			timeCounter--;
			transform.FindChild("New Text").GetComponent<TextMesh>().text = timeCounter.ToString();
			if (timeCounter == 0) {
				GamePlayUserData userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
				PlayerControler.freezeShoot = true;
				userData.endMessage.ShowDisasterMessage();
				PopupManager popupManager = Singleton<PopupManager>.Instance;
				popupManager.ShowPopup(popupManager.CreatePopup("Lose_popup"));
			}
		}
	}
}
