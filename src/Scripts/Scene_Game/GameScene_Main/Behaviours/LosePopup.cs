using UnityEngine;

// The level is lost (a disaster hit, a bomb at zero): play stops, and after a moment the losing Result_popup takes this popup's place
public class LosePopup : BaseBehaviour
{
	void Start ()
	{
		GameObject.Find("-Player_Prefab").SendMessage("AllowPlayerToPlay", false);
		Invoke("lose", 2f);
	}
	
	private void lose ()
	{
		GamePlayUserData userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		_mainObject.GetComponent<EventManager>().DispatchEvent(new EndLevelEvent(userData.GetCurrentPlayerScore(), false));
	}
}
